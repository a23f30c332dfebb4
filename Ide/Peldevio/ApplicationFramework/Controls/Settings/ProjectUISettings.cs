using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.GlobalReference;

namespace Peldevio.ApplicationFramework.Controls.Settings
{

    /// <summary>
    /// Class that hides the location of where the UI settings of the project will
    /// be stored. This centralizes access to these settings, and also returns a default value
    /// is the project has not yet been loaded.
    /// </summary>
    public static class ProjectUISettings
    {
        #region Methods

        /// <summary>
        /// Helper method to cache the project settings, and if they have not been
        /// loaded yet, gets a default value from the given delegate.
        /// </summary>
        private static T GetProjectSetting<T>(System.Func<IProjectUISettings, T> functor, System.Func<T> defaultValueFunctor)
        {
            if (projectSettings == null)
            {
                IGlobalReferenceService commonComponent = Core.Api.Service.ServiceContainerCF.GetService<IGlobalReferenceService>();
                // In design mode the lookup is skipped entirely and config stays null, so the
                // designer always receives the defaults and never caches project settings.
                IProjectConfiguration config = !Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode
                                                              ? commonComponent.GetObject<IProjectConfiguration>(Peldevio.ApplicationFramework.Common.Constants.ApplicationConstantsCF.ProjectConfigurationReferenceName)
                                                              : null;

                // With no configuration, nothing is cached and the default is returned; the next
                // call tries the lookup again, so defaults are only handed out until a project is
                // available.
                if (config == null)
                    return defaultValueFunctor.Invoke();

                // Once cached here, later calls never look up the configuration again, so a
                // project loaded after this point keeps the settings captured now.
                projectSettings = config.UISettings;
            }

            // The selector runs on every read, so each call builds a new brush or font family
            // rather than reusing one.
            return functor.Invoke(projectSettings);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The background brush type of the project. Backgrounds are generally defined
        /// by whole screens.
        /// </summary>
        public static Brush BackgroundBrush
        {
            // If the stored background is not a BrushCF, the "as" cast passes null to the
            // converter.
            get { return GetProjectSetting(a => BrushConverterHelper.ConvertFromBrushCF(a.Background as BrushCF), () => new SolidColorBrush(Colors.White)); }
        }

        /// <summary>
        /// The foreground color of the project. This is most visibly seen when drawing
        /// text on the background.
        /// </summary>
        public static Brush ForegroundBrush
        {
            get { return GetProjectSetting(a => new SolidColorBrush(a.Foreground.ConvertToFXColor()), () => new SolidColorBrush(Colors.Black)); }
        }

        /// <summary>
        /// The background brush type of the project controls. Control backgrounds are generally
        /// defined by a fill on an shape that makes up the control.
        /// </summary>
        public static Brush ControlBackgroundBrush
        {
            // Unlike the project background, the control defaults are a black background with
            // white text, the reverse of the screen defaults.
            get { return GetProjectSetting(a => BrushConverterHelper.ConvertFromBrushCF(a.ControlBackground as BrushCF), () => new SolidColorBrush(Colors.Black)); }
        }

        /// <summary>
        /// The foreground color of the project controls. This is most visibly seen when drawing
        /// text on a control.
        /// </summary>
        public static Brush ControlForegroundBrush
        {
            get { return GetProjectSetting(a => new SolidColorBrush(a.ControlForeground.ConvertToFXColor()), () => new SolidColorBrush(Colors.White)); }
        }

        /// <summary>
        /// Gets the current font family of the project settings.
        /// </summary>
        public static FontFamily FontFamily
        {
            get { return GetProjectSetting(a => new FontFamily(a.Font.FamilyName), () => ApplicationConstants.DefaultFontFamily); }
        }

        /// <summary>
        /// Gets the current font size of the project settings.
        /// </summary>
        public static double FontSize
        {
            // The default size is cast to int first, which drops any fractional part before it is
            // widened back to double.
            get { return GetProjectSetting(a => a.Font.SizePixels, () => (int)ApplicationConstants.DefaultFontSize); }
        }

        /// <summary>
        /// Gets the current font weight of the project setting.
        /// </summary>
        public static FontWeight FontWeight
        {
            get { return GetProjectSetting(a => a.Font.Bold ? FontWeights.Bold : FontWeights.Normal, () => FontWeights.Normal); }
        }

        /// <summary>
        /// Gets the current font style of the project setting.
        /// </summary>
        public static FontStyle FontStyle
        {
            get { return GetProjectSetting(a => a.Font.Italic ? FontStyles.Italic : FontStyles.Normal, () => FontStyles.Normal); }
        }

        /// <summary>
        /// Gets the current title font family of the project settings.
        /// </summary>
        public static FontFamily TitleFontFamily
        {
            get { return GetProjectSetting(a => new FontFamily(a.TitleFont.FamilyName), () => ApplicationConstants.DefaultFontFamily); }
        }

        /// <summary>
        /// Gets the current title font size of the project settings.
        /// </summary>
        public static double TitleFontSize
        {
            // Title fonts fall back to the same family and size as body text when no project is
            // loaded.
            get { return GetProjectSetting(a => a.TitleFont.SizePixels, () => (int)ApplicationConstants.DefaultFontSize); }
        }

        /// <summary>
        /// Gets the current title font weight of the project setting.
        /// </summary>
        public static FontWeight TitleFontWeight
        {
            get { return GetProjectSetting(a => a.TitleFont.Bold ? FontWeights.Bold : FontWeights.Normal, () => FontWeights.Normal); }
        }

        /// <summary>
        /// Gets the current title font style of the project setting.
        /// </summary>
        public static FontStyle TitleFontStyle
        {
            get { return GetProjectSetting(a => a.TitleFont.Italic ? FontStyles.Italic : FontStyles.Normal, () => FontStyles.Normal); }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Shared by every property; filled on the first call that finds a project configuration.
        /// There is no locking, so concurrent first calls may each assign it.
        /// </summary>
        private static IProjectUISettings projectSettings;

        #endregion

    }
}
