namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    public partial class TemporaryControllerSelectorForm
    {
        /// <summary>
        /// Shown for a broadcast controller, whose slot gets a demo controller; no code shows its
        /// text, so it stands as its own name.
        /// </summary>
        private const string DefaultControllerTag = "DefaultControllerTag";
    }
}
