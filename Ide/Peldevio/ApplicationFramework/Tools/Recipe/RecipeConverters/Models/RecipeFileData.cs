using Peldevio.ApplicationFramework.Interop.DataSource;

using System;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models
{
    /// <summary>
    /// Model class used for storing parsed data from old recipe import file.
    /// Structure is nested so we can easily access objects without jugling with indexes
    /// and get immediately all the required values for recipe export output.
    /// </summary>
    public class RecipeParsedResult
    {   
        /// <summary>
        /// Defines if recipe file parsing has be done successfully.
        /// </summary>
        public bool IsSuccessParsed { get; set; }

        /// <summary>
        /// Defines unparsed file name (without file extension).
        /// </summary>
        public string FileNameWithoutExtension { get; set; }

        /// <summary>
        /// Full file path and name where unparsed file is located.
        /// </summary>
        public string FullFileNamePath { get; set; }

        /// <summary>
        /// Parsed recipe items.
        /// </summary>
        public RecipeFileData[] ListOfParsedRecipeItems { get; set; }
    }

    /// <summary>
    /// Model class used for storing parsed data from old recipe import file.
    /// Structure is nested so we can easily access objects without jugling with indexes
    /// and get immediately all the required values for recipe export output.
    /// </summary>    
    public class RecipeFileData
    {
        /// <summary>
        /// Original PLC address (without any controller names or suffixes) from Address column in recipe file (CSV).
        /// </summary>
        public string OriginalAddress { get; set; }

        /// <summary>
        /// Original hardware poll group name from Address column in recipe file (CSV).
        /// It is a part if the <see cref="OriginalAddress"/>
        /// </summary>
        public int PollGroup { get; set; }

        /// <summary>
        /// Original recipe value from Value column in recipe file (CSV).
        /// </summary>
        public string OriginalRecipeValue { get; set; }

        /// <summary>
        /// Original data type of recipe item from Type column in recipe file (CSV).
        /// </summary>
        public string OriginalDataType { get; set; }

        /// <summary>
        /// Original recipe size from Size column in recipe file (CSV).
        /// </summary>
        public string OriginalRecipeSize { get; set; }

        /// <summary>
        /// Recipe item name, which will be created based on the RE 1, ...n.
        /// </summary>
        public string RecipeItemName { get; set; }

        /// <summary>
        /// Created tag address from the original <see cref="OriginalAddress"/> with removed controller name and suffix.
        /// Used directly for <see cref="PLCTagDataItem"/> address.
        /// </summary>
        public string TagAddress { get; set; }

        /// <summary>
        /// Newly converted recipe type from the original <see cref="OriginalDataType"/> value.
        /// Used for substitution for BE data source suffix in <see cref="DataSourceNameItem.Suffix"/> properties.
        /// </summary>
        public BEDATATYPE BeDataType { get; set; }

        /// <summary>
        /// Created controller name based on the original <see cref="OriginalAddress"/> from "exception*", "device*.".
        /// Always defaults to the first controller "Controller1". Tag uses for <see cref="PLCTagDataItem.Controller"/> and as a part of
        /// <see cref="TagAddress"/>
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// Created controller number based on the created <see cref="ControllerName"/>.
        /// </summary>
        public int ControllerNumber { get; set; }

        /// <summary>
        /// Adjust tag name from the created <see cref="TagAddress"/>.
        /// </summary>
        public string TagAddressSuffix { get; set; }

    }
}
