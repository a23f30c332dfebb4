/*
 * Pairs the unsupported features found for a project with the names of unsupported controls, as
 * read-only lists set once in the constructor.
 */
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported
{
    internal sealed class UnsupportedResult
    {
        public UnsupportedResult(IReadOnlyList<IUnsupportedFeature> features, IReadOnlyList<string> controls)
        {
            // Both lists are stored exactly as passed, and neither is checked for null.
            this.UnsupportedFeatures = features;
            this.Controls = controls;
        }

        public IReadOnlyList<IUnsupportedFeature> UnsupportedFeatures { get; }

        public IReadOnlyList<string> Controls { get; }
    }
}
