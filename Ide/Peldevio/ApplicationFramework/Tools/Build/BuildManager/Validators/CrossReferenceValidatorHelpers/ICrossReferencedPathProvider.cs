using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Validators.CrossReferenceValidatorHelpers
{
    /// <summary>
    /// Gives the paths, below its designer item, under which a sub item can be cross referenced.
    /// </summary>
    internal interface ICrossReferencedPathProvider
    {
        IEnumerable<string> GetPath();
    }
}
