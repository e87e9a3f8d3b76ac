namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Base of the key derivation classes: GetBytes hands out the derived bytes in order, Reset
	/// starts again from the first.
	/// </summary>
	public abstract class DeriveBytes
	{
		public abstract byte[] GetBytes(int cb);

		public abstract void Reset();
	}
}
