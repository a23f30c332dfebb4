/*
 * Signals that an alias instance exists but has no value with the requested name, putting both
 * names into a localized message.
 */
using System;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Alias
{
    public class AliasArgumentException : ArgumentException
    {
        public AliasArgumentException(string instanceName, string aliasName)
            : base(string.Format(TextsCF.AliasPropertyDoesNotExists, instanceName, aliasName))
        {           
        }
    }
}
