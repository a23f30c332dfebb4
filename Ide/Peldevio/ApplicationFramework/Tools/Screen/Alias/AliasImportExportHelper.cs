/*
 * Converts alias configurations to and from row dictionaries for import and export, where each row
 * maps column names to tag names and one special column holds the instance name. On export,
 * ConvertToAliasItemImportExportInfoList emits an optional default row built from the definitions,
 * then one row per instance. On import, ValidateImportDependencies checks each row before
 * ImportConfiguration applies it. ImportConfiguration first turns the default row, or else the
 * first row's columns, into definitions, then updates matching instances or appends new ones.
 * Alias names and instance names are matched case-insensitively throughout.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
  /// <summary>
  /// Helper class for alias import/export
  /// </summary>
  public class AliasImportExportHelper
  {
    /// <summary>
    /// Key of the column that holds each row's instance name; its text comes from a lookup when the
    /// type is initialized.
    /// </summary>
    internal static readonly string TAG_FLAG = global::dgk.aair(13348);
    /// <summary>
    /// Value in the instance-name column that marks the row carrying definition defaults rather
    /// than a real instance.
    /// </summary>
    internal static readonly string DEFAULT_INSTANCE_FLAG = global::dgk.aair(13793);
    /// <summary>
    /// Resolved only when a validation method first reads Value, so building the helper does not
    /// resolve the service.
    /// </summary>
    private readonly ILazy<INameCreationService> m_NameCreationService;
    internal bool isDefaultInstance { get; set; }
    /// <summary>
    /// Alias column names already checked by ValidateNewAlias; it lives as long as the helper, so
    /// repeated rows are not re-validated or re-reported.
    /// </summary>
    internal List<string> structVarsAllowedLikeTags { get; } = new List<string>();

    public AliasImportExportHelper()
        : this(ServiceContainerCF.GetServiceLazy<INameCreationService>())
    {
    }

    public AliasImportExportHelper(ILazy<INameCreationService> nameCreationService)
    {
      m_NameCreationService = nameCreationService;
    }

    /// <summary>
    /// The default row is written only when at least one definition exists, so an export with no
    /// definitions contains instance rows only. Tag values lose their root prefix, and a null
    /// result is written as an empty cell.
    /// </summary>
    internal static List<AliasItemImportExportInfo> ConvertToAliasItemImportExportInfoList(IAliasConfiguration selectedConfiguration)
    {
      var res = new List<AliasItemImportExportInfo>();
      if (selectedConfiguration.Definitions.Any())
        res.Add(ConvertDefaultAliasItemToAliasItemImportExportInfo(selectedConfiguration));

      foreach (var aliasInstance in selectedConfiguration.Instances)
      {
        var info = new AliasItemImportExportInfo
        {
          { TAG_FLAG, aliasInstance.Name }
        };

        foreach (var aliasValue in aliasInstance.Values)
        {
          string name = aliasValue.Name;
          string tagNameValue = DataItemNameHelper.GetTagNameWithoutRootPrefix(aliasValue.Value);
          if (tagNameValue == null)
            tagNameValue = string.Empty;
          info.Add(name, tagNameValue);
        }
        res.Add(info);
      }
      return res;
    }
    private static AliasItemImportExportInfo ConvertDefaultAliasItemToAliasItemImportExportInfo(IAliasConfiguration selectedConfiguration)
    {
      AliasItemImportExportInfo aliasItem = new AliasItemImportExportInfo
            {
                { TAG_FLAG, DEFAULT_INSTANCE_FLAG }
            };

      foreach (AliasDefinition aliasDefinition in selectedConfiguration.Definitions)
      {
        var name = aliasDefinition.Name;
        var tagNameValue = DataItemNameHelper.GetTagNameWithoutRootPrefix(aliasDefinition.DefaultValue);
        if (tagNameValue == null)
          tagNameValue = string.Empty;
        aliasItem.Add(name, tagNameValue);
      }
      return aliasItem;
    }

    /// <summary>
    /// Mutates loadedConfiguration in place; rows are processed in list order, so a later row for
    /// the same instance overwrites values set by an earlier one.
    /// </summary>
    internal static void ImportConfiguration(IList<AliasItemImportExportInfo> itemsToImport, IAliasConfiguration loadedConfiguration)
    {
      //there has to be at least an instance-line
      if (itemsToImport.Count <= 0)
        return;

      // Runs before the loop because it removes the default row from itemsToImport, and
      // definitions must exist before instance values are built against them. If the default row
      // was the only row, the loop then has nothing to do.
      ImportMissingColumns(ref itemsToImport, ref loadedConfiguration);

      foreach (AliasItemImportExportInfo itemToImport in itemsToImport)
      {
        string aliasInstanceName = itemToImport[TAG_FLAG];
        var aliasInstance = loadedConfiguration.Instances.FirstOrDefault(x => IsTagOrInstance(x.Name, aliasInstanceName));
        if (aliasInstance != null)
        {
          ImportNewAliasValues(loadedConfiguration.Definitions, aliasInstance, itemToImport);
        }
        else
        {
          // No instance matched the name, so a new instance is appended rather than any defaults
          // being changed.
          UpdateDefaultValues(loadedConfiguration, aliasInstanceName, itemToImport);
        }
      }
    }

    /// <summary>
    /// Duplicates are dropped case-insensitively on the full value before the root prefix is
    /// stripped, and empty values are skipped.
    /// </summary>
    internal static IList<string> GetAliasTags(AliasInstanceList aliasInstances)
    {
      var list = new List<string>();
      foreach (var instance in aliasInstances)
      {
        foreach (AliasValue val in instance.Values.Where(x => string.IsNullOrEmpty(x.Value) == false))
        {
          if (list.Contains(val.Value, StringComparer.OrdinalIgnoreCase))
            continue;

          list.Add(val.Value);
        }
      }
      for (int i = 0; i < list.Count; i++)
      {
        list[i] = DataItemNameHelper.GetTagNameWithoutRootPrefix(list[i]);
      }

      return list;
    }
    internal static string GetInstanceNameFromDict(ref Dictionary<string, string> itemToImportDependency)
    {
      if (itemToImportDependency.ContainsKey(TAG_FLAG))
      {
        return itemToImportDependency[TAG_FLAG];
      }
      return string.Empty;
    }
    internal static void SetInstanceNameInDict(ref Dictionary<string, string> itemToImportDependency, string newInstanceName)
    {
      if (itemToImportDependency.ContainsKey(TAG_FLAG))
      {
        itemToImportDependency[TAG_FLAG] = newInstanceName;
      }
    }

    /// <summary>
    /// Gathers every tag referenced by the imported instances and passes them to the designer
    /// helper, which asks for confirmation before adding unknown ones.
    /// </summary>
    internal void AddUnknownTagNamesToProjectAfterUserConfirmation(Peldevio.ApplicationFramework.Controls.Screen.Alias.AliasInstanceList configurationAfterImport)
    {
      var tags = GetAliasTags(configurationAfterImport);
      var importHelper = new ImportDesignerHelper();
      importHelper.AddNewTagNamesToProjectAfterConfirmation(tags, TextsIde.ImportInstanceTagsVerification, TextsIde.ImportInstanceTagsVerificationHeader);
    }
    internal bool ValidateImportDependencies(ref Dictionary<string, string> itemToImportDependency, ref string errorMessage, string aliasInstanceName,
        IAliasConfiguration loadedConfiguration)
    {
      // The Dictionary indexer throws KeyNotFoundException if the row has no instance-name column.
      string currentImportedInstanceName = itemToImportDependency[TAG_FLAG];

      bool isValid = true;
      foreach (KeyValuePair<string, string> valuePair in itemToImportDependency)
      {
        // The instance-name cell is checked as an instance name; every other cell is checked as an
        // alias value.
        if (IsTagOrInstance(valuePair.Key, TAG_FLAG))
        {
          isValid &= ValidateDefaultInstance(valuePair.Value, loadedConfiguration, itemToImportDependency.Keys, ref errorMessage);
        }
        else
        {
          isValid &= ValidateAliasInstance(currentImportedInstanceName, valuePair.Key, valuePair.Value, ref errorMessage);
        }
      }

      //validate potential new aliases whose name doesn't appear on a previous instance line
      isValid &= ValidateNewAlias(itemToImportDependency.Keys.Where(x => IsDefaultRow(x)), loadedConfiguration, ref errorMessage);

      // Once any row fails, isDefaultInstance stays true; nothing here resets it.
      if (isValid == false)
      {
        isDefaultInstance = true;
      }
      return isValid;

    }

    /// <summary>
    /// Fails when the name has characters the name service rejects, or when it equals, ignoring
    /// case, an existing definition name or any column name in the row. The row's own instance-name
    /// column key is one of those column names. Each failure appends its own line to errorMessage.
    /// </summary>
    private bool ValidateDefaultInstance(string aliasInstanceName, IAliasConfiguration loadedConfiguration,
      IEnumerable<string> dictionaryValueKeys, ref string errorMessage)
    {
      bool isValid = true;

      var invalidSymbol = "";
      if (m_NameCreationService.Value.IsValidName(aliasInstanceName, ref invalidSymbol) == false)
      {
        errorMessage = errorMessage + TextsIde.AliasInstance + " " + aliasInstanceName +
                       TextsIde.AliasInvalidChars + " " + invalidSymbol + Environment.NewLine;
        isValid = false;
      }
      if (loadedConfiguration.Definitions.Any(x => IsTagOrInstance(x.Name, aliasInstanceName))
      || dictionaryValueKeys.Any(x => IsTagOrInstance(x, aliasInstanceName)))
      {
        errorMessage = errorMessage + string.Format(TextsIde.AliasWithSameInstanceName, aliasInstanceName) + Environment.NewLine;
        isValid = false;
      }

      return isValid;
    }

    private bool ValidateAliasInstance(string currentImportedInstanceName, string aliasInstanceName, string newOrExistingAliasInstanceName, ref string errorMessage)
    {
      // Reached only for non-instance columns, so false here means the key equals
      // DEFAULT_INSTANCE_FLAG exactly (case-sensitive); such cells are not checked.
      if (IsDefaultRow(aliasInstanceName) == false)
      {
        return true;
      }

      // Empty cells are allowed and later fall back to the definition default.
      if (string.IsNullOrEmpty(newOrExistingAliasInstanceName))
      {
        return true;
      }
      var invalidSymbol = "";
      if (m_NameCreationService.Value.IsValidName(newOrExistingAliasInstanceName, ref invalidSymbol) == false)
      {
        errorMessage = errorMessage + string.Format(TextsIde.InvalidAliasInstanceValue, newOrExistingAliasInstanceName,
                       currentImportedInstanceName, aliasInstanceName, invalidSymbol) + Environment.NewLine;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Each column name is recorded before it is checked, so an invalid name is reported once per
    /// helper instance even if it appears in many rows. The name-validity check comes first; the
    /// clash with an instance name is tested only for names that pass it.
    /// </summary>
    private bool ValidateNewAlias(IEnumerable<string> aliasNames, IAliasConfiguration loadedConfiguration, ref string errorMessage)
    {
      var isValid = true;

      foreach (string nonConfiguredAliasCurrentEntry in aliasNames)
      {
        if (structVarsAllowedLikeTags.Contains(nonConfiguredAliasCurrentEntry))
          continue;

        structVarsAllowedLikeTags.Add(nonConfiguredAliasCurrentEntry);
        var invalidSymbol = "";
        if (m_NameCreationService.Value.IsValidName(nonConfiguredAliasCurrentEntry, ref invalidSymbol) == false)
        {
          errorMessage = errorMessage + TextsIde.Alias + " " + nonConfiguredAliasCurrentEntry +
                         TextsIde.AliasInvalidChars + " " + invalidSymbol + Environment.NewLine;
          isValid = false;
        }
        else if (loadedConfiguration.Instances.Any(x => IsTagOrInstance(x.Name, nonConfiguredAliasCurrentEntry)))
        {
          errorMessage = errorMessage + string.Format
              (TextsIde.InstanceWithSameAliasName, nonConfiguredAliasCurrentEntry) + Environment.NewLine;
          isValid = false;
        }
      }
      return isValid;
    }

    /// <summary>
    /// True for alias columns: keys that are neither the instance-name column (compared ignoring
    /// case) nor exactly DEFAULT_INSTANCE_FLAG (compared case-sensitively).
    /// </summary>
    private static bool IsDefaultRow(string value)
    {
      if (IsTagOrInstance(TAG_FLAG, value) == false)
      {
        return DEFAULT_INSTANCE_FLAG.Equals(value) == false;
      }
      return false;
    }

    private static bool IsTagOrInstance(string columnNameValue, string value)
    {
      return string.Equals(columnNameValue, value, StringComparison.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Only existing values whose alias name is a column of the row are replaced; values with no
    /// matching column keep their current data.
    /// </summary>
    private static void ImportNewAliasValues(AliasDefinitions aliasDefinitions, AliasInstance aliasInstance, AliasItemImportExportInfo itemToImport)
    {
      foreach (AliasValue val in aliasInstance.Values)
      {
        if (!itemToImport.ContainsKey(val.Name))
        {
          continue;
        }

        var aliasValueToApply = CreateAliasValue(aliasDefinitions, val.Name, itemToImport[val.Name]);
        val.Value = aliasValueToApply.Value;
        val.IsDefault = aliasValueToApply.IsDefault;
      }
    }

    /// <summary>
    /// Builds a new instance with one value per definition in definition order; definitions with no
    /// column in the row get an empty cell and so take the definition default.
    /// </summary>
    private static void UpdateDefaultValues(IAliasConfiguration loadedConfiguration, string aliasInstanceName, AliasItemImportExportInfo itemToImport)
    {
      AliasInstance defaultInstance = new AliasInstance();
      defaultInstance.Name = aliasInstanceName;
      foreach (AliasDefinition definition in loadedConfiguration.Definitions)
      {
        var valueToImport = itemToImport.ContainsKey(definition.Name) ? itemToImport[definition.Name] : string.Empty;
        defaultInstance.Values.Add(CreateAliasValue(loadedConfiguration.Definitions, definition.Name, valueToImport));
      }
      loadedConfiguration.Instances.Add(defaultInstance);
    }

    /// <summary>
    /// If a default row exists it alone defines the columns; otherwise the keys of the first row
    /// are used and only unknown alias names are added, with no default value.
    /// </summary>
    private static void ImportMissingColumns(ref IList<AliasItemImportExportInfo> itemsToImport, ref IAliasConfiguration loadedConfiguration)
    {
      if (!AddColumnHeaders(ref itemsToImport, ref loadedConfiguration))
      {
        AddNewDefinitions(itemsToImport[0].Keys, ref loadedConfiguration);
      }
    }

    private static bool AddColumnHeaders(ref IList<AliasItemImportExportInfo> itemsToImport,
        ref IAliasConfiguration loadedConfiguration)
    {
      //columns that exist
      var defaultItemToImport = itemsToImport.FirstOrDefault(x => x.ContainsKey(TAG_FLAG)
                                                                  && IsTagOrInstance(x[TAG_FLAG], DEFAULT_INSTANCE_FLAG));
      if (defaultItemToImport == null)
        return false;

      // Removing from the list object also removes the row from the list ImportConfiguration
      // iterates.
      itemsToImport.Remove(defaultItemToImport);
      foreach (string aliasName in defaultItemToImport.Keys.Where(x => IsDefaultRow(x)))
      {
        ImportNewAlias(ref loadedConfiguration, aliasName, defaultItemToImport[aliasName]);
      }
      return true;
    }

    private static void AddNewDefinitions(ICollection<string> keyColumns, ref IAliasConfiguration loadedConfiguration)
    {
      //add columns that don't exist
      foreach (var key in keyColumns.Where(x => IsDefaultRow(x)))
      {
        if (loadedConfiguration.Definitions.Any(x => IsTagOrInstance(x.Name, key)) == false)
        {
          AddAliasDefinition(ref loadedConfiguration, key);
        }
      }
    }

    /// <summary>
    /// The default value is always overwritten, even with null, while the data type from
    /// CreateDefaultDefinition is kept when none is given. Each instance without a value for the
    /// alias gets an empty one, keeping every instance aligned with the definitions.
    /// </summary>
    private static void AddAliasDefinition(ref IAliasConfiguration aliasConfiguration, string aliasName,
        string defaultValue = null, string dataType = null)
    {
      var newDefinition = AliasDefinition.CreateDefaultDefinition(aliasName);
      newDefinition.DefaultValue = defaultValue;
      if (string.IsNullOrEmpty(dataType) == false)
        newDefinition.DataType = dataType;
      aliasConfiguration.Definitions.Add(newDefinition);
      foreach (var instance in aliasConfiguration.Instances)
      {
        if (instance.Values.Any(x => IsTagOrInstance(x.Name, aliasName)) == false)
        {
          instance.Values.Add(new AliasValue { Name = aliasName });
        }
      }
    }

    private static void ImportNewAlias(ref IAliasConfiguration aliasConfiguration, string aliasName, string tagName)
    {
      // An empty cell becomes "" rather than null; otherwise the root prefix is added before the
      // data type is looked up.
      string tag = string.IsNullOrEmpty(tagName) ? "" : DataItemNameHelper.GetTagNameWithRootPrefix(tagName);
      var dataType = AliasHelper.GetGlobalDataType(tag);

      var existingAliasDefinition = aliasConfiguration.Definitions.FirstOrDefault(x => IsTagOrInstance(x.Name, aliasName));
      if (existingAliasDefinition == null)
      {
        AddAliasDefinition(ref aliasConfiguration, aliasName, tag, dataType);
      }
      else
      {
        UpdateAliasWithNewTag(ref existingAliasDefinition, ref aliasConfiguration, tag, dataType);
      }
    }
    private static void UpdateAliasWithNewTag(ref AliasDefinition existingAliasDefinition, ref IAliasConfiguration aliasConfiguration, string tag, string dataType)
    {
      // Ordinal equality: an unchanged default leaves data type and instance values untouched.
      if (existingAliasDefinition.DefaultValue == tag)
      {
        return;
      }
      else
      {
        existingAliasDefinition.DefaultValue = tag;
      }

      // An empty data type keeps the definition's existing type.
      if (string.IsNullOrEmpty(dataType) == false)
      {
        existingAliasDefinition.DataType = dataType;
      }
      var instanceNameForTag = existingAliasDefinition.Name;
      foreach (var aliasInstance in aliasConfiguration.Instances)
      {
        var aliasValue = aliasInstance.Values.FirstOrDefault(x => IsTagOrInstance(x.Name, instanceNameForTag));
        if (aliasValue != null)
        {
          // Only values following the default get the new tag; values an instance set explicitly
          // keep their own tag.
          if (aliasValue.IsDefault)
          {
            aliasValue.Value = tag;
          }
        }
      }
    }

    /// <summary>
    /// An empty cell takes the definition default; otherwise the root prefix is added. IsDefault
    /// compares ignoring case, so a cell naming the default tag explicitly is still marked default.
    /// For an unknown alias, defaultValue is null: an empty cell then gives Value null with
    /// IsDefault true, since string.Equals(null, null) is true.
    /// </summary>
    private static AliasValue CreateAliasValue(AliasDefinitions aliasDefinitions, string aliasName, string aliasValue)
    {
      //Search for value and defaultValue
      var definition = aliasDefinitions.FirstOrDefault(x => IsTagOrInstance(x.Name, aliasName));
      var defaultValue = definition?.DefaultValue;
      var valueToApply = string.IsNullOrEmpty(aliasValue) ? defaultValue : DataItemNameHelper.GetTagNameWithRootPrefix(aliasValue);

      var isDefaultValue = IsTagOrInstance(defaultValue, valueToApply);
      return new AliasValue { Name = aliasName, Value = valueToApply, DefaultValue = defaultValue, IsDefault = isDefaultValue };
    }

  }
}
