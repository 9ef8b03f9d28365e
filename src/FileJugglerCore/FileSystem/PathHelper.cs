using System;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell;

namespace FileJugglerCore.FileSystem
{
    public static class PathHelper
    {
        /// <summary>
        /// The shell folder that the path names, or null. Called for typed paths and paths with
        /// variables too, so a failed lookup gives null rather than an exception.
        /// </summary>
        public static ShellFolder GetShellFolder(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            try
            {
                return ShellObject.FromParsingName(path) as ShellFolder;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True for a rooted path with no invalid characters, whether or not it exists, so a folder
        /// that will be created, variables included, counts as valid.
        /// </summary>
        public static bool IsValidPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return false;

            return Path.IsPathRooted(path);
        }
    }
}
