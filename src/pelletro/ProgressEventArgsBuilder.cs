namespace pelletro
{
    using System;
    using Rebex.IO;

    /// <summary>
    /// Builds the arguments of the progress events from a transfer report.
    /// </summary>
    internal static class ProgressEventArgsBuilder
    {
        /// <summary>
        /// Percentage of processed out of total, from 0 to 100; 0 while the total is unknown (0).
        /// </summary>
        internal static double Percentage(int processed, int total)
        {
            if (total <= 0)
                return 0;
            return Math.Min(100.0, processed * 100.0 / total);
        }

        internal static TraversingEventArgs CreateTraversingArgs(TraversingState state, TransferOperationInfo report)
        {
            return new TraversingEventArgs(report.wblmk, state, report.Item, report.nmwly, report.eryxi, report.ppwxe);
        }

        internal static DeleteProgressChangedEventArgs CreateDeleteProgressArgs(DeleteProgressState state, TransferOperationInfo report)
        {
            return new DeleteProgressChangedEventArgs(state, report.Item, report.nmwly, report.ProcessedFiles, report.CompletedFiles);
        }

        internal static TransferProgressChangedEventArgs CreateTransferProgressArgs(TransferProgressState state, TransferOperationInfo report, long bytesSinceLastEvent, int bytesPerSecond)
        {
            return new TransferProgressChangedEventArgs(state, report.Item, report.nmwly, report.ProcessedFiles, report.eryxi, report.ProcessedBytes + report.CurrentFileBytesTransferred, report.CurrentFileLength, report.CurrentFileBytesTransferred, bytesSinceLastEvent, bytesPerSecond);
        }
    }
}
