using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings.DataSources;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Bindings
{
	/// <summary>
	/// The designer's data command that binds a target property to a binding source (the series
	/// creation's pasted tag, the cross-reference rebinder's renamed structured tag), through the
	/// property binder the property binder factory gives for the target. A property that is bound
	/// already keeps its binding unless the caller asks to replace it.
	/// </summary>
	internal sealed class DataCommandFacade : IDataCommandFacade
	{
		private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;

		public DataCommandFacade()
			: this(ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>())
		{
		}

		public DataCommandFacade(ILazy<IPropertyBinderFactory> propertyBinderFactory)
		{
			Assert.IsNotNull(propertyBinderFactory, "propertyBinderFactory");
			this.propertyBinderFactory = propertyBinderFactory;
		}

		public void Bind(BindingSourceDescription source, BindingTargetDescription target, object converter, bool replaceExisting)
		{
			var propertyBinder = this.propertyBinderFactory.Value.GetPropertyBinder(target.Target);
			if (!replaceExisting && propertyBinder.GetBinding(target.Target, target.PropertyName) != null)
			{
				return;
			}

			propertyBinder.BindToDataItem(target.Target, source.Name, target.PropertyName, converter);
		}
	}
}
