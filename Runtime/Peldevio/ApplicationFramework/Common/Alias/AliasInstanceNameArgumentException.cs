/*
 * Signals that no alias instance has the requested name, putting that name into a localized
 * message.
 */
using System;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Alias
{
    public class AliasInstanceNameArgumentException : ArgumentException
    {        
        public AliasInstanceNameArgumentException(string instanceName)
            : base(string.Format(TextsCF.AliasInstanceDoesNotExists, instanceName))
        {        
        }
    }
}
