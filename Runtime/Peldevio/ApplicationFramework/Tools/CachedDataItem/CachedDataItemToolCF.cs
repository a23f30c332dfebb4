using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.CachedDataItem;

namespace Peldevio.ApplicationFramework.Tools.CachedDataItem
{
    public class CachedDataItemToolCF : ToolBase
    {
        /// <summary>
        /// Performs initialization for the tool, including
        /// setting the name
        /// </summary>
        protected override void Init()
        {
            base.Init();
            base.Name = DisplayStrings.CachedDataItemToolName;
        }

        /// <summary>
        /// Registers services of the tool
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.RegisterService<ICachedDataItemService>(new CachedDataItemService());
        }
    }
}
