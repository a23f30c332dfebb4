using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Describes a legal name.
    /// </summary>
    public interface INameCreationServiceCF
    {
        /// <summary>
        /// Builds a name that is unique inside the container, based on the type.
        /// </summary>
        string CreateName(IContainer container, Type dataType);
        /// <summary>
        /// Puts prefix in place of the name taken from the type.
        /// </summary>
        string CreateName(IContainer container, Type dataType, string prefix);
        /// <summary>
        /// Builds a unique name from an existing name, typically by changing a suffix.
        /// </summary>
        string CreateName(System.ComponentModel.IContainer container, string basedOn);
        /// <summary>
        /// Creates a new name for the specified container based on the class specified
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="dataType">Type, this parameter is used to in the method in such a way the name is
        /// created based on the type</param>
        string CreateNameSimple(IContainer container, Type dataType);

        /// <summary>
        /// Creates a unique name based on certain current limitations in RTS.   Check for unique names in both AlarmEvent.Name, AlarmEvent.DisplayName, 
        /// DataItem.Name and DataItem.DisplayName.
        /// </summary>
        string CreateUniqueName(string name, IList<string> comparerList);

        /// <summary>
        /// Verify that a name is legal.
        /// </summary>
        /// <param name="name">The name to validate.</param>
        /// <returns><b>true</b> if the name is legal, <b>false</b> if not.</returns>
        /// <remarks>This method is limited in performance, so we recommend that you use it only when you need an initial validation and continue to use <see cref="ValidateName"/> for incremental validations.</remarks>
        /// <seealso cref="ValidateName"/>
        bool IsValidName(string name);

        /// <summary>
        /// Returns a bool with info if it is a valid name and also the errorText if it's not.
        /// </summary>
        bool IsValidName(string name, ref string errorText);

        /// <summary>
        /// Checks only for null characters and length, not reserved names or uniqueness; errorText
        /// gets the reason on failure.
        /// </summary>
        Boolean IsNameValidBasedOnNotNullCharactersAndLength(String name, ref String errorText);

        /// <summary>
        /// Validity depends on position, so one character may be allowed only after the first
        /// place.
        /// </summary>
        bool IsValidCharacter(char character, int position);

        /// <summary>
        /// Unlike IsValidName, this returns nothing, so a failure has to be reported some other
        /// way.
        /// </summary>
        void ValidateName(string name);

        /// <summary>
        /// Gets a flag indicating whether the name is unique.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="name">The name.</param>
        /// <returns><b>true</b> if the name is unique, otherwise <b>false</b></returns>
        /// <remarks>This method is fairly cost efficient, relatively speaking, even though name uniqueness is based on searching for objects of type <see cref="IComponent"/>.</remarks>
        bool IsUniqueName(IContainer container, string name);

        /// <summary>
        /// Gets a flag indicating whether the name is both unique and valid based on the intrinsic characteristics 
        /// of the name. 
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="name">The name.</param>
        /// <returns><b>true</b> if the name is unique, otherwise <b>false</b></returns>
        /// <remarks>This method is fairly cost efficient, relatively speaking, even though name uniqueness is based on searching for objects of type <see cref="IComponent"/>.</remarks>
        bool IsUniqueAndValidName(string name, IContainer container, ref string errorText);

        /// <summary>
        /// Returns the name with the disallowed characters removed; the result can be empty and may
        /// still clash.
        /// </summary>
        string RemoveIllegalCharactersInName(string name);

        /// <summary>
        /// Names a user can never take, because the system already uses them.
        /// </summary>
        IList<string> ReservedSystemNames
        {
            get;
        }

        IList<string> ReservedApplicationConstants
        {
            get;
        }
    }
}
