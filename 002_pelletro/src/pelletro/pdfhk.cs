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
        pshgz = 0x1,
        /// <summary>Cancel the whole operation.</summary>
        fwssw = 0x2,
        /// <summary>Skip the item.</summary>
        cpymr = 0x4,
        /// <summary>Try the failed step again.</summary>
        qhobl = 0x8,
        /// <summary>Rename the target to the name the handler gives.</summary>
        gmxkt = 0x10,
        /// <summary>Overwrite the existing target.</summary>
        cokby = 0x20,
        /// <summary>Overwrite the target when it is older than the source.</summary>
        cdaji = 0x40,
        /// <summary>Overwrite the target when its size differs.</summary>
        ofimg = 0x80,
        /// <summary>Overwrite the target when its checksum differs.</summary>
        ummab = 0x100,
        /// <summary>Resume the transfer at the end of the shorter target.</summary>
        renbc = 0x200,
        /// <summary>Transfer the file again from its start over the existing target.</summary>
        ndcsx = 0x400,
        /// <summary>Follow the link.</summary>
        qauyk = 0x800,

        /// <summary>Skip or retry.</summary>
        aejfu = cpymr | qhobl,
        /// <summary>Skip, retry or rename.</summary>
        ixpbb = cpymr | qhobl | gmxkt,
        /// <summary>Skip or rename.</summary>
        imcgl = cpymr | gmxkt,
        /// <summary>Skip, retry or follow the link.</summary>
        cyglr = cpymr | qhobl | qauyk,
    }
}
