namespace pelletro
{
    using System;

    /// <summary>
    /// Answers to a transfer problem, combinable into the set a problem allows. The combined
    /// members are the sets the transfer operations offer.
    /// </summary>
    [Flags]
    internal enum pdfhk
    {
        /// <summary>Throw the problem's exception.</summary>
        ThrowException = 0x1,
        /// <summary>Cancel the whole operation.</summary>
        Cancel = 0x2,
        /// <summary>Skip the item.</summary>
        Skip = 0x4,
        /// <summary>Try the failed step again.</summary>
        Retry = 0x8,
        /// <summary>Rename the target to the name the handler gives.</summary>
        Rename = 0x10,
        /// <summary>Overwrite the existing target.</summary>
        Overwrite = 0x20,
        /// <summary>Overwrite the target when it is older than the source.</summary>
        OverwriteOlder = 0x40,
        /// <summary>Overwrite the target when its size differs.</summary>
        OverwriteDifferentSize = 0x80,
        /// <summary>Overwrite the target when its checksum differs.</summary>
        OverwriteDifferentChecksum = 0x100,
        /// <summary>Resume the transfer at the end of the shorter target.</summary>
        Resume = 0x200,
        /// <summary>Transfer the file again from its start over the existing target.</summary>
        Restart = 0x400,
        /// <summary>Follow the link.</summary>
        FollowLink = 0x800,

        /// <summary>Skip or retry.</summary>
        SkipOrRetry = Skip | Retry,
        /// <summary>Skip, retry or rename.</summary>
        SkipRetryOrRename = Skip | Retry | Rename,
        /// <summary>Skip or rename.</summary>
        SkipOrRename = Skip | Rename,
        /// <summary>Skip, retry or follow the link.</summary>
        SkipRetryOrFollowLink = Skip | Retry | FollowLink,
    }
}
