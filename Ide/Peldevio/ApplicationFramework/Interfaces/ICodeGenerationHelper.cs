using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface that defines helper methods to ease the life of the CodeGenerators.
    /// </summary>
    public interface ICodeGenerationHelper
    {

        /// <summary>
        /// Summary:
        ///     Adds the main method.
        ///
        /// Parameters:
        ///   startUpObject:
        ///     The object to check for services.
        ///
        ///   to perform the security check.
        /// </summary>
        void AddMainMethod(string startUpObject);

        /// <summary>
        /// Adds the Dispose method. Also implements the IDisposable interface.
        /// </summary>
        void AddDisposeMethod();


        /// <summary>
        /// Method for adding generated tag elements.
        /// </summary>
        /// <param name="codeExpression">The code expression.</param>
        void AddCodeToInitializeComponent(CodeExpression codeExpression);

        /// <summary>
        /// Method for adding generated tag elements.
        /// </summary>
        /// <param name="codeExpression">The code expression.</param>
        void AddCodeToInitializeComponent(CodeStatement codeStatement);

        /// <summary>
        /// Method for adding generated constructor elements.
        /// </summary>
        /// <param name="codeExpression">The code expression.</param>
        void AddCodeToConstructor(CodeExpression codeExpression);

        /// <summary>
        /// Method for adding generated constructor elements.
        /// </summary>
        /// <param name="codeExpression">The code expression.</param>
        void AddCodeToConstructor(CodeStatement codeStatement);

        /// <summary>
        /// Method for adding a method to the code behind.
        /// </summary>
        /// <param name="returnType">Return type of the method.</param>
        /// <param name="name">Name of the method.</param>
        /// <returns>A <see cref="CodeMemberMethod"/>.</returns>
        CodeMemberMethod AddMethod(System.Type returnType, string name);

        /// <summary>
        /// Method for adding a method to the code behind.
        /// </summary>
        /// <param name="codeMethod">finished method to add.</param>
        /// <returns>A <see cref="CodeMemberMethod"/>.</returns>
        CodeMemberMethod AddMethod(CodeMemberMethod codeMethod);

        /// <summary>
        /// Method for adding a field to the generated code.
        /// </summary>
        /// <param name="type">The type of the field.</param>
        /// <param name="name">The name of the field.</param>
        /// <returns>The generated field.</returns>
        CodeMemberField AddField(System.Type type, string name);

        /// <summary>
        /// Method for adding a field to the generated code with specified Memberattribute.
        /// </summary>
        /// <param name="type">The type of the field.</param>
        /// <param name="name">The name of the field.</param>
        /// <param name="memberAttributes">The memebers attributes.</param>
        /// <returns>The generated field.</returns>
        CodeMemberField AddField(System.Type type, string name, MemberAttributes memberAttributes);

        /// <summary>
        /// Method for adding a field to the generated code.
        /// </summary>
        /// <param name="typeName">The type name of the field.</param>
        /// <param name="name">The name of the field.</param>
        /// <returns>The generated field.</returns>
        CodeMemberField AddField(string typeName, string name);

        /// <summary>
        /// Method for adding custom attributes serialize field or properties.
        /// </summary>
        /// <param name="codeMember">The code member.</param>
        /// <param name="attributeType">Type of the attribute.</param>
        /// <param name="enumType">Type of the enum.</param>
        /// <param name="enumMemberName">Name of the enum member.</param>
        void AddCustomAttribute(CodeTypeMember codeMember, System.Type attributeType, System.Type enumType, string enumMemberName);

        /// <summary>
        /// Method for adding a property with the name of the property and the name of the backing field.
        /// </summary>
        /// <param name="type">The type of the field.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="backingFieldName">The name of the backing field.</param>
        void AddProperty(System.Type type, string propertyName, string fieldName);

        /// <summary>
        /// Method for adding a property with the name of the property and the name of the backing field
        /// and how the property should be generated.
        /// </summary>
        /// <param name="type">The type of the field.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="backingFieldName">The name of the backing field.</param>
        /// <param name="propertyAttributes">The attributes to use for the generated property.</param>
        void AddProperty(System.Type type, string propertyName, string fieldName, MemberAttributes propertyAttributes);

        /// <summary>
        /// Method for adding a property with Get and Set.
        /// </summary>
        /// <param name="type">The type of the field.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="codeGetStatement">CodeMethodReturnStatement for retreiving specified value.</param>
        /// <param name="codeSetStatement">CodeAssignStatement for assigning specified value.</param>
        void AddProperty(System.Type type, string propertyName, CodeMethodReturnStatement codeGetStatement, CodeAssignStatement codeSetStatement);

        /// <summary>
        /// Method for adding a property with Get and Set. Also containing the member attributes.
        /// </summary>
        /// <param name="type">The type of the field.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="codeGetStatement">CodeMethodReturnStatement for retreiving specified value.</param>
        /// <param name="codeSetStatement">CodeAssignStatement for assigning specified value.</param>
        /// <param name="propertyAttributes">Member attributes.</param>
        void AddProperty(System.Type type, string propertyName, CodeMethodReturnStatement codeGetStatement, CodeAssignStatement codeSetStatement, MemberAttributes propertyAttributes);

        /// <summary>
        /// Method for retreiving a CodeMemberProperty specified by the name.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns></returns>
        CodeMemberProperty GetProperty(string name);

        /// <summary>
        /// Method for moving generated code from one method to another.
        /// Calls the CopyCode method and then removes the Code from the first code member method.
        /// </summary>
        /// <param name="fromMethod">The CodeMemberMethod to move code from.</param>
        /// <param name="toMethod">The CodeMemberMethod to move code to.</param>
        /// <param name="moveAllTypeReferences">Whether or not to move all types references. if true
        /// all componentes that reference the type will have their code moved as well.</param>
        void MoveCode(CodeMemberMethod fromMethod, CodeMemberMethod toMethod, System.Type moveAllTypeReferences);

        /// <summary>
        /// Method for copying generated code from one method to another.
        /// </summary>
        /// <param name="fromMethod">The CodeMemberMethod to copy code from.</param>
        /// <param name="toMethod">The CodeMemberMethod to copy code to.</param>
        /// <param name="copyAllTypeReferences">Whether or not to copy all types references. if true
        /// all componentes that reference the type will have their code copied as well.</param>
        void CopyCode(CodeMemberMethod fromMethod, CodeMemberMethod toMethod, System.Type copyAllTypeReferences);



        /// <summary>
        /// Gets the Default Constructor.
        /// </summary>
        /// <value>A <see cref="CodeConstructor"/></value>
        CodeConstructor DefaultConstructor { get; }

        /// <summary>
        /// Gets the Initialize Component method.
        /// </summary>
        /// <value>A <see cref="CodeMemberMethod"/></value>
        CodeMemberMethod InitializeComponent { get; }

        /// <summary>
        /// Gets the Code Type Declaration.
        /// </summary>
        /// <value>A <see cref="CodeTypeDeclaration"/></value>
        CodeTypeDeclaration CodeTypeDeclaration { get; }


        /// <summary>
        /// Get the actual class object that is being generated.
        /// </summary>
        /// <value>The cluss object.</value>
        object CodeObject { get; }


        /// <summary>
        /// Method for adding code snippets to the code.
        /// </summary>
        /// <param name="scriptText">The script text.</param>
        void AddCodeSnippet(string scriptText);


        /// <summary>
        /// Method for adding properties for all fields in class.
        /// </summary>
        void AddPropertiesForFields();

        /// <summary>
        /// Method for removing generated properties.
        /// </summary>
        void RemovePropertiesForFields();

        /// <summary>
        /// Method for changing Inherits from one class to another.
        /// </summary>
        /// <param name="fromClass">Name of the class to get replaced.</param>
        /// <param name="toClass">The class that will be the new inheritsclass.</param>
        /// <returns>true if a change was successful.</returns>
        bool ChangeInherits(string fromClass, string toClass);




        /// <summary>
        /// Method for finding out if a field is already generated.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <returns>TRUE if the field exists</returns>
        bool FieldExists(string name);

        /// <summary>
        /// Method for finding variable references in a CodeExpression array.
        /// </summary>
        /// <param name="codeParameters">The CodeExpressionCollection containing the variables.</param>
        /// <param name="variables">Variable collection.</param>
        void FindVariableReferencesInParameters(CodeExpressionCollection codeParameters, ICollection<string> variables);

        void AddCodeStatementsToMethod(CodeMemberMethod toMethod, IEnumerable<CodeStatement> codeStatements);

        void InsertCodeStatementsToMethod(CodeMemberMethod toMethod, int index, IEnumerable<CodeStatement> codeStatements);

        void RemoveCodeStatementsFromMethod(CodeMemberMethod fromMethod, IEnumerable<CodeStatement> codeStatements);

        IEnumerable<CodeStatement> GetCodeStatements(CodeMemberMethod codeMemberMethod, Type componentTypeReferences);

        CodeStatementCollection GenerateCodeStatementsUsingSerializer(object objectToSerialize);

        CodeMemberMethod InitializeObjectCreations { get; }

        CodeMemberMethod InitializeObjects { get; }

        CodeMemberField AddField(CodeMemberField codeMemberField);

        void AddDefaultConstructor();

        void AddProperty(CodeMemberProperty codeMemberProperty);

        void AddNotificationPropertyWithBackingField(Type type, string propertyName);

        /// <summary>
        /// Adds a DependencyProperty with propertyName that can be used in XAML bindings (its static backing field first).
        /// </summary>
        void AddDependencyProperty(string className, Type targetType, string dependencyPropertyName, string propertyName);
    }
}
