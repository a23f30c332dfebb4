/*
 * Compares assembly names while ignoring the version: CompareVersion always accepts and
 * ApplyVersionHash adds nothing, so names that differ only in version are equal and hash alike.
 */
namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
    public class AssemblyNameComparerCF : AssemblyNameComparer
    {
        protected override void ApplyVersionHash(System.Reflection.AssemblyName assemblyName, ref int hash)
        {
        }

        protected override bool CompareVersion(System.Reflection.AssemblyName x, System.Reflection.AssemblyName y)
        {
            return true;
        }
    }
}
