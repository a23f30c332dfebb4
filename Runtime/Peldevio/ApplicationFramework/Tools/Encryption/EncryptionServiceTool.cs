/*
 * Defines the tool named "Encryption", which registers a new AesEncryptionService as its
 * IEncryptionService; each override runs its base step first.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Encryption
{
    public class EncryptionServiceTool : ToolBase
    {
        protected override void Init()
        {
            base.Init();
            Name = "Encryption";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IEncryptionService>(new AesEncryptionService());
        }
    }
}
