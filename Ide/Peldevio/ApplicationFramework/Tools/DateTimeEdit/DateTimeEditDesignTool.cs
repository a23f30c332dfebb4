/*
 * Adds the date/time edit tool to the IDE. It registers DateTimeServiceCF as the
 * IDateTimeEditService and makes that service's type available as an action type. When
 * SystemTabVNextFeature is activated, and only then, it also adds the time synchronization option
 * to the IDE options. The feature security service is resolved lazily, on first use inside Init.
 */
using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
    [Export(typeof(ITool))]
    public class DateTimeEditDesignTool : ToolBaseIde
    {
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceLazy;

        public DateTimeEditDesignTool()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Private, so callers must go through the public constructor, which always supplies the
        /// container's lazy feature security service.
        /// </summary>
        private DateTimeEditDesignTool(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceLazy)
        {
            this.featureSecurityServiceLazy = featureSecurityServiceLazy;

            Name = TextsIde.NameOfDateTimeEditDesignTool;
        }

        protected override void Init()
        {
            base.Init();
            GetService<IActionService>().AddActionTypeFromTool(typeof(IDateTimeEditService));
            if (featureSecurityServiceLazy.Value.IsActivated<SystemTabVNextFeature>())
            {
                GetService<IIDEOptionsService>().AddOption<TimeSynchronizationOption>();
            }
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IDateTimeEditService>(new DateTimeServiceCF());
        }

        protected override void RegisterFeatureAccess()
        {
            // Adds nothing beyond the base registrations.
            base.RegisterFeatureAccess();
        }
    }
}
