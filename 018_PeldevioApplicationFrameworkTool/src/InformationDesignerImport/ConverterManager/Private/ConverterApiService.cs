using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    /// <summary>
    /// The class implements the service interface used by the converter
    /// </summary>
    internal sealed class ConverterApiService : IConverterApiService, IDisposable
    {
        private Core.Component.Api.Design.IPeldevioDesignerHost _currentDesignerHost;
        private bool _currentScreenConversionFinished;

        public ConverterApiService()
        {
        }

        /// <summary>
        /// Gets or sets the current designer host
        /// </summary>
        public Core.Component.Api.Design.IPeldevioDesignerHost CurrentDesignerHost
        {
            get { return _currentDesignerHost; }
            set { _currentDesignerHost = value; }
        }

        /// <summary>
        /// Gets or sets flag that indicates whether the current screen conversion is finished
        /// </summary>
        public bool CurrentScreenConversionFinished
        {
            get { return _currentScreenConversionFinished; }
            set { _currentScreenConversionFinished = value; }
        }

        /// <summary>
        /// Throws a NullReferenceException when no designer host is set, including after Dispose.
        /// </summary>
        public IScreenDesignerView CurrentScreenDesignerView => CurrentDesignerHost.GetService<IScreenDesignerView>();

        private void UnsubscribeFromDesignerHostEvents()
        {
            CurrentDesignerHost = null;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing only clears the designer host reference. The conversion-finished flag keeps
        /// its value.
        /// </summary>
        void IDisposable.Dispose()
        {
            UnsubscribeFromDesignerHostEvents();
        }

        #endregion
    }
}
