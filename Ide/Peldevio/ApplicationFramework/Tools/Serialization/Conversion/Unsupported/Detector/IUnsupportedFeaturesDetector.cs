using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    /// <summary>
    /// Finds the unsupported features of a project and turns the findings into conversion
    /// notifications.
    /// </summary>
    internal interface IUnsupportedFeaturesDetector
    {
        UnsupportedResult Detect(IProjectDocument projectDocument);
        /// <summary>
        /// Builds the notifications from a result already returned by Detect.
        /// </summary>
        IEnumerable<IConversionNotification> CreateConversionNotifications(UnsupportedResult result);
    }
}
