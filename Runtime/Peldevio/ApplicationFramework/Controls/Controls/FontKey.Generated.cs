/*
 * Identifies a font by family name, pixel size and style, and compares keys by value. Equal keys
 * produce equal hashes, so they match in hashed collections. The values are set once in the
 * constructor and the setters are private.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System;

    public class FontKey
    {
        #region Properties

        public string FamilyName
        {
            get;
            private set;
        }

        public int PixelSize
        {
            get;
            private set;
        }

        public string Style
        {
            get;
            private set;
        }

        #endregion

        #region Construction

        public FontKey( string familyName, int pixelSize, string style )
        {
            FamilyName = familyName;

            PixelSize = pixelSize;

            Style = style;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The name and style are compared with ordinal, case-sensitive string equality. other must
        /// not be null, which Equals(object) checks before calling this.
        /// </summary>
        protected bool Equals( FontKey other )
        {
            return string.Equals( FamilyName, other.FamilyName ) && PixelSize == other.PixelSize && string.Equals( Style, other.Style );
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing; a null name
            // or style adds 0.
            unchecked
            {
                int hashCode = ( FamilyName != null ? FamilyName.GetHashCode() : 0 );

                hashCode = ( hashCode * 397 ) ^ PixelSize;

                hashCode = ( hashCode * 397 ) ^ ( Style != null ? Style.GetHashCode() : 0 );

                return hashCode;
            }
        }

        public override bool Equals( object obj )
        {
            if ( null == obj )
            {
                return false;
            }

            if ( ReferenceEquals( this, obj ) )
            {
                return true;
            }

            // The exact runtime types must match, so a subclass instance never equals a plain
            // FontKey.
            if ( obj.GetType() != GetType() )
            {
                return false;
            }

            return Equals( (FontKey)obj );
        }

        #endregion
    }
}
