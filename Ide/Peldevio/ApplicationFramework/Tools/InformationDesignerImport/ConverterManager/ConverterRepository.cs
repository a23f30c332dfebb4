using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Use this class to keep track of informations that is needed for the conversion and that will be common for everyone.
    /// Also use this for help methods that are needed during the conversion.
    /// </summary>
    public class ConverterRepository : IDisposable
    {
        /// <summary>
        /// Kept so that alarm groups can be renamed to the same valid names chosen for their
        /// screens.
        /// </summary>
        public Dictionary<string, string> ValidAlarmGroupNames { get; set; }
        public Dictionary<int, IDataSourceContainer> ControllerIndexToControllers { get; set; }
        /// <summary>
        /// Filled only by AddScreenNameAndNumberInfo; each value is a cleaned screen name, unique
        /// among those already added.
        /// </summary>
        public Dictionary<int, string> BlockNumberToValidScreenNameDictionary { get; set; }
        /// <summary>
        ///  Holds the MessageLibrary giving us the name for each message indication that will create an entry in tags and eventlog.
        ///  The key is Message and prefix (as used when created from project explorer - Message1 for the first etc.,) and
        ///  the value is the name we should use for the tag/eventlog
        /// </summary>
        public Dictionary<int, string> MessageLibaryIndexToNameDictionary { get; set; }
        /// <summary>
        /// For each string in the string library there the first level key is the id and then there is a list of string for each languages.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> MultiLanguageTextLibrary { get; set; }
        /// <summary>
        /// Fonts shared across conversion steps, keyed by string.
        /// </summary>
        public Dictionary<string, FontHolder> FontLibrary { get; set; }
        /// <summary>
        /// The Key of this dictionary should be the original tag we are copying (either a copy from the tags element or a copy of a tag in the string library).
        /// The value of the key is the datatype string as set in the eStudioImport file and then we need to update the datatypes in the validating phase
        /// </summary>
        public Dictionary<IImportDataItemLight, string> CopiedTagsThatNeedsToHaveDatatypeUpdated { get; set; }
        /// <summary>
        /// This dictionary is used when we need to create Offset and gain tags. These are only created when Analog tags
        /// has used the Scaled format and only once pr. tag this format has been set - so this dictionary is used to keep track of this.
        /// The key is the id of an existing tag and the value is the name of the tag created.
        /// </summary>
        public Dictionary<IImportDataItemLight, string> HandledOffsetGainTagsNameList { get; set; }

        /// <summary>
        /// Some tags in the eStudio world can be read as strings but in runtime can't be read that way.
        /// we have to just override their datatype to say it's a string.
        /// The dictionary is to keep track which tags we have to change type for - i don't want to change to types again.
        /// </summary>
        public Dictionary<string, short> TagsThatNeedsToBeUpdatedToStringType { get; set; }
        /// <summary>
        /// This dictionary holds the result of a getContent method call, when creating a expression with indirection.
        /// The key is the content as generated and the result is the name of the expression created, that this content should be put into.
        /// If we only have one content the method call is not needed - so this dictionary is used to just
        /// to add it to an already existing expression if such one exist. This dictionary is not used in cases of constant
        /// expressions - so if's only used for Indirection and UserType.
        /// </summary>
        public Dictionary<string, string> ExpressionStringNameDictionary { get; set; }
        /// <summary>
        /// Looked up once in the constructor.
        /// </summary>
        private readonly IConversionHelperService conversionHelperService;
        /// <summary>
        /// Provides both the illegal-character cleanup and the unique-name creation used for screen
        /// names.
        /// </summary>
        private readonly INameCreationHelperService nameCreationHelperService;
        /// <summary>
        /// This number is used as a custom number which better reflects the number of the controller, that a specific device is connected to.
        /// This only needs to be used when we are converting devices such as chart, rectangular or facedevice, that are considered
        /// first class citizens when we are generating code, since these can exists only once pr. screen. This is because all other devices
        /// are residing in the container device (such as window) which resides inside the screen.
        /// Previously the filename was used (not in this super object but other places)
        /// but this did cause problems for devicea residing in different folders.
        /// </summary>
        public int CurrentControllerNumber { get; set; }
        /// <summary>
        /// Every table starts empty and non-null, so conversion steps can add to them without null
        /// checks. The two helper services are fetched once from the service container here, so
        /// they must be registered before the repository is created.
        /// </summary>
        public ConverterRepository()
        {
            ValidAlarmGroupNames = new Dictionary<string, string>();
            ControllerIndexToControllers = new Dictionary<int, IDataSourceContainer>();
            TagsThatNeedsToBeUpdatedToStringType = new Dictionary<string, short>();
            FontLibrary = new Dictionary<string, FontHolder>();
            HandledOffsetGainTagsNameList = new Dictionary<IImportDataItemLight, string>();
            BlockNumberToValidScreenNameDictionary = new Dictionary<int, string>();
            conversionHelperService = ServiceContainerCF.GetService<IConversionHelperService>();
            MultiLanguageTextLibrary = new Dictionary<string, Dictionary<string, string>>();
            ExpressionStringNameDictionary = new Dictionary<string, string>();
            nameCreationHelperService = ServiceContainerCF.GetService<INameCreationHelperService>();
            MessageLibaryIndexToNameDictionary = new Dictionary<int, string>();
            CopiedTagsThatNeedsToHaveDatatypeUpdated = new Dictionary<IImportDataItemLight, string>();
        }

        /// <summary>
        /// Only the lookup tables are emptied, in no particular order; the two helper services are
        /// left untouched. The disposing flag is ignored, so the clearing runs the same on every
        /// call, and a second call just clears empty dictionaries.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ValidAlarmGroupNames.Clear();
            MultiLanguageTextLibrary.Clear();
            BlockNumberToValidScreenNameDictionary.Clear();
            CopiedTagsThatNeedsToHaveDatatypeUpdated.Clear();
            TagsThatNeedsToBeUpdatedToStringType.Clear();
            MessageLibaryIndexToNameDictionary.Clear();
            ExpressionStringNameDictionary.Clear();
            ControllerIndexToControllers.Clear();
            FontLibrary.Clear();
            HandledOffsetGainTagsNameList.Clear();
        }

        /// <summary>
        /// Dispose is implemented explicitly, so callers must hold the repository as IDisposable
        /// (or use a using block) to reach it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// This method is used to give a screen a valid name if it hollows one of the illegal char.
        /// We keep track of screen name that was not valid and has been renamed, so that we can use this also when changing 
        /// alarm group.
        /// </summary>
        /// <param name="oldBlockName"></param>
        /// <param name="blockNumber"></param>
        public void AddScreenNameAndNumberInfo(string oldBlockName, int blockNumber)
        {
            string newName;
            // An area-view block number is swapped for the fixed area-view block name before
            // cleaning, so every such block yields the same base name and is then made unique
            // below. The comparison lowercases only the incoming name, so it matches only if the
            // constant is itself lowercase.
            if (oldBlockName.ToLower() == IImportDataNameConstants.AreaViewNumber)
            {
                oldBlockName = IImportDataNameConstants.AreaViewBlockName;
            }

            var screenName = nameCreationHelperService.ConvertAndRemoveIllegalCharactersInName(oldBlockName);

            // The names already handed out are the collision set, so a later screen whose cleaned
            // name equals an earlier one gets a different unique name. With an empty dictionary
            // there is nothing to collide with, and the cleaned name is passed in as it stands.
            var blockNameList = BlockNumberToValidScreenNameDictionary.Values.Select((a) => a.ToString()).ToList();

            // Uniqueness is judged with the current culture's comparison, so names that differ
            // only in letter case still count as different here.
            newName = nameCreationHelperService.NameCreationService.CreateUniqueName(screenName, blockNameList, System.StringComparison.CurrentCulture);

            // Add throws if the same block number is registered twice, so each block must pass
            // through here only once per repository.
            BlockNumberToValidScreenNameDictionary.Add(blockNumber, newName);

        }

        /// <summary>
        /// True for a key in TagsThatNeedsToBeUpdatedToStringType that is the name itself or a
        /// numbered string copy of it ("Tag1_1"), so "Tag1" does not match "Tag10".
        /// </summary>
        public static bool IsNameOrNumberedCopy(string key, string name)
        {
            return key == name || (key.StartsWith(name + "_") && key.Substring(name.Length + 1).All(char.IsDigit));
        }
    }
}
