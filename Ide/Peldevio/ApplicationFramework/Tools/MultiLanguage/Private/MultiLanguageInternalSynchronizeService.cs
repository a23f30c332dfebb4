/*
 * Forwards two project manager events to the lazily resolved IDE multi-language service. An added
 * project item is handed to SetMultiLanguageServerIfAppropriate, and an opened project triggers
 * EnsureRootComponentAndServiceConnected. The service is resolved only when an event fires, not at
 * construction.
 */
using System;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Private
{
	internal class MultiLanguageInternalSynchronizeService
	{
		private readonly ILazy<IMultiLanguageServiceIde> multiLanguageServiceIde;

		public MultiLanguageInternalSynchronizeService(IProjectManager projectManager, ILazy<IMultiLanguageServiceIde> multiLanguageServiceIde)
		{
			Assert.IsNotNull(projectManager, "projectManager is null.");
			Assert.IsNotNull(multiLanguageServiceIde, "multiLanguageServiceIde is null.");

			this.multiLanguageServiceIde = multiLanguageServiceIde;

			// These subscriptions are never removed, so the project manager holds a reference to
			// this instance for as long as the manager itself is alive.
			projectManager.ProjectItemAdded += OnProjectItemAdded;
			projectManager.ProjectOpened += OnProjectOpened;
		}

		private void OnProjectItemAdded(object sender, ProjectItemFactoryEventArgs e)
		{
			this.multiLanguageServiceIde.Value.SetMultiLanguageServerIfAppropriate(e);
		}

		private void OnProjectOpened(object sender, EventArgs e)
		{
			this.multiLanguageServiceIde.Value.EnsureRootComponentAndServiceConnected();
		}
	}
}
