using Peldevio.ApplicationFramework.Tools.Recipe;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The recipe import takes a recipe file by its extension before reading it as CSV: a CSV file
    /// is taken whatever the extension's case.
    /// </summary>
    public sealed class RecipeImportValidationTests
    {
        [Fact]
        public void ACsvFileIsTakenWhateverItsExtensionsCase()
        {
            var result = RecipeImportValidation.IsExtensionValid("/recipes/Baking.CSV");

            Assert.True(result.isValid);
            Assert.Equal(string.Empty, result.message);
        }
    }
}
