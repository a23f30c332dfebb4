/*
 * Supplies an IEncryptionService whose four methods each forward their arguments unchanged to
 * static helpers in EncryptionLibrary, plus a tool that registers one instance of it when its
 * services are registered.
 */
using Core.Api.DI;
using EncryptionLibrary;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
namespace Peldevio.ApplicationFramework.Tools.Encryption
{
	/// <summary>
	/// Implementation of <see cref="IEncryptionService"/> using EncryptionLibrary.
	/// </summary>
	public sealed class AesEncryptionServiceIde : IEncryptionService
	{
		/// <summary>
		/// The iv is handed straight to the library, so callers decide which iv goes with which
		/// string.
		/// </summary>
		public string Obfuscate(string stringToEncrypt, byte[] iv)
		{
			return Obfuscator.Obfuscate(stringToEncrypt, iv);
		}

		public string Deobfuscate(string stringToDecrypt, byte[] iv)
		{
			return Obfuscator.Deobfuscate(stringToDecrypt, iv);
		}

		public string SaltedHash(string stringToHash)
		{
			return Hashing.SaltedHash(stringToHash);
		}

		/// <summary>
		/// Argument order matters: the stored hash comes first and the candidate plain string
		/// second, matching the library call.
		/// </summary>
		public bool ValidateSaltedHash(string hashedString, string stringToValidate)
		{
			return Hashing.ValidateSaltedHash(hashedString, stringToValidate);
		}
	}
    /// <summary>
    /// Tool for instanciating the encryption service
    /// </summary>
    [PeldevioTool]
    public class EncryptionServiceToolIde : ToolBase
    {
        /// <summary>
        /// Initializes this tool.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            Name = "Encryption Service";
        }

        /// <inheritdoc/>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // A single instance created here is registered for IEncryptionService.
            RegisterService<IEncryptionService>(new AesEncryptionServiceIde());
        }
    }
}
