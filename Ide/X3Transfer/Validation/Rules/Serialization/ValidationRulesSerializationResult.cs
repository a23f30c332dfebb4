namespace X3Transfer.Validation.Rules.Serialization
{
    /// <summary>
    /// The serialized validation rules.
    /// </summary>
    public sealed class ValidationRulesSerializationResult
    {
        public ValidationRulesSerializationResult(string jsonContent)
        {
            JsonContent = jsonContent;
        }

        public string JsonContent { get; }
    }
}
