namespace pelletro
{
    /// <summary>
    /// Steps and outcomes of a transfer operation, raised through cuaom.jmkqw.
    /// </summary>
    internal enum zwsaj
    {
        /// <summary>Traversal of the sources started.</summary>
        gders,
        /// <summary>Traversal of the sources finished.</summary>
        qxnxt,
        /// <summary>Traversal of the sources failed.</summary>
        eeigc,
        /// <summary>A directory is being listed.</summary>
        pmtjk,
        /// <summary>A directory was traversed.</summary>
        rbnpi,
        /// <summary>Listing a directory failed and it was skipped.</summary>
        oxoeh,
        /// <summary>Listing a directory did not succeed.</summary>
        katoc,
        /// <summary>A file is being processed.</summary>
        izsof,
        /// <summary>The data of a file is being transferred.</summary>
        fkodg,
        /// <summary>A file was transferred.</summary>
        ristc,
        /// <summary>A file was skipped.</summary>
        vztai,
        /// <summary>Processing a file failed.</summary>
        srsup,
        /// <summary>A directory is being processed.</summary>
        ksnkn,
        /// <summary>A target directory was created.</summary>
        iqutr,
        /// <summary>A directory was skipped.</summary>
        mynqf,
        /// <summary>Processing a directory failed.</summary>
        euynk,
        /// <summary>A file was deleted.</summary>
        uxyvt,
        /// <summary>A directory or link was deleted.</summary>
        mugqf,
        /// <summary>The operation finished.</summary>
        qawae,
        /// <summary>A state that must not occur.</summary>
        mniuu,
    }
}
