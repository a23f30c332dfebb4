namespace Peldevio.ApplicationFramework.SignatureInterfaces.Trend
{
    /// <summary>
    /// A trend viewer: it updates its curves while registered on the trend timer.
    /// </summary>
    public interface ITrendViewerSignature
    {
        void RegisterTrendOnTimer();

        void UnregisterTrendOnTimer();
    }
}
