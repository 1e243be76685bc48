/*
 * Tests the same factory through four interfaces: FDT version comparison, memory figures, fieldbus
 * address comparison and directory operations.
 */
using System;
using System.IO;
using Xunit;

namespace Zallanex.Electric.Unity.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// 1.2 ranks below 1.10 because parts compare as numbers, trailing zero parts don't count,
        /// and an empty part between dots matches its absence.
        /// </summary>
        [Theory]
        [InlineData("2.0", "1.9", 1)]
        [InlineData("1.2", "1.10", -1)]
        [InlineData("1.2.0.0", "1.2", 0)]
        [InlineData("1..2", "1.2", 0)]
        public void CompareFdtVersionOrdersVersionsByNumber(string reference, string other, int expected)
        {
            IUnityGenericFdtContainerFactory generic = new UnityFdtContainerFactory();
            Assert.Equal(expected, generic.CompareFdtVersion(reference, other));
        }

        [Fact]
        public void MemoryServicesReportTheCurrentProcess()
        {
            IUnityMemoryServices memory = new UnityFdtContainerFactory();

            Assert.True(memory.GetWorkingSet(0) > 0);
            Assert.True(memory.GetPrivateMemorySize(0) > 0);
            Assert.True(memory.GetVirtualMemorySize(0) > 0);
            Assert.True(memory.GetPeakWorkingSet(0) > 0);
            Assert.True(memory.GetPeakVirtualMemorySize(0) > 0);
        }

        [Fact]
        public void CompareFieldbusAddressOrdersIpAddressesByNumberAndOthersAsText()
        {
            IUnityFdtServices services = new UnityFdtContainerFactory();

            // Text that isn't an IP address compares case-insensitively, so "Node9" ranks above
            // "node10" because '9' follows '1'.
            Assert.Equal(IntPtr.Zero, services.CompareFieldbusAddress("Node-A", "node-a"));
            // IP addresses compare by number, so .9 ranks below .10.
            Assert.True((long)services.CompareFieldbusAddress("192.168.1.9", "192.168.1.10") < 0);
            Assert.True((long)services.CompareFieldbusAddress("192.168.1.10", "192.168.1.9") > 0);
            Assert.True((long)services.CompareFieldbusAddress("Node9", "node10") > 0);
        }

        [Fact]
        public void DirectoryServicesCreateRenameAndDeleteDirectories()
        {
            IUnityFileDirServices directories = new UnityFdtContainerFactory();
            string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string second = first + "-renamed";
            // Both directories start non-empty to show that create empties an existing directory
            // and rename replaces an existing target.
            Directory.CreateDirectory(first);
            File.WriteAllText(Path.Combine(first, "old.txt"), "old");
            Directory.CreateDirectory(second);
            File.WriteAllText(Path.Combine(second, "target.txt"), "target");

            directories.CreateDirtectory(first);
            Assert.True(directories.IsDirectoryExist(first));
            Assert.Empty(Directory.GetFileSystemEntries(first));

            File.WriteAllText(Path.Combine(first, "moved.txt"), "moved");
            directories.RenameDirtectory(first, second);
            Assert.False(directories.IsDirectoryExist(first));
            Assert.Equal(new[] { "moved.txt" }, Array.ConvertAll(Directory.GetFiles(second), Path.GetFileName));

            directories.DeleteDirtectory(second);
            Assert.False(directories.IsDirectoryExist(second));
            // Deleting a directory that no longer exists is expected not to throw.
            directories.DeleteDirtectory(second);
        }
    }
}
