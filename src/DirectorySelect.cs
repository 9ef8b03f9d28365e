namespace FileJugglerControls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	using Microsoft.WindowsAPICodePack.Shell;

	/// <summary>
	/// A combination of a <see cref="TextBox"/> and a <see cref="Button"/> such that the text box displays a path to a
	/// directory, while the button opens a dialog in which the user may choose another path.
	/// </summary>
	[TemplatePart(Name = "PART_PathTextBox", Type = typeof(TextBox))]
	public class DirectorySelect : BaseDirectorySelect
	{
		private TextBox pathTextBox;
		private string textBoxText;
		private Brush textboxBackground;

		static DirectorySelect()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DirectorySelect), new FrameworkPropertyMetadata(typeof(DirectorySelect)));
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.pathTextBox = this.GetTemplateChild("PART_PathTextBox") as TextBox;
			if (this.pathTextBox == null)
			{
				throw new Exception("DirectorySelect Template does not define PART_PathTextBox");
			}
			this.pathTextBox.LostFocus += this.PathTextBoxLostFocus;
			this.pathTextBox.GotFocus += this.PathTextBoxGotFocus;
			this.pathTextBox.TextChanged += this.PathTextBoxTextChanged;

			// Text and background set before the template was applied are cached in fields and
			// pushed into the text box here.
			if (this.textBoxText != null)
			{
				this.pathTextBox.Text = this.textBoxText;
			}
			if (this.textboxBackground != null)
			{
				this.pathTextBox.Background = this.textboxBackground;
			}
		}

		internal override void UpdateTextboxText()
		{
			if (this.SelectedShellFolder != null)
			{
				// The display name is preferred; the raw DirectoryPath is shown only when no shell
				// folder is resolved.
				this.textBoxText = this.SelectedShellFolder.Name;
			}
			else
			{
				this.textBoxText = this.DirectoryPath;
			}

			if (this.pathTextBox != null)
			{
				this.pathTextBox.Text = this.textBoxText;
			}
		}

		internal override Brush TextboxBackground
		{
			get
			{
				// Reads the text box directly, so this getter requires the template to have been
				// applied.
				return this.pathTextBox.Background;
			}
			set
			{
				this.textboxBackground = value;
				if (this.pathTextBox != null)
				{
					this.pathTextBox.Background = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the dialog in which the user selects a path will allow them to create new folders.
		/// </summary>
		/// <value>
		/// Set to <c>true</c> to allow the user to create new folders; set to <c>false</c> to not allow the user to
		/// create new folders.
		/// </value>
		public bool AllowCreateFolder
		{
			get { return this.AllowCreateFoldersInternal; }
			set { this.AllowCreateFoldersInternal = value; }
		}

		private void PathTextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			if (String.IsNullOrEmpty(this.DirectoryPath))
				return;

			if (this.SelectedShellFolder != null && this.SelectedShellFolder.IsFileSystemObject)
			{
				// While editing, the full parsing path replaces the display name so the user can
				// change it; the caret goes to the end.
				this.pathTextBox.Text = this.SelectedShellFolder.ParsingName;

				this.pathTextBox.CaretIndex = this.pathTextBox.Text.Length;
			}
		}

		private void PathTextBoxTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			// Only typing by the user updates the icon; programmatic text changes while unfocused
			// do not.
			if (this.pathTextBox.IsFocused)
			{
				this.UpdateIconToPath(this.pathTextBox.Text);
			}
		}

		private void PathTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			// A non-filesystem folder shows its display name, which cannot be parsed back as a
			// path; leaving it unchanged keeps the current selection.
			if (this.SelectedShellFolder != null && !this.SelectedShellFolder.IsFileSystemObject && this.SelectedShellFolder.Name == this.pathTextBox.Text)
				return;
			// An emptied box is ignored, so the previous DirectoryPath stays selected.
			if (String.IsNullOrEmpty(this.pathTextBox.Text))
				return;

			this.DirectoryPath = this.pathTextBox.Text;

			if (this.SelectedShellFolder != null)
			{
				// Setting DirectoryPath may resolve a shell folder; the box then returns from the
				// full path to its display name.
				this.pathTextBox.Text = this.SelectedShellFolder.Name;
			}
		}
	}
}
