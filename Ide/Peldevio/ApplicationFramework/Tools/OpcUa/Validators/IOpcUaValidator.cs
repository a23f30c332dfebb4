using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa.Validators
{
    /// <summary>
    /// What to do with a node after validation: keep it unchanged or leave it out.
    /// </summary>
    public enum ResolveValidationAction
    {
        Nothing,
        Exclude,
        Cancel,

        // The names the validators set: no action, or the node left out as an error.
        None = Nothing,
        NoResolveAction = Nothing,
        ResolveAsError = Exclude
    }

    /// <summary>
    /// Validator for OPC UA nodes that also tells the caller how to handle nodes that fail
    /// validation.
    /// </summary>
    public interface IOpcUaValidator : IValidator<IOpcUaNode>
    {
        ResolveValidationAction ResolveValidationAction { get; }
    }
}
