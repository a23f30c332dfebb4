using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    /// <summary>
    ///     Defines browsing options for targeted members applied both to object
    ///     hierarchies and to targeted members.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioBrowsableAttribute : Attribute
    {
        /// <summary>
        ///     Defines whether targeted member can be browse-visible or not.
        /// </summary>
        private readonly bool m_Browsable;

        /// <summary>
        ///     Initializes an instance of the <see cref="PeldevioBrowsableAttribute" /> class.
        /// </summary>
        /// <param name="browsable">
        ///     Defines whether targeted member can
        ///     be browse-visible or not.
        /// </param>
        public PeldevioBrowsableAttribute(bool browsable)
        {
            m_Browsable = browsable;
        }

        /// <summary>
        ///     Gets a value indicating whether defines if targeted member
        ///     can be browse-visible or not.
        /// </summary>
        public bool Browsable
        {
            get { return m_Browsable; }
        }

        /// <inheritdoc />
        public override bool IsDefaultAttribute()
        {
            // Browsable true counts as the default, so only PeldevioBrowsable(false) carries
            // information.
            return Browsable;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            var a = obj as PeldevioBrowsableAttribute;
            if (a == null)
            {
                return false;
            }
            // Equality depends only on the flag. Any two instances with the same Browsable value
            // are equal.
            return a.Browsable == Browsable;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash follows the flag alone, which keeps it consistent with Equals.
            return Browsable.GetHashCode();
        }
    }
}
