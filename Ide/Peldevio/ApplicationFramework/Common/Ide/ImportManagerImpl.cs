/*
 * Supplies the import steps behind IImportManager: the target Type, a list of imported items,
 * object creation through Activator, the property names of a component, and name checks. Name
 * checks go through a name-creation service that is looked up from the service container on first
 * use and kept in a field. Every interface member forwards to a protected virtual one, so a
 * subclass that overrides a step changes what interface callers get.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.Ide
{
	/// <summary>
	/// Represents the Import Manager class.
	/// </summary>
	public class ImportManagerImpl : IImportManager
	{
		private INameCreationService service;
		private IList importedItemList;

		/// <summary>
		/// Gets or sets the imported item list.
		/// </summary>
		/// <value>The imported item list.</value>
		protected IList ImportedItemList
		{
			get => importedItemList;
			set => importedItemList = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportManagerImpl"/> class.
		/// </summary>
		public ImportManagerImpl() => ImportedItemList = new ArrayList();
		/// <summary>
		/// Initializes a new instance of the <see cref="ImportManagerImpl"/> class.
		/// </summary>
		/// <param name="type">The type.</param>
		public ImportManagerImpl(Type type)
		{
			Type = type;
			ImportedItemList = new ArrayList();
		}

		/// <inheritdoc/>
		public Type Type { get; set; }

		/// <summary>
		/// A null lookup result is not stored, so the container is asked again on the next access.
		/// </summary>
		private INameCreationService NameCreationService => service ?? (service = ServiceContainerCF.GetServiceSafe<INameCreationService>());

		/// <inheritdoc/>
		protected virtual string[] GetProperties(object component)
		{
			var result = new List<string>();
			if (component != null)
			{
				//Get the browsable properties to be exposed by the object
				foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(component))
				{
					// Only properties that are browsable and whose type converts to and from
					// string are listed; a null component yields an empty array.
					if (property.IsBrowsable &&
						TypeConverterHelper.CanConvertToFromString(property.PropertyType))
					{
						result.Add(property.Name);
					}
				}
			}
			return result.ToArray();
		}

		/// <inheritdoc/>
		protected virtual object CreateObject(Type type) => Activator.CreateInstance(type);

		/// <inheritdoc/>
		protected virtual string GetValidName(string name)
		{
			string invalidCharString = string.Empty;

			// Walks the name, keeping each character the service accepts at its index; a rejected
			// character at index 0 becomes "<" and any later rejected one becomes ", ". With a
			// service that rejects only the character at index 0 of "xab", the result is "<ab".
			for (int i = 0; i < name.Length; i++)
			{
				char c = name[i];
				if (NameCreationService.IsValidCharacter(c, i))
				{
					invalidCharString += c;
				}
				else
				{
					if (i == 0)
					{
						invalidCharString += "<";
					}
					else
					{
						invalidCharString += ", ";
					}
				}
			}

			return invalidCharString;
		}

		/// <inheritdoc/>
		protected virtual bool IsNameValid(string name)
		{
			return NameCreationService.IsValidName(name);
		}

		/// <inheritdoc/>
		protected virtual bool IsItemValid(object item, out string errorDescription)
		{
			// The base accepts every item with an empty description; a subclass overrides this to
			// reject items.
			errorDescription = string.Empty;

			return true;
		}

		/// <inheritdoc/>
		protected virtual string GetKeyFromProperties(Dictionary<string, string> properties)
		{
			// Without a "Name" entry the key falls back to the short name of Type.
			if (!properties.TryGetValue("Name", out string controlName))
			{
				return Type.Name;
			}

			return controlName;
		}

		#region IImportManager implementation
		#region IImportManager implementation
		System.Type IImportManager.Type { get => Type; set => Type = value; }
		object IImportManager.CreateObject(Type type) => CreateObject(type);
		IList IImportManager.ImportedItems { get => ImportedItemList; set => ImportedItemList = value; }
		string[] IImportManager.GetProperties(object component) => GetProperties(component);
		string IImportManager.GetValidName(string name) => GetValidName(name);
		bool IImportManager.IsNameValid(string name) => IsNameValid(name);
		bool IImportManager.IsItemValid(object item, out string errorDescription) => IsItemValid(item, out errorDescription);
		string IImportManager.GetKeyFromProperties(Dictionary<string, string> properties) => GetKeyFromProperties(properties);
		#endregion
		#endregion
	}
}
