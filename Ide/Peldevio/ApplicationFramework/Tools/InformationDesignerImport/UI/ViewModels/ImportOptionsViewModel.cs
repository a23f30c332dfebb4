/*
 * Backs the import options dialog: each option property reads and writes one field of the lazily
 * resolved import settings service, and Save asks that service to persist them. Option properties
 * carry the nested CEOption and PCOption markers. Reflection over those markers drives AllOptions,
 * the selected/total counter and the set-all action. It uses the PC set when the import service's
 * target type is PC and the CE set otherwise. The Enable* properties gate controls on the target
 * type or on a related option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Utilities;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.ViewModels
{
	public sealed class ImportOptionsViewModel : HarrisDialogViewModel
	{
		private readonly ILazy<IInformationDesignerImportSettingsService> m_InformationDesignerImportSettingsService;
		private readonly ILazy<IInformationDesignerImportService> m_InformationDesignerImportService;
		private readonly ICommand m_BrowseRecipeFolderCommand;
		/// <summary>
		/// Number of options for the target type at construction time: 5 for a CE target and 2 for
		/// a PC target. It is not recomputed later.
		/// </summary>
		private readonly int m_TotalOptionCount;

		public ImportOptionsViewModel(
			ILazy<IInformationDesignerImportSettingsService> informationDesignerImportSettingsService, 
			ILazy<IInformationDesignerImportService> informationDesignerImportService, 
			ILazy<IBrandServiceIde> brandService)
			: base(brandService)
		{
			m_InformationDesignerImportSettingsService = informationDesignerImportSettingsService;
			m_InformationDesignerImportService = informationDesignerImportService;
			m_BrowseRecipeFolderCommand = new Tools.Utilities.RelayCommand(() => BrowseRecipeFolder(), null);
			// Needs m_InformationDesignerImportService assigned first, because counting reads its
			// target type.
			m_TotalOptionCount = GetCurrentOptionValues().Count();
			// Inserts the product name from the brand service into the formatted title text.
			MainTitle = string.Format(TextsIde.InformationDesignerOptionsTitle, ((IBrandService)BrandService.Value).ProductNameWithoutVersionNumber);
			SubTitle = TextsIde.InformationDesignerImportOptionsDescription;
			SubSubTitle = TextsIde.InformationDesignerImportOptionsChooseExtra;
			OKText = TextsIde.Dialog_Import;
			CancelText = TextsIde.Dialog_Back;
		}

		internal void Save()
		{
			m_InformationDesignerImportSettingsService.Value.Save();
		}

		public ImportOptionsViewModel()
			: this(ServiceContainerCF.GetServiceLazy<IInformationDesignerImportSettingsService>(), ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>(), ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
		{
		}

		private void BrowseRecipeFolder()
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
			{
				Description = TextsIde.InformationDesignerSelectRecipeFolderToImport
			};
			// Cancelling the folder dialog leaves RecipeFolder unchanged.
			if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}
			// Goes through the setter, so the settings service is updated and
			// FirePropertiesChanged runs.
			RecipeFolder = folderBrowserDialog.SelectedPath;
		}

		/// <summary>
		/// True only when every option of the current set is on. Setting it turns every option of
		/// that set on or off together.
		/// </summary>
		public bool AllOptions
		{
			get
			{
				return GetCurrentOptionValues().All((bool a) => a);
			}
			set
			{
				SetAllOptions(value);
			}
		}

		/// <summary>
		/// Selected count over the cached total. For example, a CE target with ColorConversion and
		/// ImportRecipe on gives "2/5".
		/// </summary>
		public string PartOfTotal => $"{SelectedOptionCount}/{TotalOptionCount}";

		private int SelectedOptionCount => GetCurrentOptionValues().Count((bool a) => a);

		private int TotalOptionCount => m_TotalOptionCount;

		/// <summary>
		/// Carries both markers, so it counts for PC and CE targets alike.
		/// </summary>
		[PCOption]
		[CEOption]
		public bool ColorConversion
		{
			get
			{
				return m_InformationDesignerImportSettingsService.Value.ColorConversion;
			}
			// Unlike the other setters, this one calls FirePropertiesChanged even when the value
			// is unchanged.
			set
			{
				m_InformationDesignerImportSettingsService.Value.ColorConversion = value;
				FirePropertiesChanged();
			}
		}

		[CEOption]
		public bool ResizeAllImages
		{
			get
			{
				return m_InformationDesignerImportSettingsService.Value.ResizeAllImages;
			}
			set
			{
				if (value != ResizeAllImages)
				{
					m_InformationDesignerImportSettingsService.Value.ResizeAllImages = value;
					FirePropertiesChanged();
				}
			}
		}

		[CEOption]
		public bool ResizeContentToNewTerminal
		{
			get
			{
				return m_InformationDesignerImportSettingsService.Value.ResizeContentToNewTerminal;
			}
			set
			{
				if (value != ResizeContentToNewTerminal)
				{
					m_InformationDesignerImportSettingsService.Value.ResizeContentToNewTerminal = value;
					// Turning resizing on also turns on aspect-ratio locking, and turning it off
					// clears it. The nested setter makes its own change check and notification.
					LockAspectRatioWhenResizing = value;
					FirePropertiesChanged();
				}
			}
		}

		[PCOption]
		[CEOption]
		public bool ImportRecipe
		{
			get
			{
				return m_InformationDesignerImportSettingsService.Value.ImportRecipe;
			}
			set
			{
				if (value != ImportRecipe)
				{
					m_InformationDesignerImportSettingsService.Value.ImportRecipe = value;
					FirePropertiesChanged();
				}
			}
		}

		/// <summary>
		/// Has no marker, so it is left out of AllOptions, the counter and SetAllOptions.
		/// </summary>
		public string RecipeFolder
		{
			get
			{
				return m_InformationDesignerImportSettingsService.Value.RecipeFolder;
			}
			set
			{
				if (!(value == RecipeFolder))
				{
					m_InformationDesignerImportSettingsService.Value.RecipeFolder = value;
					FirePropertiesChanged();
				}
			}
		}

		[CEOption]
		public bool LockAspectRatioWhenResizing
		{
			get
			{
				return m_InformationDesignerImportSettingsService.Value.LockAspectRatioWhenResizing;
			}
			set
			{
				if (value != LockAspectRatioWhenResizing)
				{
					m_InformationDesignerImportSettingsService.Value.LockAspectRatioWhenResizing = value;
					FirePropertiesChanged();
				}
			}
		}

		/// <summary>
		/// The CE-only resize options are enabled only when the target is not PC.
		/// </summary>
		public bool EnableResizeAllImagesOption => m_InformationDesignerImportService.Value.TargetType.IsPC == false;

		public bool EnableResizeProjectOption => m_InformationDesignerImportService.Value.TargetType.IsPC == false;

		/// <summary>
		/// The browse button follows ImportRecipe, so it is available only while recipes are
		/// imported.
		/// </summary>
		public bool EnableBrowseRecipeFolder => ImportRecipe;

		public bool EnableLockAspectRatioOption => ResizeContentToNewTerminal;

		public ICommand BrowseRecipeFolderCommand => m_BrowseRecipeFolderCommand;

		/// <summary>
		/// Sets each marked option through reflection. Since all get the same value, the coupling
		/// in ResizeContentToNewTerminal leaves LockAspectRatioWhenResizing matching it.
		/// </summary>
		private void SetAllOptions(bool a)
		{
			GetOptionProperties().Each(delegate(PropertyInfo b)
			{
				b.SetValue(this, a);
			});
		}

		/// <summary>
		/// Turns off the three options marked only with CEOption.
		/// </summary>
		private void ClearNonPCOptions()
		{
			ResizeAllImages = false;
			LockAspectRatioWhenResizing = false;
			ResizeContentToNewTerminal = false;
		}

		private IEnumerable<PropertyInfo> GetOptionProperties()
		{
			Type attributeType = typeof(CEOptionAttribute);
			// For a PC target, every call also runs ClearNonPCOptions. So reading AllOptions or
			// PartOfTotal, and building the total in the constructor, resets those three options.
			if (m_InformationDesignerImportService.Value.TargetType.IsPC)
			{
				attributeType = typeof(PCOptionAttribute);
				ClearNonPCOptions();
			}
			// Picks the public properties of the runtime type that carry the chosen marker.
			return GetType().GetProperties().Where((PropertyInfo propInfo) => Attribute.IsDefined(propInfo, attributeType));
		}

		private IEnumerable<bool> GetCurrentOptionValues()
		{
			// The cast requires each marked property to be a bool.
			return GetOptionProperties().Select((PropertyInfo propInfo) => (bool)propInfo.GetValue(this));
		}

		/// <summary>
		/// Marker for options offered for a CE target, checked only through Attribute.IsDefined.
		/// </summary>
		private class CEOptionAttribute : Attribute
		{
		}

		/// <summary>
		/// Marker for options also offered for a PC target.
		/// </summary>
		private class PCOptionAttribute : Attribute
		{
		}
	}
}
