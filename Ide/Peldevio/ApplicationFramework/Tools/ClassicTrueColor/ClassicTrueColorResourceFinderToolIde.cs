/*
 * Registers a tool whose service returns a new, empty WPF ResourceDictionary as the classic
 * true-color resource.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.ClassicTrueColor
{
    public class ClassicTrueColorResourceFinderService : IClassicTrueColorResourceFinderService
    {
        /// <summary>
        /// Virtual, so a subclass can return a populated dictionary; this base creates a new empty
        /// one on each call.
        /// </summary>
        public virtual object GetClassicTrueColorResource()
        {
            #region p_c
            return new ResourceDictionary();
            #endregion
        }
    }

    [Core.Api.DI.PeldevioTool()]
    public class ClassicTrueColorResourceFinderToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Runs after base.RegisterServices, so the base tool's own services are registered
            // first.
            RegisterService<IClassicTrueColorResourceFinderService>(new ClassicTrueColorResourceFinderService());
        }
    }
}
