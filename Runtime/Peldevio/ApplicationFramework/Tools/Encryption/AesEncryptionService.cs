using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Encryption
{
   public sealed class AesEncryptionService : IEncryptionService
   {
       public string Obfuscate(string stringToDecrypt, byte[] iv)
       {
           return EncryptionLibrary.Obfuscator.Obfuscate(stringToDecrypt, iv);
       }

       public string Deobfuscate(string stringToEncrypt, byte[] iv)
       {
           return EncryptionLibrary.Obfuscator.Deobfuscate(stringToEncrypt, iv);
       }

       public string SaltedHash(string stringToHash)
       {
           return EncryptionLibrary.Hashing.SaltedHash(stringToHash);
       }


       /// <summary>
       /// The stored hash goes first and the candidate string second, the same order the library
       /// call takes.
       /// </summary>
       public bool ValidateSaltedHash(string hashedString, string stringToValidate)
       {
           return EncryptionLibrary.Hashing.ValidateSaltedHash(hashedString, stringToValidate);
       }
   }
}
