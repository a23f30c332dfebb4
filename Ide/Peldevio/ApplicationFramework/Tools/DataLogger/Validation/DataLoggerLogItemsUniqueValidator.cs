/*
 * Holds two project validators for data logger items. DataLoggerLogItemsUniqueValidator finds,
 * within each logger, every item name that occurs more than once ignoring case. It adds one
 * compiler error per duplicated name and returns false if any exist. LogItemsProjectValidator
 * connects log items to the shared item-designer validator by giving the base each item's data
 * connection and full name.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Validation;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.Validation
{
    [Export(typeof(IProjectValidator))]
    public class DataLoggerLogItemsUniqueValidator : ProjectValidatorBase
    {
        public override bool Validate()
        {
            string message;

            var dataLoggers = GlobalReferenceService.GetObjects<DataLogger>(false);
            // Names are grouped per logger, so the same name in two different loggers is not a
            // duplicate. g.First() keeps the first spelling: items "Temp", "temp" and "TEMP" give
            // one error naming "Temp".
            var reservedItems = dataLoggers
                .SelectMany(
                    d => d.LogItems
                        .Select(l => l.Name)
                        .GroupBy(name => name, StringComparer.OrdinalIgnoreCase)
                        .Where(g => g.Count() > 1)
                        .Select(g => g.First()),
                    (d, l) => new
                    {
                        DataLoggerName = d.Name,
                        ItemName = l
                    });

            // Stays true only when no logger has a repeated name; every duplicate group is still
            // reported.
            bool isValid = true;

            foreach (var item in reservedItems)
            {
                message = string.Format(TextsIde.DataLogger_NotUniqueMessage, item.DataLoggerName, item.ItemName);

                ErrorListService.AddNewCompilerError(message, false);
                isValid = false;
            }

            return isValid;
        }
    }

    [Export(typeof(IProjectValidator))]
    internal sealed class LogItemsProjectValidator : ItemDesignerProjectValidatorBase<IDataLogger, ILogItem>
    {
        // The base's two abstract members, joined to this validator's names by their use.
        public override string __na6e6d93557fd8f8dac766a7b(ILogItem item) => DataSourceName(item);

        public override string __nbc4142b606ddbf000b649052(ILogItem item) => LogActionTargetName(item);

        /// <summary>
        /// Returns the item's DataConnection unchanged, with no check for null or empty values.
        /// </summary>
        public string DataSourceName(ILogItem item)
        {
            return item.DataConnection;
        }

        public string LogActionTargetName(ILogItem item)
        {
            return item.FullName;
        }
    }
}
