/*
 * One part of a partial class. GetQueryVariables returns an empty sequence for every signature.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    internal partial class DesignTimeDatabaseAccess
    {
        public IEnumerable<string> GetQueryVariables(string signature)
        {
            return Array.Empty<string>();
        }
    }
}
