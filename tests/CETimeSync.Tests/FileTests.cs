using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Rebex.IO;
using Xunit;

namespace CETimeSync.Tests
{
    /// <summary>
    /// Checksum of streams and files, LocalItem and LocalItemCollection, on files
    /// made in a temporary folder.
    /// </summary>
    public class FileTests : IDisposable
    {
        private readonly string dir;
        private readonly byte[] data;

        public FileTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "g7-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            data = new byte[200000];
            new Random(7).NextBytes(data);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string MakeFile(string name, byte[] content)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        private static HashAlgorithm Framework(ChecksumAlgorithm algorithm)
        {
            return HashAlgorithm.Create(algorithm.ToString());
        }

        private static byte[] Hash(ChecksumAlgorithm algorithm, byte[] bytes, int offset, int count)
        {
            using (HashAlgorithm hash = Framework(algorithm))
                return hash.ComputeHash(bytes, offset, count);
        }

        [Fact]
        public void ChecksumOfStreamAndFileMatchesEachAlgorithm()
        {
            string path = MakeFile("data.bin", data);
            foreach (ChecksumAlgorithm algorithm in Enum.GetValues(typeof(ChecksumAlgorithm)))
            {
                // Whole stream (count -1), and a count that ends inside the data.
                Checksum whole = LocalItem.ComputeChecksum(new MemoryStream(data), algorithm, -1);
                Assert.Equal(algorithm, whole.Algorithm);
                Assert.Equal(Hash(algorithm, data, 0, data.Length), whole.GetBytes());
                Assert.Equal(Hash(algorithm, data, 0, 70000), LocalItem.ComputeChecksum(new MemoryStream(data), algorithm, 70000).GetBytes());

                Assert.Equal(whole, LocalItem.GetChecksum(path, algorithm));
                Assert.Equal(Hash(algorithm, data, 1000, 5000), LocalItem.GetChecksum(path, algorithm, 1000, 5000).GetBytes());
                // A count past the end hashes what there is.
                Assert.Equal(Hash(algorithm, data, 150000, 50000), LocalItem.GetChecksum(path, algorithm, 150000, 90000).GetBytes());
            }
        }

        [Fact]
        public void ChecksumBlocksAndEmptyRange()
        {
            // Blocks of 65536 bytes give the block hashes one after another.
            byte[] blocks = Checksum.Compute(new MemoryStream(data), ChecksumAlgorithm.SHA1, 10000L, 0, 65536);
            byte[] expected = Hash(ChecksumAlgorithm.SHA1, data, 10000, 65536)
                .Concat(Hash(ChecksumAlgorithm.SHA1, data, 75536, 65536))
                .Concat(Hash(ChecksumAlgorithm.SHA1, data, 141072, 58928)).ToArray();
            Assert.Equal(expected, blocks);

            // An empty file gives no bytes, not the hash of no data.
            string empty = MakeFile("empty.bin", new byte[0]);
            Assert.Empty(LocalItem.GetChecksum(empty, ChecksumAlgorithm.MD5).GetBytes());
        }

        [Fact]
        public void ChecksumsCompareAndPrint()
        {
            Checksum md5 = new Checksum(ChecksumAlgorithm.MD5, new byte[] { 0xAB, 0x01, 0x10 });
            Assert.Equal("ab0110", md5.ToString());
            Assert.Equal("ab0110", md5.Value);
            string text = md5;
            Assert.Equal("ab0110", text);

            byte[] bytes = md5.GetBytes();
            bytes[0] = 0;
            Assert.Equal(0xAB, md5.GetBytes()[0]);

            Checksum same = new Checksum(ChecksumAlgorithm.MD5, new byte[] { 0xAB, 0x01, 0x10 });
            Assert.True(md5.Equals(same));
            Assert.Equal(md5.GetHashCode(), same.GetHashCode());
            Assert.Equal(0, md5.CompareTo(same));
            // Algorithm first, then length, then the bytes in order.
            Assert.True(md5.CompareTo(new Checksum(ChecksumAlgorithm.SHA1, new byte[] { 0 })) < 0);
            Assert.True(md5.CompareTo(new Checksum(ChecksumAlgorithm.MD5, new byte[] { 0xFF, 0xFF })) > 0);
            Assert.True(md5.CompareTo(new Checksum(ChecksumAlgorithm.MD5, new byte[] { 0xAB, 0x02, 0x00 })) < 0);
            Assert.Equal(1, md5.CompareTo(null));
            Assert.False(md5.Equals("ab0110"));

            Assert.Throws<InvalidEnumArgumentException>(() => new Checksum((ChecksumAlgorithm)1000, new byte[1]));
            string path = MakeFile("a.bin", data);
            Assert.Throws<ArgumentOutOfRangeException>(() => LocalItem.GetChecksum(path, (ChecksumAlgorithm)1000));
        }

        [Fact]
        public void LocalItemReadsFileAndFolder()
        {
            string path = MakeFile("file.txt", Encoding.ASCII.GetBytes("123456789"));
            File.SetLastWriteTime(path, new DateTime(2020, 5, 6, 7, 8, 9));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));

            LocalItem file = new LocalItem(path);
            Assert.True(file.Exists);
            Assert.True(file.IsFile);
            Assert.False(file.IsDirectory);
            Assert.Equal("file.txt", file.Name);
            Assert.Equal(path, file.Path);
            Assert.Equal(path, file.FullPath);
            Assert.Equal(9L, file.Length);
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), file.LastWriteTime);
            Assert.Equal(File.GetLastAccessTime(path), file.LastAccessTime);
            Assert.Equal(File.GetCreationTime(path), file.CreationTime);
            Assert.Equal(File.GetAttributes(path), file.Attributes);
            Assert.Equal(0xCBF43926L, file.ComputeCrc32());

            LocalItem folder = new LocalItem(dir);
            Assert.True(folder.IsDirectory);
            Assert.Equal(Path.GetFileName(dir), folder.Name);
            Assert.Equal(0L, folder.Length);
            Assert.Equal(Directory.GetLastWriteTime(dir), folder.LastWriteTime);
            Assert.True((folder.Attributes & FileAttributes.Directory) != 0);
            Assert.Equal(new[] { "file.txt" }, folder.GetFiles().Select(i => i.Name));
            Assert.Equal(new[] { Path.Combine(dir, "sub") }, folder.GetDirectories().Select(i => i.Path));
            Assert.Throws<IOException>(() => folder.ComputeCrc32());
            Assert.Throws<IOException>(() => file.GetFiles());

            // A trailing separator finds only a directory.
            Assert.True(new LocalItem(dir + "/").Exists);
            LocalItem missing = new LocalItem(path + "/");
            Assert.False(missing.Exists);
            Assert.Throws<InvalidOperationException>(() => missing.Length);
            Assert.Throws<InvalidOperationException>(() => missing.SetLastWriteTime(DateTime.Now));

            // Each setter changes only its own time on disk; Linux keeps no creation time to set.
            DateTime accessed = File.GetLastAccessTime(path);
            file.SetLastWriteTime(new DateTime(2021, 2, 3, 4, 5, 6));
            Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 6), File.GetLastWriteTime(path));
            Assert.Equal(accessed, File.GetLastAccessTime(path));
            file.SetLastAccessTime(new DateTime(2019, 1, 2, 3, 4, 5));
            Assert.Equal(new DateTime(2019, 1, 2, 3, 4, 5), File.GetLastAccessTime(path));
            Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 6), File.GetLastWriteTime(path));
            Assert.Throws<IOException>(() => file.SetCreationTime(DateTime.Now));

            file.Delete();
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void LocalItemCollectionAddsFindsRemoves()
        {
            LocalItem a = new LocalItem(MakeFile("a.txt", new byte[1]));
            LocalItem b = new LocalItem(MakeFile("b.txt", new byte[2]));
            LocalItemCollection items = new LocalItemCollection();
            items.Add(a);
            items.AddRange(new[] { b });

            Assert.Equal(2, items.Count);
            Assert.True(items.Contains(a));
            Assert.True(items.Contains(b.FullPath));
            Assert.Same(b, items[b.FullPath]);
            Assert.Same(a, items[0]);
            Assert.Equal(new[] { a, b }, Enumerable.ToArray<LocalItem>(items));
            var seen = new System.Collections.Generic.List<LocalItem>();
            foreach (LocalItem item in items)
                seen.Add(item);
            Assert.Equal(new[] { a, b }, seen);
            Assert.False(items.Contains(Path.Combine(dir, "c.txt")));

            // Full paths are unique; null and other item kinds are refused.
            Assert.Throws<ArgumentException>(() => items.Add(new LocalItem(a.FullPath)));
            Assert.Throws<ArgumentNullException>(() => items.Add((LocalItem)null));
            Assert.Equal(2, items.Count);

            Assert.True(items.Remove(a));
            Assert.False(items.Remove(a));
            Assert.False(items.Contains(a.FullPath));
            Assert.Null(items[a.FullPath]);

            items.Clear();
            Assert.Equal(0, items.Count);
            items.Add(b);
            Assert.Same(b, items[b.FullPath]);
        }

        [Fact]
        public void PathHelpersMatchWildcardsAndReadVersions()
        {
            // '?' stands for one character, '*' for any run.
            Assert.True(Rebex.SpecialFolders.WildcardToRegex("a?c*.txt", false).IsMatch("abcde.txt"));
            Assert.False(Rebex.SpecialFolders.WildcardToRegex("a?c", false).IsMatch("ac"));
            Assert.Equal(typeof(FileTests).Assembly.GetName().Version, Rebex.SpecialFolders.GetAssemblyVersion(typeof(FileTests)));
            // Separators divide a path and are barred only in a name.
            Assert.True(Rebex.SpecialFolders.IsValidPath("dir/sub/file.txt"));
            Assert.Contains('/', Rebex.SpecialFolders.GetInvalidFileNameChars());
        }
    }
}
