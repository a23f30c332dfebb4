/*
 * Event data that carries the name of a recipe when the loaded recipe changes; the name is set in
 * the constructor and can be overwritten later.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class LoadedRecipeChangedEventArgs : EventArgs
    {
        #region Constructors

        public LoadedRecipeChangedEventArgs(string recipeName)
        {
            RecipeName = recipeName;
        }

        #endregion

        #region Properties

        public string RecipeName
        {
            get;
            set;
        }

        #endregion
    }
}
