/*
 * Builds and rewrites a CodeDOM class declaration for designer-style generated code, and checks
 * the live root object that the code describes. Static helpers act on whatever declaration or
 * methods are passed in. Instance members work on the one declaration given to the constructor,
 * adding fields, properties, dependency properties, constructors, Main, Dispose and snippets, and
 * moving statements between methods. The InitializeComponent, InitializeObjectCreations and
 * InitializeObjects methods are looked up by name in the declaration's Members on first use and
 * then cached, so they must already be present at that first access. Apart from three public
 * dependency-property builders, the instance operations are exposed through the explicit
 * ICodeGenerationHelper implementation, which forwards to private methods.
 */
namespace Core.CodeGenerationUtilities
{
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Windows;
    using Core.Utilities.Assertion;
    using Core.Utilities.Reflection;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// A helper object to make CodeDOM generation easier.
    /// </summary>
    /// <remarks>
    /// This helper assumes that the serialized object's code will be provided in a file that is a 
    /// class file, inherits a components class and in the partial class InitializeComponent method.
    /// The serialized object should be a Visual, FrameworkContentElement or Control like object.
    /// </remarks>
    public sealed class CodeGenerationHelper : ICodeGenerationHelper
    {
        /// <summary>
        /// Public | Final makes generated properties public and non-virtual. It is the attribute
        /// set used whenever a caller passes none of its own, including for the properties made for
        /// fields and for notification properties.
        /// </summary>
        private const MemberAttributes DefaultPropertyAttributes = MemberAttributes.Public | MemberAttributes.Final;
        /// <summary>
        /// Separates a backing field's name from its property's name. AddPropertiesForFields adds
        /// it and RemovePropertiesForFields strips it, so the two undo each other only while this
        /// value stays the same.
        /// </summary>
        private const string FieldPrefix = "m_";
        /// <summary>
        /// Serves both as the name of the generated override and as the method invoked on the base
        /// class and on each container field.
        /// </summary>
        private const string DisposeMethodName = "Dispose";
        private const string DisposingParameterName = "disposing";
        /// <summary>
        /// Generated notification setters call a method of this name, and
        /// AssertHasFirePropertyChangedMethod searches for it by reflection and among the
        /// declaration's members.
        /// </summary>
        private const string FirePropertyChangedMethodName = "FirePropertyChanged";

        /// <summary>
        /// GetMethod matches these names exactly when the lazy fields below are first read.
        /// InitializeComponentName is also the method that generated constructors invoke on this.
        /// </summary>
        public const string InitializeObjectsMethodName = "InitializeObjects";
        public const string InitializeComponentName = "InitializeComponent";
        public const string InitializeObjectCreationsMethodName = "InitializeObjectCreations";

        /// <summary>
        /// Every instance member reads and edits this declaration in place, so changes show up at
        /// once in the caller's CodeDOM graph.
        /// </summary>
        private readonly CodeTypeDeclaration m_CodeTypeDeclaration;
        /// <summary>
        /// Each Lazy holds the result of a name lookup in Members. It is computed on the first read
        /// of Value and kept afterwards, including a null result when no such method existed at
        /// that moment.
        /// </summary>
        private readonly Lazy<CodeMemberMethod> m_InitializeComponent;
        private readonly Lazy<CodeMemberMethod> m_InitializeObjectCreations;
        private readonly Lazy<CodeMemberMethod> m_InitializeObjects;
        /// <summary>
        /// Its runtime type is searched by reflection for a FirePropertyChanged method, and it is
        /// handed back unchanged as ICodeGenerationHelper.CodeObject.
        /// </summary>
        private readonly object m_SerializedRootComponent;

        /// <summary>
        /// Prepares the lazily resolved initialization methods.
        /// </summary>
        CodeGenerationHelper()
        {
            // The lookups must wait until first access. In the chained public constructor this
            // body runs before m_CodeTypeDeclaration is assigned, so an immediate GetMethod call
            // here would read a null declaration.
            m_InitializeComponent = new Lazy<CodeMemberMethod>(() => this.GetMethod(InitializeComponentName));
            m_InitializeObjectCreations = new Lazy<CodeMemberMethod>(() => this.GetMethod(InitializeObjectCreationsMethodName));
            m_InitializeObjects = new Lazy<CodeMemberMethod>(() => this.GetMethod(InitializeObjectsMethodName));
        }

        /// <summary>
        /// Instantiate a new CodeGenerationHelper for a type declaration and its serialized root component
        /// </summary>
        public CodeGenerationHelper(CodeTypeDeclaration typeDeclaration, object serializedRootComponent) : this()
        {
            // No null check is made here; a null declaration fails only when a member first
            // dereferences it.
            m_CodeTypeDeclaration = typeDeclaration;
            this.m_SerializedRootComponent = serializedRootComponent;
        }

        /// <summary>
        /// Add the default 'm_' prefix to a name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string AddFieldPrefix(string name)
        {
            // A null name fails through Assert before Insert is reached.
            Assert.IsNotNull(name, "The value cannot be null");

            // Inserting at position 0 adds the prefix without checking for one already present, so
            // "Name" becomes "m_Name" and "m_Name" becomes "m_m_Name".
            return name.Insert(0, FieldPrefix);
        }

        /// <summary>
        /// Remove the default 'm_' prefix from a name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string RemoveFieldPrefix(string name)
        {
            Assert.IsNotNull(name, "The value cannot be null");

            // The comparison is ordinal and case-sensitive, so "M_Name" is returned unchanged.
            if (name.StartsWith(FieldPrefix, StringComparison.Ordinal))
            {
                // Only one prefix is removed: "m_m_Name" becomes "m_Name", and a bare "m_" becomes
                // an empty string.
                return name.Substring(FieldPrefix.Length);
            }
            return name;
        }

        /// <summary>
        /// Add an InitializeComponent method to the type's user data, if there is not one already
        /// </summary>
        /// <param name="codeTypeDeclaration">The code type declaration.</param>
        /// <returns></returns>
        public static CodeMemberMethod AddInitializeComponent(CodeTypeDeclaration codeTypeDeclaration)
        {
            Assert.IsNotNull(codeTypeDeclaration, "The value cannot be null");

            var codeMemberMethod = codeTypeDeclaration.UserData[InitializeComponentName] as CodeMemberMethod;
            if (codeMemberMethod == null)
            {
                codeMemberMethod = new CodeMemberMethod() { Name = InitializeComponentName };
                codeTypeDeclaration.UserData[InitializeComponentName] = codeMemberMethod;
            }
            return codeMemberMethod;
        }

        /// <summary>
        /// Add a constructor that calls InitializeComponent to the type
        /// </summary>
        /// <param name="codeTypeDeclaration">The code type declaration.</param>
        public static void AddConstructorWithInitializeComponentCall(
            CodeTypeDeclaration codeTypeDeclaration)
        {
            Assert.IsNotNull(codeTypeDeclaration, "The value cannot be null");

            // The constructor is built by a separate public method so it can be placed in any
            // declaration. Here it is appended to Members without checking for an existing
            // parameterless constructor, so repeated calls add duplicates.
            var constructor = CreateConstructorWithInitializeComponentCall();
            codeTypeDeclaration.Members.Add(constructor);
        }

        /// <summary>
        /// Creates the constructor with initialize component call.
        /// </summary>
        /// <returns></returns>
        public static CodeConstructor CreateConstructorWithInitializeComponentCall()
        {
            // Produces the argument-free call this.InitializeComponent(). Nothing checks that such
            // a method exists in the type.
            var initComponentCall = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), InitializeComponentName);
            // The collection initializer goes through CodeStatementCollection.Add(CodeExpression),
            // which wraps the call in an expression statement.
            return new CodeConstructor { Attributes = MemberAttributes.Public, Statements = { initComponentCall } };
        }

        /// <summary>
        /// Modify a set of methods so that all the variables in the code use the specified type rather than the old target type.
        /// </summary>
        /// <param name="originalTargetType">Type of the original target.</param>
        /// <param name="newTargetType">New type of the target.</param>
        /// <param name="methodsToTransform">The methods to transform.</param>
        public static void ChangeVariableTargetType(
            Type originalTargetType,
            Type newTargetType,
            IEnumerable<CodeMemberMethod> methodsToTransform)
        {
            Assert.IsNotNull(originalTargetType, "The value cannot be null");
            Assert.IsNotNull(newTargetType, "The value cannot be null");
            Assert.IsNotNull(methodsToTransform, "The value cannot be null");

            // Only statements directly in each method's Statements are scanned. Declarations
            // nested inside conditions, loops or try blocks keep their old type.
            foreach (var codeMethod in methodsToTransform)
            {
                // A declaration matches when its BaseType string equals the old type's full name,
                // for example "System.Windows.Controls.Button". A reference stored under a short
                // name or an alias does not match.
                foreach (var statement in from codeStatement in codeMethod.Statements.OfType<CodeVariableDeclarationStatement>()
                                          where codeStatement.Type.BaseType == originalTargetType.FullName
                                          select codeStatement)
                {
                    // A new reference replaces the declaration's type rather than editing the old
                    // CodeTypeReference, so anything else holding that old reference still sees
                    // the old type.
                    statement.Type = new CodeTypeReference(newTargetType);

                    var codeObjectCreateExpression = statement.InitExpression as CodeObjectCreateExpression;
                    // The initializer is retyped only when it creates exactly the old type. An
                    // initializer that is a method call, a cast or a creation of some other type
                    // keeps its original expression.
                    if (codeObjectCreateExpression != null && codeObjectCreateExpression.CreateType.BaseType == originalTargetType.FullName)
                    {
                        codeObjectCreateExpression.CreateType = new CodeTypeReference(newTargetType);
                    }
                }
            }
        }

        /// <summary>
        /// Create a custom attribute for a type or member, using an enum to set the value of the attribute.
        /// </summary>
        /// <remarks>
        /// The argument is an enum member reference, not a string. It does not check that the attribute is correct.</remarks>
        /// <param name="attributeType">Type of the attribute.</param>
        /// <param name="enumType">Type of the enum</param>
        /// <param name="enumMemberName">Name of the enum member</param>
        /// <returns></returns>
        public static CodeAttributeDeclaration CreateCustomAttributeDeclaration(Type attributeType, Type enumType, string enumMemberName)
        {
            // Builds a reference such as EnumType.Member, so the finished attribute reads like
            // [AttributeType(EnumType.Member)]. Neither the types nor the member name are
            // validated.
            var attributeArgumentExpression = new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(enumType), enumMemberName);
            return new CodeAttributeDeclaration(new CodeTypeReference(attributeType), new CodeAttributeArgument(attributeArgumentExpression));
        }

        /// <summary>
        /// Remove the arguments at the specified positions on an object's constructor
        /// </summary>
        /// <param name="typeDeclaration">The type declaration.</param>
        /// <param name="typeInstantiated">The target type that will be instantiated.</param>
        /// <param name="parameterIndexesToRemove">The parameters indexes that will be removed.</param>
        public static void RemoveConstructorArgumentsOnObjectInstantiation(
            CodeTypeDeclaration typeDeclaration,
            Type typeInstantiated,
            IEnumerable<int> parameterIndexesToRemove)
        {
            Assert.IsNotNull(typeDeclaration, "The value cannot be null");
            Assert.IsNotNull(typeInstantiated, "The value cannot be null");
            Assert.IsNotNull(typeInstantiated, "The value cannot be null");
            Assert.IsNotNull(parameterIndexesToRemove, "The value cannot be null");

            // The indexes are materialized once, so each matching creation below sorts a fixed
            // array instead of enumerating the caller's sequence again.
            parameterIndexesToRemove = parameterIndexesToRemove.ToArray();

            // OfType<CodeMemberMethod> also yields constructors and entry-point methods, since
            // both derive from CodeMemberMethod, so creations inside them are edited too.
            foreach (var statement in typeDeclaration.Members.OfType<CodeMemberMethod>())
            {
                // Only top-level assignments whose right side is a new-object expression are
                // considered. A creation used as a variable initializer, as a nested argument or
                // inside a block keeps all its arguments.
                foreach (var assignStatement in statement.Statements.OfType<CodeAssignStatement>().Where(item => item.Right is CodeObjectCreateExpression))
                {
                    var right = (CodeObjectCreateExpression)assignStatement.Right;
                    if (right.CreateType.BaseType == typeInstantiated.FullName)
                    {
                        // Removing from the highest index down keeps the lower positions valid.
                        // For arguments (a, b, c) and indexes {0, 2}, removing 2 leaves (a, b) and
                        // removing 0 then leaves (b). In ascending order, removing 0 first would
                        // leave (b, c), and index 2 would be out of range.
                        foreach (int index in
                            parameterIndexesToRemove.OrderByDescending(item => item))
                        {
                            // An index at or beyond the current argument count makes RemoveAt
                            // throw, and an index listed twice removes two different arguments.
                            right.Parameters.RemoveAt(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the default constructor, if there is one.
        /// </summary>
        /// <value>The default constructor.</value>
        CodeConstructor DefaultConstructor
        {
            get
            {
                // Returns the first constructor in member order that has no parameters.
                // Constructors with parameters are passed over, and null means there is none.
                foreach (var member in m_CodeTypeDeclaration.Members)
                {
                    var constructor = member as CodeConstructor;
                    if (constructor != null && constructor.Parameters.Count == 0)
                    {
                        return constructor;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the initialize component method.
        /// </summary>
        /// <value>The initialize component.</value>
        CodeMemberMethod InitializeComponent
        {
            // The first read fixes the value. If InitializeComponent is added to Members after
            // that, this property still returns what the first lookup found.
            get { return m_InitializeComponent.Value; }
        }

        /// <summary>
        /// Finds the base type.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        CodeTypeReference FindBaseType(string typeName)
        {
            // BaseType strings are compared exactly, so typeName must be spelled the way the base
            // type reference stores it. The result is the first match, or null.
            if (m_CodeTypeDeclaration.BaseTypes != null)
            {
                return m_CodeTypeDeclaration.BaseTypes.Cast<CodeTypeReference>().FirstOrDefault(codeTypeReference => codeTypeReference.BaseType == typeName);
            }
            return null;
        }

        /// <summary>
        /// Adds the statement to the constructor.
        /// </summary>
        /// <param name="codeStatement">The code statement.</param>
        void AddCodeToConstructor(CodeStatement codeStatement)
        {
            // If the type has no parameterless constructor, the statement is dropped without any
            // error.
            var constructor = DefaultConstructor;
            if (constructor != null)
            {
                constructor.Statements.Add(codeStatement);
            }
        }

        /// <summary>
        /// Add a method to the type. The method is created by this method and returned.
        /// </summary>
        CodeMemberMethod AddMethod(Type returnType, string name)
        {
            // The new method is public, has the given return type, and has no parameters or
            // statements until the caller adds them.
            CodeMemberMethod codeMemberMethod = new CodeMemberMethod()
            {
                Name = name,
                Attributes = MemberAttributes.Public,
                ReturnType = new CodeTypeReference(returnType)
            };

            return AddMethod(codeMemberMethod);
        }

        /// <summary>
        /// Add a method to the type. The method is created by this method and returned.
        /// </summary>
        CodeMemberMethod AddMethod(CodeMemberMethod codeMemberMethod)
        {
            // The method is appended to the end of Members without checking for an existing method
            // with the same name and signature.
            m_CodeTypeDeclaration.Members.Add(codeMemberMethod);
            return codeMemberMethod;
        }

        /// <summary>
        /// Gets the code statments associated with a particular component type
        /// </summary>
        /// <param name="codeMemberMethod">The code member method.</param>
        /// <param name="componentTypeReferences">The component type references.</param>
        /// <returns></returns>
        static List<CodeStatement> GetCodeStatments(CodeMemberMethod codeMemberMethod, Type componentTypeReferences)
        {
            // Declarations of the wanted type are gathered first and their names recorded, so the
            // second pass can recognize calls made on those variables. For "Button b = new
            // Button(); Label l; b.Focus(); x = b.GetValue(p);" with Button, the list holds the
            // declaration of b, then b.Focus(), then the assignment; the Label declaration is left
            // out.
            var codeStatements = new List<CodeStatement>();
            var codeVariableNames = new Dictionary<string, CodeVariableDeclarationStatement>();
            AddCodeVariableDeclaration(codeMemberMethod, componentTypeReferences, codeStatements, codeVariableNames);
            AddCodeStatments(codeMemberMethod, codeStatements, codeVariableNames);
            return codeStatements;
        }

        /// <summary>
        /// Adds the code variable declaration.
        /// </summary>
        /// <param name="codeMemberMethod">The code member method.</param>
        /// <param name="componentTypeReferences">The component type references.</param>
        /// <param name="codeStatements">The code statements.</param>
        /// <param name="codeVariableNames">The code variable names.</param>
        static void AddCodeVariableDeclaration(CodeMemberMethod codeMemberMethod, Type componentTypeReferences, List<CodeStatement> codeStatements, Dictionary<string, CodeVariableDeclarationStatement> codeVariableNames)
        {
            foreach (var statement in codeMemberMethod.Statements)
            {
                var codeVariableDeclarationStatement = statement as CodeVariableDeclarationStatement;
                if (codeVariableDeclarationStatement != null)
                {
                    // For a non-generic type, Type.ToString gives the full name, and that is
                    // compared with the declaration's BaseType string.
                    if (codeVariableDeclarationStatement.Type.BaseType == componentTypeReferences.ToString())
                    {
                        codeStatements.Add(codeVariableDeclarationStatement);
                        // Dictionary.Add throws if two matching top-level declarations share a
                        // variable name.
                        codeVariableNames.Add(codeVariableDeclarationStatement.Name, codeVariableDeclarationStatement);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the code statments.
        /// </summary>
        /// <param name="codeMemberMethod">The code member method.</param>
        /// <param name="codeStatements">The code statements.</param>
        /// <param name="codeVariableNames">The code variable names.</param>
        static void AddCodeStatments(CodeMemberMethod codeMemberMethod, List<CodeStatement> codeStatements, Dictionary<string, CodeVariableDeclarationStatement> codeVariableNames)
        {
            foreach (CodeStatement statement in codeMemberMethod.Statements)
            {
                CodeExpressionStatement codeExpressionStatement;
                CodeMethodInvokeExpression codeMethodInvokeExpression = null;
                CodeAssignStatement codeAssignStatement = null;

                // Only two statement shapes are examined: a bare method call, and an assignment
                // whose right side is a method call. A property assignment such as b.Text = "x"
                // has no call on its right side and is not collected.
                if ((codeExpressionStatement = statement as CodeExpressionStatement) != null)
                {
                    codeMethodInvokeExpression = codeExpressionStatement.Expression as CodeMethodInvokeExpression;
                }
                else if ((codeAssignStatement = statement as CodeAssignStatement) != null)
                {
                    codeMethodInvokeExpression = codeAssignStatement.Right as CodeMethodInvokeExpression;
                }

                if (codeMethodInvokeExpression != null)
                {
                    // The call must be made directly on a local variable reference. Calls on
                    // this.field, or through a chain such as b.Items.Add(x), have a different
                    // target object and are skipped.
                    var codeVariableReferenceExpression = codeMethodInvokeExpression.Method.TargetObject as CodeVariableReferenceExpression;
                    if (codeVariableReferenceExpression != null && codeVariableNames.ContainsKey(codeVariableReferenceExpression.VariableName))
                    {
                        if (codeExpressionStatement != null)
                        {
                            codeStatements.Add(codeExpressionStatement);
                        }
                        else if (codeAssignStatement != null)
                        {
                            codeStatements.Add(codeAssignStatement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the code statments to the method.
        /// </summary>
        /// <param name="toMethod">To method.</param>
        /// <param name="codeStatments">The code statments.</param>
        static void AddCodeStatmentsToMethod(CodeMemberMethod toMethod, IEnumerable<CodeStatement> codeStatments)
        {
            // The same statement objects are appended, not copies. A statement added here that
            // also stays in another method is shared by both.
            foreach (var codeStatement in codeStatments)
            {
                toMethod.Statements.Add(codeStatement);
            }
        }

        /// <summary>
        /// Removes the specified code statments from the method.
        /// </summary>
        /// <param name="fromMethod">From method.</param>
        /// <param name="codeStatements">The code statements.</param>
        static void RemoveCodeStatmentsFromMethod(CodeMemberMethod fromMethod, IEnumerable<CodeStatement> codeStatements)
        {
            foreach (var codeStatement in codeStatements)
            {
                // Statements are matched as objects, and Remove takes out the first occurrence.
                // Statements that are not in the method are skipped without error.
                if (fromMethod.Statements.Contains(codeStatement))
                {
                    fromMethod.Statements.Remove(codeStatement);
                }
            }
        }

        /// <summary>
        /// Adds a DependencyProperty property that can be used in XAML bindings.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="dependencyPropertyBackingFieldName">Name of the dependency property backing field.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <returns></returns>
        public CodeMemberProperty AddPropertyForDependencyPropertyBackingField(string propertyName, string dependencyPropertyBackingFieldName, Type targetType)
        {
            // The property is only returned, not added to the type. AddDependencyProperty adds it,
            // and any other caller must add it itself.
            var property = new CodeMemberProperty()
            {
                Name = propertyName,
                HasGet = true,
                HasSet = true,
                Attributes = DefaultPropertyAttributes,
                Type = new CodeTypeReference(targetType)
            };

            // The getter becomes return (TargetType)this.GetValue(BackingFieldName);. The field
            // name is a snippet written out verbatim, so it must be a valid identifier in the
            // generated language.
            property.GetStatements.Add(new CodeMethodReturnStatement(
                                        new CodeCastExpression(targetType,
                                            new CodeMethodInvokeExpression(
                                                new CodeThisReferenceExpression(),
                                                "GetValue",
                                                new CodeSnippetExpression(dependencyPropertyBackingFieldName)))
                ));

            // The setter becomes this.SetValue(BackingFieldName, value);. The word value is also a
            // raw snippet, written as given.
            property.SetStatements.Add(new CodeExpressionStatement(
                                        new CodeMethodInvokeExpression(
                                            new CodeThisReferenceExpression(),
                                            "SetValue",
                                            new CodeSnippetExpression(dependencyPropertyBackingFieldName),
                                            new CodeSnippetExpression("value")))
                );
            return property;
        }

        /// <summary>
        /// Adds the DependencyProperty backing fields.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="dependencyPropertyBackingFieldName">Name of the dependency property backing field.</param>
        /// <param name="className">Name of the class.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <returns></returns>
        public CodeMemberField AddDependencyPropertyBackingField(
            string name,
            string dependencyPropertyBackingFieldName,
            string className,
            Type targetType)
        {
            // Whatever text MemberInfoSupport.ExtractPropertyName returns for this lambda is
            // spliced verbatim into the metadata snippet below.
            string bindsTwoWayByDefault =
                MemberInfoSupport.ExtractPropertyName(() => new FrameworkPropertyMetadata().BindsTwoWayByDefault);

            // Concatenating a Type writes its full name, so the snippet reads like new
            // System.Windows.FrameworkPropertyMetadata{ X = true }, with X being the extracted
            // text. As a snippet, this C# initializer syntax is emitted exactly as built.
            CodeExpression expression = new CodeSnippetExpression(
                "new " + typeof(FrameworkPropertyMetadata) + "{ " + bindsTwoWayByDefault + " = true" +  " }");

            var backingField = new CodeMemberField();

            backingField.Name = dependencyPropertyBackingFieldName;
            backingField.Type = new CodeTypeReference(typeof(DependencyProperty));
            // The field is made static and public so the generated property, and any other code,
            // can pass it to GetValue and SetValue.
            backingField.Attributes = MemberAttributes.Static | MemberAttributes.Public;

            // The initializer generates DependencyProperty.Register(name, typeof(TargetType),
            // typeof(ClassName), metadata). The owner type is written from the class name string,
            // and the quoted name comes from the ToQuoted extension.
            backingField.InitExpression = new CodeMethodInvokeExpression(
                                            new CodeTypeReferenceExpression(typeof(DependencyProperty)),
                                            "Register",
                                            new CodeSnippetExpression(name.ToQuoted()),
                                            new CodeTypeOfExpression(targetType),
                                            new CodeTypeOfExpression(className),
                                            expression);
            // As with the property builder, the field is only returned; nothing is added to the
            // type here.
            return backingField;
        }

        /// <summary>
        /// Adds a DependencyProperty with propertyName that can be used in XAML bindings.
        /// </summary>
        /// <param name="className">Name of the class.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="dependencyPropertyName">Name of the dependency property.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void AddDependencyProperty(
            string className,
            Type targetType,
            string dependencyPropertyName,
            string propertyName)
        {
            // propertyName is the registered name and dependencyPropertyName is the static field.
            // For "Title" and "TitleProperty" this yields a static TitleProperty registered as
            // Title, plus a Title property that reads and writes through TitleProperty.
            CodeMemberField backingField = AddDependencyPropertyBackingField(
                                                    propertyName, 
                                                    dependencyPropertyName,
                                                    className,
                                                    targetType);

            CodeMemberProperty newProperty = AddPropertyForDependencyPropertyBackingField(
                                                            propertyName, 
                                                            dependencyPropertyName,
                                                            targetType);
            // The field is added before the property, so it comes first among the appended
            // members.
            AddField(backingField);
            AddProperty(newProperty);
        }

        /// <summary>
        /// Gets the fields that match the specified type and attributes.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns></returns>
        IEnumerable<CodeMemberField> GetFields(Type type, MemberAttributes attributes)
        {
            // Only the access part of the attributes is compared after masking with AccessMask, so
            // a field declared Private | Final matches a request for Private. The query is
            // deferred and reads Members each time it is enumerated.
            return from field in m_CodeTypeDeclaration.Members.OfType<CodeMemberField>()
                   where field.Type.BaseType == type.FullName && (field.Attributes & MemberAttributes.AccessMask) == (attributes & MemberAttributes.AccessMask)
                   select field;
        }

        /// <summary>
        /// Gets the member property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        CodeMemberProperty GetProperty(string name)
        {
            // Returns the first property with exactly this name, or null. Fields and methods with
            // the same name are passed over.
            foreach (CodeTypeMember member in m_CodeTypeDeclaration.Members)
            {
                var property = member as CodeMemberProperty;
                if (property != null && member.Name == name)
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the properties.
        /// </summary>
        /// <param name="codeTypeDeclaration">The code type declaration.</param>
        /// <param name="properties">The properties.</param>
        static void RemoveProperties(CodeTypeDeclaration codeTypeDeclaration, List<CodeMemberProperty> properties)
        {
            // The index advances only when nothing was removed, so after a removal the same entry
            // is checked again and moves on once Contains turns false. A property present twice in
            // Members therefore loses both copies, and entries not in the declaration are skipped.
            int i = 0;
            while (i < properties.Count)
            {
                var property = properties[i];
                if (codeTypeDeclaration.Members.Contains(property))
                {
                    codeTypeDeclaration.Members.Remove(property);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Add a field to the type.
        /// </summary>
        CodeMemberField AddField(Type type, string name)
        {
            // The field keeps the default member attributes of CodeMemberField. Callers who need
            // other access use the interface overload that sets Attributes.
            var codeMemberField = new CodeMemberField(type, name);
            return AddField(codeMemberField);
        }

        /// <summary>
        /// Add a field to the type.
        /// </summary>
        CodeMemberField AddField(CodeMemberField codeMemberField)
        {
            m_CodeTypeDeclaration.Members.Add(codeMemberField);
            return codeMemberField;
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="propertyAttributes">The property attributes.</param>
        /// <returns></returns>
        static CodeMemberProperty CreateProperty(Type type, string propertyName, string fieldName, MemberAttributes propertyAttributes)
        {
            return CreateProperty(new CodeTypeReference(type), propertyName, fieldName, propertyAttributes);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="codeTypeReference">The type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="propertyAttributes">The property attributes.</param>
        /// <returns></returns>
        static CodeMemberProperty CreateProperty(CodeTypeReference codeTypeReference, string propertyName, string fieldName, MemberAttributes propertyAttributes)
        {
            // One field reference serves as both the getter's return value and the setter's
            // assignment target, giving return this.field; and this.field = value;.
            var codeFieldReferenceExpression = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName);
            var codeGetMethodReturnStatement = new CodeMethodReturnStatement(codeFieldReferenceExpression);
            var codeSetPropertyValueReferenceExpression = new CodePropertySetValueReferenceExpression();
            var codeSetAssignStatement = new CodeAssignStatement(codeFieldReferenceExpression, codeSetPropertyValueReferenceExpression);

            return CreateProperty(codeTypeReference, propertyName, codeGetMethodReturnStatement, codeSetAssignStatement, propertyAttributes);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="codeGetStatement">The code get statement.</param>
        /// <param name="codeSetStatement">The code set statement.</param>
        /// <param name="propertyAttributes">The property attributes.</param>
        /// <returns></returns>
        static CodeMemberProperty CreateProperty(Type type, string propertyName, CodeMethodReturnStatement codeGetStatement, CodeAssignStatement codeSetStatement, MemberAttributes propertyAttributes)
        {
            return CreateProperty(new CodeTypeReference(type), propertyName, codeGetStatement, codeSetStatement, propertyAttributes);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="codeTypeReference">The type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="codeGetStatement">The code get statement.</param>
        /// <param name="codeSetStatement">The code set statement.</param>
        /// <param name="propertyAttributes">The property attributes.</param>
        /// <returns></returns>
        static CodeMemberProperty CreateProperty(CodeTypeReference codeTypeReference, string propertyName, CodeMethodReturnStatement codeGetStatement, CodeAssignStatement codeSetStatement, MemberAttributes propertyAttributes)
        {
            var property = new CodeMemberProperty();

            property.Name = propertyName;
            property.Type = codeTypeReference;
            property.Attributes = propertyAttributes;

            // A null getter or setter statement leaves that accessor out, so passing null for the
            // set statement yields a read-only property.
            if (codeGetStatement != null)
            {
                property.GetStatements.Add(codeGetStatement);
                property.HasGet = true;
            }

            if (codeSetStatement != null)
            {
                property.SetStatements.Add(codeSetStatement);
                property.HasSet = true;
            }
            return property;
        }

        /// <summary>
        /// Gets the method.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <returns></returns>
        CodeMemberMethod GetMethod(string methodName)
        {
            // String.Equals here is ordinal and case-sensitive. The first method in member order
            // with this name wins, whatever its parameters, and null is returned when there is
            // none.
            return m_CodeTypeDeclaration.Members.OfType<CodeMemberMethod>().FirstOrDefault(item => item.Name.Equals(methodName));
        }

        /// <summary>
        /// Add a property to the type.
        /// </summary>
        void AddProperty(CodeMemberProperty codeMemberProperty)
        {
            m_CodeTypeDeclaration.Members.Add(codeMemberProperty);
        }

        /// <summary>
        /// Add a property to the type.
        /// </summary>
        void AddProperty(Type type, string propertyName, string fieldName, MemberAttributes propertyAttributes)
        {
            var codeMemberProperty = CreateProperty(type, propertyName, fieldName, propertyAttributes);
            this.AddProperty(codeMemberProperty);
        }

        /// <summary>
        /// Add a property to the type.
        /// </summary>
        void AddProperty(Type type, string propertyName, CodeMethodReturnStatement codeGetStatement, CodeAssignStatement codeSetStatement, MemberAttributes propertyAttributes)
        {
            // This overload writes to Members directly rather than calling the single-argument
            // AddProperty; the result is the same append.
            var codeMemberProperty = CreateProperty(type, propertyName, codeGetStatement, codeSetStatement, propertyAttributes);
            m_CodeTypeDeclaration.Members.Add(codeMemberProperty);
        }

        /// <summary>
        /// Walks argument lists, recursing into nested object creations, and records each local
        /// variable that appears directly as an argument. For new A(x, new B(y), 5) it adds x and
        /// y. Variables inside casts, method calls or property references are not reached, and a
        /// name that appears twice is added twice unless the collection ignores repeats.
        /// </summary>
        void FindVariableReferencesInParameters(CodeExpressionCollection codeParameters, ICollection<string> variables)
        {
            foreach (CodeExpression codeExpression in codeParameters)
            {
                var codeObjectCreateExpression = codeExpression as CodeObjectCreateExpression;
                if (codeObjectCreateExpression != null)
                {
                    this.FindVariableReferencesInParameters(codeObjectCreateExpression.Parameters, variables);
                }
                else
                {
                    var codeVariableReferenceExpression = codeExpression as CodeVariableReferenceExpression;
                    if (codeVariableReferenceExpression != null)
                    {
                        variables.Add(codeVariableReferenceExpression.VariableName);
                    }
                }
            }
        }

        void AssertHasFirePropertyChangedMethod()
        {
            var parameterTypes = new[] { typeof(string) };
            // The root component's runtime type is searched first for a non-public instance
            // FirePropertyChanged(string). Only when that finds nothing are the declaration's
            // members scanned by name. A null root component makes GetType throw.
            var method = m_SerializedRootComponent.GetType().GetMethod(FirePropertyChangedMethodName, BindingFlags.NonPublic | BindingFlags.Instance, null, parameterTypes, null);
            if (method != null)
            {
                return;
            }

            foreach (CodeTypeMember member in m_CodeTypeDeclaration.Members)
            {
                if (member.Name == FirePropertyChangedMethodName)
                {
                    return;
                }
            }
        }

        void AssertImplementsINotifyPropertyChanged()
        {
            var notifyPropertyChanged = m_SerializedRootComponent as INotifyPropertyChanged;
        }

        #region ICodeGenerationHelper Members

        CodeConstructor ICodeGenerationHelper.DefaultConstructor
        {
            // DebuggerStepThrough makes the debugger step over these one-line forwarders instead
            // of stopping inside them.
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.DefaultConstructor; }
        }

        CodeMemberMethod ICodeGenerationHelper.InitializeComponent
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.InitializeComponent; }
        }

        CodeMemberMethod ICodeGenerationHelper.InitializeObjectCreations
        {
            // Resolved lazily like InitializeComponent. It is null when no method named
            // InitializeObjectCreations was in Members at the first read, and it stays null
            // afterwards.
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_InitializeObjectCreations.Value; }
        }

        CodeMemberMethod ICodeGenerationHelper.InitializeObjects
        {
            // Same lazy rule: the first read decides whether InitializeObjects is found, and later
            // additions to Members are not seen.
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_InitializeObjects.Value; }
        }

        CodeTypeDeclaration ICodeGenerationHelper.CodeTypeDeclaration
        {
            get { return m_CodeTypeDeclaration; }
        }

        object ICodeGenerationHelper.CodeObject
        {
            get { return m_SerializedRootComponent; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        CodeMemberField ICodeGenerationHelper.AddField(Type type, string name)
        {
            return this.AddField(type, name);
        }
        
        /// <summary>
        /// The given attributes replace the defaults entirely, so both access and scope bits must
        /// be supplied.
        /// </summary>
        CodeMemberField ICodeGenerationHelper.AddField(Type type, string name, MemberAttributes memberAttributes)
        {
            var codeMemberField = new CodeMemberField(type, name) { Attributes = memberAttributes };
            return this.AddField(codeMemberField);
        }

        CodeMemberField ICodeGenerationHelper.AddField(string typeName, string name)
        {
            // The type is given by name and written as given, so it can name a type that is not
            // loaded in this process.
            var codeMemberField = new CodeMemberField(typeName, name);
            return this.AddField(codeMemberField);
        }

        [System.Diagnostics.DebuggerStepThrough]
        CodeMemberField ICodeGenerationHelper.AddField(CodeMemberField codeMemberField)
        {
            return this.AddField(codeMemberField);
        }

        void ICodeGenerationHelper.AddDefaultConstructor()
        {
            // Builds public TypeName() { this.InitializeComponent(); } and appends it without
            // looking for an existing parameterless constructor. DefaultConstructor then returns
            // whichever one comes first in Members.
            var curDefaultConstructor = new CodeConstructor { Name = m_CodeTypeDeclaration.Name, Attributes = MemberAttributes.Public };
            var target = new CodeThisReferenceExpression();

            var initComponent = new CodeMethodReferenceExpression(target, InitializeComponentName);
            curDefaultConstructor.Statements.Add(new CodeMethodInvokeExpression(initComponent));
            m_CodeTypeDeclaration.Members.Add(curDefaultConstructor);
        }

        bool ICodeGenerationHelper.FieldExists(string name)
        {
            // Field names are matched exactly and case-sensitively; properties and methods with
            // that name do not count.
            return m_CodeTypeDeclaration.Members.OfType<CodeMemberField>().Any(field => field.Name == name);
        }

        void ICodeGenerationHelper.AddCodeToConstructor(CodeExpression codeExpression)
        {
            // Statements.Add wraps the expression in an expression statement. The expression is
            // dropped when there is no parameterless constructor.
            var constructor = DefaultConstructor;
            if (constructor != null)
            {
                constructor.Statements.Add(codeExpression);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.AddCodeToConstructor(CodeStatement codeStatement)
        {
            this.AddCodeToConstructor(codeStatement);
        }
        
        [System.Diagnostics.DebuggerStepThrough]
        CodeMemberProperty ICodeGenerationHelper.GetProperty(string name)
        {
            return this.GetProperty(name);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.AddProperty(Type type, string propertyName, string fieldName)
        {
            // Uses the default public, non-virtual property attributes.
            this.AddProperty(type, propertyName, fieldName, DefaultPropertyAttributes);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.AddProperty(Type type, string propertyName, string fieldName, MemberAttributes propertyAttributes)
        {
            this.AddProperty(type, propertyName, fieldName, propertyAttributes);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.AddProperty(Type type, string propertyName, CodeMethodReturnStatement codeGetStatement, CodeAssignStatement codeSetStatement)
        {
            this.AddProperty(type, propertyName, codeGetStatement, codeSetStatement, DefaultPropertyAttributes);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.AddProperty(Type type, string propertyName, CodeMethodReturnStatement codeGetStatement, CodeAssignStatement codeSetStatement, MemberAttributes propertyAttributes)
        {
            this.AddProperty(type, propertyName, codeGetStatement, codeSetStatement, propertyAttributes);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.AddProperty(CodeMemberProperty codeMemberProperty)
        {
            this.AddProperty(codeMemberProperty);
        }

        void ICodeGenerationHelper.AddPropertiesForFields()
        {
            // Turns each qualifying field into a private, prefixed field with a property that
            // takes the field's original name. A field Width becomes private m_Width, with a
            // property Width { get { return this.m_Width; } set { this.m_Width = value; } }.
            var properties = new List<CodeMemberProperty>();
            foreach (CodeTypeMember member in m_CodeTypeDeclaration.Members)
            {
                var codeMemberField = member as CodeMemberField;
                // A field passes only when OR-ing Public into its attributes leaves exactly
                // Public, meaning it sets no bits outside Public's bits. A field whose attributes
                // are exactly Public passes, while Public | Final or Private are skipped because
                // their extra bits survive the OR.
                if (codeMemberField == null || (codeMemberField.Attributes | MemberAttributes.Public) != MemberAttributes.Public)
                {
                    continue;
                }

                var fieldName = codeMemberField.Name;
                codeMemberField.Name = AddFieldPrefix(fieldName);
                // Assigning Private replaces every attribute bit, scope included.
                codeMemberField.Attributes = MemberAttributes.Private;

                // The property is handed the field's own CodeTypeReference object, so the field
                // and the property share it.
                var newProperty = CreateProperty(codeMemberField.Type, fieldName, codeMemberField.Name, DefaultPropertyAttributes);
                properties.Add(newProperty);
            }
            // The new properties are collected and added after the loop, because adding to Members
            // while enumerating it would invalidate the enumerator.
            m_CodeTypeDeclaration.Members.AddRange(properties.ToArray());
        }

        void ICodeGenerationHelper.RemovePropertiesForFields()
        {
            var removedProperties = new List<CodeMemberProperty>();
            foreach (CodeTypeMember member in m_CodeTypeDeclaration.Members)
            {
                var codeMemberField = member as CodeMemberField;
                if (codeMemberField != null)
                {
                    // Every field whose name starts with the prefix is renamed, whether or not a
                    // matching property exists. For m_Width the field becomes Width, and a
                    // property named Width, if there is one, is queued for removal.
                    var newName = RemoveFieldPrefix(codeMemberField.Name);
                    if (newName != codeMemberField.Name)
                    {
                        codeMemberField.Name = newName;
                        var property = this.GetProperty(newName);
                        if (property != null)
                        {
                            removedProperties.Add(property);
                        }
                    }
                }
            }
            // Removal is deferred until after the loop, so Members is not changed while it is
            // being enumerated.
            RemoveProperties(m_CodeTypeDeclaration, removedProperties);
        }

        void ICodeGenerationHelper.AddNotificationPropertyWithBackingField(Type type, string propertyName)
        {
            // Both checks run before anything is added, and both need a non-null root component.
            AssertImplementsINotifyPropertyChanged();
            AssertHasFirePropertyChangedMethod();

            // For propertyName "Title" the field is m_Title, added with the default field
            // attributes.
            var codeFieldName = AddFieldPrefix(propertyName);
            this.AddField(type, codeFieldName);

            var codeMemberProperty = CreateProperty(type, propertyName, codeFieldName, DefaultPropertyAttributes);
            m_CodeTypeDeclaration.Members.Add(codeMemberProperty);

            // The property name is wrapped in double quotes through a snippet and emitted as
            // written, so the literal is only valid when the name contains no characters that need
            // escaping.
            var codeMethodInvokeExpression = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), FirePropertyChangedMethodName, new CodeSnippetExpression(string.Format(CultureInfo.InvariantCulture, "\"{0}\"", propertyName)));
            // The call is appended after the assignment, so the setter becomes this.m_Title =
            // value; this.FirePropertyChanged("Title"); and it notifies on every set, even when
            // the value is unchanged.
            codeMemberProperty.SetStatements.Add(codeMethodInvokeExpression);
        }

        /// <summary>
        /// Statements go to the method found by the lazy lookup. If InitializeComponent was missing
        /// from Members at the first lookup, this call and every later one adds nothing.
        /// </summary>
        void ICodeGenerationHelper.AddCodeToInitializeComponent(CodeExpression codeExpression)
        {
            var initializeComponentMethod = this.InitializeComponent;
            if (initializeComponentMethod != null)
            {
                initializeComponentMethod.Statements.Add(codeExpression);
            }
        }

        /// <summary>
        /// Same as the expression overload, except the statement is added as it is, without
        /// wrapping.
        /// </summary>
        void ICodeGenerationHelper.AddCodeToInitializeComponent(CodeStatement codeStatement)
        {
            var initializeComponentMethod = this.InitializeComponent;
            if (initializeComponentMethod != null)
            {
                initializeComponentMethod.Statements.Add(codeStatement);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        CodeMemberMethod ICodeGenerationHelper.AddMethod(Type returnType, string name)
        {
            return this.AddMethod(returnType, name);
        }

        [System.Diagnostics.DebuggerStepThrough]
        CodeMemberMethod ICodeGenerationHelper.AddMethod(CodeMemberMethod codeMemberMethod)
        {
            return this.AddMethod(codeMemberMethod);
        }

        void ICodeGenerationHelper.AddMainMethod(string startupObject)
        {
            // Generates [STAThread] public static void Main() { new Application().Run(new
            // StartupObject()); }, where startupObject is the name of the type to instantiate.
            var entryPointMethod = new CodeEntryPointMethod();
            entryPointMethod.Name = "Main";
            entryPointMethod.Attributes = MemberAttributes.Public | MemberAttributes.Static;
            // The attribute is given by its full type name as a string, so its type does not have
            // to be referenced here.
            entryPointMethod.CustomAttributes.Add(new CodeAttributeDeclaration("System.STAThreadAttribute"));

            // A new Application is created inline and Run is called on it directly, with an
            // instance built from the startupObject type name as its argument.
            var parameterReference = new CodeMethodReferenceExpression(new CodeObjectCreateExpression(typeof(Application)), "Run");
            entryPointMethod.Statements.Add(new CodeMethodInvokeExpression(parameterReference, new CodeObjectCreateExpression(new CodeTypeReference(startupObject))));
            m_CodeTypeDeclaration.Members.Add(entryPointMethod);
        }

        void ICodeGenerationHelper.AddDisposeMethod()
        {
            // AddMethod appends the method as public; its attributes are then replaced so that it
            // becomes a protected override taking one bool.
            var disposeMethod = this.AddMethod(typeof(void), DisposeMethodName);

            disposeMethod.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            disposeMethod.Parameters.Add(new CodeParameterDeclarationExpression(typeof(bool), DisposingParameterName));

            // The base call is the first statement, so base.Dispose(disposing) runs before any
            // container field is disposed.
            var codeStatement = new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), DisposeMethodName);
            codeStatement.Parameters.Add(new CodeArgumentReferenceExpression(DisposingParameterName));
            disposeMethod.Statements.Add(codeStatement);

            // A field matches only when its type name equals the full name of IContainer and its
            // access is Private.
            foreach (var field in this.GetFields(typeof (IContainer), MemberAttributes.Private))
            {
                var target = new CodeThisReferenceExpression();
                // Each matching field is disposed only when disposing is true and the field is
                // not null.
                var fieldReference = new CodeFieldReferenceExpression(target, field.Name);
                var codeStatement2 = new CodeMethodInvokeExpression(fieldReference, DisposeMethodName);
                var condition = new CodeBinaryOperatorExpression(
                    new CodeArgumentReferenceExpression(DisposingParameterName),
                    CodeBinaryOperatorType.BooleanAnd,
                    new CodeBinaryOperatorExpression(fieldReference, CodeBinaryOperatorType.IdentityInequality, new CodePrimitiveExpression(null)));
                disposeMethod.Statements.Add(new CodeConditionStatement(condition, new CodeExpressionStatement(codeStatement2)));
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.AddCodeStatementsToMethod(CodeMemberMethod toMethod, IEnumerable<CodeStatement> codeStatements)
        {
            AddCodeStatmentsToMethod(toMethod, codeStatements);
        }

        void ICodeGenerationHelper.InsertCodeStatementsToMethod(CodeMemberMethod toMethod, int index, IEnumerable<CodeStatement> codeStatements)
        {
            // The index must lie between 0 and the current statement count. Because the count
            // grows with each insertion, a start index that is valid stays valid for every
            // statement.
            Assert.IsNotNull(codeStatements, "The value cannot be null");
            Assert.IsNotNull(toMethod, "The value cannot be null");

            foreach (var statement in codeStatements)
            {
                // Each statement is inserted after the previous one, so the order is kept. For
                // example, A then B inserted at 0 end up as A, B.
                toMethod.Statements.Insert(index++, statement);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.RemoveCodeStatementsFromMethod(CodeMemberMethod fromMethod, IEnumerable<CodeStatement> codeStatements)
        {
            RemoveCodeStatmentsFromMethod(fromMethod, codeStatements);
        }

        void ICodeGenerationHelper.AddCodeSnippet(string scriptText)
        {
            // The text becomes a class member emitted verbatim, so it must already be valid source
            // in the target language.
            var codeSnippetTypeMember = new CodeSnippetTypeMember(scriptText);
            m_CodeTypeDeclaration.Members.Add(codeSnippetTypeMember);
        }

        [System.Diagnostics.DebuggerStepThrough]
        IEnumerable<CodeStatement> ICodeGenerationHelper.GetCodeStatements(CodeMemberMethod codeMemberMethod, Type componentTypeReferences)
        {
            return GetCodeStatments(codeMemberMethod, componentTypeReferences);
        }

        void ICodeGenerationHelper.MoveCode(CodeMemberMethod fromMethod, CodeMemberMethod toMethod, Type moveAllTypeReferences)
        {
            // Statements are chosen by the same rules as GetCodeStatements, removed from the
            // source, and appended to the target in collected order, so all the declarations land
            // before the calls that use them.
            var codeStatements = GetCodeStatments(fromMethod, moveAllTypeReferences);
            RemoveCodeStatmentsFromMethod(fromMethod, codeStatements);
            AddCodeStatmentsToMethod(toMethod, codeStatements);
        }

        void ICodeGenerationHelper.CopyCode(CodeMemberMethod fromMethod, CodeMemberMethod toMethod, Type copyAllTypeReferences)
        {
            // The same statement objects are appended to the target while remaining in the source,
            // so a later edit to one of them shows in both methods.
            var codeStatements = GetCodeStatments(fromMethod, copyAllTypeReferences);
            AddCodeStatmentsToMethod(toMethod, codeStatements);
        }

        bool ICodeGenerationHelper.ChangeInherits(string fromClass, string toClass)
        {
            // Returns false when there is no declaration, or when no base type has exactly
            // fromClass as its name.
            if (m_CodeTypeDeclaration != null)
            {
                var baseType = this.FindBaseType(fromClass);
                if (baseType != null)
                {
                    // The replacement takes the same position in BaseTypes as the old base type.
                    var position = m_CodeTypeDeclaration.BaseTypes.IndexOf(baseType);
                    m_CodeTypeDeclaration.BaseTypes[position] = new CodeTypeReference(toClass);
                    return true;
                }
            }
            return false;
        }

        void ICodeGenerationHelper.AddCustomAttribute(CodeTypeMember codeMember, Type attributeType, Type enumType, string enumMemberName)
        {
            Assert.IsNotNull(codeMember, "The value cannot be null");

            // A member may arrive with a null attribute collection, so one is created before
            // anything is added.
            if (codeMember.CustomAttributes == null)
            {
                codeMember.CustomAttributes = new CodeAttributeDeclarationCollection();
            }

            // Each call adds a new attribute, even when an equal one is already present on the
            // member.
            var codeDom = CreateCustomAttributeDeclaration(attributeType, enumType, enumMemberName);
            codeMember.CustomAttributes.Add(codeDom);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeGenerationHelper.FindVariableReferencesInParameters(CodeExpressionCollection codeParameters, ICollection<string> variables)
        {
            this.FindVariableReferencesInParameters(codeParameters, variables);
        }

        CodeStatementCollection ICodeGenerationHelper.GenerateCodeStatementsUsingSerializer(object objectToSerialize)
        {
            Assert.IsNotNull(objectToSerialize, "The value cannot be null");

            // A fresh manager and session are created for each call, and the session is disposed
            // when the using block ends, after the statements are produced.
            var designerSerializationManager = new DesignerSerializationManager();
            using (designerSerializationManager.CreateSession())
            {
                // The serializer is chosen from the object's runtime type. The casts assume the
                // manager returns a CodeDomSerializer and that Serialize returns a statement
                // collection, and they fail otherwise.
                var codeSerializer = (CodeDomSerializer)designerSerializationManager.GetSerializer(objectToSerialize.GetType(), typeof(CodeDomSerializer));
                var statements = (CodeStatementCollection)codeSerializer.Serialize(designerSerializationManager, objectToSerialize);

                // Indexing at 0 throws on an empty collection before the assertion runs. The first
                // statement must declare the variable that holds the object, because that
                // variable's name is what gets returned.
                var varDeclaration = statements[0] as CodeVariableDeclarationStatement;
                Assert.IsNotNull(varDeclaration, "The first statement in the generated code body is not a CodeVariableDeclarationStatement. This is required.");

                var varName = varDeclaration.Name;
                // Appending return varName; lets the statements form the body of a method that
                // builds and returns the object. For "Button button1 = new Button();
                // button1.Content = ...;" the result ends with return button1;.
                statements.Add(new CodeMethodReturnStatement(new CodeVariableReferenceExpression(varName)));

                return statements;
            }
        }

        #endregion
    }
}
