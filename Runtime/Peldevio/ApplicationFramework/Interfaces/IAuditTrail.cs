/*
 * Audit trail settings: maximum size, cyclic logging, and a list of action names to suppress.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAuditTrail
    {
        int MaxSize { get; set; }
        bool CyclicLogging { get; set; }
	    IList<string> SuppressedLogActionNameList { get; }
    }
}
