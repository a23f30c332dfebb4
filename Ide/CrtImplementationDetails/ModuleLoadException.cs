namespace CrtImplementationDetails;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

/// <summary>
/// Exception thrown if the module fails to load.
/// </summary>
[Serializable]
[SuppressMessage("SonarQube", "S3925:The \"ISerializable\" pattern should be correctly implemented", Justification = "Legacy Code")]
internal class ModuleLoadException : System.Exception
{
    /// <summary>
    /// Text for the case where handling a load failure itself throws;
    /// ModuleLoadExceptionHandlerException carries both exceptions, and this line lets the two be
    /// told apart.
    /// </summary>
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleLoadException"/> class.
    /// </summary>
    /// <param name="info">
    /// The info.
    /// </param>
    /// <param name="context">
    /// The context.
    /// </param>
    protected ModuleLoadException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // empty
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleLoadException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The innerException.</param>
    public ModuleLoadException(string message, System.Exception innerException)
        : base(message, innerException)
    {
        // empty
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleLoadException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public ModuleLoadException(string message)
        : base(message)
    {
        // empty
    }
}
