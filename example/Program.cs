/*
 * Builds a window that stacks a DirectorySelect above a VariableDirectorySelect and runs it as the
 * application's main window. The DirectorySelect starts in the user's Documents folder and allows
 * folder creation. The VariableDirectorySelect is given a path with a variable in it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FileJugglerControls.Example
{
    public static class Program
    {
        /// <summary>
        /// WPF windows and controls must be created on a single-threaded apartment thread, so Main
        /// carries this attribute.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The application comes first, so the controls' pack URIs resolve.
            var application = new Application();

            var panel = new StackPanel { Margin = new Thickness(10) };

            panel.Children.Add(new DirectorySelect
            {
                DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                AllowCreateFolder = true,
                Margin = new Thickness(0, 0, 0, 10)
            });

            panel.Children.Add(new VariableDirectorySelect
            {
                DirectoryPath = @"C:\Photos\*Date created: Year*"
            });

            application.Run(new Window
            {
                Title = "FileJugglerControls example",
                Width = 500,
                SizeToContent = SizeToContent.Height,
                Content = panel
            });
        }
    }
}
