namespace pelletro
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Rebex;
    using Rebex.IO;

    /// <summary>
    /// One source of a transfer: its path, the target directory it goes to, and which items below
    /// it take part (a file mask and a traversal mode).
    /// </summary>
    internal class TransferSource
    {
        private readonly string fileMask;
        private readonly TraversalMode traversalMode;
        private readonly FileSetOptions options;
        private Regex maskRegex;
        private readonly Dictionary<string, List<string>> followedLinks = new Dictionary<string, List<string>>();

        /// <summary>Source path.</summary>
        public string SourcePath;
        /// <summary>Target path the source maps to.</summary>
        public string TargetPath;
        /// <summary>Set when the source directory itself is created under the target directory.</summary>
        public bool vdksp;
        /// <summary>Set when the source path may name a file.</summary>
        public bool gzsug;

        public FileSetOptions Options
        {
            get { return options; }
        }

        /// <summary>
        /// Tests a path below the source path. Files match the mask at the first level, or at
        /// every level in Recursive and MatchFilesDeep; directories match the mask likewise, but
        /// never in the MatchFiles modes; only Recursive and MatchFilesDeep traverse below the first
        /// level.
        /// </summary>
        public bool Matches(string path, char[] separators, FileSetMatchMode mode)
        {
            string relative = path.StartsWith(SourcePath, StringComparison.OrdinalIgnoreCase) ? path.Substring(SourcePath.Length) : path;
            string[] segments = relative.Trim(separators).Split(separators);
            int depth = segments[0].Length == 0 ? 0 : segments.Length;
            bool deep = traversalMode == TraversalMode.Recursive || traversalMode == TraversalMode.MatchFilesDeep;

            switch (mode)
            {
                case FileSetMatchMode.TraverseDirectory:
                    return depth == 0 || deep;
                case FileSetMatchMode.MatchFile:
                    return (depth <= 1 || deep) && MatchesMask(segments[segments.Length - 1]);
                default:
                    if (traversalMode == TraversalMode.MatchFilesShallow || traversalMode == TraversalMode.MatchFilesDeep)
                        return false;
                    return depth > 0 && (depth == 1 || deep) && MatchesMask(segments[segments.Length - 1]);
            }
        }

        private bool MatchesMask(string name)
        {
            if (string.IsNullOrEmpty(fileMask))
                return true;
            if (maskRegex == null)
                maskRegex = SpecialFolders.WildcardToRegex(fileMask, true);
            return maskRegex.IsMatch(name);
        }

        /// <summary>
        /// Records that the link at linkItemPath is followed at the source path sourcePath.
        /// </summary>
        internal void RecordFollowedLink(string linkItemPath, string sourcePath, char[] separators)
        {
            string key = linkItemPath.TrimEnd(separators);
            List<string> paths;
            if (!followedLinks.TryGetValue(key, out paths))
            {
                paths = new List<string>();
                followedLinks.Add(key, paths);
            }
            paths.Add(sourcePath.TrimEnd(separators));
        }

        /// <summary>
        /// True when the link at linkItemPath was followed at a source path that lies above
        /// sourcePath, so following it again would repeat forever.
        /// </summary>
        internal bool IsFollowedAbove(string linkItemPath, string sourcePath, char[] separators)
        {
            List<string> paths;
            if (!followedLinks.TryGetValue(linkItemPath.TrimEnd(separators), out paths))
                return false;
            string current = sourcePath.TrimEnd(separators);
            foreach (string path in paths)
            {
                if (current.Length > path.Length && current.StartsWith(path, StringComparison.OrdinalIgnoreCase) && Array.IndexOf(separators, current[path.Length]) >= 0)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// How the items of a transfer request are laid out at the target.
    /// </summary>
    internal sealed class FileSetOptions
    {
        /// <summary>All files go straight into the target directory, without their directories.</summary>
        public bool Flatten;
        /// <summary>Directories that hold a matching item are transferred too.</summary>
        public bool ContainingDirectoriesIncluded;
        /// <summary>Matching directories are transferred even when empty.</summary>
        public bool EmptyDirectoriesIncluded;
    }

    /// <summary>
    /// The sources of one transfer operation.
    /// </summary>
    internal class TransferSourceCollection : List<TransferSource>
    {
    }
}
