using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Used to specify whether or not a member should be generated in code.
    /// </summary>
    /// <remarks>
    /// The target for this attribute is classes.
    /// </remarks>    
    [AttributeUsage( 
        AttributeTargets.Class, 
        Inherited = true, 
        AllowMultiple = false) ]
    public class CodeGenerationAttribute : System.Attribute
    {
        /// <summary>
        /// Combinations of memebr access
        /// </summary>
        public enum MemberAccess 
        {
            /// <summary>
            /// no access
            /// </summary>
            None, 
            /// <summary>
            /// private member
            /// </summary>
            Private, 
            /// <summary>
            /// public member
            /// </summary>
            Public,
            /// <summary>
            /// internal member
            /// </summary>
            Internal,
            /// <summary>
            /// member that can only be read
            /// </summary>
            ReadOnly,
            /// <summary>
            /// member of the access the code generator chooses
            /// </summary>
            Default
        }

        /// <summary>
        /// Constructor that specifies whether or not to generate a member
        /// </summary>
        /// <param name="generateMember">true to generate member</param>
        public CodeGenerationAttribute( bool generateMember )
        {
            // True maps to Private rather than Public, so the bool overload can never request a
            // public member; use the MemberAccess overload for that.
            if ( generateMember )
            {
                this.m_MemberScope = MemberAccess.Private;
            }
            else
            {
                // False maps to None, which means no member is generated at all.
                this.m_MemberScope = MemberAccess.None;
            }
        }

        /// <summary>
        /// Constructor that specifies the member scope for the member.
        /// </summary>
        /// <param name="memberScope">member scope.</param>
        public CodeGenerationAttribute(MemberAccess memberScope)
        {
            // Any MemberAccess value is accepted as is, including values outside the three named
            // ones if cast from an int.
            this.m_MemberScope = memberScope;
        }

        MemberAccess m_MemberScope;
        /// <summary>
        /// Should this member be generated?
        /// </summary>
        public MemberAccess MemberScope
        {
            get
            {
                return this.m_MemberScope;
            }
        }

        /// <summary>
        /// Generates the hash code.
        /// </summary>
        /// <returns>hash code.</returns>
        public override int GetHashCode()
        {
            // The hash depends only on MemberScope, matching Equals, so two attributes with the
            // same scope hash and compare alike.
            return this.MemberScope.GetHashCode();
        }

        /// <summary>
        /// Determines whether an object is equal to this attribute.
        /// </summary>
        /// <param name="obj">input object for compction.</param>
        /// <returns>true if the object is the same.</returns>
        public override bool Equals(object obj)
        {
            // Any other type, or null, yields false; a subclass instance with the same scope
            // compares equal because "as" accepts derived types.
            CodeGenerationAttribute test = obj as CodeGenerationAttribute;
            if ( test == null )
            {
                return false;
            }

            // Equality ignores the instance's runtime type and compares only the scope, keeping it
            // consistent with GetHashCode.
            return this.MemberScope.Equals( test.MemberScope );
        }
    }
}
