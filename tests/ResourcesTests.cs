/*
 * Reads the entry names in the assembly's compiled WPF resources and checks that the generic theme
 * dictionary and the new-folder icon are among them.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using FileJugglerCore.FileSystem;
using Xunit;

namespace FileJugglerControls.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void LibraryShipsItsThemeAndNewFolderIcon()
        {
            // PathHelper only serves to find the assembly that holds the resources.
            var assembly = typeof(PathHelper).Assembly;

            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("FileJugglerControls.g.resources")))
            {
                var names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();

                Assert.Contains("themes/generic.baml", names);
                Assert.Contains("resources/newfolder.png", names);
            }
        }
    }
}
