/// <summary>
/// Whether a merger or command applies to a filtered set of project files (moved here from
/// ZipForge.cs, whose decoder nothing calls; the transform attributes name its states Unknown and
/// Filtered).
/// </summary>
internal enum ToggleState : int
{
    Inactive = 0,
    Active = 1,
    Unknown = Inactive,
    Filtered = Active,
}
