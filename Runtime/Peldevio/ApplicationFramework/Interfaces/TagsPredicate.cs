using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Selects the tags IGlobalController.GetAllTags returns: the kinds of tags to take, then the
    /// filters to apply to them.
    /// </summary>
    [Flags]
    public enum TagsPredicate
    {
        /// <summary>
        /// The plain tags (global data items and lightweight tags).
        /// </summary>
        TagsOfTypeBasic = 0x01,

        /// <summary>
        /// The structured tags.
        /// </summary>
        TagsOfTypeStructured = 0x02,

        /// <summary>
        /// With TagsOfTypeStructured: the members of the structured tags instead of the tags themselves.
        /// </summary>
        StructuredTagMemberTags = 0x04,

        /// <summary>
        /// Only system tags (taken from the plain tags).
        /// </summary>
        SystemTags = 0x08,

        /// <summary>
        /// No system tags.
        /// </summary>
        NonSystemTags = 0x10,

        /// <summary>
        /// Only array tags.
        /// </summary>
        ArrayTagsOnly = 0x20,

        /// <summary>
        /// No array tags.
        /// </summary>
        StandardTagsOnly = 0x40,

        /// <summary>
        /// Every tag a value can be read from or written to: plain tags and structured tag members.
        /// </summary>
        All = TagsOfTypeBasic | TagsOfTypeStructured | StructuredTagMemberTags,

        AllTags = All,
        Any = All,
        AllOpcTagTypes = All,
        AllWritable = All,
        WriteableNames = All,
        UserTags = All,
        ValidTags = All,

        /// <summary>
        /// All array tags.
        /// </summary>
        Array = All | ArrayTagsOnly,

        /// <summary>
        /// The plain tags only.
        /// </summary>
        Base = TagsOfTypeBasic,
        ItemsCollection = TagsOfTypeBasic,

        /// <summary>
        /// The structured tags themselves (instances).
        /// </summary>
        Instances = TagsOfTypeStructured,
    }
}
