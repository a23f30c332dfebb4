namespace CrtImplementationDetails;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

/// <summary>
/// Exception thrown if the module fails to load.
/// </summary>
[Serializable]
[SuppressMessage("SonarQube", "S3925:The \"ISerializable\" pattern should be correctly implemented", Justification = "Legacy Code")]
internal class Exception : System.Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Exception"/> class.
    /// </summary>
    /// <param name="info">
    /// The info.
    /// </param>
    /// <param name="context">
    /// The context.
    /// </param>
    protected Exception(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // empty
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Exception"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The innerException.</param>
    public Exception(string message, System.Exception innerException)
        : base(message, innerException)
    {
        // empty
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Exception"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public Exception(string message)
        : base(message)
    {
        // empty
    }
}
