namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>Root of an action template file: the templates kept for one type.</summary>
    public class ActionTemplatesStorage
    {
        public ActionTemplate[] Templates { get; set; } = new ActionTemplate[0];
    }
}
