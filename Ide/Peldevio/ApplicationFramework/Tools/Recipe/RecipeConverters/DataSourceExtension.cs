namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// Type column values of an older recipe file that the recipe import checks for a data type
    /// mismatch. No code shows the values, so each is its own name.
    /// </summary>
    public static class DataSourceExtension
    {
        public const string RI_TYPE = "RI_TYPE";
        public const string RL_TYPE = "RL_TYPE";
        public const string RB_TYPE = "RB_TYPE";
        public const string RS_TYPE = "RS_TYPE";
        public const string RW_TYPE = "RW_TYPE";
        public const string RI4_TYPE = "RI4_TYPE";
        public const string RDW_TYPE = "RDW_TYPE";
        public const string RH_TYPE = "RH_TYPE";
    }
}
