namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRenderableCondition
    {
        /// <summary>
        /// should return true if an IRenderable element should be rendered
        /// </summary>
        /// <param name="attributeName">should be the literal in the SimpleInvisibility attribute, under which an IRenderable should be visible</param>
        /// <returns>true, if IRenderable should be rendered</returns>
        bool ShouldRender(string attributeName);
    }
}
