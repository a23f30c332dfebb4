using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the contract for a service that that interacts between
    /// the various recipe components of the system and remote servers.
    /// </summary>
    public interface IRecipeServiceCF
    {
        /// <summary>
        /// Opens a dialog box for the purposes of selecting a recipe for either saving or downloading.
        /// </summary>
        /// <param name="dialogKind">Indicates if the dialog is to save or download.</param>
        /// <param name="recipeFieldNames">The names of the recipes to choose from.</param>
        string ShowSelectRecipeDialog(DialogKind dialogKind, IEnumerable<string> recipeFieldNames);
    }
}
