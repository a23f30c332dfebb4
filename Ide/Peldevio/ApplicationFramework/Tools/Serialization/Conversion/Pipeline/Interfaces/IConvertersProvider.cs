/*
 * Supplies the pipeline's converters, each created lazily, along with application framework
 * version lookups: the latest version and the smallest version for a given one.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    internal interface IConvertersProvider
    {
        IReadOnlyList<Lazy<IConverter>> Converters { get; }
        int SmallestApplicationFrameworkVersion(int version);
        int LastApplicationFrameworkVersion { get; }
    }
}
