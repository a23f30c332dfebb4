namespace Core.Api.Lifecycle
{
    /// <summary>
    /// Implemented by components that can be stopped one by one, apart from a full shutdown.
    /// </summary>
    public interface IStoppable
    {
        /// <summary>
        ///   Stops the component.
        /// </summary>
        void Stop();
    }
}
