/*
 * Event data for a filtered message that also carries the name of the screen being switched to and
 * its parent screen.
 */
using Peldevio.ApplicationFramework.Common.MessageFilter;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters
{
	public class ScreenChangeFilterMessageEventArgs : FilterMessageEventArgs
	{
		private string m_newScreenName;
		private ITemplateScreen m_newParentScreen;
		public string NewScreenName
		{
			get
			{
				return this.m_newScreenName;
			}
			private set
			{
				this.m_newScreenName = value;
			}
		}
		public ITemplateScreen NewParentScreen
		{
			get
			{
				return this.m_newParentScreen;
			}
			private set
			{
				this.m_newParentScreen = value;
			}
		}
		public ScreenChangeFilterMessageEventArgs(FilterMessage message, string newScreenName, ITemplateScreen newParentScreen) : base(message)
		{
			this.NewScreenName = newScreenName;
			// Keeps a clone, so later changes to the caller's screen don't reach these args; a
			// null screen throws here, and a clone that isn't an ITemplateScreen leaves the
			// property null.
			this.NewParentScreen = ((ICloneable)newParentScreen).Clone() as ITemplateScreen;
		}
	}
}
