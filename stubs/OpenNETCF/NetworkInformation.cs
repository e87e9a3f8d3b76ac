// Stand-in for the device library OpenNETCF.Net (not served by any registry): only the members
// the program calls, handing on to System.Net.NetworkInformation.
using System.Linq;

namespace OpenNETCF.Net
{
}

namespace OpenNETCF.Net.NetworkInformation
{
    public interface INetworkInterface
    {
        PhysicalAddress GetPhysicalAddress();
    }

    public class NetworkInterface : INetworkInterface
    {
        private readonly System.Net.NetworkInformation.NetworkInterface inner;

        private NetworkInterface(System.Net.NetworkInformation.NetworkInterface inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The network adapters; like the device's list, it holds no loopback interface.
        /// </summary>
        public static INetworkInterface[] GetAllNetworkInterfaces()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Where(ni => ni.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                .Select(ni => (INetworkInterface)new NetworkInterface(ni)).ToArray();
        }

        public PhysicalAddress GetPhysicalAddress()
        {
            return new PhysicalAddress(inner.GetPhysicalAddress().GetAddressBytes());
        }
    }

    /// <summary>
    /// A hardware address; ToString gives its bytes as hyphen-separated hex pairs.
    /// </summary>
    public class PhysicalAddress
    {
        private readonly byte[] address;

        public PhysicalAddress(byte[] address)
        {
            this.address = address;
        }

        public override string ToString()
        {
            return string.Join("-", address.Select(b => b.ToString("X2")).ToArray());
        }
    }
}
