// Stand-in for Userland.Packaging.Metadata's manifest classes (ManifestBase, v1.ManifestV1, v2.ManifestV2): plain data, as the IDE's manifest builders fill them.
using System;

namespace Userland.Packaging.Metadata
{
    public abstract class ManifestBase
    {
        public Guid Uid { get; set; }

        public string Name { get; set; }

        public string Executable { get; set; }

        public bool AutoStart { get; set; }
    }
}

namespace Userland.Packaging.Metadata.v1
{
    public class ManifestV1 : ManifestBase
    {
        public AppRequirements Requirements { get; set; }
    }
}

namespace Userland.Packaging.Metadata.v2
{
    public class ManifestV2 : ManifestBase
    {
        public AppRequirements Requirements { get; set; }
    }
}
