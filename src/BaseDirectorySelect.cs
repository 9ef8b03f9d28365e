/*
 * Abstract WPF control for picking a folder: it holds a two-way-bindable DirectoryPath string and
 * resolves it to a ShellFolder each time it changes. After each change it asks the subclass to
 * refresh its displayed text and then its background icon. The template must supply a browse
 * button, which opens a folder-picker dialog; the chosen folder is written back to DirectoryPath
 * and goes through the same change path. The icon falls back in order: the folder's shell icon,
 * then a new-folder image when subclasses allow folder creation and the path is valid, then a
 * transparent brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FileJugglerCore.FileSystem;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;

namespace FileJugglerControls
{
    [TemplatePart(Name = "PART_BrowseButton", Type = typeof(Button))]
    public abstract class BaseDirectorySelect : Control
    {
        /// <summary>
        /// Cached new-folder brush, built on the first call to SetNewFolderIcon and reused after
        /// that.
        /// </summary>
        private ImageBrush newFolderBackground;

        internal Button browseButton;
        /// <summary>
        /// Owned by this control: each DirectoryPath change disposes the previous folder before
        /// replacing it, and it is null when PathHelper resolves nothing.
        /// </summary>
        internal ShellFolder SelectedShellFolder { get; private set; }

        /// <summary>
        /// Default is "" and bindings are two-way unless set otherwise; every value change runs
        /// DirectoryPathPropertyChanged.
        /// </summary>
        private static readonly DependencyProperty DirectoryPathProperty =
            DependencyProperty.Register("DirectoryPath", typeof(string), typeof(BaseDirectorySelect), new FrameworkPropertyMetadata("", DirectoryPathPropertyChanged)
            {
                BindsTwoWayByDefault = true
            });

        static BaseDirectorySelect()
        {
            // Points the default style key at this type so the theme lookup finds its control
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseDirectorySelect),
                new FrameworkPropertyMetadata(typeof(BaseDirectorySelect)));
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template is required to contain this button, so a template without it fails
            // loudly here instead of leaving a dead control.
            browseButton = GetTemplateChild("PART_BrowseButton") as Button;

            if (browseButton == null)
                throw new System.Exception("BaseDirectorySelect Template does not define PART_BrowseButton");

            browseButton.Click += BrowseButtonClick;
        }

        public string DirectoryPath
        {
            get { return (string)GetValue(DirectoryPathProperty); }
            set
            {
                // Only calls SetValue when the stored string differs, so assigning the current
                // path does not run the change callback. Bindings write the property directly and
                // skip this check.
                if ((string)GetValue(DirectoryPathProperty) != value)
                    SetValue(DirectoryPathProperty, value);
            }
        }

        /// <summary>
        /// The order matters: SelectedShellFolder must be replaced before UpdateTextboxText and
        /// UpdateIconToDirectoryPath run, because both read it.
        /// </summary>
        private static void DirectoryPathPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var selectControlBase = (BaseDirectorySelect)obj;

            selectControlBase.SelectedShellFolder?.Dispose();
            selectControlBase.SelectedShellFolder = PathHelper.GetShellFolder((string)e.NewValue);

            selectControlBase.UpdateTextboxText();
            selectControlBase.UpdateIconToDirectoryPath();
        }
        
        /// <summary>
        /// Passed to the dialog so it can also return shell items that are not file-system folders.
        /// </summary>
        public bool AllowNonFileSystemItems { get; set; }

        /// <summary>
        /// When true, a path that resolves to no shell folder but passes PathHelper.IsValidPath
        /// shows the new-folder icon instead of a blank one.
        /// </summary>
        internal bool AllowCreateFoldersInternal { get; set; }

        private void BrowseButtonClick(object sender, RoutedEventArgs e)
        {
            using (var dialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true,
                Multiselect = false,
                EnsureReadOnly = false,
                AllowNonFileSystemItems = AllowNonFileSystemItems
            })
            {
                // The dialog only opens at the current path when that directory exists; otherwise
                // it opens at its own default location.
                if (DirectoryPath != "" && System.IO.Directory.Exists(DirectoryPath))
                    dialog.InitialDirectory = DirectoryPath;

                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    // Assigning ParsingName to DirectoryPath runs the change callback, so text and
                    // icon update. The shell object is disposed after that.
                    using (var selected = dialog.FileAsShellObject)
                    {
                        if (selected != null)
                            DirectoryPath = selected.ParsingName;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the cached SelectedShellFolder, so it reflects the committed DirectoryPath.
        /// </summary>
        internal void UpdateIconToDirectoryPath()
        {
            if (!SetShellFolderIcon(SelectedShellFolder))
            {
                if (AllowCreateFoldersInternal && PathHelper.IsValidPath(DirectoryPath))
                    SetNewFolderIcon();
                else
                    SetBlankIcon();
            }
        }
        /// <summary>
        /// Resolves its own ShellFolder for any path, such as text still being typed, and leaves
        /// SelectedShellFolder untouched.
        /// </summary>
        internal void UpdateIconToPath(string path)
        {
            var shellFolder = PathHelper.GetShellFolder(path);

            if (!SetShellFolderIcon(shellFolder))
            {
                if (AllowCreateFoldersInternal && PathHelper.IsValidPath(path))
                    SetNewFolderIcon();
                else
                    SetBlankIcon();
            }
        }
        /// <summary>
        /// Returns false when there is no folder or no small bitmap, so callers can fall back to
        /// the new-folder or blank icon.
        /// </summary>
        private bool SetShellFolderIcon(ShellFolder shellFolder)
        {
            if (shellFolder == null)
                return false;

            shellFolder.Thumbnail.FormatOption = ShellThumbnailFormatOption.IconOnly;
            var imageSource = shellFolder.Thumbnail.SmallBitmapSource;

            if (imageSource == null)
                return false;

            // With absolute units and a viewbox starting at X = -3, the brush includes 3 units of
            // space before the image, so the icon sits slightly in from the left edge.
            var textboxBackgroundViewbox = new System.Windows.Rect
            {
                X = -3,
                Y = 0,
                Width = imageSource.Width,
                Height = imageSource.Height
            };


            TextboxBackground = new ImageBrush(imageSource)
            {
                AlignmentX = AlignmentX.Left,
                Stretch = Stretch.None,
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewbox = textboxBackgroundViewbox
            };

            return true;
        }

        private void SetBlankIcon()
        {
            // A fully transparent brush hides any previous icon.
            TextboxBackground = new SolidColorBrush {Color = Colors.White, Opacity = 0};
        }

        private void SetNewFolderIcon()
        {
            if (newFolderBackground == null)
            {
                // Fixed 15 by 13 viewbox with the same -3 offset as the shell icon, so both line
                // up.
                var textboxBackgroundViewbox = new System.Windows.Rect
                {
                    X = -3,
                    Y = 0,
                    Width = 15,
                    Height = 13
                };
                
                // Pack URI loads the image from the FileJugglerControls assembly's resources.
                newFolderBackground = new ImageBrush
                {
                    ImageSource = new BitmapImage(new System.Uri("pack://application:,,,/FileJugglerControls;component/Resources/NewFolder.png")),
                    AlignmentX = AlignmentX.Left,
                    Stretch = Stretch.None,
                    ViewboxUnits = BrushMappingMode.Absolute,
                    Viewbox = textboxBackgroundViewbox
                };
            }

            TextboxBackground = newFolderBackground;
        }

        /// <summary>
        /// Subclasses push the display text for the current DirectoryPath and SelectedShellFolder
        /// into their text box.
        /// </summary>
        internal abstract void UpdateTextboxText();

        /// <summary>
        /// Where the icon brushes from SetShellFolderIcon, SetBlankIcon and SetNewFolderIcon are
        /// shown.
        /// </summary>
        internal abstract Brush TextboxBackground { get; set; }
    }
}
