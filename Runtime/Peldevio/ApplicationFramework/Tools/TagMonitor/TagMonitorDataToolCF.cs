/*
 * Tool declared dependent on ObjectSerializationToolCF. After the base registration it registers a
 * TagMonitorDataServiceCF, built on a new TagMonitorDataFileHelper, as the
 * ITagMonitorDataServiceCF.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.TagMonitor;
using Peldevio.ApplicationFramework.Interfaces.TagMonitor;
using Peldevio.ApplicationFramework.Tools.Serialization;

namespace Peldevio.ApplicationFramework.Tools.TagMonitor
{
    [DependentUpon(new[] { typeof(ObjectSerializationToolCF) })]
    public class TagMonitorDataToolCF : ToolBase
    {
        #region Constructor

        public TagMonitorDataToolCF()
        {
            Name = "TagMonitorDataToolCF";
        }

        #endregion

        #region ToolBase Overrides

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<ITagMonitorDataServiceCF>(new TagMonitorDataServiceCF(new TagMonitorDataFileHelper()));
        }

        #endregion
    }
}
