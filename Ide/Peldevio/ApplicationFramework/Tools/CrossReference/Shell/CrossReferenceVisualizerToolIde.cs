/*
 * Runs a cross reference tool window. Init registers the tool as ICrossReferenceVisualizerControl,
 * creates a tool window whose content comes from CreateUIElement, and subscribes to project close.
 * Each ShowCrossReference call offers to save a dirty project, shows the window and clears it. For
 * a global data item it then lists the references whose source is that item, leaving out designer
 * and ".neodata" targets, with duplicates removed and sorted by Type. The visualizer field is
 * shared state: the factory sets it, and the show and close handlers fill or clear it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Core.Api.CrossReference;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Shell
{
	/// <summary>
	/// Tool object to manage the cross reference control and window.
	/// </summary>
	[PeldevioTool]
	internal sealed class CrossReferenceVisualizerToolIde : ToolBaseIde, ICrossReferenceVisualizerControl 
	{
		/// <summary>
		/// Null until the window factory or ShowCrossReferenceWindow creates the control; every
		/// later call to CreateUIElement replaces it.
		/// </summary>
		private CrossReferenceVisualizer m_Visualizer;
		private readonly Lazy<IToolWindow> m_ToolWindow;
		private readonly ILazy<ICrossReferenceService> m_CrossReferenceService;
		private readonly ILazy<IProjectManager> m_ProjectManager;
		private readonly ILazy<IProjectItemFinder> m_ProjectItemFinder;
		private readonly string m_ToolWindowTitle;

		/// <summary>
		/// Standard ctor for the DI container.
		/// </summary>
		public CrossReferenceVisualizerToolIde()
			: this(GetServiceLazy<IWindowServiceIde>(), GetServiceLazy<ICrossReferenceService>(), GetServiceLazy<IProjectManager>(), GetServiceLazy<IProjectItemFinder>())
		{
		}

		private CrossReferenceVisualizerToolIde(ILazy<IWindowServiceIde> windowManagementService, ILazy<ICrossReferenceService> crossReferenceService, ILazy<IProjectManager> projectManager, ILazy<IProjectItemFinder> projectItemFinder)
		{
			m_ProjectManager = projectManager;
			m_ToolWindowTitle = Texts.TextsIde.CrossReference;
			m_ProjectItemFinder = projectItemFinder;
			// The window is looked up by title only on first use, so it relies on Init having
			// created a tool window with this same title.
			m_ToolWindow = new Lazy<IToolWindow>(() => windowManagementService.Value.GetToolWindow(m_ToolWindowTitle));
			m_CrossReferenceService = crossReferenceService;
		}

		protected sealed override void RegisterServices()
		{
			RegisterService<ICrossReferenceVisualizerControl>();
		}

		protected sealed override void Init()
		{
			Name = "CrossReference";

			base.Init();

			// CreateUIElement is handed over as the content factory, which is how the visualizer
			// field normally gets set.
			GetService<IWindowServiceIde>().CreateToolWindow(CreateUIElement, Name, m_ToolWindowTitle, "", true);
			HookupEvents();
		}

		private void HookupEvents()
		{
			m_ProjectManager.Value.ProjectClosed += HandleProjectClosed;
		}

		private void ShowCrossReferenceWindow(object parameter)
		{
			// Runs before the window is shown so the user can save first; answering No goes on
			// without saving.
			CheckProjectIsDirty();
			m_ToolWindow.Value.Show();
			// Covers the case where the window service has not yet invoked the factory, so the
			// assignments below have a control to work on.
			if (m_Visualizer == null)
			{
				CreateUIElement();
			}
			// Clearing first means any parameter that is not a global data item leaves the window
			// showing the no-selection header.
			m_Visualizer.ItemsSource = null;
			m_Visualizer.Header = Texts.TextsIde.NoSelection;
			if (!(parameter is IGlobalDataItem))
			{
				return;
			}
			ShowCrossReferenceData(parameter);
		}

		private void CheckProjectIsDirty()
		{
			if (!m_ProjectManager.Value.IsProjectDirty)
			{
				return;
			}
			string message = string.Format(Texts.TextsIde.CrossReferenceOutOfSync, Texts.TextsIde.CrossReference);
			PeldevioDialogResult dialogResult = ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(message, Texts.TextsIde.SaveProject, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Yes);
			if (dialogResult == PeldevioDialogResult.No)
			{
				return;
			}
			// Reached for any answer other than No.
			ServiceContainerCF.GetService<IProjectManager>().SaveProject(null);
		}

		private void ShowCrossReferenceData(object parameter)
		{
			if (!(parameter is IGlobalDataItem globalData))
			{
				return;
			}
			CrossReferenceInfo[] dataToView = GetDataToView(globalData);
			SetTextData(globalData, dataToView);
		}

		private CrossReferenceInfo[] GetDataToView(IGlobalDataItem globalData)
		{
			IList<CrossReferenceInfo> results = new List<CrossReferenceInfo>();

			// ToArray takes a snapshot of the references before filtering.
			foreach (ICrossReferenceItem reference in m_CrossReferenceService.Value.GetReferences<ICrossReferenceItem>().ToArray())
			{
				if (reference.SourceFullName != globalData.FullName)
				{
					continue;
				}
				if (IsReferenceToOff(reference))
				{
					continue;
				}
				results.Add(new CrossReferenceInfo(reference.TargetFullName, reference.TargetPropertyName, reference.SourceFullName));
			}
			// Two infos count as duplicates when their ToString texts are equal, so only the first
			// of them is kept.
			return results.Distinct(new LambdaEqualityComparer<CrossReferenceInfo>((a, b) => a.ToString().Equals(b.ToString()), (a) => a.ToString().GetHashCode())).ToArray();
		}

		private void SetTextData(IGlobalDataItem globalData, CrossReferenceInfo[] results)
		{
			m_Visualizer.Header = globalData.FullName;
			m_Visualizer.ItemsSource = results;
			// The sort is added to the default view of the array just assigned; each call assigns
			// a new array.
			CollectionViewSource.GetDefaultView(m_Visualizer.ItemsSource).SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
		}

		private bool IsReferenceToOff(ICrossReferenceItem item)
		{
			// With no target designer name the reference is always kept, and neither check below
			// runs.
			string sourceDesignerName = item.TargetDesignerName;
			if (string.IsNullOrEmpty(sourceDesignerName))
			{
				return false;
			}
			if (m_ProjectItemFinder.Value.GetProjectItem(sourceDesignerName) is IDesignerProjectItem)
			{
				return true;
			}
			// Only reached when the designer name is set but does not resolve to a designer
			// project item.
			if (item.TargetFullName.EndsWith(".neodata"))
			{
				return true;
			}
			return false;
		}

		private void HandleProjectClosed(object sender, EventArgs e)
		{
			// The project can close before the window has ever built its control.
			if (m_Visualizer == null)
			{
				return;
			}
			m_Visualizer.Header = Texts.TextsIde.NoSelection;
			m_Visualizer.ItemsSource = null;
		}

		void ICrossReferenceVisualizerControl.ShowCrossReference(object parameter)
		{
			ShowCrossReferenceWindow(parameter);
		}

		/// <summary>
		/// Factory method to create exactly one instance of the visualizer UI element.
		/// </summary>
		/// <returns>Singleton instance of the <see cref="CrossReferenceVisualizer"/> user control.</returns>
		/// <remarks>
		/// This is a separate method since later we need a hard reference on our control in order to set
		/// all the wished data for visualization.
		/// </remarks>
		FrameworkElement ICrossReferenceVisualizerControl.CreateUIElement()
		{
			return CreateUIElement();
		}

		/// <summary>
		/// Each call makes a new control and replaces the field, so later updates go only to the
		/// newest one.
		/// </summary>
		private FrameworkElement CreateUIElement()
		{
			m_Visualizer = new CrossReferenceVisualizer();
			return m_Visualizer;
		}
	}
}
