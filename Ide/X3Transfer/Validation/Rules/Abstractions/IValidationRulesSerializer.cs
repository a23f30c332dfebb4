using X3Transfer.Validation.Rules.Serialization;

namespace X3Transfer.Validation.Rules.Abstractions
{
    /// <summary>
    /// Turns a project's validation rules into the text the transfer is given.
    /// </summary>
    public interface IValidationRulesSerializer
    {
        ValidationRulesSerializationResult Serialize(ValidationRulesProvider validationRulesProvider);
    }
}
