/*
 * Maps XML tag strings to converter instances and reports import progress and log counts to a view
 * model. Initialize creates the controller converter manager and repository, scans this assembly
 * for ConverterBase subclasses carrying ElementConverterAttribute, and registers one instance
 * under each attribute's filter string before switching to a real import log. GetConverter handles
 * group and action tags first, then looks in the map and logs an error for unknown tags.
 * ResetConverterManager disposes the mapped converters and the repository and restores a null
 * logger, so Initialize must run again before further lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.ViewModels;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    internal class ConverterManager : IConverterManager
    {
        private Dictionary<string, ConverterBase> m_elementConverterMap;
        private ControllerConverterManager m_controllerConverterManager;
        private ConverterRepository m_converterRepository;
        /// <summary>
        /// Starts as a null logger, so counter reads and LogError calls work before Initialize and
        /// after a reset.
        /// </summary>
        private IConversionLogger m_logger = new NullConversionLogger();
        /// <summary>
        /// Set on the first unmapped status bar tag, so later status bar tags return null without
        /// logging again; ResetConverterManager does not clear it, so this lasts for the instance's
        /// lifetime.
        /// </summary>
        private bool m_unSupportedTypeArised;
        private ImportLogViewModel m_pbm;

        /// <summary>
        /// Creates its own view model when none is supplied.
        /// </summary>
        public ConverterManager()
            : this(new ImportLogViewModel())
        {
        }

        public ConverterManager(ImportLogViewModel pbm)
        {
            ProgressBarManagerVM = pbm;
        }

        public ImportLogViewModel ProgressBarManagerVM
        {
            get { return m_pbm;}
            set { m_pbm = value; }
        }

        public void SetProgressbarMaxValue(int i)
        {
            ProgressBarManagerVM.ProgressBarMaximum = i;
        }

        public void IncrementProgressbarValue()
        {
            ProgressBarManagerVM.IncreaseProgressBarValue();

            // Copies the logger totals after each step, so the view shows counts that are current
            // up to this item.
            ProgressBarManagerVM.Warnings = m_logger.NumberOfWarnings;
            ProgressBarManagerVM.Infos = m_logger.NumberOfInfos;
            ProgressBarManagerVM.Errors = m_logger.NumberOfErrors;
        }

        public void ResetConverterManager()
        {
            // Runs once per map entry, so a converter registered under several filter strings gets
            // one Dispose call per entry.
            foreach (var converter in ElementConverterMap)
                ((IDisposable)converter.Value).Dispose();
            ElementConverterMap.Clear();

            ProgressBarManagerVM.ImportFinished();

            m_controllerConverterManager = null;
            // Nulling the field is harmless because ElementConverterMap recreates an empty
            // dictionary on next access.
            m_elementConverterMap = null;
            m_logger = new NullConversionLogger();

            if (m_converterRepository != null)
            {
                ((IDisposable)m_converterRepository).Dispose();
                m_converterRepository = null;
            }
        }

        private void RegisterActionTypes()
        {
            var actionService = ServiceContainerCF.GetServiceSafe<IActionService>();
            if (actionService != null)
            {
                actionService.AddActionType(typeof(GlobalDataItem));
            }
        }

        /// <summary>
        /// Lazily created, so Clear, Add and lookups never see a null map.
        /// </summary>
        private Dictionary<string, ConverterBase> ElementConverterMap
        {
            get
            {
                if (m_elementConverterMap == null)
                {
                    m_elementConverterMap = new Dictionary<string, ConverterBase>();
                }

                return m_elementConverterMap;
            }
        }

        public void Initialize()
        {
            // Clearing first keeps a repeated Initialize from throwing on duplicate keys in
            // RegisterConverterClass.
            ElementConverterMap.Clear();

            m_controllerConverterManager = new ControllerConverterManager();

            m_converterRepository = new ConverterRepository();

            RegisterConverterClasses();

            RegisterActionTypes();

            m_logger = new ImportLog();
        }

        public IConversionLogger ImportLogger
        {
            get { return m_logger; }
            set
            {
                if (m_logger == value) return;
                // A null assignment becomes a null logger, so callers such as GetConverter never
                // need a null check.
                m_logger = value ?? new NullConversionLogger();
            }
        }

        public ControllerConverterManager ControllerConverterManager
        {
            get { return m_controllerConverterManager; }
        }

        public ConverterRepository ConverterRepository
        {
            get { return m_converterRepository; }
            set
            {
                m_converterRepository = value;
            }
        }

        internal void SetConverterRepository(ConverterRepository converterRepository)
        {
            m_converterRepository = converterRepository;
        }

        /// <summary>
        /// Get all subclasses of ConverterBase
        /// and register them in the map of Tag -> ConverterBase
        /// </summary>
        private void RegisterConverterClasses()
        {
            // IsSubclassOf also matches indirect subclasses but excludes ConverterBase itself.
            IEnumerable<Type> dictFiles = CurrentAssembly.GetTypes().Where(type => type.IsSubclassOf(typeof(ConverterBase)));

            foreach (Type t in dictFiles)
            {
                RegisterConverterClass(t);
            }
        }

        /// <summary>
        /// Gets the current assembly where the converter manager is implemented.
        /// </summary>
        private Assembly CurrentAssembly
        {
            // This getter is called only from methods of this class, so the calling assembly is
            // the one containing this class.
            get { return Assembly.GetCallingAssembly(); }
        }

        /// <summary>
        /// Register a given <see cref="Type"/>
        /// (subclass of ConverterBase with attribute(s) <see cref="ElementConverterAttribute"/>)
        /// in the map of Tag -> ConverterBase
        /// </summary>
        /// <param name="t">given type</param>
        public void RegisterConverterClass(Type t)
        {
            ElementConverterAttribute[] attributes = (ElementConverterAttribute[])t.GetCustomAttributes(typeof(ElementConverterAttribute), false);
            // Types without the attribute are skipped and never instantiated.
            if (attributes.GetLength(0) == 0)
            {
                return;
            }

            // One instance is created per type and shared by all of its filter strings.
            var instance = (ConverterBase)CurrentAssembly.CreateInstance(t.FullName);

            foreach (ElementConverterAttribute attr in attributes)
            {
                    // Dictionary.Add throws if two attributes or two types use the same filter
                    // string.
                    ElementConverterMap.Add(attr.FilterString, instance);
            }
        }

        /// <summary>
        /// Returns the converter for the given XML tag.
        /// </summary>
        public ConverterBase GetConverter(string sXMLTag)
        {
            // The first tuple item is true when the tag got special handling, and its converter is
            // returned as is.
            var (nameSpace, converter) = GetConverterFor(sXMLTag);
            if (nameSpace)
            {
                return converter;
            }

            // Check if converter is available.
            if (!ElementConverterMap.ContainsKey(sXMLTag))
            {
                // For example, the first unmapped status bar tag sets the flag and logs one error,
                // and the second returns null silently.
                if (sXMLTag != null && sXMLTag.Equals(ConvertedInformationDesignerTags.SB_ELEM_STATUS_BAR))
                {
                    if (m_unSupportedTypeArised)
                        return null;

                    m_unSupportedTypeArised = true;
                }
                // Every other unmapped tag logs an error on each call.
                ImportLogger.LogError(String.Format(TextsIde.NoConverterForElement, sXMLTag));
                return null;
            }

            return ElementConverterMap[sXMLTag];
        }

        /// <summary>
        /// Returns the converter for XML tags that need special handling.
        /// </summary>
        private (bool, ConverterBase) GetConverterFor(string sXMLTag)
        {
            // Group tags get a new GroupConverter on each call rather than a mapped instance.
            if (sXMLTag == ConvertedInformationDesignerTags.XML_TAG_GROUP)
            {
                return (true, (ConverterBase)CurrentAssembly.CreateInstance(typeof(GroupConverter).FullName));
            }

            if (sXMLTag == ConvertedInformationDesignerTags.XML_TAG_ACTION)
            {
                // A mapped action converter is reused only while its ParentConverter is null;
                // otherwise a new EmptyConverter is returned.
                if (ElementConverterMap.TryGetValue(sXMLTag, out var oret))
                {
                    if (oret.ParentConverter == null)
                    {
                        return (true, oret);
                    }
                }

                var typeNameToCreate = typeof(EmptyConverter).FullName;
                if (!string.IsNullOrEmpty(typeNameToCreate))
                {
                    return (true, (ConverterBase)CurrentAssembly.CreateInstance(typeNameToCreate));
                }
            }

            // Any other tag falls through to the map lookup in GetConverter.
            return (false, null);

        }
    }
}
