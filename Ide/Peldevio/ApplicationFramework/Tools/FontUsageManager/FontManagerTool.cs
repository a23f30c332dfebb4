/*
 * Registers a FontService as the IFontService and, once the tool runs, loads font data on a
 * background thread so later font requests find it ready.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Interfaces;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.FontUsageManager
{
    [PeldevioTool]
    public class FontManagerTool : ToolBaseIde
    {
        #region Constructor

        public FontManagerTool()
        {
            Name = "FontUsage";
        }

        #endregion

        #region Private Member Variables

        private FontService _fontService;

        #endregion

        /// <summary>
        ///  Registers the services.
        /// </summary>
        protected override void RegisterServices()
        { 
            _fontService = new FontService();
            // Scan uses this field, so it must be assigned here before Run starts the scan thread.
            base.RegisterService<IFontService>(_fontService);

            
            base.RegisterServices();
        }

        protected override void Run() 
        {
            base.Run();
            RunFontScan();
        }

        private void RunFontScan()
        {
            Thread obj = new Thread(Scan);
            // Started after base.Run on an STA, background, below-normal-priority thread, so the
            // scan does not hold up the tool and does not keep the process alive at exit.
            obj.SetApartmentState(ApartmentState.STA);
            obj.IsBackground = true;
            obj.Priority = ThreadPriority.BelowNormal;
            obj.Name = "FontScanThread"; 
            obj.Start();
        }

        private void Scan()
        {
            using (Peldevio.ApplicationFramework.Common.Utilities.Stopwatch stopwatch = new Peldevio.ApplicationFramework.Common.Utilities.Stopwatch("Scan"))
            {
                _fontService.PreloadFontManager();
                
                // Reads the property only to make it load the system font list; the value is
                // discarded.
                _ = SystemFontInfo.Fonts;
            }
        }

    }
}
