/*
 * Checks PathHelper against the real file system. GetShellFolder is tried on a fresh temporary
 * folder, a missing child and an empty string. IsValidPath is tried on rooted, relative and empty
 * paths.
 */
using System;
using System.IO;
using FileJugglerCore.FileSystem;
using Xunit;

namespace FileJugglerControls.Tests
{
    public class PathHelperTests
    {
        [Fact]
        public void GetShellFolderResolvesExistingFoldersOnly()
        {
            // A GUID suffix gives each run its own folder, apart from any leftovers.
            var folder = Path.Combine(Path.GetTempPath(), "PathHelperTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var shellFolder = PathHelper.GetShellFolder(folder);

                Assert.NotNull(shellFolder);
                Assert.Equal(Path.GetFileName(folder), shellFolder.Name);
                Assert.Equal(Path.GetFullPath(folder), shellFolder.ParsingName);
                // The child folder is never created, so this lookup must give null rather than
                // throw.
                Assert.Null(PathHelper.GetShellFolder(Path.Combine(folder, "missing")));
                Assert.Null(PathHelper.GetShellFolder(""));
            }
            finally
            {
                Directory.Delete(folder);
            }
        }

        [Fact]
        public void IsValidPathAcceptsRootedPathsWithVariables()
        {
            // The asterisks and colon of a variable are expected to pass, as long as the path is
            // rooted.
            Assert.True(PathHelper.IsValidPath(Path.Combine(Path.GetTempPath(), "*Date created: Year*")));
            Assert.False(PathHelper.IsValidPath(Path.Combine("relative", "folder")));
            Assert.False(PathHelper.IsValidPath(""));
        }
    }
}
