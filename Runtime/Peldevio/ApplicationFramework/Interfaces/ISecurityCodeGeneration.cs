namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A designer item whose objects carry security settings.
    /// </summary>
    public interface ISecurityCodeGeneration
    {
        /// <summary>
        /// The security settings of the item's objects.
        /// </summary>
        ISecurityExtenderCF SecurityExtender { get; }
    }
}
