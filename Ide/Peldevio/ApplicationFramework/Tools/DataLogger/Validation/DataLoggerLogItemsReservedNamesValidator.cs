/*
 * Checks every log item in all data loggers against the reserved storage names, ignoring case.
 * Each match adds one compiler error that names the logger and the item. Validation fails if at
 * least one match was found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.Validation
{
    [Export(typeof(IProjectValidator))]
    public class DataLoggerLogItemsReservedNamesValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Built once for the type, with ordinal ignore-case comparison, so an item name that
        /// differs from a reserved name only in letter case still matches.
        /// </summary>
        private static readonly HashSet<string> ReservedSystemFieldNames = DataLoggerStorageReservedNameHelper.ReservedNames.ToHashSet(StringComparer.OrdinalIgnoreCase);

        public override bool Validate()
        {
            string message;

            var dataLoggers = GlobalReferenceService.GetObjects<DataLogger>(false);

            // Each item name is paired with its logger so that the message can name both. The
            // query is lazy and only runs in the foreach below.
            var reservedItems=dataLoggers
                .SelectMany(d=>d.LogItems.Select(l=>l.Name),(d,l)=>new
                {
                    DataLogger = d,  
                    ItemName = l
                })     .Where(x=>ReservedSystemFieldNames.Contains(x.ItemName))
                .Select(x=>new
                {
                    DataLoggerName = x.DataLogger.Name,
                    x.ItemName
                });

            // Stays true when there are no loggers or no matches. Every match is reported, rather
            // than stopping at the first one.
            var isValid = true;

            foreach (var item in reservedItems)
            {
                message = string.Format(TextsIde.DataLogger_ReservedNameMessage, item.DataLoggerName, item.ItemName);

                ErrorListService.AddNewCompilerError(message, false);
                isValid = false;
            }

            return isValid;
        }
    }
}
