/*
 * Finds the name of the data item a bindable object is bound to. It asks a lazily resolved factory
 * for a property binder and returns an empty string when no binder is found. InfoProviderTool is
 * exported as a tool and registers one provider as the IBindingInfoProvider service.
 */
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.InfoProvider
{
	public class BindingInfoProvider : IBindingInfoProvider
	{
		private readonly ILazy<IPropertyBinderFactory> lazyPropertyBinderFactory;

		public BindingInfoProvider()
		{
			// Only a lazy handle is taken here, so the factory is first used when a binding lookup
			// reads Value.
			this.lazyPropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
		}

		protected virtual string GetBindingInfo(object bindable)
		{
			var propertyBinter = lazyPropertyBinderFactory.Value.GetPropertyBinder(bindable);
			if (propertyBinter == null)
			{
				return string.Empty;
			}

			return propertyBinter.GetBoundDataItemName(bindable);
		}

		#region Implementation of IBindingInfoProvider

		/// <summary>
		/// Forwards to the protected virtual method so that subclasses can change the lookup.
		/// </summary>
		string IBindingInfoProvider.GetBindingInfo(object bindable)
		{
			return GetBindingInfo(bindable);
		}
		#endregion
	}

	[Export(typeof(ITool))]
	public class InfoProviderTool : ToolBase
	{
		protected override void RegisterServices()
		{
			base.RegisterServices();
			RegisterService<IBindingInfoProvider>(new BindingInfoProvider());
		}
	}
}
