namespace CrtImplementationDetails;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;

/// <summary>
/// Exception thrown if attempting to use OpenMP in more than one AppDomain.
/// </summary>
[Serializable]
[SuppressMessage("SonarQube", "S3925:The \"ISerializable\" pattern should be correctly implemented", Justification = "Legacy Code")]
internal class OpenMPWithMultipleAppdomainsException : System.Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OpenMPWithMultipleAppdomainsException"/> class.
    /// </summary>
    /// <param name="info">
    /// The info.
    /// </param>
    /// <param name="context">
    /// The context.
    /// </param>
    protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // empty
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenMPWithMultipleAppdomainsException"/> class.
    /// </summary>
    public OpenMPWithMultipleAppdomainsException()
    {
        // empty
    }
}
