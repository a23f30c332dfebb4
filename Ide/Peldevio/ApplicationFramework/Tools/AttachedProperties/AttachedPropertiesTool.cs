/*
 * Makes sure the enabled, blink, audit-trail and delayed-mouse-input attached property classes are
 * initialized when the tool starts.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.AttachedProperties
{
    /// <summary>
    /// Tools class for AttachedProperties
    /// </summary>
    [PeldevioTool]
    public class AttachedPropertiesTool : ToolBaseIde
    {
        #region Methods

        protected override void Init()
        {
            base.Init();

            // Reading each static property field runs its declaring class's static initialization,
            // if that has not happened yet; the local values themselves are discarded.
            var enabled = EnabledProperties.EnabledDynamicsValueProperty;
            var blinkEnabled = BlinkProperties.IsBlinkEnabledProperty;
            var blinkInterval = BlinkProperties.BlinkIntervalProperty;
            var auditTrailDescription = AuditTrailProperties.AuditTrailDescriptionProperty;
            var delayMouseInputEvent = DelayInputEvents.DelayMouseInputProperty;
        }

        #endregion
    }
}
