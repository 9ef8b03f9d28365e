/*
 * User control that offers variable names from a button's context menu and inserts the chosen name
 * into the VariableTextBox assigned to TargetVariableTextBox. After each insertion it raises
 * VariableInserted.
 */
using System.Windows;
using System.Windows.Controls;

namespace FileJugglerControls
{
    public partial class InsertVariables : UserControl
    {
        /// <summary>
        /// Bindings are one-way unless set otherwise.
        /// </summary>
        private static readonly DependencyProperty TargetVariableTextBoxProperty =
        DependencyProperty.Register("TargetVariableTextBox", typeof(VariableTextBox), typeof(InsertVariables), new FrameworkPropertyMetadata
        {
            BindsTwoWayByDefault = false
        }
        );

        public VariableTextBox TargetVariableTextBox
        {
            get { return (VariableTextBox)GetValue(TargetVariableTextBoxProperty); }
            set { SetValue(TargetVariableTextBoxProperty, value); }
        }

        public InsertVariables()
        {
            InitializeComponent();
        }

        public delegate void VariableInsertedEventHandler(object sender);

        public event VariableInsertedEventHandler VariableInserted;

        void ButtonClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // Anchors the menu to the button and opens it on a normal click.
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.IsOpen = true;
        }
        void MenuItemClick(object sender, RoutedEventArgs e)
        {
            var menuitem = (MenuItem)sender;
            var variableName = (string)menuitem.Header;
            
            // Items in a submenu get their parent's header as a prefix: parent "Date" with child
            // "Year" gives "Date: Year".
            if (menuitem.Parent != null && menuitem.Parent.GetType() == typeof(MenuItem))
            {
                var parentMenuItem = (MenuItem)menuitem.Parent;
                variableName = parentMenuItem.Header + ": " + variableName;
            }

            // A null header inserts nothing. This can only happen for top-level items, since the
            // concatenation above never yields null.
            if (variableName != null)
            {
                TargetVariableTextBox.InsertVariable(variableName);

                if (VariableInserted != null)
                    VariableInserted(this);
            }
        }
    }
}
