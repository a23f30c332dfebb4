/*
 * Runs the base tool's service registration, then constructs a
 * System.Runtime.InteropServices.RegistrationServices object and discards the reference, so only
 * its construction has an effect.
 */
#region Using Directives

using System.Runtime.InteropServices;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
#endregion


namespace Peldevio.ApplicationFramework.Tools.COM
{
    /// <summary>
    /// The tool for dealing with substituting COM object creation.
    /// </summary>
    [PeldevioTool]
    public sealed class COMObjectSubstitutionToolsIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Runs only after the base registrations have finished.
            SubstituteCOMObjectCreation();
        }

        private static void SubstituteCOMObjectCreation()
        {
            new RegistrationServices();
        }
    }
}
