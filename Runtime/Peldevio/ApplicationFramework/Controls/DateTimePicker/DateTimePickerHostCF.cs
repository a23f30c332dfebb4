/*
 * Hosts a date-time picker obtained from the platform factory service, reusing the roller host's
 * hosting logic and exposing the picker's ArrowBoxWidth.
 */
using System;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.DateTimeRoller;


namespace Peldevio.ApplicationFramework.Controls.DateTimePicker
{
    [ScriptAdapter(typeof(Script.DateTimePickerCFAdapter))]
    public class DateTimePickerHostCF : DateTimeRollerHostCF
    {
        #region Standard Constructor

        public DateTimePickerHostCF () {
        }

        #endregion

        #region Overrides

        protected override System.Windows.Forms.Control CreateHostedControl()
        {
            Object obj = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IDateTimePicker>();
            // If the factory's object is not a WinForms Control, the as-cast yields null rather
            // than throwing.
            return obj as System.Windows.Forms.Control;
        }

        #endregion
        #region Properties

        private IDateTimePicker dateTimePicker
        {
            get
            {
                // Throws InvalidCastException if the hosted control does not implement
                // IDateTimePicker.
                return (IDateTimePicker)(object)HostedControl;
            }
        }


        public int ArrowBoxWidth
        {
            get
            {
                return this.dateTimePicker.ArrowBoxWidth;
            }
            set
            {
                this.dateTimePicker.ArrowBoxWidth = value;
            }
        }
        #endregion
    }
}
