using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This enum represents the possible types for a reference.
    /// </summary>
    public enum ReferenceType
    {
        /// <summary>
        /// The reference object is the same object where the binding is set.
        /// </summary>
        This,
        /// <summary>
        /// The reference object resides in the global list.
        /// </summary>
        Global,
        /// <summary>
        /// Object has value 2. Members count up from This at 0, so new ones belong at the end to
        /// keep stored values.
        /// </summary>
        Object,
        /// <summary>
        /// The reference object is the global service object.
        /// </summary>
        Service,
        /// <summary>
        /// The reference object is the tag where the binding is set on.
        /// </summary>
        ThisTag,
        /// <summary>
        /// The reference object resides in the local list of the screen.
        /// </summary>
        Local,
        /// <summary>
        /// The reference is a key word of the script language.
        /// </summary>
        KeyWord,
        /// <summary>
        /// The action takes two references (the macro actions: the screen and the button).
        /// </summary>
        Double,
        /// <summary>
        /// An action method with no reference object yet.
        /// </summary>
        None,
        /// <summary>
        /// The action's reference object is a project object, looked up by name.
        /// </summary>
        Project,
        /// <summary>
        /// The action's reference object is an object of a library ("parent->name").
        /// </summary>
        LibraryObject,
        /// <summary>
        /// The action's reference object is the object that holds the action.
        /// </summary>
        Me,
        /// <summary>
        /// The action's reference object is named by its type ("TypeContainingObject:...").
        /// </summary>
        Combined,
        /// <summary>
        /// The action's reference object is the object a template action is merged into.
        /// </summary>
        CombinedProvider,
        /// <summary>
        /// The action's data item is a local property of the object that holds the action.
        /// </summary>
        Value,
        /// <summary>
        /// The action's data item is a tag, named by its full name.
        /// </summary>
        Tag,
        /// <summary>
        /// The action's reference object is named by its absolute path.
        /// </summary>
        Absolute,
        /// <summary>
        /// The action's reference object is a data item.
        /// </summary>
        DataItem,
        /// <summary>
        /// The action's reference object is a data item type.
        /// </summary>
        DataItemType,
        /// <summary>
        /// The action's reference object is a data connection type.
        /// </summary>
        DataConnectionType,
        /// <summary>
        /// The action's reference object is named by an alias.
        /// </summary>
        AliasName,
        /// <summary>
        /// The action's value is a variable, which takes its value at runtime.
        /// </summary>
        Variable,
        // The generated code's action reference kinds (CodeGenerationHelperExtensions builds the sender from them).
        /// <summary>
        /// A custom action object; the owner and a class name are passed along.
        /// </summary>
        Custom = 22,
        /// <summary>
        /// An MDI container, reached through the data item it is bound to.
        /// </summary>
        MdiContainer = 23,
        /// <summary>
        /// The generated application class itself.
        /// </summary>
        Application = 24,
        /// <summary>
        /// A screen, reached statically by its name.
        /// </summary>
        Screen = 25,
        /// <summary>
        /// A service of the CF core, reached through ServiceContainerCF.
        /// </summary>
        CoreCF = 26,
        /// <summary>
        /// A function key.
        /// </summary>
        FunctionKey = 27
    }
}
