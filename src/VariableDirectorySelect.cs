/*
 * Concrete directory selector whose path box is a VariableTextBox paired with a variable-insertion
 * menu. While unfocused the box shows the selected folder's display name. On focus it switches to
 * the full parsing path for file-system folders. Typing updates the icon as the user types, and
 * losing focus or inserting a variable commits the text to DirectoryPath. Text and background set
 * before the template exists are cached and pushed to the box in OnApplyTemplate.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace FileJugglerControls
{
    [TemplatePart(Name = "PART_InsertVariables", Type = typeof(InsertVariables))]
    [TemplatePart(Name = "PART_PathVariableTextBox", Type = typeof(VariableTextBox))]
    public class VariableDirectorySelect : BaseDirectorySelect
    {
        private VariableTextBox pathTextBox;
        private InsertVariables insertVariables;
        /// <summary>
        /// True while the pointer is over the insert-variables part. Focus loss caused by clicking
        /// it then does not commit a half-edited path.
        /// </summary>
        private bool mouseOverVariablesButton;

        /// <summary>
        /// Cached copies of the latest text and background, kept for when no template box exists
        /// yet.
        /// </summary>
        private string textBoxText;
        private Brush textboxBackground;

        static VariableDirectorySelect()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VariableDirectorySelect),
                new FrameworkPropertyMetadata(typeof(VariableDirectorySelect)));
        }

        public VariableDirectorySelect()
        {
            // Turns on the new-folder icon for valid paths that do not resolve to an existing
            // folder.
            AllowCreateFoldersInternal = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            pathTextBox = GetTemplateChild("PART_PathVariableTextBox") as VariableTextBox;

            if (pathTextBox == null)
                throw new Exception("VariableDirectorySelect Template does not define PART_PathVariableTextBox");

            pathTextBox.LostFocus += PathTextBoxLostFocus;
            pathTextBox.GotFocus += PathTextBoxGotFocus;
            pathTextBox.TextChanged += PathTextBoxTextChanged;

            // Replays values set by DirectoryPath changes that ran before the template was
            // applied.
            if (textBoxText != null)
                pathTextBox.Text = textBoxText;

            if (textboxBackground != null)
                pathTextBox.Background = textboxBackground;

            insertVariables = GetTemplateChild("PART_InsertVariables") as InsertVariables;

            if (insertVariables == null)
                throw new Exception("VariableDirectorySelect Template does not define PART_InsertVariables");

            insertVariables.MouseEnter += InsertVariablesOnMouseEnter;
            insertVariables.MouseLeave += InsertVariablesOnMouseLeave;
            insertVariables.VariableInserted += InsertVariablesOnVariableInserted;
        }

        /// <summary>
        /// Prefers the shell display name. Without a resolved folder it shows the raw path, for
        /// example one containing variables.
        /// </summary>
        internal override void UpdateTextboxText()
        {
            if (SelectedShellFolder != null)
                textBoxText = SelectedShellFolder.Name;
            else
                textBoxText = DirectoryPath;

            if (pathTextBox != null)
                pathTextBox.Text = textBoxText;
        }

        internal override Brush TextboxBackground
        {
            get { return pathTextBox.Background; }
            set
            {
                textboxBackground = value;

                if (pathTextBox != null)
                    pathTextBox.Background = value; 
        }
        }

        /// <summary>
        /// Shows the editable full path only for file-system folders. Other shell items keep their
        /// display name because they have no file path to edit.
        /// </summary>
        private void PathTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(DirectoryPath))
                return;

            if (SelectedShellFolder != null && SelectedShellFolder.IsFileSystemObject)
            {
                pathTextBox.Text = SelectedShellFolder.ParsingName;
            }
        }

        private void InsertVariablesOnMouseEnter(object sender, MouseEventArgs mouseEventArgs)
        {
            mouseOverVariablesButton = true;
        }

        private void InsertVariablesOnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            mouseOverVariablesButton = false;
        }

        private void InsertVariablesOnVariableInserted(object sender)
        {
            SetPathTextActive();
        }

        /// <summary>
        /// Reacts only while focused, so text set by code, such as the display name written on
        /// commit, does not redraw the icon.
        /// </summary>
        private void PathTextBoxTextChanged(object sender)
        {
            if (pathTextBox.IsFocused)
            {
                UpdateIconToPath(pathTextBox.Text);
            }
        }

        private void PathTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (mouseOverVariablesButton)
                return;

            // A non-file-system folder whose name is still shown unchanged is not committed, since
            // that would replace its parsing name with its display name.
            if (SelectedShellFolder != null && !SelectedShellFolder.IsFileSystemObject && SelectedShellFolder.Name == pathTextBox.Text)
                return;

            SetPathTextActive();
        }

        /// <summary>
        /// An empty box never clears DirectoryPath.
        /// </summary>
        private void SetPathTextActive()
        {
            if (string.IsNullOrEmpty(pathTextBox.Text))
                return;

            // If the text equals the current DirectoryPath the setter skips SetValue and no
            // callback runs, so the next lines are what swap the path back to the display name.
            DirectoryPath = pathTextBox.Text;

            if (SelectedShellFolder != null)
                pathTextBox.Text = SelectedShellFolder.Name;
        }
    }
}
