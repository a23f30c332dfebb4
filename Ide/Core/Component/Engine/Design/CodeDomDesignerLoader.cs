/*
 * Connects a designer loader host to CodeDom. BeginLoad creates the root component and subscribes
 * to change events. Flush and GetCompileUnit turn the live root component into a
 * CodeTypeDeclaration, and WriteCSharpCodeToFile renders that declaration, plus code added by
 * extender providers, as C#. Each serialization, in either direction, uses a new
 * DesignerSerializationManager seeded with the formatting provider and then the external
 * providers. File persistence goes through the persistence service, with the script text kept in a
 * sibling file ending in .Script.cs. The host passed to the constructor is replaced by the one
 * given to BeginLoad, and later calls use whichever host was stored last.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using Core.Component.Api.CodeGeneration;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities;
using Microsoft.CSharp;

namespace Core.Component.Engine.Design
{
    /// <summary>
    /// This sample illustrates how to implement a DesignerLoader that supports serializing the design document in CodeDom.
    /// </summary>
    internal sealed class CodeDomDesignerLoader : DesignerLoader, IDesignerLoaderService
    {
        #region Constants

        /// <summary>
        /// Namespace name handed to CompileUnitGenerator when the compile unit is built.
        /// </summary>
        private const string PeldevioApplicationFrameworkGenerated = "Peldevio.ApplicationFramework.Generated";
        /// <summary>
        /// Given to Path.ChangeExtension without a leading dot, which that method adds itself, so
        /// "Main.dsn" becomes "Main.resx".
        /// </summary>
        private const string ResourceFileExtension = "resx";
        private const string CodeFileExtension = ".cs";
        /// <summary>
        /// Used as a whole replacement extension: Path.ChangeExtension("Main.dsn", ".Script.cs")
        /// yields "Main.Script.cs", the script file kept beside the design file.
        /// </summary>
        private const string ScriptFileExtension = ".Script.cs";

        #endregion
        #region Members

        private readonly IDesignerPersistenceService m_DesignerPersistenceService;
        /// <summary>
        /// Gates Flush: serialization runs only while this is true, and Flush clears it afterwards.
        /// </summary>
        private bool m_Dirty;
        /// <summary>
        /// Type that BeginLoad instantiates as the root component; it is replaced when a design is
        /// read from a declaration or loaded from file.
        /// </summary>
        private Type m_RootComponentType;

        /// <summary>
        /// Declaration produced by the most recent Flush that found the loader dirty.
        /// </summary>
        internal CodeTypeDeclaration m_CodeTypeDeclaration;
        /// <summary>
        /// Backing store for ScriptText; it may be null, which the getter reports as an empty
        /// string.
        /// </summary>
        private string m_ScriptText;
        private IDesignerLoaderHost m_LoaderHost;

        /// <summary>
        /// Set to the root component's site name in BeginLoad, and by DesignerDocument whenever its
        /// Name changes while a loader exists.
        /// </summary>
        private string m_BaseClassName;
        /// <summary>
        /// Registered on every serialization manager before any external provider.
        /// </summary>
        private readonly IDesignerSerializationProvider m_CodeDomSerializationProvider;
        private readonly IEnumerable<IDesignerSerializationProvider> m_ExternalDesignerSerializationProviders;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores its collaborators; no component exists until BeginLoad. The external
        /// provider sequence is enumerated again on every serialization, so it must be non-null and
        /// re-enumerable.
        /// </summary>
        public CodeDomDesignerLoader(
            IDesignerLoaderHost designerLoaderHost, 
            Type type, 
            IDesignerPersistenceService designerPersistenceService,
            IEnumerable<IDesignerSerializationProvider> externalDesignerSerializationProviders)
        {
            m_LoaderHost = designerLoaderHost;
            m_DesignerPersistenceService = designerPersistenceService;
            m_RootComponentType = type;

            m_CodeDomSerializationProvider = new CodeFormattingCodeDomSerializationProvider();
            m_ExternalDesignerSerializationProviders = externalDesignerSerializationProviders;
        }

        #endregion

        #region Properties

        internal string ScriptText
        {
            get
            {
                if (m_ScriptText != null)
                {
                    return m_ScriptText;
                }

                return String.Empty;
            }

            set
            {
                m_ScriptText = value;
            }
        }

        internal string BaseClassName
        {
            get
            {
                return m_BaseClassName;
            }

            set
            {
                m_BaseClassName = value;
            }
        }

        #endregion

        #region DesignerLoader members

        /// <summary>
        /// Creates the root component from m_RootComponentType through the host. Its site name
        /// becomes BaseClassName and is passed to host.EndLoad. Nothing is deserialized here, so
        /// the error list stays empty and the load is always reported as successful.
        /// </summary>
        public override void BeginLoad(IDesignerLoaderHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException(
                    "{0}.BeginLoad: Invalid designerLoaderHost.".CurrentCultureFormat(GetType().Name));
            }

            m_LoaderHost = host;

            var errorList = new ArrayList();

            // Indicates that the load completed without error.
            var succeeded = true;

            // Reading Site on the next line relies on the host having sited and named the
            // component it creates.
            var rootComponent = m_LoaderHost.CreateComponent(m_RootComponentType);

            BaseClassName = rootComponent.Site.Name;

            // The same three handlers are removed in Dispose, through the host stored at that
            // later time.
            var changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
            {
                changeService.ComponentChanged += OnComponentChanged;
                changeService.ComponentAdded += OnComponentAddedRemoved;
                changeService.ComponentRemoved += OnComponentAddedRemoved;
            }

            host.EndLoad(BaseClassName, succeeded, errorList);
        }

        /// <summary>
        /// Unsubscribes only on an explicit Dispose. On the finalizer path the host and its
        /// services may already be finalized, so they are left alone.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                var changeService = m_LoaderHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changeService != null)
                {
                    changeService.ComponentChanged -= OnComponentChanged;
                    changeService.ComponentAdded -= OnComponentAddedRemoved;
                    changeService.ComponentRemoved -= OnComponentAddedRemoved;
                }
            }
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~CodeDomDesignerLoader()
        {
            Dispose(false);
        }

        /// <summary>
        /// This method is invoked when the loader host needs to save the designer. 
        /// </summary>
        public override void Flush()
        {
            // When nothing is marked dirty, the method returns without serializing or calling the
            // base Flush.
            if (!m_Dirty)
            {
                return;
            }

            // The root component is serialized before the base Flush runs. m_Dirty is cleared only
            // after both steps return, so an exception leaves the loader dirty for the next flush.
            m_CodeTypeDeclaration = GetCodeTypeDeclarationForDesigner();
            base.Flush();

            m_Dirty = false;
        }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
        {
        }

        private void OnComponentAddedRemoved(object sender, ComponentEventArgs ce)
        {
        }

        #endregion

        /// <summary>
        /// Renders a compile unit as C# with tab indentation and blank lines between members, using
        /// the CSharpCodeProvider, which is disposed after use.
        /// </summary>
        private static void WriteCSharpCodeFromCompileUnit(CodeCompileUnit codeCompileUnit, TextWriter sw)
        {
            // now step 2, generate CS code in the SCCWriter from the CodeCompileUnit
            var codeGenOptions = new CodeGeneratorOptions();

            // there's a bunch of formatting options
            codeGenOptions.BlankLinesBetweenMembers = true;
            // "C" bracing places each opening brace on its own line.
            codeGenOptions.BracingStyle = "C";
            // With this set to false, else begins on a new line instead of following the closing
            // brace.
            codeGenOptions.ElseOnClosing = false;

            codeGenOptions.IndentString = "\t";

            // step 3, Use the CodeDomProvider class to generate C# code 
            // from our code graph and write it to the SW 

            using (var p = new CSharpCodeProvider())
            {
                p.GenerateCodeFromCompileUnit(codeCompileUnit, sw, codeGenOptions);
            }
        }

        /// <summary>
        /// Serializes the current design again through GetCompileUnit rather than reusing the last
        /// Flush result. It overwrites the file, and the writer is disposed even if generation
        /// throws.
        /// </summary>
        public void WriteCSharpCodeToFile(string filename)
        {
            using (TextWriter sw = new StreamWriter(filename))
            {
                WriteCSharpCodeFromCompileUnit(GetCompileUnit(), sw);
            }
        }

        /// <summary>
        /// Removes the design file and its resource and script siblings; for "A.dsn" that means
        /// also "A.resx" and "A.Script.cs". File.Delete does not throw for a file that does not
        /// exist.
        /// </summary>
        internal static void DeleteFiles(string filename)
        {
            File.Delete(filename);
            File.Delete(Path.ChangeExtension(filename, ResourceFileExtension));
            File.Delete(Path.ChangeExtension(filename, ScriptFileExtension));
        }

        /// <summary>
        /// Resolves the first base type name through the loader host, deserializes the declaration
        /// with that type's TypeCodeDomSerializer inside a session, and takes the resulting
        /// object's type as the new root type. A declaration with no base types is ignored.
        /// </summary>
        internal void ReadDesignerFromCodeTypeDeclaration(CodeTypeDeclaration codeTypeDeclaration)
        {
            if (codeTypeDeclaration.BaseTypes.Count == 0)
                return;

            var typeName = codeTypeDeclaration.BaseTypes[0].BaseType;
            var type = m_LoaderHost.GetType(typeName);

            var designerSerializationManager = CreateDesignerSerializationManager();
            using (designerSerializationManager.CreateSession())
            {
                // The cast expects a TypeCodeDomSerializer. The formatting provider keeps any one
                // already chosen and otherwise supplies a CustomTypeCodeDomSerializer.
                var typeCodeDomSerializer =
                    (TypeCodeDomSerializer)
                        designerSerializationManager.GetSerializer(type, typeof (TypeCodeDomSerializer));

                var result = typeCodeDomSerializer.Deserialize(designerSerializationManager, codeTypeDeclaration);

                m_RootComponentType = result.GetType();
            }
        }

        /// <summary>
        /// Serializes the host's current root component into a CodeTypeDeclaration, within a
        /// session that ends when the result is returned.
        /// </summary>
        private CodeTypeDeclaration GetCodeTypeDeclarationForDesigner()
        {
            var designerSerializationManager = CreateDesignerSerializationManager();
            using (designerSerializationManager.CreateSession())
            {
                var typeCodeDomSerializer =
                    (TypeCodeDomSerializer)
                        designerSerializationManager.GetSerializer(m_LoaderHost.RootComponent.GetType(),
                            typeof (TypeCodeDomSerializer));

                return typeCodeDomSerializer.Serialize(designerSerializationManager, m_LoaderHost.RootComponent, null);
            }
        }

        /// <summary>
        /// Builds a new manager for each operation. The empty PropertyProvider adds no extra
        /// properties, and providers are added with the formatting provider first, then the
        /// external ones in sequence order.
        /// </summary>
        private DesignerSerializationManager CreateDesignerSerializationManager()
        {
            var designerSerializationManager = new DesignerSerializationManager(m_LoaderHost);
            designerSerializationManager.PropertyProvider = new PropertyDescriptorCollection(new PropertyDescriptor[] {});

            ((IDesignerSerializationManager)designerSerializationManager).AddSerializationProvider(m_CodeDomSerializationProvider);

            foreach (var serializationProvider in m_ExternalDesignerSerializationProviders)
            {
                ((IDesignerSerializationManager)designerSerializationManager).AddSerializationProvider(serializationProvider);
            }

            return designerSerializationManager;
        }

        /// <summary>
        /// Builds a fresh declaration, marks it partial when ScriptText is non-empty, and wraps it
        /// with CompileUnitGenerator under the generated namespace. Extender providers then add
        /// their code before the unit is returned.
        /// </summary>
        private CodeCompileUnit GetCompileUnit()
        {
            var codeTypeDeclaration = GetCodeTypeDeclarationForDesigner();

            if (!string.IsNullOrEmpty(ScriptText))
            {
                codeTypeDeclaration.IsPartial = true;
            }

            ICompileUnitGenerator codeGenerationHelper = new CompileUnitGenerator(
                PeldevioApplicationFrameworkGenerated, codeTypeDeclaration, m_LoaderHost.RootComponent);

            AddCodeFromExtenderProviders(codeGenerationHelper);

            return codeGenerationHelper.CodeCompileUnit;
        }

        private void AddCodeFromExtenderProviders(
            ICompileUnitGenerator codeGenerationHelper)
        {
            // The direct cast requires the loader host to implement IExtenderListService;
            // otherwise it throws InvalidCastException.
            var extenderProvidersService = (IExtenderListService)m_LoaderHost;
            foreach (var extenderProvider in extenderProvidersService.GetExtenderProviders())
            {
                // Only extender providers that also implement ICodeGeneration contribute code; all
                // others are skipped.
                var customCodeGeneration = extenderProvider as ICodeGeneration;
                if (customCodeGeneration != null)
                {
                    customCodeGeneration.AddCode(codeGenerationHelper, m_LoaderHost);
                }
            }
        }

        #region Persistence

        /// <summary>
        /// Saves the root component through the persistence service, then the script beside it. An
        /// empty script writes nothing, so an existing script file is left as it was.
        /// </summary>
        internal void SaveToFile(string filename)
        {
            SerializeRootComponentToFile(filename);
            SaveScript(Path.ChangeExtension(filename, ScriptFileExtension));
        }

        /// <summary>
        /// Loads in the same order: the root component first, which sets the root type, then the
        /// script file, which replaces ScriptText.
        /// </summary>
        internal void LoadFromFile(string filename)
        {
            DeserializeRootComponentFromFile(filename);
            LoadScript(Path.ChangeExtension(filename, ScriptFileExtension));
        }

        private void SerializeRootComponentToFile(string fileName)
        {
            m_DesignerPersistenceService.SaveRootComponentToFile(fileName, m_LoaderHost);
        }

        private void DeserializeRootComponentFromFile(string fileName)
        {
            m_RootComponentType = m_DesignerPersistenceService.LoadRootComponentFromFile(fileName, m_LoaderHost);
        }

        private void LoadScript(string fileName)
        {
            ScriptText = m_DesignerPersistenceService.LoadScriptFromFile(fileName);
        }

        private void SaveScript(string fileName)
        {
            if (!string.IsNullOrEmpty(ScriptText))
            {
                m_DesignerPersistenceService.SaveScriptToFile(fileName, ScriptText);
            }
        }

        void IDesignerLoaderService.AddLoadDependency()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        void IDesignerLoaderService.DependentLoadComplete(bool successful, ICollection errorCollection)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Asks the host to reload and always reports success.
        /// </summary>
        bool IDesignerLoaderService.Reload()
        {
            m_LoaderHost.Reload();
            return true;
        }

        #endregion
    }
}
