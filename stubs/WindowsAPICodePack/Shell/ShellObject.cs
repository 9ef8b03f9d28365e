// Stand-in for the Windows API Code Pack's ShellObject and ShellFolder: it resolves real
// file-system items only, as no shell namespace exists beside them here.
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        private ShellThumbnail thumbnail;

        internal ShellObject(string parsingName, string name)
        {
            ParsingName = parsingName;
            Name = name;
        }

        public string Name { get; private set; }

        public string ParsingName { get; private set; }

        /// <summary>
        /// FromParsingName resolves file-system items alone, so every item is one.
        /// </summary>
        public bool IsFileSystemObject { get { return true; } }

        public ShellThumbnail Thumbnail
        {
            get { return thumbnail ?? (thumbnail = new ShellThumbnail()); }
        }

        /// <summary>
        /// An existing directory gives a ShellFolder, an existing file a ShellObject; anything else
        /// throws.
        /// </summary>
        public static ShellObject FromParsingName(string parsingName)
        {
            var fullPath = Path.GetFullPath(parsingName);

            if (Directory.Exists(fullPath))
            {
                // A drive or file-system root has no folder name, so it is named by its path.
                var name = Path.GetFileName(fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                return new ShellFolder(fullPath, name == "" ? fullPath : name);
            }

            if (File.Exists(fullPath))
                return new ShellObject(fullPath, Path.GetFileName(fullPath));

            throw new FileNotFoundException("No file-system item has this parsing name.", parsingName);
        }

        /// <summary>
        /// A file-system item holds no native handle here, so nothing is left to free.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ShellFolder : ShellObject
    {
        internal ShellFolder(string parsingName, string name) : base(parsingName, name)
        {
        }
    }
}
