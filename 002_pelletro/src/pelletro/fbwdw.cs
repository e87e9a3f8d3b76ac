namespace pelletro
{
    using System;
    using Rebex.IO;

    /// <summary>
    /// The public progress state of each transfer status (zwsaj) that raises an event.
    /// </summary>
    internal static class fbwdw
    {
        internal static TraversingState clduk(zwsaj status)
        {
            switch (status)
            {
                case zwsaj.gders: return TraversingState.HierarchyRetrieving;
                case zwsaj.qxnxt: return TraversingState.HierarchyRetrieved;
                case zwsaj.pmtjk: return TraversingState.DirectoryRetrieving;
                case zwsaj.rbnpi: return TraversingState.DirectoryRetrieved;
                default: throw new InvalidOperationException("Unexpected transfer state.");
            }
        }

        internal static DeleteProgressState owfbh(zwsaj status)
        {
            switch (status)
            {
                case zwsaj.izsof: return DeleteProgressState.FileDeleting;
                case zwsaj.ksnkn: return DeleteProgressState.DirectoryProcessing;
                case zwsaj.uxyvt: return DeleteProgressState.FileDeleted;
                case zwsaj.mugqf: return DeleteProgressState.DirectoryDeleted;
                case zwsaj.qawae: return DeleteProgressState.Completed;
                default: throw new InvalidOperationException("Unexpected transfer state.");
            }
        }

        internal static TransferProgressState xbdkl(zwsaj status)
        {
            switch (status)
            {
                case zwsaj.izsof: return TransferProgressState.FileTransferring;
                case zwsaj.ristc: return TransferProgressState.FileTransferred;
                case zwsaj.ksnkn: return TransferProgressState.DirectoryProcessing;
                case zwsaj.qawae: return TransferProgressState.Completed;
                default: throw new InvalidOperationException("Unexpected transfer state.");
            }
        }
    }
}
