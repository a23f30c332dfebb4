namespace Peldevio.ApplicationFramework.Tools.CreateSeries
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Data;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using OpcClient;
    using Resources.Texts;
    using global::Core.Utilities.Assertion;
    using Interfaces;
    using Common.Utilities;
    using Core.Controls.Api.Bindings.DataSources;
    using Peldevio.ApplicationFramework.Controls.Commands;
    using Peldevio.ApplicationFramework.Controls.Layout;
    using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;

    /// <summary>
    /// The CreateSeriesService is responsible for creating 
    /// a defined set of DataItems or ScreenObjects.
    /// </summary>
    [ProvideService(typeof(ICreateSeriesService))]
    public class CreateSeriesService : ICreateSeriesService
    {
        #region Data Attributes

        /// <summary>
        /// The OPC-Client Service.
        /// </summary>
        IOpcClientServiceIde opcService = null;

        /// <summary>
        /// The IDataCommandFacade
        /// </summary>
        readonly IDataCommandFacade dataCommandFacade;

        /// <summary>
        /// The IPropertyBinderFactory
        /// </summary>
        readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;

        /// <summary>
        /// The RootDesigner that is used to create the objects
        /// </summary>
        IScreenRootDesigner rootDesignerToUse;

        /// <summary>
        /// The source object to copy
        /// </summary>
        IGlobalDataItem currentDataItem = null;

        #endregion Data Attributes

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public CreateSeriesService() :
            this(ServiceContainerCF.GetService<IDataCommandFacade>(), ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>())
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CreateSeriesService(IDataCommandFacade dataCommandFacade, ILazy<IPropertyBinderFactory> propertyBinderFactory)
        {
            // Both dependencies are required; the binder factory is checked after assignment, but
            // the constructor still fails for a missing value.
            Assert.IsNotNull(dataCommandFacade, "Ist notwendig");

            this.dataCommandFacade = dataCommandFacade;

            this.propertyBinderFactory = propertyBinderFactory;
            Assert.IsNotNull(propertyBinderFactory, "Ist notwendig");
        }

        #endregion Construction

        #region Public API

        /// <summary>
        /// Create a Series of ScreendObjects
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        /// <param name="horizontalSpacing"></param>
        /// <param name="verticalSpacing"></param>
        /// <param name="addressIncrement"></param>
        /// <param name="isVerticalDir"></param>
        protected virtual void CreateSeriesOfObjects(int columns, int rows, int horizontalSpacing, int verticalSpacing, int addressIncrement, bool isVerticalDir)
        {
            // A 1 by 1 grid would produce no copies, and fewer than one row or column makes no
            // grid, so nothing is done.
            if (columns < 1 || rows < 1 || (columns == 1 && rows == 1))
            {
                return;
            }

            this.rootDesignerToUse = CommandFacade.Instance.ActiveDesignerHost.RootDesigner as IScreenRootDesigner;

            if (this.rootDesignerToUse == null)
            {
                return;
            }

            var editorCommands = this.rootDesignerToUse.DesignerHost.GetService(typeof(IScreenEditorCommands)) as IScreenEditorCommands;

            using (IProgressTask task = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.CreateSeriesOfObjects_ProgressBar, true, null, true))
            {
                // The selection is placed on the clipboard once; every later Paste reuses that
                // content.
                editorCommands.Copy();

                // The template is read before any paste, while the original object is still the
                // primary selection.
                FrameworkElement primarySelectedTemplate = this.rootDesignerToUse.PrimarySelectedElement as FrameworkElement;

                // Get a List of Tags to use
                IList<string> pasteTagList = GetContinuousTagsAddress(columns, rows, primarySelectedTemplate, addressIncrement);

                CopyProperties(columns, rows, primarySelectedTemplate, isVerticalDir, horizontalSpacing, verticalSpacing, pasteTagList, editorCommands);
            }
        }

        /// <summary>
        /// Create a Series of Tags
        /// </summary>
        /// <param name="numberOfTags"></param>
        /// <param name="addressIncrement"></param>
        protected virtual IList<string> CreateSeriesOfTags(int numberOfTags, int addressIncrement)
        {
            return CreateSeriesOfTags(numberOfTags, addressIncrement, false);
        }

        #region OpcTags

        private IList<string> CreateSeriesOfTags(int numberOfTags, int addressIncrement, bool copyCurrent)
        {
            var newTagNames = new List<string>();

            //get next item id and determine start address for incremental address.
            string nextAddress = GetNextAddress(this.CurrentDataItemDataItems);
            // The address of the source tag is stripped from its name so each new tag gets its own
            // address appended, e.g. "Motor_D100" with address "D100" gives base "Motor_".
            string tagName = GetTagNameFirstPart(this.currentDataItem.Name, nextAddress);

            // A failure on any tag ends the loop and returns only the tags already made, so
            // callers can receive fewer names than numberOfTags.
            for (int i = 0; i < numberOfTags; ++i)
            {
                IGlobalDataItem newDataItem;
                try
                {
                    IList<IDataItem> subdataItems = CreateAndFillSubitems(i, addressIncrement);

                    // With copyCurrent set, an existing tag of the computed name is reused instead
                    // of made again; otherwise a suffix keeps the name unique.
                    newDataItem = AddNewDataItemUnderGlobalDataItem(i, subdataItems, tagName, copyCurrent);
                }
                catch (Exception)
                {
                    // skip - best we can do
                    return newTagNames;
                }

                // add the newly created tag to the our result list
                newTagNames.Add(newDataItem.FullName);
            }

            return newTagNames;
        }

        private IOpcClientServiceIde OpcService
        {
            get
            {
                if (opcService == null)
                {
                    opcService = ServiceContainerCF.GetService<IOpcClientServiceIde>();
                }

                return opcService;
            }
        }

        /// <summary>
        /// Determine the current Tag name for incrementation.
        /// </summary>
        /// <param name="currentTagName"></param>
        /// <param name="nextAddress"></param>
        /// <returns></returns>
        private string GetTagNameFirstPart(string currentTagName, string nextAddress)
        {
            string baseTagName = GetBaseTagNameWithoutAddress(currentTagName, nextAddress);
            baseTagName = GetBaseTagNameEndingWithIncrementString(baseTagName);

            return baseTagName;
        }

        /// <summary>
        /// Determine if the tag or class name was copied based on the naming scheme.
        /// Strip the id off of the name if it was copied
        /// </summary>
        /// <param name="currentTagName"></param>
        /// <param name="nextAddress"></param>
        /// <returns></returns>
        private string GetBaseTagNameWithoutAddress(string currentTagName, string nextAddress)
        {
            string cleanString;
            string removeString = RemoveUnwantedMathCharactersInName(nextAddress);

            // if the id was copied, strip the extra
            switch (currentTagName.ToLowerInvariant().EndsWith(removeString.ToLowerInvariant()))
            {
                case true:
                    // strip off the extra
                    cleanString = currentTagName.Substring(0, currentTagName.Length - removeString.Length);
                    break;
                case false:
                default:
                    // else no change
                    cleanString = currentTagName;
                    break;
            }

            return cleanString;
        }

        private string GetBaseTagNameEndingWithIncrementString(string baseTagName)
        {
            // An empty base stays empty, so later names become just the counter or the address.
            if (string.IsNullOrEmpty(baseTagName))
            {
                return string.Empty;
            }

            if (!baseTagName.EndsWith(OpcClientConstants.DataItemIdNumberSeparator))
            {
                return baseTagName + OpcClientConstants.DataItemIdNumberSeparator;
            }
            else
            {
                return baseTagName;
            }
        }

        /// <summary>
        /// Create a new tag and add the address ranges
        /// </summary>
        /// <param name="counter"></param>
        /// <returns></returns>
        private IGlobalDataItem AddNewDataItemUnderGlobalDataItem(int counter, IList<IDataItem> subDataItems, string tagNamePart, bool copyCurrent)
        {
            bool tagExists;

            string tagName = DetermineTagName(subDataItems, counter, tagNamePart, copyCurrent, out tagExists);

            if (!tagExists)
            {
                // add a new tag
                IGlobalDataItem newDataItem = OpcService.AddNewDataItem(tagName, string.Empty, OpcService.GlobalController as IControllerBase) as IGlobalDataItem;
                // Subitems are placed under index 0 of the new tag, while they were read from the
                // last subitem level of the source.
                foreach (IDataItem subitem in subDataItems)
                {
                    ((GlobalDataItem)newDataItem)[0].AddDataItem(subitem);
                }

                // copy the NEW tag properties from the old tag.
                CopyGlobalDataItemProperties(this.currentDataItem, newDataItem);

                return newDataItem;
            }
            else
            {
                return GetGlobalDataItem(tagName);
            }
        }

        /// <summary>
        /// Not lots of properties relevant to remote data items.
        /// </summary>
        /// <param name="fromGlobalDataItem"></param>
        /// <param name="toGlobalDataItem"></param>
        protected virtual void CopyGlobalDataItemProperties(IGlobalDataItem fromGlobalDataItem, IGlobalDataItem toGlobalDataItem)
        {
            toGlobalDataItem.DataType = fromGlobalDataItem.DataType;
            toGlobalDataItem.Offset = fromGlobalDataItem.Offset;
            toGlobalDataItem.Gain = fromGlobalDataItem.Gain;
            toGlobalDataItem.IndexRegisterNumber = fromGlobalDataItem.IndexRegisterNumber;

            object dynamicStateFlag = ExposureExtenderProvider.GetExtendedPropertyValue(fromGlobalDataItem, DesignerExposureExtender.DynamicStateFlagString);
            ExposureExtenderProvider.SetExtendedPropertyValue(toGlobalDataItem, DesignerExposureExtender.DynamicStateFlagString, dynamicStateFlag);

            toGlobalDataItem.Size = fromGlobalDataItem.Size;
            toGlobalDataItem.ReadExpression = fromGlobalDataItem.ReadExpression;
            toGlobalDataItem.WriteExpression = fromGlobalDataItem.WriteExpression;
            toGlobalDataItem.IsPublic = fromGlobalDataItem.IsPublic;
            toGlobalDataItem.PreventDuplicateEvents = fromGlobalDataItem.PreventDuplicateEvents;
            toGlobalDataItem.PollGroup = fromGlobalDataItem.PollGroup;
            toGlobalDataItem.LogToAuditTrail = fromGlobalDataItem.LogToAuditTrail;
            toGlobalDataItem.AlwaysActive = fromGlobalDataItem.AlwaysActive;
            toGlobalDataItem.NonVolatile = fromGlobalDataItem.NonVolatile;
            toGlobalDataItem.Controller = fromGlobalDataItem.Controller;
            toGlobalDataItem.GlobalDataType = fromGlobalDataItem.GlobalDataType;
            toGlobalDataItem.InitialValue = fromGlobalDataItem.InitialValue;
            toGlobalDataItem.ArraySize = fromGlobalDataItem.ArraySize;
            toGlobalDataItem.Description = fromGlobalDataItem.Description;
            toGlobalDataItem.Trigger = fromGlobalDataItem.Trigger;
            toGlobalDataItem.AccessRight = fromGlobalDataItem.AccessRight;
        }

        /// <summary>
        /// Create Subitems based on the original items
        /// </summary>
        /// <param name="counter"></param>
        /// <returns></returns>
        private IList<IDataItem> CreateAndFillSubitems(int counter, int addressIncrement)
        {
            var result = new List<IDataItem>();

            foreach (IDataItem dataItemSource in this.CurrentDataItemDataItems)
            {
                string nextID = GetDataItemIdBasedOnArraySize(counter, dataItemSource, addressIncrement);
                var bdieTag = dataItemSource.DataSourceContainer as DataSourceContainer;
                IDataItem newDataItem = null;
                if (bdieTag != null)
                {
                    newDataItem = OpcService.AddNewDataItem(string.Empty, nextID, dataItemSource.DataSourceContainer) as IDataItem;
                }
                else
                {
                    newDataItem = OpcService.AddNewDataItem(string.Empty, nextID, dataItemSource.DataSourceContainer) as IDataItem;
                }

                if (newDataItem != null)
                {
                    newDataItem.DataType = dataItemSource.DataType;
                    result.Add(newDataItem);
                }
            }

            return result;
        }

        /// <summary>
        /// pick the source list - the lowest level of dataitems
        /// </summary>
        private BindingList<IDataItem> CurrentDataItemDataItems
        {
            get
            {
                var list = this.currentDataItem.GlobalDataSubItems;
                // The last entry of GlobalDataSubItems is taken as the lowest level; an empty list
                // gives index -1.
                int index = list.Count - 1;

                return this.currentDataItem[index].DataItems;
            }
        }

        /// <summary>
        /// Tag or DataItem name and ID based on ArraySize.  Address is incremented based on sizes
        /// </summary>
        /// <param name="dataItemSource"></param>
        /// <returns></returns>
        private string GetDataItemIdBasedOnArraySize(int counter, IDataItem dataItemSource, int addressIncrement)
        {
            string nextItemID = dataItemSource.DataSourceContainer.GetNextItemID(dataItemSource, ConvertCounterToOffset(counter, addressIncrement));

            // if the source collection is empty (for new Tags), then don't add an ID (auto-assigned later).
            string dataItemID = string.Empty;  // default if the tag name is empty or item id exists
            // No ID is set when the container returns none or returns the source's own ID, so the
            // address is assigned later rather than duplicated.
            if (!string.IsNullOrEmpty(nextItemID) && nextItemID != dataItemSource.ItemID)
            {
                // otherwise, add the new id
                dataItemID = nextItemID;
            }

            return dataItemID;
        }

        /// <summary>
        /// Convert the counter to the next desired address/id.  Send a normalized counter based on the array size.
        /// </summary>
        /// <param name="counter"></param>
        /// <returns></returns>
        private int ConvertCounterToOffset(int counter, int addressIncrement)
        {
            // The offset for copy n is n*ArraySize + addressIncrement*(n+1) - n, so an array tag
            // is skipped as a whole block before the increment is added. With ArraySize 1 and
            // increment 2 the offsets run 2, 4, 6 for counters 0, 1, 2; with ArraySize 10 and
            // increment 1 they run 1, 10, 19.
            return counter * this.currentDataItem.ArraySize + addressIncrement * (counter + 1) - counter;
        }

        /// <summary>
        /// Determine the Tag name and the ID
        /// </summary>
        /// <param name="counter"></param>
        /// <param name="dataItemSource"></param>
        /// <param name="tagNamePart"></param>
        /// <param name="tagExists"></param>
        /// <returns></returns>
        private string DetermineTagName(IList<IDataItem> dataItemSource, int counter, string tagNamePart, bool copyCurrent, out bool tagExists)
        {
            string nextAddress = GetNextAddress(dataItemSource);

            string tagName;
            // Without an address the counter keeps names distinct, e.g. "Motor_0", "Motor_1".
            if (string.IsNullOrEmpty(nextAddress))
            {
                // not found or empty tag name
                // but, but.  GlobalData addresses need to be at a unique id.
                tagName = tagNamePart + counter;
            }
            else
            {
                // append to end
                tagName = tagNamePart + nextAddress;
            }

            // Characters the name service rejects are removed after the address is appended, since
            // addresses can carry such characters.
            tagName = RemoveUnwantedMathCharactersInName(tagName);

            if (copyCurrent)
            {
                // reuse the tag if it already exists
                if (TagNameExists(tagName))
                {
                    tagExists = true;  // existing
                    return tagName;
                }
            }

            tagName = MakeTagNameUnique(tagName);

            tagExists = false;  // new
            return tagName;
        }

        /// <summary>
        /// Determine the next ID or Address from the DataItems
        /// </summary>
        /// <param name="itemSources"></param>
        /// <returns></returns>
        private string GetNextAddress(IList<IDataItem> itemSources)
        {
            foreach (IDataItem itemSource in itemSources)
            {
                if (!string.IsNullOrEmpty(itemSource.ItemID))
                {
                    return itemSource.ItemID;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Add an Offset when the Tag Name exists
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        private string MakeTagNameUnique(string tagName)
        {
            string newTagName = tagName;
            int offset = 1;
            // The base name is retried with an increasing suffix until free, e.g. "Motor_D100"
            // then "Motor_D100_1", "Motor_D100_2".
            while (TagNameExists(tagName))
            {
                tagName = newTagName + OpcClientConstants.DataItemIdNumberSeparator + offset.ToString();
                offset++;
            }

            return tagName;
        }

        /// <summary>
        /// Determine if a tag with the name already exists
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        private bool TagNameExists(string tagName)
        {
            if (GetGlobalDataItem(tagName) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Find a matching item.
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        private IGlobalDataItem GetGlobalDataItem(string tagName)
        {
            foreach (IGlobalDataItem item in OpcService.GlobalController.DataItemBases)
            {
                // The match is exact and case-sensitive.
                if (item.Name == tagName)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Remove the illegal characters from the name
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        private string RemoveUnwantedMathCharactersInName(string tagName)
        {
            var service = ServiceContainerCF.GetService<INameCreationService>();
            return service.RemoveIllegalCharactersInName(tagName);
        }

        #endregion OpcTags

        #region Screen Objects

        /// <summary>
        /// Get the name of the tag bound to the screen object
        /// </summary>
        /// <returns></returns>
        private string GetObjectIdFromDesigner(FrameworkElement screenObject)
        {
            var binder = this.propertyBinderFactory.Value.GetPropertyBinder(screenObject) as IPropertyBinderWpf;
            if (binder == null)
            {
                return string.Empty;
            }

            Dictionary<System.ComponentModel.DependencyPropertyDescriptor, BindingExpression> bindings = binder.GetBindings(screenObject);

            if (bindings.Count == 0)
            {
                return string.Empty;
            }

            string id = string.Empty;
            Binding parentBinding = null;

            foreach (KeyValuePair<System.ComponentModel.DependencyPropertyDescriptor, BindingExpression> binding in bindings)
            {
                parentBinding = binding.Value.ParentBinding;
                id = binder.GetBoundDataItemName(parentBinding);

                if (IsOpcClientTag(id))
                {
                    id = RemoveOpcClientNamePrefix(id);

                    // Only a binding on the Text property counts; other OPC bindings are passed
                    // over even though they are checked first.
                    if (binding.Key.Name == EntityProperties.Text)
                    {
                        return id;
                    }
                }
            }

            return string.Empty;
        }

        private bool IsOpcClientTag(string id)
        {
            if (id.StartsWith(Properties.Settings.Default.OPCClient))
            {
                // The id must be longer than the prefix plus one separator character, so something
                // remains after the prefix is removed.
                if (id.Length > Properties.Settings.Default.OPCClient.Length + 1)
                {
                    return true;
                }
            }

            return false;
        }

        private string RemoveOpcClientNamePrefix(string id)
        {
            if (!IsOpcClientTag(id))
            {
                return id;
            }

            string prefix = Properties.Settings.Default.OPCClient;
            // Drops the prefix and the single separator after it.
            return id.Substring(prefix.Length + 1);
        }

        private IList<string> GetContinuousTagsAddress(int columns, int rows, FrameworkElement screenObject, int addressIncrement)
        {
            string primarySelectedBaseName = GetObjectIdFromDesigner(screenObject);
            IList<string> tags = new List<string>();

            // Without a bound tag or with an increment of zero or less the list stays empty, and
            // the pasted copies then keep the binding they were copied with.
            if (!string.IsNullOrEmpty(primarySelectedBaseName) && addressIncrement > 0)
            {
                // If no tag name matches, no tags are created and the copies keep their copied
                // binding.
                IGlobalDataItem sourceTag = GetGlobalDataItem(primarySelectedBaseName);
                if (sourceTag == null)
                {
                    return tags;
                }

                this.currentDataItem = sourceTag;

                // One tag per copy: the grid cell holding the original is excluded, matching the
                // number of pastes.
                tags = CreateSeriesOfTags(columns * rows - 1, addressIncrement, true);
            }

            return tags;
        }

        /// <summary>
        /// Copy the currently selected object and paste this object series with the increments given.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        /// <param name="screenObject"></param>
        /// <param name="isVerticalDir"></param>
        /// <param name="horizontalSpacing"></param>
        /// <param name="verticalSpacing"></param>
        /// <param name="pasteTagList"></param>
        /// <param name="editorCommands"></param>
        private void CopyProperties(int columns, int rows, FrameworkElement screenObject, bool isVerticalDir, int horizontalSpacing, int verticalSpacing, IList<string> pasteTagList, IScreenEditorCommands editorCommands)
        {
            ILayoutObjectAdapter layoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(screenObject);

            if (isVerticalDir)
            {
                // In vertical direction the loop walks down each column before moving right, so
                // tags are handed out column by column; the across branch below hands them out row
                // by row.
                for (int column = 0; column < columns; ++column)
                {
                    for (int row = 0; row < rows; ++row)
                    {
                        if (row == 0)
                        {
                            if (column == 0)
                            {
                                continue;
                            }
                        }

                        // Paste takes a negated offset: column 1 with width 50 and spacing 10
                        // yields X = -60, and row 2 with height 20 and spacing 5 yields Y = -50.
                        // The cell at row 0, column 0 is the original object and is skipped, so
                        // columns*rows - 1 pastes happen.
                        editorCommands.Paste(new Point(-column * (layoutAdapter.Width + horizontalSpacing), -row * (layoutAdapter.Height + verticalSpacing)));
                        // Each paste leaves the new copy as the primary selection, and the binding
                        // step reads that selection, so it must follow the paste directly.
                        UpdateScreenObjectTag(pasteTagList);
                    }
                }
            }
            else  // across
            {
                for (int row = 0; row < rows; ++row)
                {
                    for (int column = 0; column < columns; ++column)
                    {
                        if (row == 0)
                        {
                            if (column == 0)
                            {
                                continue;
                            }
                        }

                        editorCommands.Paste(new Point(-column * (layoutAdapter.Width + horizontalSpacing), -row * (layoutAdapter.Height + verticalSpacing)));
                        UpdateScreenObjectTag(pasteTagList);
                    }
                }
            }
        }

        /// <summary>
        /// Update the newly created object using the new tag name
        /// </summary>
        /// <param name="pasteTagList"></param>
        private void UpdateScreenObjectTag(IList<string> pasteTagList)
        {
            // When tag creation was skipped or stopped early, remaining copies are left with their
            // copied binding.
            if (pasteTagList.Count == 0)
            {
                return;
            }

            object screenObject = this.rootDesignerToUse.PrimarySelectedElement;
            string defaultProperty = screenObject.GetDefaultProperty();

            this.dataCommandFacade.Bind(DataItemBindingSourceDescription.Create(pasteTagList[0], null), new BindingTargetDescription(screenObject, defaultProperty), null, true);
            // The first entry is consumed so the next copy takes the next tag; the caller's list
            // is changed in place.
            pasteTagList.RemoveAt(0);
        }

        #endregion Screen Objects

        #endregion Public API
        void ICreateSeriesService.CreateSeriesOfObjects(int columns, int rows, int horizontalSpacing, int verticalSpacing, int addressIncrement, bool isVerticalDir)
        {
            CreateSeriesOfObjects(columns, rows, horizontalSpacing, verticalSpacing, addressIncrement, isVerticalDir);
        }

       

        IList<string> ICreateSeriesService.CreateSeriesOfTags(int numberOfTags, int addressIncrement)
        {
            return CreateSeriesOfTags(numberOfTags, addressIncrement);
        }

        IGlobalDataItem ICreateSeriesService.CurrentDataItem
        {
            get
            {
                return this.currentDataItem;
            }

            set
            {
                this.currentDataItem = value;
            }
        }

        void ICreateSeriesService.CopyGlobalDataItemProperties(IGlobalDataItem fromGlobalDataItem, IGlobalDataItem toGlobalDataItem)
        {
            CopyGlobalDataItemProperties(fromGlobalDataItem, toGlobalDataItem);
        }
    }
}
