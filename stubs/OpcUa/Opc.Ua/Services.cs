// Stand-in for the OPC UA stack (Opc.Ua): the read and write service messages, attribute ids and well-known nodes.
using System.Collections;
using System.Collections.Generic;

namespace Opc.Ua
{
    public enum TimestampsToReturn
    {
        Source = 0,
        Server = 1,
        Both = 2,
        Neither = 3
    }

    public enum MessageSecurityMode
    {
        Invalid = 0,
        None = 1,
        Sign = 2,
        SignAndEncrypt = 3
    }

    /// <summary>The attribute ids of the specification.</summary>
    public static class Attributes
    {
        public const uint NodeId = 1;
        public const uint NodeClass = 2;
        public const uint BrowseName = 3;
        public const uint DisplayName = 4;
        public const uint Description = 5;
        public const uint Value = 13;
        public const uint DataType = 14;
        public const uint ValueRank = 15;
        public const uint ArrayDimensions = 16;
        public const uint UserAccessLevel = 18;

        /// <summary>The attribute's name as the specification spells it; null for an unknown id.</summary>
        public static string GetBrowseName(uint identifier)
        {
            foreach (var field in typeof(Attributes).GetFields())
            {
                if (field.IsLiteral && (uint)field.GetValue(null) == identifier)
                {
                    return field.Name;
                }
            }

            return null;
        }
    }

    /// <summary>Well-known variable nodes of every server.</summary>
    public static class Variables
    {
        public static readonly NodeId Server_NamespaceArray = new NodeId(2255u);
    }

    public class QualifiedName
    {
        public QualifiedName(string name, ushort namespaceIndex = 0)
        {
            Name = name;
            NamespaceIndex = namespaceIndex;
        }

        public string Name { get; }

        public ushort NamespaceIndex { get; }

        public override string ToString()
        {
            return NamespaceIndex == 0 ? Name : NamespaceIndex + ":" + Name;
        }
    }

    public class RequestHeader
    {
        public uint TimeoutHint { get; set; }
    }

    public class DiagnosticInfoCollection : List<object>
    {
    }

    public class ReadValueId
    {
        public NodeId NodeId { get; set; }

        public uint AttributeId { get; set; }

        public string IndexRange { get; set; }

        public QualifiedName DataEncoding { get; set; }
    }

    public class ReadValueIdCollection : List<ReadValueId>
    {
        public ReadValueIdCollection()
        {
        }

        public ReadValueIdCollection(int capacity) : base(capacity)
        {
        }
    }

    public class WriteValue
    {
        public NodeId NodeId { get; set; }

        public uint AttributeId { get; set; }

        public string IndexRange { get; set; }

        public DataValue Value { get; set; }
    }

    public class WriteValueCollection : List<WriteValue>
    {
    }

    public class ReadResponse
    {
        public DataValueCollection Results { get; set; } = new DataValueCollection();

        public DiagnosticInfoCollection DiagnosticInfos { get; set; } = new DiagnosticInfoCollection();
    }

    public class WriteResponse
    {
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();

        public DiagnosticInfoCollection DiagnosticInfos { get; set; } = new DiagnosticInfoCollection();
    }

    public static class ClientBase
    {
        /// <summary>A response must hold one result for each item of the request.</summary>
        public static void ValidateResponse<TRequest, TResult>(IList<TResult> response, IList<TRequest> request)
        {
            ValidateResponse((IEnumerable)response, request);
        }

        /// <summary>Diagnostics, when the server returns any, must stand one for each item of the request.</summary>
        public static void ValidateDiagnosticInfos<TRequest>(DiagnosticInfoCollection response, IList<TRequest> request)
        {
            if (response != null && response.Count > 0 && response.Count != request.Count)
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError,
                    string.Format("The server returned {0} diagnostics for {1} requested items.", response.Count, request.Count));
            }
        }

        /// <summary>A response must hold one result for each item of the request.</summary>
        public static void ValidateResponse(IEnumerable response, IEnumerable request)
        {
            if (response is null)
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The server returned no results.");
            }

            int responseCount = 0;
            foreach (var _ in response)
            {
                responseCount++;
            }

            int requestCount = 0;
            foreach (var _ in request)
            {
                requestCount++;
            }

            if (responseCount != requestCount)
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError,
                    string.Format("The server returned {0} results for {1} requested items.", responseCount, requestCount));
            }
        }
    }

    public static class Utils
    {
        public static void SilentDispose(object objectToDispose)
        {
            try
            {
                (objectToDispose as System.IDisposable)?.Dispose();
            }
            catch (System.Exception)
            {
            }
        }

        public static System.Uri ParseUri(string uri)
        {
            return System.Uri.TryCreate(uri, System.UriKind.Absolute, out var result) ? result : null;
        }
    }
}
