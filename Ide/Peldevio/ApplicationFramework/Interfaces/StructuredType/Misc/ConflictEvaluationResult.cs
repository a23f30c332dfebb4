namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc
{
    /// <summary>
    /// What a name or definition conflicts with when structured types or tags are imported.
    /// </summary>
    public enum ConflictEvaluationResult
    {
        NoConflict,
        NameInProject,
        AlreadyExistingTagName,
        ExistsInTargetContainer,
        InvalidWithSystem,
        TechnicallyInvalidName,
        ProjectItemNameInvalid,
        NameClashWithNeighbourTag,
        MissingStructuredType,
        TypeDefinitionMismatch,
        MemberNameUpdated,
        StructuredTypeAndMemberNameUpdated,
        MemberRemoved,
        NewMemberFound,
        NewMembersAndMemberRemovedFound
    }
}
