/*
 * Declares three callbacks over a string property dictionary passed by ref: one sets the full
 * name, one sets the short name, and one validates with import rules and reports through a ref
 * error message.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public delegate void SetFullNameDelegate(ref Dictionary<string, string> propertiesDictionary, string newFullName);

    public delegate void SetShortNameDelegate(ref Dictionary<string, string> propertiesDictionary, string newShortName);

    public delegate bool ValidatePropertyDelegate(ref Dictionary<string, string> propertiesDictionary, ref string errorMessage, string importRules);
}
