/*
 * Holds one recipe entry: a name, the title of the recipe it belongs to, and an untyped runtime
 * value that both constructors set to the boxed integer 0. The titled constructor also builds a
 * unique name by appending a fresh GUID string.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.ComponentModel;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeDataItem : IRecipeDataItem
    {
        #region private member
        string _name;
        string _recipeTitleName;
        object _runtimeData; 
        #endregion

        #region Constructor
        /// <summary>
        /// Leaves Name and RecipeTitleName null; only RuntimeData is set.
        /// </summary>
        public RecipeDataItem()
        {
            RuntimeData = 0;
        }

        public RecipeDataItem(string recipeTitleName)
        {
            RecipeTitleName = recipeTitleName;
            Name = "Name" + GuidText;
            RuntimeData = 0;
        }
        #endregion

        #region Private Property
        /// <summary>
        /// Returns a new GUID on each read, so every titled item gets a different name.
        /// </summary>
        private static string GuidText
        {
            get { return Guid.NewGuid().ToString(); }
        }
        #endregion

        #region Public Property
        [PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Visible)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string RecipeTitleName
        {
            get { return _recipeTitleName; }
            set { _recipeTitleName = value; }
        }

        /// <summary>
        /// The attribute only declares the default; the constructors store the boxed 0 themselves.
        /// </summary>
        [DefaultValue(0)]
        public object RuntimeData
        {
            get { return _runtimeData; }
            set { _runtimeData = value; }
        }
        #endregion
    }
}
