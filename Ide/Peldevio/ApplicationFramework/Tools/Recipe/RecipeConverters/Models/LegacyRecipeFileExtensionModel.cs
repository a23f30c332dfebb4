namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models
{
    /// <summary>
    /// One older recipe file type the legacy import reads: its file extension (with the leading
    /// dot) and the character that separates the columns of a line.
    /// </summary>
    public class LegacyRecipeFileExtensionModel
    {
        public LegacyRecipeFileExtensionModel(string fileExtension, char charSeparator)
        {
            FileExtension = fileExtension;
            CharSeparator = charSeparator;
        }

        public string FileExtension { get; }

        public char CharSeparator { get; }
    }
}
