/*
 * Event data naming a loaded recipe; RecipeName has a public setter, so handlers can change it.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class LoadedRecipeEventArgs : EventArgs
    {
        public LoadedRecipeEventArgs(string recipeName)
        {
            RecipeName = recipeName;
        }
        public string RecipeName { get; set; }
    }
}
