// Stand-in for the Windows API Code Pack's ShellThumbnail: the shell's icon renderer is not
// rebuilt, so every item's small icon is a blank 16 by 16 bitmap.
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellThumbnail
    {
        public ShellThumbnailFormatOption FormatOption { get; set; }

        public BitmapSource SmallBitmapSource
        {
            get { return BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4); }
        }
    }

    public enum ShellThumbnailFormatOption
    {
        IconOnly
    }
}
