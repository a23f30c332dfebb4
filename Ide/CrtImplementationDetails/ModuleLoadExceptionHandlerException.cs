namespace CrtImplementationDetails;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;

/// <summary>
/// Exception thrown if the module fails to load and a nested exception occurs
/// while handling that failure.
/// </summary>
[Serializable]
[SuppressMessage("SonarQube", "S3925:The \"ISerializable\" pattern should be correctly implemented", Justification = "Legacy Code")]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
    /// <summary>
    /// The format string.
    /// </summary>
    const string formatString = "\n{0}: {1}\n" +
                                "--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n" +
                                "--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

    /// <summary>
    /// The nested exception.
    /// </summary>
    System.Exception nestedException;

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleLoadExceptionHandlerException"/> class.
    /// </summary>
    /// <param name="info">
    /// The info.
    /// </param>
    /// <param name="context">
    /// The context.
    /// </param>
    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // The key must match the one written in GetObjectData, or deserializing loses the nested
        // exception.
        string name = nameof(NestedException);
        NestedException = (System.Exception)info.GetValue(name, typeof(System.Exception));
        // Keeps the object reachable until the read has finished.
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleLoadExceptionHandlerException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    /// <param name="nestedException">The nested Exception.</param>
    public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
        : base(message, innerException)
    {
        NestedException = nestedException;
    }

    /// <summary>
    /// Gets or sets the nested exception.
    /// </summary>
    /// <value>The nested exception.</value>
    public System.Exception NestedException
    {
        get { return nestedException; }

        set { nestedException = value; }
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // Either part may be null; each is then shown as an empty section so the format still has
        // four arguments.
        string corrupt, innerExceptionPart;
        if (InnerException != null)
        {
            innerExceptionPart = InnerException.ToString();
        }
        else
        {
            innerExceptionPart = string.Empty;
        }

        if (NestedException != null)
        {
            corrupt = NestedException.ToString();
        }
        else
        {
            corrupt = string.Empty;
        }

        // For example, the output puts the type and message first, then the primary (inner)
        // exception block, then the nested exception block.
        string s = string.Format(formatString, GetType(), Message ?? string.Empty, innerExceptionPart, corrupt);
        GC.KeepAlive(this);
        return s;
    }

    /// <inheritdoc />
    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        // Stored under the same name the serialization constructor reads back; the base data must
        // be written first.
        info.AddValue("NestedException", NestedException, typeof(System.Exception));
        GC.KeepAlive(this);
    }
}
