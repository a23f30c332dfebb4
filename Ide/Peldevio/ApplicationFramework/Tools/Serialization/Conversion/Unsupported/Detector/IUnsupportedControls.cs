/*
 * Contract that returns a read-only list of control names for a project document.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    internal interface IUnsupportedControls
    {
        IReadOnlyList<string> GetControls(IProjectDocument projectDocument);
    }
}
