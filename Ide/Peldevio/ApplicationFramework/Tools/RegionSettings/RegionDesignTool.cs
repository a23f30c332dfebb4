using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.RegionSettings
{
    /// <summary>
    /// Represents the tool for the <see cref="RegionSettings"/>.
    /// </summary>
    [PeldevioTool]
    public class RegionDesignTool : ToolBaseIde
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegionDesignTool"/> class.
        /// </summary>
        public RegionDesignTool()
        {
            // Sets the tool's name during construction, before Init runs.
            Name = "Region";
        }

        /// <inheritdoc />
        protected override void Init()
        {
            // Adds no setup of its own; initialization is left entirely to the base tool.
            base.Init();
        }
    }
}
