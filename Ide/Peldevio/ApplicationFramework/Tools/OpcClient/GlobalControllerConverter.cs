/*
 * Converts a project from per-controller tags to one global controller: each tag of each OPC
 * controller becomes a global data item, the old controllers are hidden, and every binding and
 * action in the project's designer items is repointed at the new global tags. The same rewrite
 * pass, driven by a different update type, renames references when the global controller's name is
 * corrected. Conversion state lives in fields shared across calls: the mapping dictionary, the
 * current update type, a per-designer "changed" flag and a list of items to refresh. Deleting
 * hidden controllers and refreshing queued items is deferred until the next ProjectOpened event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Core.Api.Actions.Interfaces;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	
	/// <summary>
	/// Subscribes to ProjectOpened in its constructor, so it must be disposed to unsubscribe.
	/// </summary>
	public class GlobalControllerConverter : IDisposable
	{
		
		private const string GlobalControllerName = "Controller";

		
		/// <summary>
		/// Resolving ProjectManagerService here means the project manager is looked up at
		/// construction; the property binder factory is resolved lazily on first use.
		/// </summary>
		public GlobalControllerConverter(IOpcClientServiceIde opcClientService)
		{
			_propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
			this._projectItemsToRefresh =  new List<IProjectItem>();
			ProjectManagerService.ProjectOpened += this.OnProjectOpened;
			this._opcClientService = opcClientService;
		}

		
		private IProjectManager ProjectManagerService
		{
			get
			{
				if (this._projectManager == null)
				{
					this._projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
				}
				return this._projectManager;
			}
		}

		
		private IProjectItemFinder ProjectItemFinder
		{
			get
			{
				if (this._projectItemFinder == null)
				{
					this._projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
				}
				return this._projectItemFinder;
			}
		}

		
		private bool IsGlobalControllerMissing
		{
			get
			{
				return this.GetGlobalControllerProjectItem() == null;
			}
		}

		
		private IDesignerProjectItem GetGlobalControllerProjectItem()
		{
			// Matches by designer type rather than name, so a global controller with an outdated
			// name is still found; returns null when none exists.
			return ProjectItemFinder.GetProjectItem((IProjectItem _) => _ is IDesignerProjectItem && typeof(IGlobalController).IsAssignableFrom(((IDesignerProjectItem)_).DesignerType)) as IDesignerProjectItem;
		}

		
		public bool AddGlobalControllerIfMissing()
		{
			if (!this.IsGlobalControllerMissing)
			{
				return false;
			}
			ProjectManagerService.AddNewDesigner(typeof(GlobalController), false);
			return true;
		}

		
		public void ConvertProject()
		{
			this._projectItemsToRefresh.Clear();
			// A fresh dictionary for each conversion; the finally block empties it so no mapping
			// outlives the call.
			this._convertedGlobalDataItems = new Dictionary<string, IGlobalDataItem>();
			try
			{
				using (IProgressTask progressTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.ConvertingProject, true, null, true))
				{
					// Tags must be converted first: UpdateReferences with GlobalDataItemIntroduced resolves every
					// binding through the mapping filled here.
					this.ConvertTags();
					this.HideControllers();
					this.UpdateReferences(BindingUpdateType.GlobalDataItemIntroduced);
				}
			}
			catch (Exception exception)
			{
				// The progress task is already disposed by its using block; the exception is
				// logged and rethrown to the caller.
				GlobalControllerConverter.Log.Error("Error while converting project.", exception);
				throw;
			}
			finally
			{
				this._convertedGlobalDataItems.Clear();
			}
		}

		
		public void VerifyGlobalControllerName()
		{
			this._projectItemsToRefresh.Clear();
			IDesignerProjectItem designerProjectItem = this.GetGlobalControllerProjectItem();
			// The literal matches GlobalControllerName; an item already carrying it needs no
			// update.
			if (designerProjectItem.Name == "Controller")
			{
				return;
			}
			// Cancel leaves both the old name and all references unchanged.
			if (ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.ProjectHasAnOldNameForGlobalControllerMustBeUpdated, TextsIde.ProjectUpdate, PeldevioMessageBoxButtons.OKCancel, PeldevioDialogResult.OK) == PeldevioDialogResult.Cancel)
			{
				return;
			}
			using (IProgressTask progressTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.UpdatingProject, true, null, true))
			{
				// The rename must happen before the update, because GlobalDataItemFullNameChanged lookups match tags by
				// their full name under the global controller.
				designerProjectItem.Name = "Controller";
				this.UpdateReferences(BindingUpdateType.GlobalDataItemFullNameChanged);
			}
		}

		
		private void RemoveControllers()
		{
			// A snapshot is iterated because matching controllers are removed from Controllers
			// inside the loop.
			foreach (IDataSourceContainer dataSourceContainer in this._opcClientService.Controllers.ToArray<IDataSourceContainer>())
			{
				// The internal variables container is never removed; only real controllers hidden
				// by a conversion are.
				if (!dataSourceContainer.IsInternalVariables
					&& this.ProjectItemFinder.GetProjectItem(dataSourceContainer) is IProjectTreeItem projectTreeItem
					&& projectTreeItem.IsAlwaysHidden)
				{
					this.ProjectManagerService.Project.DeleteChildItem(projectTreeItem);
					this._opcClientService.Controllers.Remove(dataSourceContainer);
                    // The global controller's designer item is queued once per removed controller,
                    // so the list may hold it several times.
                    IDesignerProjectItem designerProjectItem = this.ProjectItemFinder.GetProjectItem(this._opcClientService.GlobalController) as IDesignerProjectItem;
                    if (designerProjectItem != null)
					{
						this._projectItemsToRefresh.Add(designerProjectItem);
					}
				}
			}
		}

		
		private void HideControllers()
		{
			// Controllers are only flagged here; RemoveControllers deletes those with
			// IsAlwaysHidden on the next project open.
			foreach (IDataSourceContainer dataSourceContainer in this._opcClientService.Controllers)
			{
				IProjectTreeItem projectTreeItem;
				if ((projectTreeItem = (this.ProjectItemFinder.GetProjectItem(dataSourceContainer) as IProjectTreeItem)) != null)
				{
					projectTreeItem.IsAlwaysHidden = true;
				}
			}
		}

		
		private void ConvertTags()
		{
			foreach (IDataSourceContainer dataSourceContainer in this._opcClientService.Controllers)
			{
                using (IProgressTask progressTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(TextsIde.ConvertingTagsInController, dataSourceContainer.Name), true, null, true))
				{
					using (IEnumerator<IDataItemBase> dataItemEnumerator = dataSourceContainer.DataItemBases.GetEnumerator())
					{
						while (dataItemEnumerator.MoveNext())
						{
							// Every item in DataItemBases is assumed to be an IDataItem; any other
							// kind throws InvalidCastException.
							IDataItem dataItem = (IDataItem)dataItemEnumerator.Current;
							// For example, container "PLC1" and tag "Speed" give the global tag
							// name "PLC1.Speed".
							string globalTagName = string.Format("{0}.{1}", dataSourceContainer.Name, dataItem.Name);
							GlobalDataItem globalDataItem = this._opcClientService.AddNewDataItem(globalTagName, string.Empty, this._opcClientService.GlobalController) as GlobalDataItem;
							if (globalDataItem == null)
							{
								throw new NullReferenceException(string.Format(TextsIde.UnableToAddGlobalDataitemWhenMappingLocalDataitem, globalTagName, dataItem.FullName));
							}
							GlobalControllerConverter.CopyDataItemProperties(globalDataItem, dataItem);
							// Tags without an ItemID are dropped from their controller; tags with
							// one are linked back through the first sub item's container-to-tag
							// name mapping.
							if (string.IsNullOrEmpty(dataItem.ItemID))
							{
								dataSourceContainer.RemoveDataItem(dataItem);
							}
							else
							{
								globalDataItem.GlobalDataSubItems[0].DataItemNames.Add(dataSourceContainer.Name, dataItem.Name);
							}
							// Keyed by the local tag's full name, even for removed tags, so their
							// references are still remapped. A duplicate full name makes Add
							// throw, which ConvertProject logs and rethrows.
							this._convertedGlobalDataItems.Add(dataItem.FullName, globalDataItem);
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Copies only these six settings; name and sub item mapping are set by ConvertTags.
		/// </summary>
		private static void CopyDataItemProperties(GlobalDataItem globalDataItem, IDataItem dataItem)
		{
			globalDataItem.Size = dataItem.Size;
			globalDataItem.DataType = dataItem.DataType;
			globalDataItem.Offset = dataItem.Offset;
			globalDataItem.LogToAuditTrail = dataItem.LogToAuditTrail;
			globalDataItem.IndexRegisterNumber = dataItem.IndexRegisterNumber;
			globalDataItem.Gain = dataItem.Gain;
		}

		
		private void UpdateReferences(BindingUpdateType bindingUpdateType)
		{
			// Stored in a field because the reference callbacks have a fixed signature;
			// FindGlobalDataItem reads it to choose its lookup.
			this._bindingUpdateType = bindingUpdateType;
			IProjectItem[] projectItems = this.ProjectItemFinder.GetProjectItems((IProjectItem _) => _ is IDesignerProjectItem);
			for (int i = 0; i < projectItems.Length; i++)
			{
				IDesignerProjectItem designerProjectItem = (IDesignerProjectItem)projectItems[i];
				IDetailedCrossReferenceTargetProvider[] array = new IDetailedCrossReferenceTargetProvider[]
				{
					new StringIntervalsCrossReferenceTargetProvider(),
					new SubItemsCrossReferenceTargetProvider()
				};
				// The two target providers decide which kinds of references FindReferences reports
				// for this designer item.
				CrossReferenceStorage crossReferenceStorage = new CrossReferenceStorage(designerProjectItem as ICrossReferenceItemSource, ServiceContainerCF.GetService<ICrossReferenceService>(), array);
				using (IProgressTask progressTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(TextsIde.MappingTagsInProject, designerProjectItem.Name), true, null, true))
				{
					IPeldevioDesignerHost designerHost = designerProjectItem.DesignerHost;
					IScreenRootDesigner service = designerHost.GetService<IScreenRootDesigner>();
					if (service != null)
					{
						// Reset per screen designer before scanning its elements;
						// BindToGlobalDataItem and UpdateAction set it when they rewrite a
						// reference.
						this._hasReferenceNotMappedToGlobalController = false;
						using (IEnumerator<FrameworkElement> enumerator = service.Elements.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								FrameworkElement frameworkElement = enumerator.Current;
								// Only providers that support unpersisted validation are
								// consulted, for both screen elements and plain components.
								crossReferenceStorage.FindReferences(frameworkElement, new Action<FrameworkElement, string, object>(this.OnReferenceFound), (ICrossReferenceProvider _) => _.SupportsUnpersistedValidation);
							}
						}
					}
					else
					{
						foreach (object obj in designerHost.Container.Components)
						{
							IComponent component = (IComponent)obj;
							crossReferenceStorage.FindReferences(component, new Action<IComponent, string, object>(this.OnReferenceFound), (ICrossReferenceProvider _) => _.SupportsUnpersistedValidation);
						}
					}
					// Items with a rewritten reference are announced now and queued to be
					// announced again after the next project open.
					if (this._hasReferenceNotMappedToGlobalController)
					{
						designerProjectItem.FireItemChanged();
						this._projectItemsToRefresh.Add(designerProjectItem);
					}
				}
			}
		}

		
		/// <summary>
		/// References that are neither bindings, dynamic bindings nor actions are ignored.
		/// </summary>
		private void OnReferenceFound(object target, string propertyName, object reference)
		{
			BindingExpression bindingExpression = reference as BindingExpression;
			if (bindingExpression != null)
			{
				this.UpdateBindingExpression(target, propertyName, bindingExpression);
				return;
			}
			DynamicBinding dynamicBinding = reference as DynamicBinding;
			if (dynamicBinding != null)
			{
				this.UpdateDynamicBinding(target, propertyName, dynamicBinding);
				return;
			}
			IAction action = reference as IAction;
			if (action != null)
			{
				this.UpdateAction(target, action);
				return;
			}
		}

		
		private void UpdateBindingExpression(object target, string propertyName, BindingExpression bindingExpression)
		{
			Binding parentBinding = bindingExpression.ParentBinding;
			// Only WPF property binders can read the tag name out of a Binding; other targets are
			// skipped.
			IPropertyBinderWpf propertyBinderWpf = this._propertyBinderFactory.Value.GetPropertyBinder(target) as IPropertyBinderWpf;
			if (propertyBinderWpf == null)
			{
				return;
			}
			string boundDataItemName = propertyBinderWpf.GetBoundDataItemName(parentBinding);
			if (string.IsNullOrEmpty(boundDataItemName))
			{
				return;
			}
			// The original converter is passed on so value conversion survives the rebind.
			this.BindToGlobalDataItem(propertyBinderWpf, target, propertyName, boundDataItemName, parentBinding.Converter);
		}

		
		private void UpdateDynamicBinding(object target, string propertyName, DynamicBinding dynamicBinding)
		{
			IPropertyBinder propertyBinder = this._propertyBinderFactory.Value.GetPropertyBinder(target);
			if (propertyBinder == null)
			{
				return;
			}
			// Only dynamic bindings whose data source is a data item proxy name a tag to remap.
			IDataItemProxy dataItemProxy = dynamicBinding.DataSource as IDataItemProxy;
			if (dataItemProxy == null)
			{
				return;
			}
			this.BindToGlobalDataItem(propertyBinder, target, propertyName, dataItemProxy.FullName, dynamicBinding.Converter);
		}

		
		private void BindToGlobalDataItem(IPropertyBinder propertyBinder, object target, string propertyName, string dataItemName, object converter)
		{
			// A null result means no mapped tag, so the binding is left untouched and the flag
			// stays unchanged.
			IGlobalDataItem globalDataItem = this.FindGlobalDataItem(dataItemName);
			if (globalDataItem == null)
			{
				return;
			}
			this._hasReferenceNotMappedToGlobalController = true;
			// Rebinding uses the global item's full name in place of the old tag name.
			propertyBinder.BindToDataItem(target, globalDataItem.FullName, propertyName, converter);
		}

		
		private void UpdateAction(object target, IAction action)
		{
			IActionMethodInfo actionMethodInfo = action.ActionMethodInfo;
			if (actionMethodInfo == null)
			{
				return;
			}
			string objectName = actionMethodInfo.ObjectName;
			if (string.IsNullOrEmpty(objectName))
			{
				return;
			}
			// The action's target object is treated as a tag name and resolved the same way as
			// bindings.
			IGlobalDataItem globalDataItem = this.FindGlobalDataItem(objectName);
			if (globalDataItem == null)
			{
				return;
			}
			this._hasReferenceNotMappedToGlobalController = true;
			actionMethodInfo.ObjectName = globalDataItem.FullName;
		}

		
		private IGlobalDataItem FindGlobalDataItem(string dataItemName)
		{
			// Any update type other than the two handled here yields null, leaving every reference
			// unchanged.
			BindingUpdateType bindingUpdateType = this._bindingUpdateType;
			if (bindingUpdateType == BindingUpdateType.GlobalDataItemIntroduced)
			{
				return this.FindConvertedGlobalDataItem(dataItemName);
			}
			if (bindingUpdateType != BindingUpdateType.GlobalDataItemFullNameChanged)
			{
				return null;
			}
			return this.FindGlobalDataItemInGlobalController(dataItemName);
		}

		
		private IGlobalDataItem FindConvertedGlobalDataItem(string dataItemName)
		{
			// Resolving through the global reference service turns the binding's name into the
			// actual local tag, whose full name is the dictionary key.
			IDataItem @object = ServiceContainerCF.GetService<IGlobalReferenceService>().GetObject<IDataItem>(dataItemName);
			if (@object == null)
			{
				GlobalControllerConverter.Log.WarnFormat("Tag '{0}' not found in a local controller", dataItemName);
				return null;
			}
			IGlobalDataItem result;
			// TryGetValue leaves result null on a miss, so a warning is logged and null returned.
			if (!this._convertedGlobalDataItems.TryGetValue(@object.FullName, out result))
			{
				GlobalControllerConverter.Log.WarnFormat("Tag '{0}' not found in a mapping dictionary", dataItemName);
			}
			return result;
		}

		
		private IGlobalDataItem FindGlobalDataItemInGlobalController(string dataItemName)
		{
			// For example, "Global.Controller.PLC1.Speed" becomes "PLC1.Speed" and is matched
			// against the global controller's tags by full name; names without the prefix return
			// null.
			if (!dataItemName.StartsWith("Global.Controller."))
			{
				return null;
			}
			string fullName = dataItemName.Substring("Global.Controller.".Length);
			return this._opcClientService.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.ItemsCollection).FirstOrDefault(_ => _.FullName == fullName);
		}

		
		private void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
		{
			// Controllers hidden by a conversion are deleted only here, after the converted
			// project has been reopened.
			this.RemoveControllers();
			this.RefreshProjectItems();
		}

		
		private void RefreshProjectItems()
		{
			using (List<IProjectItem>.Enumerator enumerator = this._projectItemsToRefresh.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.FireItemChanged();
				}
			}
			// Cleared after firing so each queued item is announced once per project open.
			this._projectItemsToRefresh.Clear();
		}

		
		/// <summary>
		/// Only detaches the ProjectOpened handler attached in the constructor.
		/// </summary>
		protected virtual void Dispose()
		{
			ProjectManagerService.ProjectOpened -= this.OnProjectOpened;
		}

		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		
		private static readonly ILog Log = LogManager.GetLogger(typeof(GlobalControllerConverter));

		
		/// <summary>
		/// Resolved on first use by UpdateBindingExpression and UpdateDynamicBinding.
		/// </summary>
		private readonly ILazy<IPropertyBinderFactory> _propertyBinderFactory;

		
		/// <summary>
		/// Filled by UpdateReferences and RemoveControllers; emptied by RefreshProjectItems and at
		/// the start of each conversion or rename.
		/// </summary>
		private readonly List<IProjectItem> _projectItemsToRefresh;

		
		private readonly IOpcClientServiceIde _opcClientService;

		
		/// <summary>
		/// Maps each local tag's full name to the global item created for it; holds entries only
		/// during ConvertProject.
		/// </summary>
		private Dictionary<string, IGlobalDataItem> _convertedGlobalDataItems;

		
		private IProjectManager _projectManager;

		
		private IProjectItemFinder _projectItemFinder;

		
		/// <summary>
		/// Set to true when a reference in the current designer item has been rewritten.
		/// </summary>
		private bool _hasReferenceNotMappedToGlobalController;

		
		/// <summary>
		/// Selects the lookup used by FindGlobalDataItem during the current UpdateReferences pass.
		/// </summary>
		private BindingUpdateType _bindingUpdateType;
	}
}
