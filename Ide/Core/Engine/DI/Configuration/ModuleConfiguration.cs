/*
 * Holds one module entry made of a settable path string and a settable filter-type string.
 */
using System;

namespace Core.Engine.DI.Configuration
{
    public sealed class ModuleConfiguration
    {
        public String Path { get; set; }

        public String FilterType { get; set; }
    }
}
