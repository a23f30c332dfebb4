/*
 * Converts an imported graphics element into a positioned WPF control. DoConvert runs the base
 * conversion and then reads the position from X and Y and the size from LLRX and LLRY. It then
 * resets the OldESeriesFont settings and lays the control out through the converter API service.
 * SetAdditionalProperties sets fill colors before the base properties and the security level after
 * them. Subclasses can override the position, size, fill and binding hooks, and the three tag
 * fields name the values read for the fill pattern and the gradient colors.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class GraphicsControlConverter : ControlConverter
    {
        /// <summary>
        /// Resolves the import service lazily from the service container and passes it to the other
        /// constructor.
        /// </summary>
        public GraphicsControlConverter()
            : this(ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>())
        {
        }

        public GraphicsControlConverter(ILazy<IInformationDesignerImportService> informationDesignerImportService)
            : base()
        {
            this.informationDesignerImportService = informationDesignerImportService;
        }

        protected string m_GradientModeTag = "FillPattern";
        protected string m_BackgroundStartGradientColorTag = "FillColor";
        protected string m_BackgroundEndGradientColorTag = "BackFillColor";

        /// <summary>
        /// Value is read only when fill colors are set, not at construction.
        /// </summary>
        private readonly ILazy<IInformationDesignerImportService> informationDesignerImportService;

        private double left;
        public double Left
        {
            get { return this.left; }
            set { this.left = value; }
        }

        private double top;
        public double Top
        {
            get { return this.top; }
            set { this.top = value; }
        }

        private System.Windows.Point size;
        public System.Windows.Point Size
        {
            get { return this.size; }
            set { this.size = value; }
        }
        public virtual System.Windows.DependencyProperty BackgroundColorDependencyProperty
        {
            get { return Control.BackgroundProperty; }
        }
        public virtual DependencyProperty ForegroundColorDependencyProperty
        {
            get { return Control.ForegroundProperty; }
        }
        protected override void DoConvert()
        {
            base.DoConvert();
            Left = GetLeft();
            Top = GetTop();
            Size = GetSize(ConvertedControl);
            // Turns off the OldESeriesFont compensation, with a width factor of 1 and a height
            // offset of 0.
            this.OldESeriesFont = false;
            this.BoldCompensationForOldESeriesFont = false;
            this.WidthCompensationFactorForOldESeriesFont = 1;
            this.HeightCompensationForOldESeriesFont = 0;

            ISymbol symbol = ConvertedControl as ISymbol;
            // Controls that implement ISymbol use the layout overload that takes an extra false
            // argument; all other controls use the shorter overload.
            if (symbol == null)
                this.ConverterApiService.LayoutControlOnScreen(ConvertedControl, Left, Top, Size.X, Size.Y);
            else
                this.ConverterApiService.LayoutControlOnScreen(ConvertedControl, Left, Top, Size.X, Size.Y, false);
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            // Fill colors are applied before the base properties and the security level after
            // them, so anything the base sets later can override the fill.
            SetFillColor();
            base.SetAdditionalProperties(control);
            SetSecurityLevel();
        }

        protected virtual void SetFillColor()
        {
            // The flag is true only when SourcePanelIsMonochrome is false, and the same flag goes
            // to all three lookups.
            bool isMonochrome = informationDesignerImportService.Value.SourcePanelIsMonochrome == false;
            ConversionHelper.SetFillColors(ConvertedControl, GetValue(m_GradientModeTag, isMonochrome), GetValueAsInt(m_BackgroundStartGradientColorTag, isMonochrome), GetValueAsInt(m_BackgroundEndGradientColorTag, isMonochrome));
        }

        protected virtual Point GetSize(UIElement control)
        {
            return new Point(GetValueAsDouble("LLRX"), GetValueAsDouble("LLRY"));
        }

        protected virtual double GetTop()
        {
            // double.Parse uses the current culture and throws if the Y value is not a number.
            return double.Parse(GetValue("Y", true));
        }

        protected virtual double GetLeft()
        {
            return double.Parse(GetValue("X", true));
        }

        protected virtual void SetDataItemBindingAndToggleAction()
        {
            SetDataItemBinding("Enable", ConvertedControl);
            // The Enable tag supplies both the data item binding and the connection string that
            // the IsEnabledAction uses.
            string dataConnectionString = GetDataConnectionString("Enable");
            if (!string.IsNullOrEmpty(dataConnectionString))
            {
                // Don't enable this control if data connection is missing.
                ConverterApiService.CreateAndAddAction(ConvertedControl, "PeldevioFramework.Main.Controls.EasyActions.Actions.IsEnabledAction", "Value", dataConnectionString);
            }
        }

        protected virtual void SetSecurityLevel()
        {
            // Zero means no security level and leaves the control unchanged. A level of N is
            // mapped to the enum member named "GroupN".
            int iSecurityLevel = GetValueAsInt("SecurityLevel", false);
            if (iSecurityLevel == 0)
                return;

            // Enum.Parse throws if there is no member with the built name. For example, level 3
            // looks up "Group3", and a negative level produces a name like "Group-1".
            SecurityGroups securityLevel = (SecurityGroups)Enum.Parse(typeof(SecurityGroups), "Group" + iSecurityLevel.ToString());
            SecurityProperties.SetSecurityGroupsRequired(ConvertedControl as FrameworkElement, securityLevel);
        }
    }
}
