using Newtonsoft.Json;
using X3Transfer.Validation.Rules.Abstractions;

namespace X3Transfer.Validation.Rules.Serialization
{
    /// <summary>
    /// Writes the validation rules as indented JSON, one property per member of the provider.
    /// </summary>
    public sealed class ValidationRulesJsonSerializer : IValidationRulesSerializer
    {
        public ValidationRulesSerializationResult Serialize(ValidationRulesProvider validationRulesProvider)
        {
            return new ValidationRulesSerializationResult(JsonConvert.SerializeObject(validationRulesProvider, Formatting.Indented));
        }
    }
}
