/*
 * Declares generation of code text from target information, a target and a designer host.
 */
using System.ComponentModel.Design;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IWPFToCFCodeGeneratorService
    {
        string GenerateCode(ITargetInfo targetInfo, ITarget target, IDesignerHost designerHost);
    }
}
