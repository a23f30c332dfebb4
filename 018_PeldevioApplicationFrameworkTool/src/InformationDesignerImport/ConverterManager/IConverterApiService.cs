using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Shares the designer host and screen view that a screen conversion works on;
    /// CurrentScreenConversionFinished signals the end of the current screen's conversion.
    /// </summary>
    public interface IConverterApiService : IDisposable
    {
        IPeldevioDesignerHost CurrentDesignerHost { get; set; }
        IScreenDesignerView CurrentScreenDesignerView { get; }
        bool CurrentScreenConversionFinished { get; set; }
    }
}
