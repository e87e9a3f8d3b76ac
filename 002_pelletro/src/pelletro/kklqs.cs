namespace pelletro
{
    using System;
    using Rebex.IO;

    /// <summary>
    /// Builds the arguments of the progress events from a transfer report.
    /// </summary>
    internal static class kklqs
    {
        /// <summary>
        /// Percentage of processed out of total, from 0 to 100; 0 while the total is unknown (0).
        /// </summary>
        internal static double rpcil(int processed, int total)
        {
            if (total <= 0)
                return 0;
            return Math.Min(100.0, processed * 100.0 / total);
        }

        internal static TraversingEventArgs khjhc(TraversingState state, mrnzp report)
        {
            return new TraversingEventArgs(report.wblmk, state, report.Item, report.nmwly, report.eryxi, report.ppwxe);
        }

        internal static DeleteProgressChangedEventArgs yoyqu(DeleteProgressState state, mrnzp report)
        {
            return new DeleteProgressChangedEventArgs(state, report.Item, report.nmwly, report.xaoad, report.vfgxq);
        }

        internal static TransferProgressChangedEventArgs mulii(TransferProgressState state, mrnzp report, long bytesSinceLastEvent, int bytesPerSecond)
        {
            return new TransferProgressChangedEventArgs(state, report.Item, report.nmwly, report.xaoad, report.eryxi, report.qrear + report.pwdft, report.sqvvm, report.pwdft, bytesSinceLastEvent, bytesPerSecond);
        }
    }
}
