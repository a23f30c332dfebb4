using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Converters;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script.ScriptChanges;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script3x;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline
{
    //
    // This class basically has all converters (public or private or Platform specific)
    // The real thing to realize here is that the keys with which these converters are added define
    // the order they're executed in the Serialization mechanisms
    //
    internal class ConvertersProvider : IConvertersProvider
    {
        // To make it convenient to add new converters somewhere in the list,
        // we want to keep all new converters on a sorted list.
        //
        // As there will be type converters (i.e.: project converters and Action methods converters)
        // and version converters (oh yeah - converters from 4.0 to 4.1 - that's the simple one), 
        // I'm implementing the current abstract classes as interfaces.
        //
        // This will make it easier to add different type converters.
        private readonly SortedList<int, Lazy<IConverter>> _converterProvider;
        /// <summary>
        /// Live view over the SortedList values, so it always follows key order and reflects every
        /// entry added after construction, including those added by the default constructor.
        /// </summary>
        private readonly IReadOnlyList<Lazy<IConverter>> _converters;

        public ConvertersProvider()
            : this(new SortedList<int, Lazy<IConverter>>())
        {
            // X2 converters
            //------------------------------
            Add(0, () => new X2ToX3TerminalNameChangeConverter());
            Add(1, () => new DriversNameChangeConverter());
            Add(4, () => new ProjectFileConverter());
            Add(34, () => new DeleteGenerated2xFilesConverter());
            Add(35, () => new ScriptConverter3x());
            Add(52, () => new WebServerConverter(new WebServerConverterFileAccess(), new PasswordValidator()));

            // Remove X2 related actions and update existing objects that use those actions.
            // 
            // This update requires retrieving properties' names from Elem.Name which has been removed in 3.0
            // so it must be done before RemoveObsoleteIx2FeatureRequirementsConverter which
            // removes Elem.Name (due to removing X2 feature)
            Add(32, () => new XamlReplaceObsoleteLoginLogoutActionsConverter3x());
            Add(51, () => new UpdateFilesRelatedActionConverter());

            Add(60, () => new PdfViewerConverter());
            Add(79,()=> new VirtualKeyboardConverterEnabler());
            Add(93, () => new ClearTextUserNameAndPasswordConverter());
            Add(155, () => new UpdateQRCodeControlsAssemblyName());

            Add(68, () => new SystemTagsConverter());

            Add(105, () => new SetNextGenerationConverter());
            Add(108, () => new SymbolsConverter());
 
            Add(45, () => new EncryptPasswordConverter());
            Add(42, () => new RemoveObsoleteVNextFeatureRequirementsConverter());
            // Key 33 runs after key 32 (XamlReplaceObsoleteLoginLogoutActionsConverter3x), which
            // still needs Elem.Name; the order comes from the key, not from where the line sits.
            Add(33, () => new RemoveObsoleteIx2FeatureRequirementsConverter());
            Add(73, () => new ScriptConverter(new[] { ScriptChangesResources.abxz }, 87890));

            Add(159, () => new PeldevioActionParameterFileConverter());
            Add(144, () => new ScriptConverter(new[] { ScriptChangesResources.abya }, 87846));
            Add(70, () => new Driver31To32PathConverter());
            Add(64, () => new XamlShapesConverter());
            // Key 177 runs after key 32, because the list is ordered by key, which is what the
            // trailing note relies on.
            Add(177, () => new XamlUpdateFilesRelatedActionConverter());// make sure this is executed after XamlReplaceObsoleteLoginLogoutActionsConverter3x
            Add(304, () => new XamlActionParameterInfoConverter());
            Add(172, () => new GraphicsQualityModeConverter());
            Add(59, () => new ScriptConverter(new[] { ScriptChangesResources.abyb }, 76318));

            Add(306, () => new RemoveObsoleteALFeatureRequirementsConverter());
            Add(76, () => new RemovePrinterSmsConverter());
            Add(180, () => new CanControllerConverter());
            Add(43, () => new RemoveCrossReferenceAndTypeReferenceFilesConverter(false));
           }

        /// <summary>
        /// The list is used as given and not copied; an empty list makes
        /// LastApplicationFrameworkVersion throw, because it reads index Count - 1.
        /// </summary>
        public ConvertersProvider(SortedList<int, Lazy<IConverter>> converterProvider)
        {
            _converterProvider = converterProvider;

            // Each entry is stateless for the life time of the ConvertersProvider
            _converters = new System.Collections.ObjectModel.ReadOnlyCollection<Lazy<IConverter>>(_converterProvider.Values);
        }

        private void Add(int version, Func<IProjectConverter> factoryMethod)
        {
            // SortedList.Add throws ArgumentException on a duplicate key, so each version number
            // can be used only once across all the calls above.
            _converterProvider.Add(version, new Lazy<IConverter>(factoryMethod));
        }

        private void Add(int version, Func<IDesignerConverter> factoryMethod)
        {
            _converterProvider.Add(version, new Lazy<IConverter>(factoryMethod));
        }

        private void Add(int version, Func<IXamlConverter> factoryMethod)
        {
            _converterProvider.Add(version, new Lazy<IConverter>(factoryMethod));
        }

        int IConvertersProvider.LastApplicationFrameworkVersion
        {
            // Returns the highest key, since Keys is sorted ascending; with the keys above that is
            // 306.
            get { return _converterProvider.Keys[_converterProvider.Count - 1]; }
        }

        IReadOnlyList<Lazy<IConverter>> IConvertersProvider.Converters
        {
            get { return _converters; }
        }

        /// <summary>
        /// Find the index of the key equal to the version passed,
        /// or else of the last key smaller than it
        /// </summary>
        /// <param name="version"></param>
        /// <returns>The index found, or -1 if there is none</returns>
        int IConvertersProvider.SmallestApplicationFrameworkVersion(int version)
        {
            // Versions below the first key have no entry at or before them, so -1 is returned
            // early; this also guards the empty list.
            if (_converterProvider.Count == 0 || version < _converterProvider.Keys[0])
                return -1;

            int idx = _converterProvider.IndexOfKey(version);
            if (idx != -1)
                return idx;

            // It can't be that this will get to the end of the loop, because we first test that version is greater than the first index key
            for (var i = _converterProvider.Keys.Count - 1; i >= 0; i--)
            {
                if (_converterProvider.Keys[i] < version)
                    return i;
            }

            // Not reached once the earlier checks pass, because Keys[0] is smaller than version at
            // this point.
            return -1;
        }
    }
}
