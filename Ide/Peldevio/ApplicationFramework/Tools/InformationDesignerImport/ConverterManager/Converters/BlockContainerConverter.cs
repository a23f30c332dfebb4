/*
 * Converts the root block container of an import and picks the project's startup screen. Before
 * the normal conversion it makes two passes over the child screen nodes. The first pass records
 * each screen's name and number in the repository and collects the script block numbers that
 * screens list. The second pass selects screens whose data library number is among those blocks.
 * During traversal the selected screens are handled first, with IsImportingTemplateScreen set, and
 * then the base traversal runs. The progress bar maximum is the child count, and the bar advances
 * once per handled child.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml;
    using Interfaces;
    using Core.Api.Service;

    [ElementConverter("BlockContainer")]
    public class BlockContainerConverter : ConverterBase
    {
        #region Fields

        /// <summary>
        /// Used only as a set: each collected script block number is stored as both key and value.
        /// </summary>
        private readonly Dictionary<int, int> scriptBlockNumbers;

        /// <summary>
        /// Screens picked by the second pass, kept in document order for the template pass in
        /// TraverseChildren.
        /// </summary>
        private readonly List<XmlNode> screenBlockNodes;

        #endregion

        #region Constructor

        public BlockContainerConverter()
        {
            scriptBlockNumbers = new Dictionary<int, int>();
            IsImportingTemplateScreen = false;
            screenBlockNodes = new List<XmlNode>();
        }

        #endregion

        #region Properties

        public bool IsImportingTemplateScreen { get; set; }

        #endregion

        #region Methods

        public override void Convert(XmlNode xmlNode)
        {
            ConverterManager.SetProgressbarMaxValue(xmlNode.ChildNodes.Count);

            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                // Only children with these two names count as screens; any other child is left to
                // the base conversion.
                if (node.Name == ConverterType.SubstituteRtfToStaticText ||
                    node.Name == ConverterType.SkipConvert)
                {
                    CollectScreenInformation(node);
                }
            }

            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                // Runs after all screens are collected, so a screen matches script blocks
                // listed by any screen in the document.
                if (node.Name == ConverterType.SubstituteRtfToStaticText ||
                    node.Name == ConverterType.SkipConvert)
                {
                    CheckIfImportIsNeeded(node);
                }
            }

            // Runs after both passes, so the repository's screen names and screenBlockNodes are
            // filled before the conversion proper.
            base.Convert(xmlNode);
        }

        private void CheckIfImportIsNeeded(XmlNode screenNode)
        {
            var dataLibraryId = 0;
            var dataLibraryValue = 0;

            foreach (XmlNode childNode in screenNode.ChildNodes)
            {
                if (childNode.Name != ConverterType.DataLibarayUsed)
                {
                    continue;
                }

                // Each DataLibarayUsed child is parsed as an integer. For example, text "12"
                // selects the screen when any screen listed script block 12.
                dataLibraryId = int.Parse(childNode.InnerText);
                if (scriptBlockNumbers.TryGetValue(dataLibraryId, out dataLibraryValue))
                {
                    screenBlockNodes.Add(screenNode);
                }
            }
        }

        private void CollectScreenInformation(XmlNode screenNode)
        {
            // If there is no ScreenName child, the name stays empty and is registered that way. If
            // there is no ScreenNumber child, the number is 0.
            var originalScreenName = string.Empty;
            var screenNumer = 0;

            foreach (XmlNode childNode in screenNode.ChildNodes)
            {
                if (childNode.Name == MessageIds.ScreenName)
                {
                    originalScreenName = childNode.InnerText;

                    if (string.IsNullOrEmpty(originalScreenName))
                    {
                        originalScreenName = MessageIds.EmptyScreenDefaultName;
                    }
                }
                else if (childNode.Name == ConverterType.ScreenNumber)
                {
                    screenNumer = int.Parse(childNode.InnerText);
                }
                else if (childNode.Name == ConverterType.ScriptSheetsUsed)
                {
                    var blockValue = int.Parse(childNode.InnerText);

                    // Duplicate block numbers listed by several screens are stored once.
                    if (!scriptBlockNumbers.TryGetValue(blockValue, out _))
                    {
                        scriptBlockNumbers.Add(blockValue, blockValue);
                    }
                }
            }

            ConverterManager.ConverterRepository.AddScreenNameAndNumberInfo(originalScreenName, screenNumer);
        }

        /// <summary>
        /// The main screen is renamed to the root screen name first, and then made valid against
        /// the names already stored in the repository.
        /// </summary>
        private string CreateValidAndUniqueName(string screenName)
        {
            if (screenName == ConverterType.MainScreen)
            {
                screenName = MessageIds.RootScreen;
            }

            return NameCreationHelper.CreateValidName(screenName, ConverterManager.ConverterRepository.BlockNumberToValidScreenNameDictionary.Values);
        }

        protected override void HandleChildNode(XmlNode childNode)
        {
            base.HandleChildNode(childNode);

            // Advances the progress bar after the child has been fully handled by the base.
            ConverterManager.IncrementProgressbarValue();
        }

        protected override void TraverseChildren()
        {
            // The flag is true only while the selected screens are handled, and it is reset before
            // the normal traversal.
            IsImportingTemplateScreen = true;

            foreach (var templateScreenNode in screenBlockNodes)
            {
                HandleChildNode(templateScreenNode);
            }

            IsImportingTemplateScreen = false;

            base.TraverseChildren();
        }

        protected override void AllChildrenConverted()
        {
            base.AllChildrenConverted();

            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            // Block 0 is preferred. Otherwise the dictionary's first entry is used, and an empty
            // dictionary yields the default value of the pair.
            var startupScreen = ConverterManager.ConverterRepository.BlockNumberToValidScreenNameDictionary.ContainsKey(0)
                ? ConverterManager.ConverterRepository.BlockNumberToValidScreenNameDictionary[0]
                : ConverterManager.ConverterRepository.BlockNumberToValidScreenNameDictionary.FirstOrDefault().Value;

            projectManager.Project.StartupScreen = startupScreen;
        }

        #endregion
    }
}
