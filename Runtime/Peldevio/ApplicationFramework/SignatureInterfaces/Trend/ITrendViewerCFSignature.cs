using System;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Trend
{
    /// <summary>
    /// The calls a trend viewer takes from outside: joining and leaving the shared redraw timer,
    /// and the text shown for a time on its time scale.
    /// </summary>
    public interface ITrendViewerCFSignature
    {
        void RegisterTrendOnTimer();

        void UnregisterTrendOnTimer();

        string GetTimeText(DateTime dateTime);
    }
}
