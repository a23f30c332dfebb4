// Stand-in for the OPC UA stack (Opc.Ua): status codes, service results and their exception.
using System;

namespace Opc.Ua
{
    /// <summary>A 32-bit status code: the two top bits tell good (00), uncertain (01) and bad (10).</summary>
    public struct StatusCode : IEquatable<StatusCode>
    {
        private const uint SeverityMask = 0xC0000000;
        private const uint InfoTypeMask = 0x00000C00;
        private const uint InfoTypeDataValue = 0x00000400;
        private const uint OverflowBit = 0x00000080;

        public StatusCode(uint code)
        {
            Code = code;
        }

        public uint Code { get; }

        /// <summary>Set when a data value's info bits say that values were lost from a monitored item's queue.</summary>
        public bool Overflow => (Code & InfoTypeMask) == InfoTypeDataValue && (Code & OverflowBit) != 0;

        public static bool IsGood(StatusCode code)
        {
            return (code.Code & SeverityMask) == 0;
        }

        public static bool IsNotGood(StatusCode code)
        {
            return (code.Code & SeverityMask) != 0;
        }

        public static bool IsBad(StatusCode code)
        {
            return (code.Code & 0x80000000) != 0;
        }

        public static implicit operator StatusCode(uint code)
        {
            return new StatusCode(code);
        }

        public bool Equals(StatusCode other)
        {
            return Code == other.Code;
        }

        public override bool Equals(object obj)
        {
            return obj is StatusCode other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        public static bool operator ==(StatusCode a, StatusCode b)
        {
            return a.Code == b.Code;
        }

        public static bool operator !=(StatusCode a, StatusCode b)
        {
            return a.Code != b.Code;
        }

        public override string ToString()
        {
            return StatusCodes.GetName(Code) ?? string.Format("0x{0:X8}", Code);
        }
    }

    public class StatusCodeCollection : System.Collections.Generic.List<StatusCode>
    {
    }

    /// <summary>The status codes the callers test for, with the numbers of the specification.</summary>
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint Uncertain = 0x40000000;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadCertificateInvalid = 0x80120000;
        public const uint BadSecurityChecksFailed = 0x80130000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadIdentityTokenRejected = 0x80210000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadNoContinuationPoints = 0x804B0000;
        public const uint BadNotFound = 0x803E0000;
        public const uint BadCertificateTimeInvalid = 0x80140000;
        public const uint BadCertificateIssuerTimeInvalid = 0x80150000;
        public const uint BadCertificateHostNameInvalid = 0x80160000;
        public const uint BadCertificateUriInvalid = 0x80170000;
        public const uint BadCertificateUseNotAllowed = 0x80180000;
        public const uint BadCertificateIssuerUseNotAllowed = 0x80190000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadCertificateRevocationUnknown = 0x801B0000;
        public const uint BadCertificateIssuerRevocationUnknown = 0x801C0000;
        public const uint BadCertificateRevoked = 0x801D0000;
        public const uint BadCertificateIssuerRevoked = 0x801E0000;
        public const uint BadSessionIdInvalid = 0x80250000;
        public const uint BadSessionClosed = 0x80260000;
        public const uint BadSessionNotActivated = 0x80270000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadNodeIdRejected = 0x805D0000;
        public const uint BadNodeIdExists = 0x805E0000;
        public const uint BadSecureChannelClosed = 0x80860000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadConnectionClosed = 0x80AE0000;
        public const uint BadCertificateChainIncomplete = 0x810D0000;

        internal static string GetName(uint code)
        {
            foreach (var field in typeof(StatusCodes).GetFields())
            {
                if ((uint)field.GetValue(null) == (code & 0xFFFF0000))
                {
                    return field.Name;
                }
            }

            return null;
        }
    }

    public class ServiceResult
    {
        public ServiceResult(StatusCode statusCode)
        {
            StatusCode = statusCode;
        }

        public StatusCode StatusCode { get; }

        public static bool IsBad(ServiceResult status)
        {
            return status is not null && StatusCode.IsBad(status.StatusCode);
        }

        public override string ToString()
        {
            return StatusCode.ToString();
        }
    }

    public class ServiceResultException : Exception
    {
        public ServiceResultException(uint statusCode, string message)
            : base(message)
        {
            Result = new ServiceResult(statusCode);
            HResult = unchecked((int)statusCode);
        }

        /// <summary>A failure caused by another, told with the given status code and the other's message.</summary>
        public ServiceResultException(Exception innerException, uint defaultCode)
            : base(innerException?.Message, innerException)
        {
            uint statusCode = (innerException as ServiceResultException)?.StatusCode ?? defaultCode;
            Result = new ServiceResult(statusCode);
            HResult = unchecked((int)statusCode);
        }

        /// <summary>A failure told only by its message.</summary>
        public ServiceResultException(string message)
            : this(StatusCodes.BadUnexpectedError, message)
        {
        }

        /// <summary>A failure told by its message, caused by another: it keeps the other's status code when it has one.</summary>
        public ServiceResultException(string message, Exception innerException)
            : base(message, innerException)
        {
            uint statusCode = (innerException as ServiceResultException)?.StatusCode ?? StatusCodes.BadUnexpectedError;
            Result = new ServiceResult(statusCode);
            HResult = unchecked((int)statusCode);
        }

        public uint StatusCode => Result.StatusCode.Code;

        public ServiceResult Result { get; }

        public ServiceResult InnerResult => (InnerException as ServiceResultException)?.Result;
    }
}
