// Stand-in for Microsoft.Management.Infrastructure (the CIM client): no CIM server runs on this machine, so no session opens.
using System;
using System.Collections.Generic;

namespace Microsoft.Management.Infrastructure
{
    public enum CimType
    {
        UInt8 = 2,
        UInt16 = 4,
        UInt32 = 6
    }

    [Flags]
    public enum CimFlags : long
    {
        In = 0x2000
    }

    /// <summary>
    /// A failed CIM operation.
    /// </summary>
    public class CimException : Exception
    {
        public CimException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A connection to a CIM server; none can be opened here, so every session fails to open as
    /// the client's does when the server cannot be reached.
    /// </summary>
    public sealed class CimSession : IDisposable
    {
        private const string NoServer = "No CIM server is available on this machine.";

        private CimSession()
        {
        }

        public static CimSession Create(string computerName)
        {
            throw new CimException(NoServer);
        }

        public CimClass GetClass(string namespaceName, string className)
        {
            throw new CimException(NoServer);
        }

        public IEnumerable<CimInstance> EnumerateInstances(string namespaceName, string className)
        {
            throw new CimException(NoServer);
        }

        public IEnumerable<CimInstance> QueryInstances(string namespaceName, string queryDialect, string queryExpression)
        {
            throw new CimException(NoServer);
        }

        public CimMethodResult InvokeMethod(CimInstance instance, string methodName, CimMethodParametersCollection methodParameters)
        {
            throw new CimException(NoServer);
        }

        public void Dispose()
        {
        }
    }

    public sealed class CimClass : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public sealed class CimMethodResult
    {
    }

    public sealed class CimProperty
    {
        public object Value { get; set; }
    }

    /// <summary>
    /// The properties of an instance, by name.
    /// </summary>
    public sealed class CimPropertyCollection
    {
        private readonly Dictionary<string, CimProperty> properties = new Dictionary<string, CimProperty>(StringComparer.OrdinalIgnoreCase);

        public CimProperty this[string propertyName]
        {
            get { return properties.TryGetValue(propertyName, out CimProperty property) ? property : null; }
        }
    }

    public sealed class CimInstance : IDisposable
    {
        public CimPropertyCollection CimInstanceProperties { get; } = new CimPropertyCollection();

        public void Dispose()
        {
        }
    }

    public sealed class CimMethodParameter
    {
        private CimMethodParameter(string name, object value, CimType type, CimFlags flags)
        {
            Name = name;
            Value = value;
            CimType = type;
            Flags = flags;
        }

        public string Name { get; }

        public object Value { get; }

        public CimType CimType { get; }

        public CimFlags Flags { get; }

        public static CimMethodParameter Create(string name, object value, CimType type, CimFlags flags)
        {
            return new CimMethodParameter(name, value, type, flags);
        }
    }

    public sealed class CimMethodParametersCollection
    {
        private readonly List<CimMethodParameter> parameters = new List<CimMethodParameter>();

        public void Add(CimMethodParameter newParameter)
        {
            parameters.Add(newParameter);
        }
    }
}
