using System;
using System.ComponentModel.Composition.Hosting;

namespace Core.Api.Tools
{
	/// <summary>
	/// Builds the MEF composition container from the configured module folders and composes objects with it.
	/// </summary>
	public interface IMefCatalogService
	{
		/// <summary>
		/// An exception occurred while composing or expanding a module.
		/// </summary>
		event EventHandler<ExceptionEventArgs> OnCompositionException;

		/// <summary>
		/// Composes the root object together with the values added so far.
		/// </summary>
		void Compose(object root);

		/// <summary>
		/// Adds a value that becomes exportable at the next <see cref="Compose"/>.
		/// </summary>
		void Add<T>(T value) where T : class;

		/// <summary>
		/// Creates a container over the catalogs of the configured module folders.
		/// </summary>
		CompositionContainer CreateContainer(params ExportProvider[] exportProviders);
	}
}
