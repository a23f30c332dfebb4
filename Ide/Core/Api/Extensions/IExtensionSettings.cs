namespace Core.Api.Extensions
{
    /// <summary>
    /// Settings an extension keeps in the project; saved with it when dirty.
    /// </summary>
    public interface IExtensionSettings
    {
        bool IsDirty { get; }

        void ResetDirty();
    }
}
