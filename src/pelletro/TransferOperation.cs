/*
 * Runs a transfer, move, delete or listing as a two-phase job, with subclasses supplying the
 * non-local side through the abstract members. vumgb copies the request into fields and picks each
 * side's separators from zvnip. It then checks the sources and the target directory, and
 * TraverseSources walks oykzo as a stack, filling uzzjq with files and accepted directories so
 * that each directory follows its content. ProcessItems then walks uzzjq from its end, creating
 * directories, transferring files and deleting items, while a listing only refreshes the gathered
 * entries through RefreshListedItems. Failures wrapped in wkpmu go through makhk and ssfoc, which
 * raise a problem event via igcmi and return the chosen pdfhk action to the caller's loop.
 * Progress is reported through RaiseStatus, which filters statuses before they reach the three
 * Raise events.
 */
using System;
using Rebex;
using Rebex.IO;

namespace pelletro
{
    /// <summary>
    /// Abstract base class of all transfer operations.
    /// </summary>
    abstract class TransferOperation
    {
        #region Fields

        /// <summary>
        /// Traversal stack. AddSourceItems seeds it with one entry per request, and yhajk pushes
        /// listed children on top of their parent. TraverseSources always works on the last entry,
        /// so children finish before their parent's second visit.
        /// </summary>
        protected System.Collections.Generic.List<TraversalEntry> oykzo;
        /// <summary>
        /// Ordered output of traversal, read by ProcessItems and RefreshListedItems. Files are
        /// added when prepared and directories on their second visit, so a directory always sits at
        /// a higher index than everything under it.
        /// </summary>
        protected System.Collections.Generic.List<TraversalEntry> uzzjq;
        /// <summary>
        /// Per-call state, replaced at the start of each vumgb call. It carries the action (wblmk),
        /// the flags behind zvnip, vtqnb and zivkj, the current paths dnfha, xpiwr and xxsmh, and
        /// the byte and file counters.
        /// </summary>
        protected TransferOperationInfo transferReport;
        /// <summary>
        /// Source-side separators, one or two distinct characters, built in vumgb. Source paths are
        /// trimmed, matched and checked with this array.
        /// </summary>
        protected char[] pdrxu;
        /// <summary>
        /// Target-side separators, built in vumgb like pdrxu. Target paths are trimmed with this
        /// array before they are joined or renamed.
        /// </summary>
        protected char[] cvrhf;

        #region == Copy of TransferRequest ==

        /// <summary>
        /// The request values given to vumgb. The entries of transferRequests are changed in place:
        /// SourcePath is normalized, and TargetPath is set when etosz is true.
        /// </summary>
        private TransferSourceCollection transferRequests;
        private string targetDirectory;
        private TransferMethod transferMethod;
        private MoveMode transferMoveMode;
        private LinkProcessingMode linkMode;
        private ActionOnExistingFiles existingFilesAction;

        #endregion // == Copy of TransferRequest ==

        /// <summary>
        /// Position in uzzjq during ProcessItems. SkipDirectoryContent moves it past skipped
        /// content and zlgym reads it, so it is shared state between these three methods.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Primary and alternate separator for each side, set by vumgb from zvnip. The primary and
        /// alternate can be the same character.
        /// </summary>
        private char sourceSeparator;
        private char sourceAltSeparator;
        private char targetSeparator;
        private char targetAltSeparator;
        /// <summary>
        /// Cache behind jejjx. It is filled on first use and is shared by all instances.
        /// </summary>
        private static char[] invalidLocalChars;

        #endregion // Fields

        protected TransferOperation()
        {
            // Both lists start empty here. They are filled only when vumgb runs.
            oykzo = new System.Collections.Generic.List<TraversalEntry>();
            uzzjq = new System.Collections.Generic.List<TraversalEntry>();
        }

        #region Abstract members

        /// <summary>
        /// Combined with the detailed flag in GetItem to choose zgvmn over absvr. ResolveLink and
        /// quife also read it to decide how links are loaded and classified.
        /// </summary>
        protected abstract bool kwpyj
        {
            get;
        }

        /// <summary>
        /// gnnbe and cxqqm are the non-local side's primary and alternate separators. vumgb assigns
        /// them to the target when zvnip is set and to the source otherwise.
        /// </summary>
        protected abstract char gnnbe
        {
            get;
        }

        protected abstract char cxqqm
        {
            get;
        }

        /// <summary>
        /// Characters that qwbcu rejects in a target name when zvnip is set (jejjx is used
        /// otherwise). ssfoc also passes them to the problem args under the same condition.
        /// </summary>
        protected abstract char[] vfhnj
        {
            get;
        }

        /// <summary>
        /// Normalizes a path on the non-local side. NormalizePath calls it after an empty path has
        /// already become "/".
        /// </summary>
        protected abstract string hfewr(string path);

        /// <summary>
        /// Detailed lookup. GetItem uses it when details are asked for and kwpyj is set, and
        /// ResolveLink uses it to load a link's target. Callers only catch wkpmu from it.
        /// </summary>
        protected abstract TransferItem zgvmn(string path, bool includingPermissions, TransferItem sourceItem);

        /// <summary>
        /// Plain lookup, used by GetItem and RefreshListedItems. A null result is treated as a
        /// missing item.
        /// </summary>
        protected abstract TransferItem absvr(string path, TransferItem itemForAttributes);

        /// <summary>
        /// Lists a directory on the side not served by ListLocalDirectory. PrepareItem calls it
        /// with addItems true during traversal, and DeleteItem deletes a directory only when the
        /// call with addItems false returns zero.
        /// </summary>
        protected abstract int fywml(TraversalEntry request, bool addItems);

        /// <summary>
        /// When this returns false, makhk throws the translated exception at once and no problem
        /// event is raised.
        /// </summary>
        protected abstract bool dfgdl();

        /// <summary>
        /// Builds the exception for request-level errors, such as a missing target directory or a
        /// path of the wrong kind. Callers throw the result, which ends the operation.
        /// </summary>
        protected abstract System.Exception lcnpi(string description);

        /// <summary>
        /// Builds an exception tagged with a TransferProblemType. The result is either thrown
        /// directly or handed to ssfoc as the problem to report.
        /// </summary>
        protected abstract System.Exception iitfi(string description, System.Exception innerException, TransferProblemType problemType);

        /// <summary>
        /// Creates a directory on the target side when zvnip is set. CreateDirectory passes
        /// transferReport.dnfha.
        /// </summary>
        protected abstract void erbpf(string path);

        /// <summary>
        /// Whole-file transfer used when zvnip is set; edmyg is the counterpart otherwise. Both
        /// receive TransferFile's overwrite flag as canResume.
        /// </summary>
        protected abstract long vfaoa(TransferItem sourceItem, TransferItem targetItem, string sourcePath, string targetPath, bool canResume);

        /// <summary>
        /// Ranged transfers used for restart and resume: hnkis when zvnip is set, qmljv otherwise.
        /// TransferFileData passes offset 0 for a restart and the existing target length for a
        /// resume.
        /// </summary>
        protected abstract long hnkis(TransferItem sourceItem, TransferItem targetItem, string sourcePath, string targetPath, long offset, long amount);
        protected abstract long edmyg(TransferItem sourceItem, TransferItem targetItem, string sourcePath, string targetPath, bool canResume);
        protected abstract long qmljv(TransferItem sourceItem, TransferItem targetItem, string sourcePath, string targetPath, long offset, long amount);

        /// <summary>
        /// Deletes an item on the non-local side. DeleteItemCore offers skip or retry only for
        /// failures thrown as wkpmu.
        /// </summary>
        protected abstract void ioatb(TransferItem itemToDelete, string itemPath);

        /// <summary>
        /// Called at the start of each pass of the traversal, processing, retry and delete loops,
        /// so it runs before every step that touches an item.
        /// </summary>
        protected abstract void eobcj();

        /// <summary>
        /// ssfoc calls this first and throws any non-null result instead of raising a problem
        /// event.
        /// </summary>
        protected abstract System.Exception durgd(System.Exception exception);

        /// <summary>
        /// Raises the problem event for ssfoc. The handler's answer is read back from
        /// SelectedAction and StringValue of the same args object.
        /// </summary>
        protected abstract void igcmi(TransferOperationProblemArgs eventArgs, TransferItem sourceItem, TransferItem targetItem);

        /// <summary>
        /// Stored in transferReport.ppwxe by vumgb, and from there passed into every
        /// TransferOperationProblemArgs.
        /// </summary>
        protected abstract object vldbk
        {
            get;
        }

        /// <summary>
        /// Gates used by RaiseStatus: lspsc for traversal statuses, tfxfn for transfer progress and
        /// jtvow for delete progress.
        /// </summary>
        protected abstract bool lspsc
        {
            get;
        }

        protected abstract bool tfxfn
        {
            get;
        }

        protected abstract bool jtvow
        {
            get;
        }

        /// <summary>
        /// These three receive the args that ProgressEventArgsBuilder builds in RaiseStatus, after
        /// RaiseStatus has filtered the status.
        /// </summary>
        protected abstract void RaiseTraversing(object buffer);

        protected abstract void RaiseTransferProgressChanged(object buffer);

        protected abstract void RaiseDeleteProgressChanged(object buffer);

        #endregion // Abstract members

        #region TransferRequest properties

        protected char[] ihyxj
        {
            // Local-side separators: pdrxu when zvnip is set (the source side is local), cvrhf
            // otherwise. The value is only meaningful after vumgb has built both arrays.
            get { return fojva(pdrxu, cvrhf); }
        }

        protected char[] tkrue
        {
            // The non-local side's separators, the counterpart of ihyxj. GetItem and ccwzh trim
            // non-local paths with it.
            get { return jomgj(pdrxu, cvrhf); }
        }

        #endregion // TransferRequest properties

        #region TransferReport properties

        /// <summary>
        /// Decides which side is local. When true, source lookups go to GetLocalItem and target
        /// lookups to zgvmn or absvr, and fojva returns its first argument.
        /// </summary>
        protected bool zvnip
        {
            get
            {
                return transferReport.ipucq;
            }
        }

        /// <summary>
        /// Part of rbbha. ResolveLink also uses it to forbid following links when kwpyj is false.
        /// </summary>
        protected bool vtqnb
        {
            get
            {
                return transferReport.adecy;
            }
        }

        /// <summary>
        /// True when either flag is set. Through etosz it decides whether target paths are
        /// computed, and in IsDirectoryIncluded it keeps every directory that received content.
        /// </summary>
        protected bool rbbha
        {
            get
            {
                return (zvnip || vtqnb);
            }
        }

        /// <summary>
        /// When set, ProcessItems deletes every entry instead of transferring it, and DeleteItem
        /// re-reads and counts items. In IsDirectoryIncluded only the directory pattern counts.
        /// ProcessItems logs this mode as "by delete request".
        /// </summary>
        protected bool zivkj
        {
            get
            {
                return transferReport.ijbjr;
            }
        }

        protected bool xdnog
        {
            get
            {
                return transferReport.hthec;
            }
        }

        protected bool etosz
        {
            // Same value as rbbha. vumgb sets each request's TargetPath and TraverseSources
            // computes entry target paths only when it is true.
            get { return rbbha; }
        }

        protected bool ohyda
        {
            // True for any move. A file is then deleted after its successful transfer.
            get { return (transferMethod == TransferMethod.Move); }
        }

        protected bool opjzf
        {
            // True only for MoveMode.All. Directories are then also deleted after their content
            // has been handled.
            get { return (transferMethod == TransferMethod.Move) && (transferMoveMode == MoveMode.All); }
        }

        #endregion // TransferReport properties

        #region TransferBuffer properties

        protected virtual ItemDateTimes zwmis
        {
            // Which timestamps TransferFileData copies to the target. The base None skips that
            // step, so qbixo and SetLocalTimes run only when a subclass overrides this.
            get { return ItemDateTimes.None; }
        }

        protected virtual TimeComparisonGranularity rzyvk
        {
            // Granularity passed to ComparePathTimestamps when the existing-file action is
            // OverwriteOlder.
            get { return TimeComparisonGranularity.None; }
        }

        protected virtual ChecksumAlgorithm bbvph
        {
            // Passed to each TransferOperationProblemArgs as a nullable checksum algorithm.
            get { return default(ChecksumAlgorithm); }
        }

        protected virtual bool hwgfl
        {
            // When true, non-local sources are looked up again in PrepareItem and TransferFile,
            // and deletions re-read items in zivkj mode. With the base false, non-local sources
            // keep the item obtained from listing.
            get { return false; }
        }

        protected virtual bool noovk
        {
            // Passed to CombinePathTrimPath when a local path is normalized.
            get { return false; }
        }

        protected virtual bool whttg
        {
            // Lets quife and ResolveLink treat non-local items that are neither file nor directory
            // as files.
            get { return false; }
        }

        protected virtual bool gxmlr
        {
            // CheckTargetDirectory throws for a missing target directory when the flag for the
            // current side is true: gxmlr when zvnip is set, zuuft otherwise. Both default to
            // true.
            get { return true; }
        }

        protected virtual bool zuuft
        {
            get { return true; }
        }

        protected virtual string houev
        {
            // A local full path to leave out. With zvnip set, AddSourceItems refuses it as a
            // source, and ListLocalDirectory skips it among listed files and subdirectories. Null
            // turns both checks off.
            get { return null; }
        }

        #endregion // TransferBuffer properties

        #region Helpers

        protected virtual string qsooq(string path)
        {
            // Message for the exception AddSourceItems throws when a source equals houev.
            return string.Format("Cannot transfer the directory '{0}' onto itself.", path);
        }

        protected static char[] jejjx
        {
            // Characters invalid in local file names. They are fetched once and kept in the static
            // cache.
            get
            {
                if (invalidLocalChars == null)
                {
                    invalidLocalChars = SpecialFolders.GetInvalidFileNameChars();
                }

                return invalidLocalChars;
            }
        }

        /// <summary>
        /// Maps the request's ActionOnExistingFiles to the default action offered with a FileExists
        /// problem. Example: ResumeIfPossible with a 100-byte source and a 40-byte existing file
        /// gives Resume. With a 40-byte source, canResume is false and the result is Skip.
        /// </summary>
        private static pdfhk GetExistingFileStrategy(ActionOnExistingFiles action, bool targetIsFile, bool canResume)
        {
            switch (action)
            {
                case ActionOnExistingFiles.SkipAll:
                    return pdfhk.Skip;
                case ActionOnExistingFiles.OverwriteAll:
                    return pdfhk.Overwrite;
                case ActionOnExistingFiles.OverwriteOlder:
                    return pdfhk.OverwriteOlder;
                case ActionOnExistingFiles.OverwriteDifferentSize:
                    return pdfhk.OverwriteDifferentSize;
                case ActionOnExistingFiles.OverwriteDifferentChecksum:
                    return pdfhk.OverwriteDifferentChecksum;
                case ActionOnExistingFiles.ResumeIfPossible:
                    // If the existing target is not a file, resuming makes no sense, so the result
                    // is ThrowException. If the target is a file that cannot be resumed, the result is
                    // Skip.
                    if (!targetIsFile)
                    {
                        return pdfhk.ThrowException;
                    }

                    return canResume ? pdfhk.Resume : pdfhk.Skip;
                case ActionOnExistingFiles.Rename:
                    return pdfhk.Rename;
                case ActionOnExistingFiles.ThrowException:
                    return pdfhk.ThrowException;
                default:
                    throw new ArgumentException("Unknown action on existing files.", "action");
            }
        }

        /// <summary>
        /// Maps the link mode to the default action offered with a LinkDetected problem.
        /// ResolveLink may still turn FollowLink into ThrowException.
        /// </summary>
        private static pdfhk GetLinkStrategy(LinkProcessingMode mode)
        {
            switch (mode)
            {
                case LinkProcessingMode.FollowLinks:
                    return pdfhk.FollowLink;
                case LinkProcessingMode.SkipLinks:
                    return pdfhk.Skip;
                case LinkProcessingMode.ThrowExceptionOnLinks:
                    return pdfhk.ThrowException;
                default:
                    throw new ArgumentException("Unknown link processing mode.", "mode");
            }
        }

        protected bool esmhn(bool isSource)
        {
            // True when the side named by isSource is the local one. Example: with zvnip true,
            // esmhn(true) is true, so GetItem sends source paths to GetLocalItem.
            return zvnip == isSource;
        }

        protected bool rdaxy(bool isSource)
        {
            // The negation of esmhn: true when the named side is the non-local one. quife relies
            // on it.
            return !(zvnip == isSource);
        }

        protected T fojva<T>(T localValue, T remoteValue)
        {
            // Returns the local-side value: localValue when zvnip is set, remoteValue otherwise.
            // jomgj returns the other value.
            return zvnip ? localValue : remoteValue;
        }

        protected T jomgj<T>(T localValue, T remoteValue)
        {
            return zvnip ? remoteValue : localValue;
        }

        protected string golgg(string path, string translatedPath)
        {
            // Given a source path and its target path, golgg returns the local one and vzngd the
            // other. Callers pass these to njygs as the local and remote path.
            return fojva(path, translatedPath);
        }

        protected string vzngd(string path, string translatedPath)
        {
            return jomgj(path, translatedPath);
        }

        protected TransferItem poyoe(TransferItem item, TransferItem otherItem)
        {
            // poyoe returns its first argument when zvnip is set and its second otherwise; kyqzm
            // does the reverse. Callers put the poyoe result in the targetItem slot of makhk and
            // ssfoc, which ssfoc casts to LocalItem, and the kyqzm result in the sourceItem slot.
            return fojva(item, otherItem);
        }

        protected TransferItem kyqzm(TransferItem item, TransferItem otherItem)
        {
            return jomgj(item, otherItem);
        }

        protected virtual void rlnkt()
        {
            // Hook called once after initialization and before traversal. The base only logs.
            Log("Transfer prepared.");
        }

        protected virtual void kjafn()
        {
            // Hook called after processing or refresh. Completed is raised for every action except
            // Listing.
            if (transferReport.wblmk != TransferAction.Listing)
            {
                RaiseStatus(TransferStatus.Completed);
            }

            Log("Transfer finished.");
        }

        private string NormalizePath(string path, bool isSource)
        {
            // A null or empty path is treated as the root "/".
            if (string.IsNullOrEmpty(path))
            {
                path = "/";
            }

            // Non-local paths go to hfewr. Local paths are made absolute by gwytt.GetFullPath and
            // then passed with ihyxj and noovk to CombinePathTrimPath.
            if (!esmhn(isSource))
            {
                return hfewr(path);
            }

            path = gwytt.GetFullPath(path);
            return SpecialFolders.CombinePathTrimPath(path, ihyxj, true, noovk);
        }

        protected static string qehow(string path, char[] separators, char separator, bool keepTrailingSeparator)
        {
            // Returns the last segment after trailing separators are dropped. One separator is
            // added back when the path had one and either keepTrailingSeparator is set or nothing
            // is left after trimming. Example with "/": "a/b/" gives "b/" when keeping and "b"
            // when not, and "/" trims to "" and gives "/".
            string trimmed = path.TrimEnd(separators);
            bool hadTrailingSeparator = path.Length > trimmed.Length;

            int index = TextHelper.LastSeparatorIndex(trimmed, separators);
            string name = (index < 0) ? trimmed : trimmed.Substring(index + 1);

            if ((keepTrailingSeparator || trimmed.Length == 0) && hadTrailingSeparator)
            {
                return name + separator;
            }

            return name;
        }

        private static string ReplaceFileName(string path, char[] separators, string newName)
        {
            // Swaps the last segment for newName after trailing separators are dropped; a path
            // with no separator becomes newName itself. Example with "/": "dir/old/" and "new"
            // give "dir/new".
            path = path.TrimEnd(separators);

            int index = TextHelper.LastSeparatorIndex(path, separators);
            if (index >= 0)
            {
                return path.Substring(0, index + 1) + newName;
            }

            return newName;
        }

        private string GetTargetPath(TraversalEntry item)
        {
            // Computes where an entry lands on the target side. Example with source separator "/"
            // only and target "\" (alternate "/"): request "/src" to "C:\dst" and entry
            // "/src/a/b.txt" give relative "/a/b.txt", converted to "\a\b.txt" and joined as
            // "C:\dst\a\b.txt".
            string path = item.SourcePath;
            TransferSource request = item.Source;
            string relativePath;

            if (request.Options.Flatten)
            {
                // A flattened request maps every directory onto its TargetPath and every file onto
                // TargetPath plus the file's bare name.
                if (item.Item.IsDirectory)
                {
                    return request.TargetPath;
                }

                relativePath = qehow(path, pdrxu, targetSeparator, false);
            }
            else
            {
                // A path no longer than the request's own source path is the request root, which
                // maps onto the request's TargetPath.
                if (path.Length <= request.SourcePath.Length)
                {
                    return request.TargetPath;
                }

                // The prefix check ignores case, so "/SRC/x" is accepted under "/src".
                if (!path.StartsWith(request.SourcePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(string.Format("Path '{0}' is not within '{1}'.", path, request.SourcePath));
                }

                relativePath = path.Substring(request.SourcePath.Length);
            }

            if (relativePath.Length == 0)
            {
                return request.TargetPath;
            }

            // When the relative part starts with a character that is a separator only on the
            // target side, ilahz would merge it with the base. Instead one target separator is
            // inserted in front of it after the target path's trailing separators are trimmed.
            bool startsWithSourceSeparator = relativePath[0] == sourceSeparator || relativePath[0] == sourceAltSeparator;
            bool startsWithTargetSeparator = relativePath[0] == targetSeparator || relativePath[0] == targetAltSeparator;

            if (startsWithTargetSeparator && !startsWithSourceSeparator)
            {
                return request.TargetPath.TrimEnd(cvrhf) + targetSeparator + ConvertSeparators(relativePath);
            }

            return ilahz(request.TargetPath, ConvertSeparators(relativePath), false);
        }

        private string ConvertSeparators(string path)
        {
            // Only the target's primary separator is produced: the source's primary and, when
            // distinct, its alternate are replaced by it.
            if (sourceSeparator != targetSeparator)
            {
                path = path.Replace(sourceSeparator, targetSeparator);
            }

            if (!(sourceAltSeparator == targetSeparator || sourceSeparator == sourceAltSeparator))
            {
                path = path.Replace(sourceAltSeparator, targetSeparator);
            }

            return path;
        }

        protected string ilahz(string basePath, string relativePath, bool useSourceSeparators)
        {
            // Joins two parts with exactly one separator between them. Example with "/": "a" and
            // "b" give "a/b", "a/" and "/b" give "a/b", and "a/" and "b" give "a/b". An empty base
            // returns the relative part unchanged.
            if (basePath.Length == 0)
            {
                return relativePath;
            }

            // useSourceSeparators picks the side. Only the chosen side's primary separator is
            // inserted, while both of its characters are recognised at the join.
            char separator = useSourceSeparators ? sourceSeparator : targetSeparator;
            char altSeparator = useSourceSeparators ? sourceAltSeparator : targetAltSeparator;

            bool baseEndsWithSeparator = basePath[basePath.Length - 1] == separator || basePath[basePath.Length - 1] == altSeparator;
            bool relativeStartsWithSeparator = relativePath.Length > 0 && (relativePath[0] == separator || relativePath[0] == altSeparator);

            if (!relativeStartsWithSeparator && !baseEndsWithSeparator)
            {
                return basePath + separator + relativePath;
            }

            if (relativeStartsWithSeparator && baseEndsWithSeparator)
            {
                return basePath.TrimEnd(separator, altSeparator) + relativePath;
            }

            return basePath + relativePath;
        }

        protected bool qwbcu(string name)
        {
            // Checks a name against the target side's forbidden characters: vfhnj when zvnip is
            // set, the local jejjx otherwise. An empty name always fails.
            if (name.Length > 0)
            {
                return name.IndexOfAny(zvnip ? vfhnj : jejjx) < 0;
            }

            return false;
        }

        protected string ccwzh(TransferItem item, string path)
        {
            // Reduces a non-local path to a name. A path without any tkrue character is returned
            // as is, and a path equal to item's path apart from edge separators gives item.Name.
            // Any other path gives its last segment through qehow.
            if (path.IndexOfAny(tkrue) < 0)
            {
                return path;
            }

            if (item != null && item.Path.Trim(tkrue) == path.Trim(tkrue))
            {
                return item.Name;
            }

            return qehow(path, tkrue, gnnbe, false);
        }

        protected void oiazb(string basePath, string path, out string fullPath, out string relativePath)
        {
            // Splits a path into full and relative forms against basePath. Example: base "/a" and
            // path "/a/b/c" give relative "b/c", skipping one character after the base, and full
            // "/a/b/c". A path without source separators is treated as relative and joined to the
            // base.
            if (path.IndexOfAny(pdrxu) < 0)
            {
                relativePath = path;
                fullPath = ilahz(basePath, relativePath, true);
                return;
            }

            int index = path.IndexOf(basePath, StringComparison.OrdinalIgnoreCase);
            if (index >= 0 && path.Length > index + basePath.Length)
            {
                fullPath = path;
                relativePath = fullPath.Substring(index + basePath.Length + 1);
                return;
            }

            relativePath = path;
            fullPath = ilahz(basePath, relativePath, true);
        }

        protected void yhajk(TraversalEntry parent, TransferItem item)
        {
            // Pushes a listed child onto oykzo under the parent's request. Inside a followed link
            // the child's LinkPath extends the parent's with the child's name: "/l" and "x" give
            // "/l/x" with "/". Otherwise a link child starts its own LinkPath and other children
            // get none.
            string linkPath = parent.LinkPath;

            if (linkPath != null)
            {
                linkPath = linkPath + sourceSeparator + item.Name;
            }
            else if (item.IsLink)
            {
                linkPath = item.Path;
            }

            oykzo.Add(new TraversalEntry(item, parent.Source, linkPath));
        }

        private void AddSourceItems(TransferItem targetItem)
        {
            // Each request's SourcePath is normalized in place, and one stack entry is pushed per
            // request, in request order. A missing source throws through vjlai, and an item that
            // is neither directory, link nor a file per quife throws through lcnpi. Both end the
            // operation before traversal starts.
            foreach (TransferSource request in transferRequests)
            {
                Log("Normalizing source path '{0}'", request.SourcePath);
                request.SourcePath = NormalizePath(request.SourcePath, true);
                Log("Source path normalized to '{0}'", request.SourcePath);

                // With zvnip set, a source equal to houev (ignoring case) is refused before any
                // lookup.
                if (zvnip && houev != null && houev.Equals(request.SourcePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(qsooq(request.SourcePath));
                }

                TransferItem item = GetItem(request.SourcePath, true, false, targetItem);

                if (item == null)
                {
                    throw vjlai(string.Format("Source item '{0}' was not found.", request.SourcePath));
                }

                if (!item.IsDirectory && !item.IsLink && !quife(item.Item, true))
                {
                    throw lcnpi(string.Format("'{0}' refers to an item that is neither file nor directory.", request.SourcePath));
                }

                // A link source keeps its request path as LinkPath, so links followed below it can
                // be recognised.
                oykzo.Add(new TraversalEntry(item, request, item.IsLink ? request.SourcePath : null));
            }
        }

        private void CheckTargetDirectory()
        {
            Log("Normalizing target path '{0}'", targetDirectory);
            // targetDirectory is normalized in place before any check. vumgb later builds request
            // target paths from the normalized value.
            targetDirectory = NormalizePath(targetDirectory, false);
            Log("Target path normalized to '{0}'", targetDirectory);

            string trimmedPath = targetDirectory.TrimEnd(cvrhf);
            // The root, empty or "/" after trimming, is accepted without a lookup.
            if (trimmedPath.Length == 0 || trimmedPath.Equals("/", StringComparison.Ordinal))
            {
                return;
            }

            TransferItem item = GetItem(targetDirectory, false, true);

            // A missing directory is an error only if the flag for the current side is set. An
            // existing item that is not a directory is always an error.
            if (item == null)
            {
                if (zvnip ? gxmlr : zuuft)
                {
                    throw lcnpi(string.Format("Target directory '{0}' does not exist.", targetDirectory));
                }

                return;
            }

            if (!item.IsDirectory)
            {
                throw lcnpi(string.Format("'{0}' is not a directory.", targetDirectory));
            }
        }

        /// <summary>
        /// uzzjq is processed from its end towards index 0. A directory's content sits at lower
        /// indices than the directory itself, so this walks down from the current directory and
        /// consumes its content. Skipped files still count towards ProcessedFiles and ProcessedBytes, which keeps the
        /// progress totals consistent.
        /// </summary>
        private void SkipDirectoryContent()
        {
            string directoryPath = uzzjq[currentIndex].SourcePath;

            Log("Skipping content of directory '{0}'", directoryPath);

            // Example: with currentIndex 5 at "/d", entries 4 and 3 under "/d" and entry 2 outside
            // it, the loop stops at 2. The increment then makes it 3, and the decrement in
            // ProcessItems moves on to 2.
            currentIndex--;
            while (currentIndex >= 0)
            {
                TraversalEntry item = uzzjq[currentIndex];

                if (!IsInDirectory(item.SourcePath, directoryPath))
                {
                    break;
                }

                if (item.Item.IsFile)
                {
                    transferReport.ProcessedFiles += 1;
                    transferReport.ProcessedBytes += item.Item.Length;
                }

                currentIndex--;
            }

            // The loop stops either at index -1 or on the first entry outside directoryPath.
            // The increment undoes that last step, so the caller's own decrement lands on that
            // first unskipped entry.
            currentIndex++;
        }

        private bool IsInDirectory(string path, string directoryPath)
        {
            // Any path that starts with directoryPath counts as inside it, ignoring case.
            return path.StartsWith(directoryPath, StringComparison.OrdinalIgnoreCase);
        }

        protected TraversalEntry zlgym()
        {
            // Returns the entry ProcessItems will handle after the current one, or null when the
            // current one is at index 0.
            if (currentIndex == 0)
            {
                return null;
            }

            return uzzjq[currentIndex - 1];
        }

        private void RefreshListedItems()
        {
            // Runs only for the Listing action. Every entry passes through ReplaceItem, including
            // entries not flagged NeedsDetails, which get their own item back.
            for (int index = 0; index < uzzjq.Count; index++)
            {
                TransferItem item = uzzjq[index].Item;

                // Only items flagged NeedsDetails are fetched again. A missing item ends the listing with
                // an error.
                if (item.NeedsDetails)
                {
                    item = absvr(uzzjq[index].Item.Path, null);
                }

                if (item == null)
                {
                    throw lcnpi(string.Format("Cannot find item '{0}'{1}.", uzzjq[index].Item.Path, uzzjq[index].Item.IsFile ? " (file)" : " (directory)"));
                }

                uzzjq[index].ReplaceItem(item);
            }
        }

        #endregion // Helpers

        #region Structure of transfer implementation

        /// <summary>
        /// Core transfer operation method that expects all of its parameters to be valid
        /// and implements the transfer operation itself.
        /// </summary>
        protected void vumgb(TransferAction action, TransferSourceCollection requests, string itemSystemPath, TransferMethod method, MoveMode moveMode, LinkProcessingMode linkProcessingMode, ActionOnExistingFiles existingItemConfirmation, TransferItem targetItem)
        {
            // A single source is logged by its path, several by their count.
            Log("A transfer {0} with {1}, '{2}', {3}, {4}, {5}, {6} has been requested.", action, requests.Count == 1 ? string.Format("a source path '{0}'", requests[0].SourcePath) : string.Format("{0} source paths", requests.Count), itemSystemPath, method, moveMode, linkProcessingMode, existingItemConfirmation);

            #region Initialization

            // A new report is created for each call. vldbk is kept in ppwxe so that every problem
            // event carries it.
            transferReport = new TransferOperationInfo(action, false, false);
            transferReport.ppwxe = vldbk;

            #region Copy transfer request
            transferRequests = requests;
            targetDirectory = itemSystemPath;
            transferMethod = method;
            transferMoveMode = moveMode;
            linkMode = linkProcessingMode;
            existingFilesAction = existingItemConfirmation;
            #endregion // Copy transfer request

            // When zvnip is set, the source side uses the local separators and the target side uses
            // gnnbe and cxqqm, and the reverse otherwise. pdrxu and cvrhf hold each side's
            // distinct separators.
            if (zvnip)
            {
                sourceSeparator = SpecialFolders.DirectorySeparatorChar;
                sourceAltSeparator = SpecialFolders.AltDirectorySeparatorChar;
                targetSeparator = this.gnnbe;
                targetAltSeparator = this.cxqqm;
            }
            else
            {
                sourceSeparator = this.gnnbe;
                sourceAltSeparator = this.cxqqm;
                targetSeparator = SpecialFolders.DirectorySeparatorChar;
                targetAltSeparator = SpecialFolders.AltDirectorySeparatorChar;
            }

            if (sourceSeparator == sourceAltSeparator)
            {
                pdrxu = new char[] { sourceSeparator };
            }
            else
            {
                pdrxu = new char[] { sourceSeparator, sourceAltSeparator };
            }

            if (targetSeparator == targetAltSeparator)
            {
                cvrhf = new char[] { targetSeparator };
            }
            else
            {
                cvrhf = new char[] { targetSeparator, targetAltSeparator };
            }

            // When target paths are needed, the local side is checked first: sources then target
            // when zvnip is set, target then sources otherwise. Without etosz only the sources are
            // added and no TargetPath is set.
            if (etosz)
            {
                if (zvnip)
                {
                    AddSourceItems(targetItem);
                    CheckTargetDirectory();
                }
                else
                {
                    CheckTargetDirectory();
                    AddSourceItems(targetItem);
                }

                foreach (TransferSource request in transferRequests)
                {
                    #region Translate path

                    // With vdksp set, the source's last segment, with any trailing separator kept,
                    // is placed under the target directory; otherwise the request maps straight
                    // onto targetDirectory. If qwbcu rejects that segment, it is appended after
                    // one target separator rather than joined through ilahz.
                    if (request.vdksp)
                    {
                        string trailedRemotePath = qehow(request.SourcePath, pdrxu, targetSeparator, true);

                        if (!qwbcu(trailedRemotePath))
                        {
                            request.TargetPath = targetDirectory + targetSeparator + trailedRemotePath;
                        }
                        else
                        {
                            request.TargetPath = ilahz(targetDirectory, trailedRemotePath, false);
                        }
                    }
                    else
                    {
                        request.TargetPath = targetDirectory;
                    }

                    #endregion // Translate path
                }
            }
            else
            {
                AddSourceItems(targetItem);
            }

            // rlnkt runs only after initialization has succeeded; any throw above it ends the call
            // first.
            rlnkt();

            #endregion // Initialization

            #region Transfer

            TraverseSources();

            #endregion // Transfer

            #region Finalization

            // A listing only refreshes the gathered entries. Uploading, downloading and deleting
            // all go through ProcessItems, which chooses between transfer and deletion from zivkj.
            switch (action)
            {
                case TransferAction.Uploading:
                case TransferAction.Downloading:
                case TransferAction.Deleting:
                    ProcessItems();
                    break;
                case TransferAction.Listing:
                    RefreshListedItems();
                    break;
                default:
                    throw new ArgumentException("TransferOperation only support Upload, Download or Delete", "operation.Action");
            }
            // kjafn is reached only when processing or the refresh did not throw.
            kjafn();

            #endregion // Finalization
        }

        /// <summary>
        /// Traverses the source items to be transferred.
        /// </summary>
        private void TraverseSources()
        {
            // With no sources, not even TraversalStarted is raised.
            if (oykzo.Count == 0)
            {
                return;
            }

            // The first request's item and paths are made current before TraversalStarted is
            // raised.
            transferReport.njygs(oykzo[0].Item.Item, vzngd(transferRequests[0].SourcePath, transferRequests[0].TargetPath), golgg(transferRequests[0].SourcePath, transferRequests[0].TargetPath));

            // transfer_report supplies the item and paths passed back to njygs in the finally
            // block, after traversal has changed the current ones.
            TransferOperationInfo transfer_report = transferReport.qcyyy();
            RaiseStatus(TransferStatus.TraversalStarted);

            // Starts as failed so that a throw from the loop reports TraversalFailed, which
            // RaiseStatus drops. Only normal completion switches it to TraversalFinished.
            TransferStatus status = TransferStatus.TraversalFailed;

            try
            {
                #region Traverse queue

                // oykzo is used as a stack, and every entry is visited twice. The first visit
                // (Prepared false) prepares the entry, and for a directory PrepareItem pushes its
                // children above it. The second visit comes after all children are done. It may
                // then add the directory to uzzjq, so a directory always follows its content in
                // uzzjq.
                while (oykzo.Count > 0)
                {
                    eobcj();

                    TraversalEntry item = oykzo[oykzo.Count - 1];

                    if (item.Prepared)
                    {
                        #region Traversed item

                        // On the second visit, files and excluded directories are only popped. A
                        // directory with ContentSkipped is not reported as traversed, but it can
                        // still be included.
                        if (item.Item.IsDirectory && !item.Excluded)
                        {
                            if (!item.ContentSkipped)
                            {
                                transferReport.njygs(item.Item.Item, vzngd(item.SourcePath, item.TargetPath), golgg(item.SourcePath, item.TargetPath));

                                RaiseStatus(TransferStatus.DirectoryTraversed);
                            }

                            if (IsDirectoryIncluded(item))
                            {
                                uzzjq.Add(item);
                            }
                        }

                        oykzo.RemoveAt(oykzo.Count - 1);

                        #endregion
                    }
                    else
                    {
                        #region Initialize item for traversing

                        item.Prepared = true;
                        // cidfs records uzzjq.Count now. If the count is unchanged on the second
                        // visit, nothing below this directory was added.
                        item.cidfs = uzzjq.Count;

                        if (etosz)
                        {
                            // The target path is computed once per entry, on its first visit, from
                            // the request's TargetPath.
                            item.TargetPath = GetTargetPath(item);
                        }

                        if (!item.Item.IsLink)
                        {
                            // A non-link directory that the patterns do not allow to traverse gets
                            // ContentSkipped and is never listed. It is popped on its next pass.
                            if (!item.Item.IsFile && item.Item.IsDirectory && !item.Matches(pdrxu, FileSetMatchMode.TraverseDirectory))
                            {
                                item.ContentSkipped = true;
                                continue;
                            }
                        }
                        else if (!item.Item.IsFile)
                        {
                            // An unresolved link is excluded early only when no pattern could use
                            // it. This saves resolving links that would be dropped anyway.
                            if (item.Item.IsDirectory)
                            {
                                if (!item.Matches(pdrxu, FileSetMatchMode.TraverseDirectory) && !IsDirectoryIncluded(item))
                                {
                                    item.Excluded = true;
                                    continue;
                                }
                            }
                            else if (!item.Matches(pdrxu, FileSetMatchMode.MatchFile) && !item.Matches(pdrxu, FileSetMatchMode.TraverseDirectory) && !IsDirectoryIncluded(item))
                            {
                                item.Excluded = true;
                                continue;
                            }
                        }

                        // PrepareItem may push children above this entry; they are all handled
                        // before the entry is visited again.
                        PrepareItem(item);

                        #endregion
                    }
                }

                #endregion

                status = TransferStatus.TraversalFinished;
            }
            finally
            {
                transferReport.njygs(transfer_report.Item, transfer_report.dnfha, transfer_report.xpiwr);
                RaiseStatus(status);
            }
        }

        /// <summary>
        /// Determines whether the specified directory is to be included into the transferred items.
        /// </summary>
        private bool IsDirectoryIncluded(TraversalEntry request)
        {
            // A request root is included exactly when its request has vdksp set.
            if (request.SourcePath.Length <= request.Source.SourcePath.Length)
            {
                return request.Source.vdksp;
            }

            // In zivkj mode only the MatchDirectory pattern decides, whatever the content.
            if (zivkj)
            {
                return request.Matches(pdrxu, FileSetMatchMode.MatchDirectory);
            }

            bool hasContent = !(request.cidfs == uzzjq.Count);

            // Example: with ContainingDirectoriesIncluded, a directory whose cidfs was 3 while
            // uzzjq.Count is now 5 has content and is included without checking its own pattern.
            // With the count still 3, it also needs EmptyDirectoriesIncluded and a pattern match.
            if (request.Source.Options.ContainingDirectoriesIncluded || rbbha)
            {
                if (hasContent)
                {
                    return true;
                }

                return request.Source.Options.EmptyDirectoriesIncluded && request.Matches(pdrxu, FileSetMatchMode.MatchDirectory);
            }

            // Without those options a directory must match MatchDirectory and either have content
            // or be allowed as an empty directory.
            if (hasContent || request.Source.Options.EmptyDirectoriesIncluded)
            {
                return request.Matches(pdrxu, FileSetMatchMode.MatchDirectory);
            }

            return false;
        }

        #endregion // Structure of transfer implementation

        #region Directory preparation methods

        private void PrepareItem(TraversalEntry request)
        {
            // The entry's item and paths become current so that any problem raised below is
            // reported against them.
            transferReport.njygs(request.Item.Item, vzngd(request.SourcePath, request.TargetPath), golgg(request.SourcePath, request.TargetPath));

            #region Get item

            // When zvnip or hwgfl is set, the source is looked up again. A null result becomes a
            // wkpmu with no message, so missing and unreadable items share the same skip-or-retry
            // handling.
            if (zvnip || hwgfl)
            {
                try
                {
                    TransferItem localItem = GetItem(request.SourcePath, true, false, request.Item);

                    if (localItem == null)
                    {
                        throw new wkpmu((string)null, (Exception)null);
                    }

                    request.ReplaceItem(localItem);

                    transferReport.njygs(localItem.Item, transferReport.dnfha, transferReport.xpiwr);
                }
                catch (wkpmu ex)
                {
                    pdfhk g;
                    string msg = string.Format("Cannot find item '{0}'{1}.", request.SourcePath, request.Item.IsLink ? " (link)" : (request.Item.IsDirectory ? " (directory)" : " (file)"));
                    TransferProblemType problemType = request.Item.IsLink ? TransferProblemType.CannotResolveLink : (request.Item.IsDirectory ? TransferProblemType.CannotFindDirectory : TransferProblemType.CannotFindFile);
                    // The allowed responses are limited to pdfhk.SkipOrRetry; ssfoc throws for
                    // Cancel, ThrowException and anything outside that set.
                    makhk(ex.InnerException, msg, problemType, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.SkipOrRetry, out g);

                    if (g == pdfhk.Skip)
                    {
                        // Excluded marks the entry as excluded. On its second visit it is popped
                        // without being added to uzzjq.
                        request.Excluded = true;
                    }

                    if (g == pdfhk.Retry)
                    {
                        // Clearing Prepared makes TraverseSources prepare this entry again on its
                        // next pass, which retries the lookup.
                        request.Prepared = false;
                    }

                    return;
                }
            }

            #endregion

            #region Link

            if (request.Item.IsLink)
            {
                pdfhk linkResponse;
                // If the link is followed, ResolveLink replaces the entry's item with the link
                // target, so the checks below see the target's kind.
                ResolveLink(request, pdfhk.SkipRetryOrFollowLink, out linkResponse);

                if (linkResponse == pdfhk.Skip)
                {
                    request.Excluded = true;
                    return;
                }

                if (linkResponse == pdfhk.Retry)
                {
                    request.Prepared = false;
                    return;
                }

                // A followed link to a directory that the patterns do not allow to traverse is
                // treated like any such directory: it is kept, but not listed.
                if (request.Item.IsDirectory && !request.Matches(pdrxu, FileSetMatchMode.TraverseDirectory))
                {
                    request.ContentSkipped = true;
                    return;
                }
            }

            #endregion

            if (request.Item.IsDirectory)
            {
                #region Directory's related

                if (request.Source.Options.Flatten)
                {
                    // Under Flatten a directory's content lands directly in the request's
                    // TargetPath, so the current target path is reset to it.
                    request.TargetPath = request.Source.TargetPath;

                    transferReport.njygs(transferReport.Item, vzngd(request.SourcePath, request.TargetPath), golgg(request.SourcePath, request.TargetPath));
                }

                // In zivkj mode a link to a directory is counted in nmwly but not listed. Whether
                // the link is kept is decided on its second visit.
                if (zivkj && request.Item.IsLink)
                {
                    transferReport.nmwly += 1;
                    return;
                }

                bool success = false;
                // sC marks the stack height before listing, so children pushed before a failure
                // can be removed.
                int sC = oykzo.Count;

                try
                {
                    Log("Initializing directory '{0}' for traversing", request.SourcePath);

                    RaiseStatus(TransferStatus.DirectoryListing);

                    // Local directories are listed by ListLocalDirectory and others by fywml; both
                    // are asked to add the children.
                    if (zvnip)
                    {
                        ListLocalDirectory(request, true);
                    }
                    else
                    {
                        fywml(request, true);
                    }

                    success = true;
                }
                catch (wkpmu ex)
                {
                    pdfhk g;
                    makhk(ex.InnerException, ex.Message, TransferProblemType.CannotReadFromDirectory, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.SkipOrRetry, out g);

                    // Children pushed before the failure are discarded, so a retry lists the
                    // directory from scratch and a skip leaves none of its content.
                    if (sC != oykzo.Count)
                    {
                        #region Remove nested files
                        oykzo.RemoveRange(sC, oykzo.Count - sC);
                        #endregion // Remove nested files
                    }

                    if (g == pdfhk.Retry)
                    {
                        // Clearing Prepared leaves the entry on top of the stack as not yet visited,
                        // so the next loop pass prepares it again. This is how a retry works here.
                        request.Prepared = false;
                    }
                    else
                    {
                        RaiseStatus(TransferStatus.DirectoryListingSkipped);
                    }
                }
                finally
                {
                    // Any failure also raises DirectoryListingFailed, including one the user
                    // retries; RaiseStatus drops this status.
                    if (!success)
                    {
                        RaiseStatus(TransferStatus.DirectoryListingFailed);
                    }
                }

                #endregion // Directory's related
            }
            else if (quife(request.Item.Item, true))
            {
                #region File

                // A file at the request root is allowed only when the request's gzsug is set.
                // Otherwise the operation stops, because a directory path was expected.
                if (request.SourcePath.Length <= request.Source.SourcePath.Length)
                {
                    #region Translation exception
                    if (!request.Source.gzsug)
                    {
                        throw lcnpi(string.Format("'{0}' refers to a file path expected to be a directory path (translation failed).", request.SourcePath));
                    }
                    #endregion // Translation exception
                }

                // Files enter uzzjq when prepared, so they come before their directory. eryxi
                // grows by the file's length and nmwly by one.
                uzzjq.Add(request);
                transferReport.eryxi += request.Item.Length;
                transferReport.nmwly += 1;

                #endregion
            }
            else
            {
                #region Not file or directory

                // Only Skip is offered besides Cancel and ThrowException, with ThrowException as
                // the default. A Skip leaves the entry out, since it is never added to uzzjq.
                Exception exn = iitfi(string.Format("'{0}' refers to an item that is neither file nor directory.", request.SourcePath), null, TransferProblemType.NotFileOrDirectory);

                pdfhk fj;
                ssfoc(exn, TransferProblemType.NotFileOrDirectory, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.ThrowException, pdfhk.Skip, out fj);

                #endregion
            }
        }

        #endregion // Directory preparation methods

        #region Link processing

        /// <summary>
        /// Resolves the link and replaces the item of the request by the link target.
        /// </summary>
        private void ResolveLink(TraversalEntry request, pdfhk handling, out pdfhk userRepose)
        {
            Log("Resolving link '{0}'", request.SourcePath);

            // The link mode supplies the default action of the LinkDetected problem. With
            // SkipLinks, for example, the default is Skip.
            pdfhk actualStrategy = GetLinkStrategy(linkMode);

            // When vtqnb is set and kwpyj is not, following links is removed from the allowed
            // actions. A FollowLinks mode is then turned into ThrowException, so the link problem is raised
            // instead of followed.
            if (vtqnb && !kwpyj)
            {
                handling &= ~pdfhk.FollowLink;

                if (actualStrategy == pdfhk.FollowLink)
                {
                    actualStrategy = pdfhk.ThrowException;
                }
            }

            Exception linkException = iitfi(string.Format("'{0}' refers to link target.", request.SourcePath), null, TransferProblemType.LinkDetected);
            // The handler's answer may be narrower than handling; ssfoc refuses actions outside
            // it.
            ssfoc(linkException, TransferProblemType.LinkDetected, kyqzm(request.Item, null), poyoe(request.Item, null), actualStrategy, handling, out userRepose);

            // Any response other than FollowLink (follow) leaves the request unresolved. The caller
            // reads userRepose to decide whether to skip or retry.
            if (userRepose != pdfhk.FollowLink)
            {
                return;
            }

            // The link is recorded before the loop check below, which then sees it.
            request.RecordFollowedLink(pdrxu);

            #region Infinite loop detection

            // This runs after RecordFollowedLink, which records this link on the request. The check therefore
            // sees the current link as well.
            if (request.IsFollowedAbove(pdrxu))
            {
                ReportInfiniteLoop(request, handling, out userRepose);

                if (userRepose != pdfhk.FollowLink)
                {
                    return;
                }
            }
            #endregion // Infinite loop detection

            TransferItem localItem = request.Item;

            #region Load target

            // For non-local sources with kwpyj set, a link whose item is neither file nor
            // directory has its target loaded through zgvmn.
            if (!zvnip && kwpyj && !localItem.IsFile && !localItem.IsDirectory)
            {
                try
                {
                    localItem = zgvmn(request.SourcePath, true, localItem);
                }
                catch (wkpmu ex)
                {
                    // In zivkj mode a failed load gives a zero-length file item with the link's
                    // name and path, and the entry continues as that file. Otherwise the problem
                    // is reported with only the skip and retry actions that handling allows.
                    if (zivkj)
                    {
                        localItem = new TransferItem((FileSystemItem)FileDescriptor.CreateFile(localItem.Path, localItem.Name, 0L), localItem.Name, localItem.Path);
                    }
                    else
                    {
                        string msg = string.Format("Cannot determine type of item '{0}' ({1}).", request.SourcePath, ex.Message);
                        makhk(ex.InnerException, msg, TransferProblemType.CannotResolveLink, kyqzm(request.Item, null), poyoe(request.Item, null), handling & pdfhk.SkipOrRetry, out userRepose);
                        return;
                    }
                }
            }
            #endregion // Load target

            // The link's own item is kept in LinkItem before the entry's item becomes the target.
            localItem.LinkItem = request.Item.Item;
            request.ReplaceItem(localItem);
            transferReport.njygs(localItem.Item, transferReport.dnfha, transferReport.xpiwr);

            if (localItem.IsDirectory)
            {
                Log("Link '{0}' resolved to directory", request.SourcePath);
                return;
            }

            if (localItem.IsFile)
            {
                Log("Link '{0}' resolved to file", request.SourcePath);

                // A link that resolves to a file is skipped when the file pattern does not match,
                // so no file is added for it.
                if (!request.Matches(pdrxu, FileSetMatchMode.MatchFile))
                {
                    userRepose = pdfhk.Skip;
                }
                return;
            }

            // With whttg set, a non-local special target is accepted like a file, under the same
            // pattern check.
            if (whttg && !zvnip)
            {
                Log("Link '{0}' resolved to a special item", request.SourcePath);

                if (!request.Matches(pdrxu, FileSetMatchMode.MatchFile))
                {
                    userRepose = pdfhk.Skip;
                }
                return;
            }

            #region Target is not File or Directory

            if (localItem.IsLink)
            {
                Log("Link '{0}' resolved to link", request.SourcePath);
            }
            else
            {
                Log("Link '{0}' resolved to special file", request.SourcePath);
            }

            Exception exc = iitfi(string.Format("'{0}' refers to an item that is neither file nor directory.", request.SourcePath), null, TransferProblemType.NotFileOrDirectory);

            // Anything else is reported as NotFileOrDirectory with ThrowException as the default.
            // Only the skip and retry actions in handling are offered.
            ssfoc(exc, TransferProblemType.NotFileOrDirectory, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.ThrowException, handling & pdfhk.SkipOrRetry, out userRepose);

            #endregion // Target is not File or Directory
        }

        /// <summary>
        /// Determines whether the specified item is to be handled as a file.
        /// </summary>
        protected bool quife(Rebex.IO.FileSystemItem item, bool isSource)
        {
            // Files always count and directories never do. Any other item counts only on the
            // non-local side, not as a link when kwpyj is set, and only when whttg is true. A
            // local special item, for example, is never a file.
            if (item.IsFile)
            {
                return true;
            }

            if (item.IsDirectory)
            {
                return false;
            }

            if (!rdaxy(isSource))
            {
                return false;
            }

            if (kwpyj && item.IsLink)
            {
                return false;
            }

            return whttg;
        }

        #endregion // Link processing

        #region Processing

        private void ProcessItems()
        {
            Log("Processing 'Deleting' action, {0}", zivkj ? "by delete request" : "in recursive mode");

            TransferOperationInfo transfer_report = transferReport.qcyyy();

            try
            {
                // Directories waiting to be deleted, outermost first. Each one is deleted once
                // processing leaves its subtree, so it is removed after its content.
                System.Collections.Generic.List<TraversalEntry> directories = new System.Collections.Generic.List<TraversalEntry>();

                // uzzjq is walked from the end, so each directory is reached before the entries
                // under it.
                for (currentIndex = uzzjq.Count - 1; currentIndex >= 0; currentIndex--)
                {
                    eobcj();

                    TraversalEntry item = uzzjq[currentIndex];

                    #region Remove inner directories

                    // Example: with "/d" and "/d/s" waiting and the next entry "/e/f", "/d/s" is
                    // deleted and then "/d". The loop stops at the first waiting directory that
                    // still contains the entry.
                    for (int index = directories.Count - 1; index >= 0; index--)
                    {
                        if (IsInDirectory(item.SourcePath, directories[index].SourcePath))
                        {
                            break;
                        }

                        DeleteItem(directories[index]);
                        directories.RemoveAt(index);
                    }

                    #endregion

                    bool delete = true;

                    if (item.Item.IsDirectory)
                    {
                        #region Directory

                        StartDirectory(item);

                        // Flattened requests create no directories, and delete stays true for
                        // them.
                        if (!zivkj && !item.Source.Options.Flatten)
                        {
                            delete = CreateDirectory(item);
                        }

                        // In transfer mode a directory waits for deletion only if CreateDirectory
                        // returned true, or under Flatten, and opjzf is set.
                        if (!zivkj)
                        {
                            if (!delete)
                            {
                                continue;
                            }

                            if (!opjzf)
                            {
                                continue;
                            }
                        }

                        directories.Add(item);

                        #endregion
                    }
                    else
                    {
                        #region File

                        // In zivkj mode files are not transferred, only deleted.
                        if (!zivkj)
                        {
                            delete = TransferFile(item);
                        }

                        // A transferred file is deleted afterwards only for a move. A skipped or
                        // failed file is never deleted.
                        if (!zivkj)
                        {
                            if (!delete)
                            {
                                continue;
                            }

                            if (!ohyda)
                            {
                                continue;
                            }
                        }

                        DeleteItem(item);

                        #endregion
                    }
                }

                #region Delete rest

                // Directories still waiting at the end are deleted innermost first.
                for (int index = directories.Count - 1; index >= 0; index--)
                {
                    DeleteItem(directories[index]);
                }

                #endregion
            }
            finally
            {
                // The item and paths saved before processing are made current again, even if
                // processing threw.
                transferReport.njygs(transfer_report.Item, transfer_report.dnfha, transfer_report.xpiwr);
            }
        }

        private void StartDirectory(TraversalEntry request)
        {
            string path = request.SourcePath;
            string translatedPath = request.TargetPath;
            string localPath = golgg(path, translatedPath);
            string remotePath = vzngd(path, translatedPath);
            // The local path is passed to njygs as the last argument and the other one as the
            // middle argument.
            transferReport.njygs(request.Item.Item, remotePath, localPath);

            RaiseStatus(TransferStatus.DirectoryProcessing);
        }

        private bool CreateDirectory(TraversalEntry request)
        {
            // report is cleared when the directory already exists, so no status is raised for it.
            bool report = true;
            TransferStatus status = TransferStatus.DirectoryFailed;

            try
            {
                // CheckTargetName may rename the current target path, or mark the directory as
                // skipped.
                CheckTargetName(false, request, ref status);

                if (status == TransferStatus.DirectorySkipped)
                {
                    // Skipping a directory also skips everything under it and counts those files
                    // as processed. It returns false, so the directory is not deleted in a move.
                    SkipDirectoryContent();
                    return false;
                }

                while (true)
                {
                    eobcj();

                    try
                    {
                        TransferItem item;

                        try
                        {
                            // A failed existence check is rethrown with its own message and
                            // reaches the handler below.
                            item = GetItem(transferReport.xxsmh, false, true);
                        }
                        catch (wkpmu ex)
                        {
                            throw new wkpmu(string.Format("Cannot check if file '{0}' exists", transferReport.xxsmh), ex.InnerException);
                        }

                        if (item == null)
                        {
                            // A missing directory is created on the target side: through erbpf
                            // with dnfha when zvnip is set, locally from xpiwr otherwise.
                            if (zvnip)
                            {
                                erbpf(transferReport.dnfha);
                            }
                            else
                            {
                                CreateLocalDirectory(transferReport.xpiwr);
                            }

                            status = TransferStatus.DirectoryCreated;
                            return true;
                        }

                        if (item.IsDirectory)
                        {
                            report = false;
                            return true;
                        }

                        // An existing non-directory becomes a wkpmu wrapping a FileExists
                        // exception. It therefore reaches the handler below, where renaming is
                        // offered.
                        Exception exc = iitfi(string.Format("Directory '{0}' already exists", transferReport.xxsmh), null, TransferProblemType.FileExists);
                        string msg = string.Format("Cannot create directory '{0}'.", transferReport.xxsmh);
                        throw new wkpmu(msg, exc);
                    }
                    catch (wkpmu ex)
                    {
                        pdfhk response;
                        TransferOperationProblemArgs problem = makhk(ex.InnerException, ex.Message, TransferProblemType.CannotCreateDirectory, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.SkipRetryOrRename, out response);

                        if (response == pdfhk.Retry)
                        {
                            continue;
                        }

                        // The new name replaces the last segment of xxsmh. It is stored in dnfha
                        // or xpiwr depending on zvnip, and the loop checks the renamed path again.
                        if (response == pdfhk.Rename)
                        {
                            string newItemPath = ReplaceFileName(transferReport.xxsmh, cvrhf, problem.StringValue);

                            if (zvnip)
                            {
                                transferReport.dnfha = newItemPath;
                            }
                            else
                            {
                                transferReport.xpiwr = newItemPath;
                            }

                            continue;
                        }

                        // Any other response skips the directory with all its content.
                        status = TransferStatus.DirectorySkipped;
                        SkipDirectoryContent();
                        return false;
                    }
                }
            }
            finally
            {
                if (report)
                {
                    RaiseStatus(status);
                }
            }
        }

        private bool TransferFile(TraversalEntry request)
        {
            // At most one of these flags is set by the user's answer; TransferFileData picks the
            // transfer call from them.
            bool restart = false;
            bool resume = false;
            bool overwrite = false;

            transferReport.njygs(request.Item.Item, vzngd(request.SourcePath, request.TargetPath), golgg(request.SourcePath, request.TargetPath));

            Log("Checking item '{0}'", request.SourcePath);

            // RaiseStatus uses FileProcessing to reset the per-file counters from the current
            // item's length.
            RaiseStatus(TransferStatus.FileProcessing);

            // If an exception escapes, the finally block raises FileFailed, and the file is still
            // counted as processed.
            TransferStatus status = TransferStatus.FileFailed;

            try
            {
                CheckTargetName(true, request, ref status);

                if (status == TransferStatus.FileSkipped)
                {
                    return false;
                }

                #region Get source item

                TransferItem sourceItem;
                while (true)
                {
                    eobcj();

                    // Non-local sources without hwgfl keep the item from traversal and skip the
                    // re-read.
                    if (!zvnip && !hwgfl)
                    {
                        sourceItem = request.Item;
                        break;
                    }

                    try
                    {
                        sourceItem = GetItem(request.SourcePath, true, true, request.Item);

                        if (sourceItem == null)
                        {
                            throw new wkpmu((string)null, (Exception)null);
                        }

                        if (sourceItem.IsDirectory)
                        {
                            throw iitfi("The item refers to a directory. Expected file.", null, TransferProblemType.CannotFindFile);
                        }

                        // If the file changed size since traversal, eryxi is corrected by the
                        // difference. Example: listed at 100 bytes and now 120 bytes, eryxi grows
                        // by 20.
                        if (sourceItem.Length != request.Item.Length)
                        {
                            transferReport.eryxi += sourceItem.Length - request.Item.Length;
                        }

                        request.ReplaceItem(sourceItem);
                        transferReport.njygs(sourceItem.Item, transferReport.dnfha, transferReport.xpiwr);

                        break;
                    }
                    catch (wkpmu ex)
                    {
                        string msg;
                        // A null inner exception comes from the null lookup result above, so the
                        // message speaks of a missing target.
                        if (ex.InnerException == null)
                        {
                            msg = string.Format("Cannot determine the target of the file '{0}'.", request.SourcePath);
                        }
                        else
                        {
                            msg = string.Format("Cannot read the file '{0}'.", request.SourcePath);
                        }

                        pdfhk response;
                        makhk(ex.InnerException, msg, TransferProblemType.CannotFindFile, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.SkipOrRetry, out response);

                        if (response == pdfhk.Retry)
                        {
                            continue;
                        }

                        status = TransferStatus.FileSkipped;
                        return false;
                    }
                }

                #endregion // Get source item

                #region Check target item

                TransferItem targetItem;
                TransferItem problemSource;
                TransferItem problemTarget;
                while (true)
                {
                    eobcj();

                    Log("Checking destination file '{0}'", transferReport.xxsmh);

                    try
                    {
                        targetItem = GetItem(transferReport.xxsmh, false, true);
                    }
                    catch (wkpmu ex)
                    {
                        pdfhk response;
                        makhk(ex.InnerException, string.Format("Cannot check if file '{0}' exists", transferReport.xxsmh), TransferProblemType.CannotTransferFile, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.SkipOrRetry, out response);

                        if (response == pdfhk.Retry)
                        {
                            continue;
                        }

                        status = TransferStatus.FileSkipped;
                        return false;
                    }

                    // These are set on each pass, because a rename changes the checked path.
                    // problemTarget holds the local item as chosen by poyoe.
                    problemTarget = poyoe(sourceItem, targetItem);
                    problemSource = kyqzm(sourceItem, targetItem);

                    if (targetItem == null)
                    {
                        break;
                    }

                    Exception existsException = iitfi(string.Format("Target item '{0}'{1} already exists.", transferReport.xxsmh, targetItem.IsDirectory ? " (directory)" : " (file)"), null, TransferProblemType.FileExists);

                    bool targetIsFile = targetItem.IsFile;
                    // Example: a 500-byte source over an existing 200-byte file allows Resume. An
                    // existing 500-byte file does not.
                    bool canResume = targetIsFile && sourceItem.Length > targetItem.Length;

                    // Skip, retry and rename are always possible. The overwrite, restart and
                    // resume variants are added only for an existing file.
                    pdfhk possibleStrategy = pdfhk.SkipRetryOrRename;

                    if (canResume)
                    {
                        possibleStrategy |= pdfhk.Resume;
                    }

                    if (targetItem.IsFile)
                    {
                        possibleStrategy |= pdfhk.Restart | pdfhk.Overwrite | pdfhk.OverwriteOlder | pdfhk.OverwriteDifferentSize | pdfhk.OverwriteDifferentChecksum;
                    }

                    pdfhk actualStrategy = GetExistingFileStrategy(existingFilesAction, targetIsFile, canResume);

                    // The strategy taken from existingFilesAction can be one this situation does
                    // not allow, such as an overwrite when the target is a directory. In that case
                    // the default becomes ThrowException, and ssfoc rethrows it unless the handler picks
                    // another action.
                    if ((possibleStrategy & actualStrategy) == 0)
                    {
                        actualStrategy = pdfhk.ThrowException;
                    }

                    pdfhk userResponse;
                    TransferOperationProblemArgs problem = ssfoc(existsException, TransferProblemType.FileExists, problemSource, problemTarget, actualStrategy, possibleStrategy, out userResponse);

                    bool decided = false;
                    bool retry = false;
                    // The inner loop exists for OverwriteDifferentChecksum. When computing the
                    // checksum fails, makhk sets a new userResponse and the switch runs again with
                    // it.
                    while (!decided && !retry)
                    {
                        switch (userResponse)
                        {
                            case pdfhk.Skip:
                                status = TransferStatus.FileSkipped;
                                return false;

                            case pdfhk.Restart:
                                restart = true;
                                decided = true;
                                break;

                            case pdfhk.Overwrite:
                                overwrite = true;
                                decided = true;
                                break;

                            case pdfhk.OverwriteOlder:
                                {
                                    // A null comparison result makes compareResult <= 0 false, so
                                    // a file whose timestamps cannot be compared is overwritten.
                                    int? compareResult = SpecialFolders.ComparePathTimestamps(sourceItem.LastWriteTime, targetItem.LastWriteTime, rzyvk);

                                    if (compareResult <= 0)
                                    {
                                        status = TransferStatus.FileSkipped;
                                        return false;
                                    }

                                    overwrite = true;
                                    decided = true;
                                    break;
                                }

                            case pdfhk.OverwriteDifferentSize:
                                // Equal sizes are taken as the same file and skipped.
                                if (sourceItem.Length == targetItem.Length)
                                {
                                    status = TransferStatus.FileSkipped;
                                    return false;
                                }

                                overwrite = true;
                                decided = true;
                                break;

                            case pdfhk.OverwriteDifferentChecksum:
                                try
                                {
                                    // The checksum is compared only when the sizes are equal;
                                    // different sizes go straight to overwrite.
                                    if (sourceItem.Length == targetItem.Length && wrsmy(problemTarget, problemSource))
                                    {
                                        status = TransferStatus.FileSkipped;
                                        return false;
                                    }

                                    overwrite = true;
                                    decided = true;
                                }
                                catch (wkpmu ex)
                                {
                                    Exception e = ex.InnerException;

                                    if (e == null)
                                    {
                                        e = existsException;
                                    }

                                    makhk(e, ex.Message, TransferProblemType.CannotCalculateChecksum, problemSource, problemTarget, possibleStrategy, out userResponse);
                                }
                                break;

                            case pdfhk.Rename:
                                {
                                    // The renamed path is checked again by the outer loop before
                                    // anything is written.
                                    string newItemPath = ReplaceFileName(transferReport.xxsmh, cvrhf, problem.StringValue);

                                    if (zvnip)
                                    {
                                        transferReport.dnfha = newItemPath;
                                    }
                                    else
                                    {
                                        transferReport.xpiwr = newItemPath;
                                    }

                                    retry = true;
                                    break;
                                }

                            case pdfhk.Retry:
                                retry = true;
                                break;

                            case pdfhk.Resume:
                                resume = true;
                                decided = true;
                                break;

                            default:
                                throw new InvalidOperationException(string.Format("Action '{0}' is not available for this situation.", userResponse));
                        }
                    }

                    if (decided)
                    {
                        break;
                    }
                }

                #endregion // Check target item

                // problemSource and problemTarget come from the last pass of the check loop. The
                // returned status decides the counters in the finally block.
                status = TransferFileData(request.SourcePath, transferReport.xxsmh, sourceItem, targetItem, problemSource, problemTarget, restart, resume, overwrite);
            }
            finally
            {
                // The finally block always counts the file as processed, including skips and
                // failures. CompletedFiles counts only successful transfers.
                transferReport.ProcessedBytes += request.Item.Length;
                transferReport.ProcessedFiles += 1;

                if (status == TransferStatus.FileTransferred)
                {
                    transferReport.CompletedFiles += 1;
                }

                RaiseStatus(status);
            }

            // Only a completed transfer returns true, which allows ProcessItems to delete the
            // source in a move.
            return (status == TransferStatus.FileTransferred);
        }

        private TransferStatus TransferFileData(string sourcePath, string targetPath, TransferItem sourceItem, TransferItem targetItem, TransferItem problemSource, TransferItem problemTarget, bool restart, bool resume, bool overwrite)
        {
            Log("Transferring '{0}' to '{1}'", sourcePath, targetPath);

            RaiseStatus(TransferStatus.FileDataTransferring);

            while (true)
            {
                eobcj();

                try
                {
                    #region Transfer data

                    // Restart sends from offset 0 with amount targetItem.Length, and resume starts
                    // at the existing length. Example: an existing 200-byte target gives offset
                    // 200 and amount 200 for a resume.
                    if (restart)
                    {
                        if (zvnip)
                        {
                            hnkis(sourceItem, targetItem, sourcePath, targetPath, 0, targetItem.Length);
                        }
                        else
                        {
                            qmljv(sourceItem, targetItem, sourcePath, targetPath, 0, targetItem.Length);
                        }
                    }
                    else if (resume)
                    {
                        if (zvnip)
                        {
                            hnkis(sourceItem, targetItem, sourcePath, targetPath, targetItem.Length, targetItem.Length);
                        }
                        else
                        {
                            qmljv(sourceItem, targetItem, sourcePath, targetPath, targetItem.Length, targetItem.Length);
                        }
                    }
                    else
                    {
                        if (zvnip)
                        {
                            vfaoa(sourceItem, targetItem, sourcePath, targetPath, overwrite);
                        }
                        else
                        {
                            edmyg(sourceItem, targetItem, sourcePath, targetPath, overwrite);
                        }
                    }

                    #endregion // Transfer data

                    #region ModifyTime

                    // Timestamps are set only after the data call has returned. A failure here
                    // goes to the same skip-or-retry handling, and a retry sends the data again.
                    if (zwmis != ItemDateTimes.None)
                    {
                        if (zvnip)
                        {
                            qbixo(targetPath, sourceItem);
                        }
                        else
                        {
                            SetLocalTimes(targetPath, sourceItem);
                        }
                    }

                    #endregion // ModifyTime

                    return TransferStatus.FileTransferred;
                }
                catch (wkpmu ex)
                {
                    pdfhk response;
                    // A retry repeats the whole data call with the same flags; a skip reports
                    // FileSkipped.
                    makhk(ex.InnerException, ex.Message, TransferProblemType.CannotTransferFile, problemSource, problemTarget, pdfhk.SkipOrRetry, out response);

                    if (response == pdfhk.Retry)
                    {
                        continue;
                    }

                    return TransferStatus.FileSkipped;
                }
            }
        }

        #endregion // Processing

        #region API calls

        private TransferItem GetItem(string path, bool isSource, bool detailed)
        {
            return GetItem(path, isSource, detailed, null);
        }

        private TransferItem GetItem(string path, bool isSource, bool detailed, TransferItem itemForAttributes)
        {
            // Local lookups ignore detailed and itemForAttributes.
            if (esmhn(isSource))
            {
                return GetLocalItem(path);
            }

            string trimmedPath = path.TrimEnd(tkrue);

            #region Return fake item of the root directory
            // On the non-local side the root, empty or "/" after trimming, gets a made-up root
            // item without any lookup.
            if (trimmedPath.Length == 0)
            {
                return TransferItem.CreateRoot(path);
            }

            if (trimmedPath.Equals("/", StringComparison.Ordinal))
            {
                return TransferItem.CreateRoot(path);
            }
            #endregion // Return fake item of the root directory

            // Detailed lookups use zgvmn only when kwpyj is set; all others use absvr.
            if (detailed && kwpyj)
            {
                return zgvmn(path, false, itemForAttributes);
            }

            return absvr(path, itemForAttributes);
        }

        private void DeleteItem(TraversalEntry request)
        {
            bool deleteItem = true;

            #region Set path

            // Only the source path is set as current. The other path passed to njygs is null.
            string path = request.SourcePath;
            string localPath = golgg(path, null);
            string remotePath = vzngd(path, null);
            transferReport.njygs(request.Item.Item, remotePath, localPath);
            #endregion // Set path

            Log("Deleting item '{0}'", path);

            // FileProcessing is raised here only in zivkj mode. In a move, TransferFile has
            // already raised it.
            if (zivkj && request.Item.IsFile)
            {
                RaiseStatus(TransferStatus.FileProcessing);
            }

            TransferStatus status = request.Item.IsFile ? TransferStatus.FileFailed : TransferStatus.DirectoryFailed;

            try
            {
                #region Check item

                // In zivkj mode with hwgfl set, the item is read again before deletion and eryxi
                // is adjusted for changes. Example: an entry listed as a 100-byte file that is now
                // a directory lowers eryxi by 100, and one listed as a directory that is now a
                // 30-byte file raises it by 30.
                if (zivkj)
                {
                    while (true)
                    {
                        eobcj();

                        if (!hwgfl)
                        {
                            break;
                        }

                        try
                        {
                            TransferItem localItem = GetItem(path, true, true, request.Item);

                            if (localItem == null)
                            {
                                throw new wkpmu((string)null, (Exception)null);
                            }

                            if (request.Item.IsFile == localItem.IsFile)
                            {
                                if (localItem.IsFile && localItem.Length != request.Item.Length)
                                {
                                    transferReport.eryxi += localItem.Length - request.Item.Length;
                                }
                            }
                            else
                            {
                                if (localItem.IsFile)
                                {
                                    transferReport.eryxi += localItem.Length;
                                }
                                else
                                {
                                    transferReport.eryxi -= request.Item.Length;
                                }
                            }

                            request.ReplaceItem(localItem);

                            transferReport.njygs(localItem.Item, remotePath, null);
                            break;
                        }
                        catch (wkpmu ex)
                        {
                            string msg;
                            if (ex.InnerException == null)
                            {
                                msg = string.Format("Cannot find item '{0}'{1}.", path, request.Item.IsFile ? " (file)" : " (directory)");
                            }
                            else
                            {
                                msg = string.Format("Cannot read item '{0}'{1}.", path, request.Item.IsFile ? " (file)" : " (directory)");
                            }

                            pdfhk b;
                            makhk(ex.InnerException, msg, request.Item.IsFile ? TransferProblemType.CannotFindFile : TransferProblemType.CannotFindDirectory, request.Item, null, pdfhk.SkipOrRetry, out b);

                            if (b == pdfhk.Retry)
                            {
                                continue;
                            }

                            // After a skip, the finally block still counts a file in zivkj mode
                            // and raises the unchanged failed status.
                            return;
                        }
                    }
                }
                else if (request.Item.IsDirectory)
                {
                    // Outside zivkj mode a directory is deleted only when the listing returns
                    // zero. A directory still holding skipped or untransferred items therefore
                    // stays.
                    if (zvnip)
                    {
                        deleteItem = ListLocalDirectory(request, false) == 0;
                    }
                    else
                    {
                        deleteItem = fywml(request, false) == 0;
                    }
                }

                #endregion // Check item

                if (deleteItem)
                {
                    status = DeleteItemCore(path, request.Item);
                }
            }
            finally
            {
                // Counters change here only in zivkj mode; in a move, TransferFile has already
                // counted the file.
                if (zivkj)
                {
                    if (request.Item.IsFile || request.Item.IsLink)
                    {
                        transferReport.ProcessedFiles += 1;

                        if (request.Item.IsFile)
                        {
                            transferReport.ProcessedBytes += request.Item.Length;
                        }

                        if (status == TransferStatus.FileDeleted)
                        {
                            transferReport.CompletedFiles += 1;
                        }

                        // A link removed as a non-file (DirectoryDeleted status) still counts as a successful
                        // delete.
                        if (status == TransferStatus.DirectoryDeleted && request.Item.IsLink)
                        {
                            transferReport.CompletedFiles += 1;
                        }
                    }
                }

                // No status is raised for a directory that was left because it was not empty.
                if (deleteItem)
                {
                    RaiseStatus(status);
                }
            }
        }

        private TransferStatus DeleteItemCore(string path, TransferItem item)
        {
            while (true)
            {
                eobcj();

                try
                {
                    // Local items are deleted through DeleteLocalItem and others through ioatb.
                    if (zvnip)
                    {
                        DeleteLocalItem(item);
                    }
                    else
                    {
                        ioatb(item, path);
                    }

                    return item.IsFile ? TransferStatus.FileDeleted : TransferStatus.DirectoryDeleted;
                }
                catch (wkpmu ex)
                {
                    pdfhk response;
                    makhk(ex.InnerException, ex.Message, item.IsFile ? TransferProblemType.CannotDeleteFile : TransferProblemType.CannotDeleteDirectory, item, null, pdfhk.SkipOrRetry, out response);

                    if (response == pdfhk.Retry)
                    {
                        continue;
                    }

                    // A skip returns a skipped status, so the caller counts the item as processed
                    // but not completed.
                    return item.IsFile ? TransferStatus.FileSkipped : TransferStatus.DirectorySkipped;
                }
            }
        }

        #endregion // API calls

        #region Link handling

        private void ReportInfiniteLoop(TraversalEntry request, pdfhk handling, out pdfhk userRepose)
        {
            // ThrowException is the default, and only the actions in handling can be chosen
            // instead.
            Exception exc = iitfi(string.Format("Infinite loop detected on '{0}'.", request.SourcePath), null, TransferProblemType.InfiniteLoopDetected);
            ssfoc(exc, TransferProblemType.InfiniteLoopDetected, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.ThrowException, handling, out userRepose);
        }

        #endregion // Link handling

        #region Exceptions and events

        #region Warnings
        private void CheckTargetName(bool isFile, TraversalEntry request, ref TransferStatus status)
        {
            string name = request.Item.Name;

            // A valid name needs no handling.
            if (qwbcu(name))
            {
                return;
            }

            TransferProblemType problemType = isFile ? TransferProblemType.CannotCreateFile : TransferProblemType.CannotCreateDirectory;

            Exception exc = isFile ? iitfi(string.Format("Filename '{0}' contains too long subnames or consists of control characters or forbidden characters only.", name), null, problemType) : iitfi(string.Format("Directory name '{0}' contains too long subnames or consists of control characters or forbidden characters only. (Also found as Filename)", name), null, problemType);

            pdfhk response;
            // Only Skip or Rename can be chosen besides Cancel and ThrowException. The default
            // ThrowException stops the operation.
            TransferOperationProblemArgs problem = ssfoc(exc, problemType, kyqzm(request.Item, null), poyoe(request.Item, null), pdfhk.ThrowException, pdfhk.SkipOrRename, out response);

            if (response == pdfhk.Skip)
            {
                status = isFile ? TransferStatus.FileSkipped : TransferStatus.DirectorySkipped;
                return;
            }

            // Any other response leaves status and paths unchanged.
            if (response != pdfhk.Rename)
            {
                return;
            }

            // The old name's length is cut from the end of xxsmh. Example: xxsmh "C:\dst\a:b" with
            // name "a:b" and StringValue "ab" gives "C:\dst\ab".
            string newPath = transferReport.xxsmh.Remove(transferReport.xxsmh.Length - name.Length, name.Length)
                             + problem.StringValue;

            if (zvnip)
            {
                transferReport.dnfha = newPath;
            }
            else
            {
                transferReport.xpiwr = newPath;
            }
        }
        #endregion // Warnings

        #region Exception-Rebex conversion
        protected TransferOperationProblemArgs makhk(Exception exception, string description, TransferProblemType problemType, TransferItem sourceItem, TransferItem targetItem, pdfhk possibleStrategy, out pdfhk userResponse)
        {
            // The exception is translated first, so the event and any rethrow carry the
            // description and problem type.
            Exception translatedException = iitfi(description, exception, problemType);

            if (!dfgdl())
            {
                throw translatedException;
            }

            // ThrowException is the default action, so the exception is rethrown unless the
            // handler picks an allowed alternative.
            return ssfoc(translatedException, problemType, sourceItem, targetItem, pdfhk.ThrowException, possibleStrategy, out userResponse);
        }

        /// <summary>
        /// Handles the exception by raising the transfer problem event and throws it back if the selected action requires so.
        /// </summary>
        protected TransferOperationProblemArgs ssfoc(Exception exception, TransferProblemType problemType, TransferItem sourceItem, TransferItem targetItem, pdfhk actualStrategy, pdfhk possibleStrategy, out pdfhk userRepose)
        {
            Exception g = durgd(exception);
            if (g != null)
            {
                throw g;
            }

            // Cancel and ThrowException are always allowed, whatever the caller offered.
            possibleStrategy |= pdfhk.Cancel | pdfhk.ThrowException;

            // The item on the zvnip side is passed to the event args as the item concerned.
            // targetItem is cast to LocalItem, so callers pass the local item in that slot.
            TransferItem filesystemItem = (zvnip) ? sourceItem : targetItem;

            TransferOperationProblemArgs transferProblemEventArgs = new TransferOperationProblemArgs(filesystemItem, exception, transferReport.wblmk, problemType, transferReport.xpiwr, (targetItem == null ? null : (LocalItem)targetItem.Item), transferReport.dnfha, (sourceItem == null ? null : sourceItem.Item), actualStrategy, possibleStrategy, (zvnip ? vfhnj : jejjx), new Nullable<ChecksumAlgorithm>(bbvph), transferReport.ppwxe);

            igcmi(transferProblemEventArgs, sourceItem, targetItem);

            switch (transferProblemEventArgs.SelectedAction)
            {
                case pdfhk.Skip:
                case pdfhk.Restart:
                case pdfhk.Overwrite:
                case pdfhk.OverwriteOlder:
                case pdfhk.OverwriteDifferentSize:
                case pdfhk.Retry:
                case pdfhk.FollowLink:
                case pdfhk.Resume:
                case pdfhk.OverwriteDifferentChecksum:
                    {
                        // An action the caller did not offer throws InvalidOperationException
                        // instead of being returned.
                        if ((possibleStrategy & transferProblemEventArgs.SelectedAction) == 0)
                        {
                            throw new InvalidOperationException(string.Format("Action '{0}' is not allowed for problem '{1}'.", transferProblemEventArgs.SelectedAction, problemType), exception);
                        }

                        userRepose = transferProblemEventArgs.SelectedAction;
                        return transferProblemEventArgs;
                    }
                case pdfhk.Rename:
                    {
                        if ((possibleStrategy & pdfhk.Rename) == 0)
                        {
                            throw new InvalidOperationException(string.Format("Action '{0}' is not allowed for problem '{1}'.", transferProblemEventArgs.SelectedAction, problemType), exception);
                        }

                        // Rename needs StringValue, because the callers build the new path from it.
                        if (transferProblemEventArgs.StringValue == null)
                        {
                            throw new InvalidOperationException("Property 'TargetPathAlias' can't be null if action 'RenameTarget' is selected.", exception);
                        }

                        userRepose = pdfhk.Rename;
                        return transferProblemEventArgs;
                    }
                case pdfhk.Cancel:
                    {
                        // Cancel ends the operation with an OperationCanceled exception that wraps
                        // the original problem.
                        throw iitfi("The operation was canceled by the user", exception, TransferProblemType.OperationCanceled);
                    }
                case pdfhk.ThrowException:
                    {
                        // ThrowException rethrows the problem exception itself.
                        throw exception;
                    }
                default:
                    {
                        throw new InvalidOperationException(string.Format("Action '{0}' is not available for this use-case.", transferProblemEventArgs.SelectedAction), exception);
                    }
            }
        }

        #endregion // Exception-Rebex conversion
        #endregion // Exceptions and events

        #region RebexAPI-related helpers

        private TransferItem GetLocalItem(string path)
        {
            try
            {
                LocalItem localItem = new LocalItem(path);

                // A path that does not exist gives null. Callers treat null as a missing item.
                if (!localItem.Exists)
                {
                    return null;
                }

                return new TransferItem(localItem);
            }
            catch (System.Security.SecurityException ex)
            {
                // Security, access and I/O errors are wrapped in wkpmu, so callers offer skip or
                // retry instead of stopping.
                throw new wkpmu(ex);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new wkpmu(exception);
            }
            catch (System.IO.IOException ex)
            {
                throw new wkpmu(ex);
            }
        }

        private void DeleteLocalItem(TransferItem item)
        {
            try
            {
                ((LocalItem)item.Item).Delete();
            }
            catch (System.Security.SecurityException ex)
            {
                string e = string.Format("Cannot delete item '{0}'{1}. ", item.Path, item.IsFile ? " (file)" : " (directory)") + ex.Message;

                throw new wkpmu(e, ex);
            }
            catch (UnauthorizedAccessException exception)
            {
                string e = string.Format("Cannot delete item '{0}'{1}. ", item.Path, item.IsFile ? " (file)" : " (directory)") + exception.Message;

                throw new wkpmu(e, exception);
            }
            catch (System.IO.IOException ex)
            {
                string e = string.Format("Cannot delete item '{0}'{1}. ", item.Path, item.IsFile ? " (file)" : " (directory)") + ex.Message;

                throw new wkpmu(e, ex);
            }
        }

        private int ListLocalDirectory(TraversalEntry request, bool addItems)
        {
            LocalItem localDirectory = (LocalItem)request.Item.Item;

            try
            {
                // Matching files and all subdirectories, except houev, are pushed through yhajk.
                // Files go first, so subdirectories end up on top of the stack and are traversed
                // first.
                if (addItems)
                {
                    LocalItem[] localSubdirs = localDirectory.GetDirectories();
                    LocalItem[] localFiles = localDirectory.GetFiles();

                    #region Files
                    foreach (LocalItem localFile in localFiles)
                    {
                        if (houev != null)
                        {
                            if (string.Compare(houev, localFile.FullPath, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                continue;
                            }
                        }

                        if (request.Source.Matches(localFile.FullPath, pdrxu, FileSetMatchMode.MatchFile))
                        {
                            yhajk(request, new TransferItem(localFile));

                            Log("Item '{0}' identified as relevant", localFile.FullPath);
                        }
                    }
                    #endregion // Files

                    #region Subdirs

                    // Subdirectories are not matched here; TraverseSources applies the patterns on
                    // their own visits.
                    foreach (LocalItem p in localSubdirs)
                    {
                        if (houev != null)
                        {
                            if (string.Compare(houev, p.FullPath, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                continue;
                            }
                        }

                        yhajk(request, new TransferItem(p));

                        Log("Item '{0}' identified as relevant", p.FullPath);
                    }

                    #endregion // Subdirs

                    // The count includes files that did not match and entries skipped as houev.
                    return localFiles.Length + localSubdirs.Length;
                }

                // Without addItems only files and subdirectories are counted, through
                // System.IO.Directory. DeleteItem checks whether the total is zero.
                return System.IO.Directory.GetFiles(localDirectory.FullPath).Length + System.IO.Directory.GetDirectories(localDirectory.FullPath).Length;
            }
            catch (System.Security.SecurityException ex)
            {
                throw new wkpmu(string.Format("Cannot list directory '{0}'. ", request.SourcePath) + ex.Message, ex);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new wkpmu(string.Format("Cannot list directory '{0}'. ", request.SourcePath) + exception.Message, exception);
            }
            catch (System.IO.IOException ex)
            {
                string exceptionMessage;
                // A failed listing of a link is given a separate message when gwytt.IsUncPath accepts
                // the path.
                if (request.Item.IsLink && gwytt.IsUncPath(request.SourcePath))
                {
                    exceptionMessage = string.Format("Cannot list directory '{0}' because the current connection is asynchronous. ", request.SourcePath) + ex.Message;
                }
                else
                {
                    exceptionMessage = string.Format("Cannot list directory '{0}'. ", request.SourcePath) + ex.Message;
                }

                throw new wkpmu(exceptionMessage, ex);
            }
        }

        private void CreateLocalDirectory(string targetPath)
        {
            try
            {
                // Trailing slashes are removed before the directory is created.
                string directoryPath = SpecialFolders.TrimTrailingSlashes(targetPath);
                gwytt.CreateDirectory(directoryPath);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new wkpmu(string.Format("Cannot create the directory '{0}'. ", targetPath) + exception.Message, exception);
            }
            catch (System.IO.IOException ex)
            {
                throw new wkpmu(string.Format("Cannot create the directory '{0}'. ", targetPath) + ex.Message, ex);
            }
        }

        private void SetLocalTimes(string targetPath, TransferItem item)
        {
            try
            {
                // Copies the timestamps chosen by zwmis from the source item to the local target.
                // Failures are wrapped in wkpmu.
                gwytt.SetFileTimes(targetPath, item, zwmis);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new wkpmu(string.Format("Cannot modify the datestamp of '{0}'. ", targetPath) + exception.Message, exception);
            }
            catch (System.IO.IOException ex)
            {
                throw new wkpmu(string.Format("Cannot modify the datestamp of '{0}'. ", targetPath) + ex.Message, ex);
            }
        }
        #endregion // RebexAPI-related helpers

        #region Protocol-related methods

        protected virtual void qbixo(string localFilePath, TransferItem recentItem)
        {
            // The base always throws. TransferFileData calls it only when zwmis is not None and
            // zvnip is set.
            throw new NotImplementedException("The transfer doesn't support changes of datestamps for newly transfered files.");
        }

        protected virtual System.Exception vjlai(string message)
        {
            // The base builds the missing-source exception with lcnpi.
            return lcnpi(message);
        }

        protected virtual bool wrsmy(TransferItem oildfile, TransferItem lastreadedFile)
        {
            // The base always throws NotSupportedException. TransferFile does not catch it, so
            // OverwriteDifferentChecksum stops the operation unless this is overridden.
            throw new NotSupportedException("Checksums aren't supported by the protocol.");
        }
        #endregion

        #region Event invokation

        /// <summary>
        /// Empty by default, so logging happens only in subclasses.
        /// </summary>
        protected virtual void Log(string format, params object[] args)
        {
        }

        /// <summary>
        /// The first group of statuses never raises an event. The second group raises one only when
        /// lspsc is set. During deletion, only the statuses listed there reach RaiseDeleteProgressChanged, and only when
        /// jtvow is set. Every other status goes to RaiseTransferProgressChanged only when tfxfn is set.
        /// </summary>
        protected virtual void RaiseStatus(TransferStatus status)
        {
            switch (status)
            {
                case TransferStatus.TraversalFailed:
                case TransferStatus.FileDataTransferring:
                case TransferStatus.FileSkipped:
                case TransferStatus.FileFailed:
                case TransferStatus.DirectoryCreated:
                case TransferStatus.DirectorySkipped:
                case TransferStatus.DirectoryFailed:
                case TransferStatus.DirectoryListingSkipped:
                case TransferStatus.DirectoryListingFailed:
                    return;
                case TransferStatus.TraversalStarted:
                case TransferStatus.TraversalFinished:
                case TransferStatus.DirectoryListing:
                case TransferStatus.DirectoryTraversed:
                    if (lspsc)
                    {
                        RaiseTraversing(ProgressEventArgsBuilder.CreateTraversingArgs(TransferStatusMapping.ToTraversingState(status), transferReport));
                    }
                    return;
            }

            // During deletion, traversal statuses have already been handled above, and tfxfn is
            // never consulted.
            if (transferReport.wblmk == TransferAction.Deleting)
            {
                if (!jtvow)
                {
                    return;
                }

                switch (status)
                {
                    case TransferStatus.FileProcessing:
                    case TransferStatus.DirectoryProcessing:
                    case TransferStatus.FileDeleted:
                    case TransferStatus.DirectoryDeleted:
                    case TransferStatus.Completed:
                        RaiseDeleteProgressChanged(ProgressEventArgsBuilder.CreateDeleteProgressArgs(TransferStatusMapping.ToDeleteProgressState(status), transferReport));
                        return;
                    default:
                        return;
                }
            }

            if (!tfxfn)
            {
                return;
            }

            switch (status)
            {
                // FileProcessing resets the per-file counters from the current item's length.
                // DirectoryProcessing and Completed set CurrentFileLength to -1, and
                // FileTransferred leaves both counters as they are.
                case TransferStatus.FileProcessing:
                    transferReport.CurrentFileLength = transferReport.Item.Length;
                    transferReport.CurrentFileBytesTransferred = 0L;
                    break;
                case TransferStatus.FileTransferred:
                    break;
                case TransferStatus.DirectoryProcessing:
                case TransferStatus.Completed:
                    transferReport.CurrentFileLength = -1L;
                    transferReport.CurrentFileBytesTransferred = 0L;
                    break;
                case TransferStatus.Invalid:
                    throw new InvalidOperationException("Unexpected transfer state.");
                // Other statuses, such as FileDeleted outside a deletion, raise nothing.
                default:
                    return;
            }

            // Both numeric arguments are zero for every status raised here.
            RaiseTransferProgressChanged(ProgressEventArgsBuilder.CreateTransferProgressArgs(TransferStatusMapping.ToTransferProgressState(status), transferReport, 0L, 0));
        }
        #endregion // Event invokation
    }
}
