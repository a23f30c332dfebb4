#region Using Directives

using System.ComponentModel.Composition;
using System.Linq;

using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

#endregion

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.Validation
{
    /// <summary>
    /// Project validator which provides error if password encryption setting is unsupported.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    public sealed partial class PasswordEncryptionValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordEncryptionValidator"/> class.
        /// </summary>
        public PasswordEncryptionValidator()
            : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordEncryptionValidator"/> class.
        /// </summary>
        /// <param name="opcClientServiceIde">The OPC client service IDE.</param>
        public PasswordEncryptionValidator(ILazy<IOpcClientServiceIde> opcClientServiceIde)
        {
            // The service is lazy and is resolved only when Validate runs.
            this._opcClientServiceIde = opcClientServiceIde;
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            this.CheckProjectAllowNonSecureConnections();
            // This always reports success, so allowing non-secure connections produces a warning
            // but does not fail validation.
            return true;
        }

        private void CheckProjectAllowNonSecureConnections()
        {
            // Only OPC UA controllers are checked.
            foreach (var container in this._opcClientServiceIde.Value.Controllers.Where(container => container.DataSourceType == DataSourceType.OpcUa))
            {
                if (container.OpcUaMessageSecurityMode == Interfaces.OpcUaCommon.OpcUaMessageSecurityMode.None)
                {
                    ErrorListService.AddNewCompilerError(
                        TextsIde.NonSecureConnectionsAllowed, true);
                    // One entry is enough no matter how many controllers allow non-secure
                    // connections, so the loop stops after the first one.
                    break;
                }
            }
        }
    }
}
