/*
 * Lists the directions an animated label's text can move, each tagged with display name and
 * description keys through EnumDisplayName. LeftToRight shares 0x02 with FromLeftToRight, so both
 * names parse to the same value and ToString may return either.
 */
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.AnimatedLabel
{
    public enum AnimationDirection
    {
        /// <summary>
        /// Each value is a separate bit from 0x01 to 0x80, but the enum has no Flags attribute, so
        /// a combined value matches no member.
        /// </summary>
        [EnumDisplayName("AnimatedDirectionFromRightToLeft", "AnimatedDirectionFromRightToLeftDescription")]
        FromRightToLeft = 0x01,

		[EnumDisplayName("AnimatedDirectionFromLeftToRight", "AnimatedDirectionFromLeftToRightDescription")]
        FromLeftToRight = 0x02,

        [EnumDisplayName("AnimatedDirectionFromRightToLeftToRight", "AnimatedDirectionFromRightToLeftToRightDescription", false)]
        FromRightToLeftToRight = 0x04,

		[EnumDisplayName("AnimatedDirectionFromLeftToRightToLeft", "AnimatedDirectionFromLeftToRightToLeftDescription")]
		FromLeftToRightToLeft = 0x08,

		[EnumDisplayName("AnimatedDirectionFromDownToUp", "AnimatedDirectionFromDownToUpDescription")]
        FromDownToUp = 0x10,

		[EnumDisplayName("AnimatedDirectionFromUpToDown", "AnimatedDirectionFromUpToDownDescription")]
        FromUpToDown = 0x20,

        [EnumDisplayName("AnimatedDirectionFromDownToUpToDown", "AnimatedDirectionFromDownToUpToDownDescription", false)]
        FromDownToUpToDown = 0x40,

		[EnumDisplayName("AnimatedDirectionFromUpToDownToUp", "AnimatedDirectionFromUpToDownToUpDescription")]
		FromUpToDownToUp = 0x80,

		// Another name the IDE's animated label uses.
		LeftToRight = FromLeftToRight,
	}
}
