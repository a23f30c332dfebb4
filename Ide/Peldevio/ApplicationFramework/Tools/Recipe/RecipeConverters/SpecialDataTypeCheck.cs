namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// Type column values whose recipe value gets the Beckhoff ALM type in front. No code shows
    /// the values, so each is its own name.
    /// </summary>
    public static class SpecialDataTypeCheck
    {
        public const string SC = "SC";
        public const string BeckhoffALMType = "BeckhoffALMType";
    }
}
