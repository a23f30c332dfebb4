/*
 * Turns tag names into values for a report. The constructor only stores the name list and the
 * services. The first ResolveValue call builds the name-to-tag map: it looks each name up, then
 * reads all the found tags in one batch. Later calls reuse that map. Each lookup gives one of four
 * results: a value typed by the tag's data type, "####" for an unknown tag or bad quality, or an
 * empty string if reading throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Core.Utilities.Assertion;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
    public class ReportTagValueResolver
    {
        /// <summary>
        /// Both placeholders hold the same text, so a missing tag and an untrusted value look the
        /// same in the report.
        /// </summary>
        public const string ReportValueForNonTrustedTagValue = "####";
        public const string ReportValueForNonFoundTag = "####";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ReportTagValueResolver));

        /// <summary>
        /// Built by CreatePreCachedTagReferences only when Value is first read, not in the
        /// constructor.
        /// </summary>
        private readonly LazyCF<IDictionary<string, IBasicTag>> _preCachedTagReferences;
        private readonly IBatchService _batchService;
        private readonly IEnumerable<string> _preCacheTagNames;
        private readonly ILazy<IGlobalReferenceService> _globalReferenceService;

        public ReportTagValueResolver(IEnumerable<string> preCacheTagNames) : this(preCacheTagNames,
            ServiceContainerCF.GetService<IBatchService>(), ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public ReportTagValueResolver(IEnumerable<string> preCacheTagNames, IBatchService batchService, ILazy<IGlobalReferenceService> globalReferenceService)
        {
            // These checks reject design mode and null dependencies before any field is assigned.
            Assert.IsTrue(!PeldevioDesignerProperties.IsInDesignMode, "Designmode ...");
            Assert.IsNotNull(preCacheTagNames, "Could not obtain necessary services ...");
            Assert.IsNotNull(batchService, "Could not obtain necessary services ...");
            Assert.IsNotNull(globalReferenceService, "Could not obtain necessary services ...");
            _batchService = batchService;
            _preCacheTagNames = preCacheTagNames;
            _globalReferenceService = globalReferenceService;
            _preCachedTagReferences = new LazyCF<IDictionary<string, IBasicTag>>(CreatePreCachedTagReferences);
        }

        public object ResolveValue(string tagName)
        {
            return ResolveValueInternal(tagName);
        }

        private object ResolveValueInternal(string tagName)
        {
            // Keys are the names as passed in, not the prefixed form used for lookup.
            if (!_preCachedTagReferences.Value.ContainsKey(tagName))
            {
                return ReportValueForNonFoundTag;
            }

            try
            {
                var tag = _preCachedTagReferences.Value[tagName];
                object result;

                // A tag that isn't an IValue, or a value that isn't a VariantValue, throws here
                // and ends up in the catch below.
                var value = (VariantValue)((IValue)tag).Value;

                if (value.Quality == Core.Api.DataSource.DataQuality.Bad)
                {
                    return ReportValueForNonTrustedTagValue;
                }

                // VT_EMPTY is read as an integer like the integer types, and unlisted types return
                // the VariantValue itself.
                switch (tag.GlobalDataTypeOrDataTypeIfDefault)
                {
                    case Interop.DataSource.BEDATATYPE.VT_BOOL:
                        result = value.Bool;
                        break;
                    case Interop.DataSource.BEDATATYPE.VT_EMPTY:
                        result = value.Int;
                        break;
                    case Interop.DataSource.BEDATATYPE.VT_I2:
                    case Interop.DataSource.BEDATATYPE.VT_I4:
                    case Interop.DataSource.BEDATATYPE.VT_BIT:
                        result = value.Int;
                        break;
                    case Interop.DataSource.BEDATATYPE.VT_UI2:
                    case Interop.DataSource.BEDATATYPE.VT_UI4:
                        result = value.UInt;
                        break;
                    case Interop.DataSource.BEDATATYPE.VT_R4:
                    case Interop.DataSource.BEDATATYPE.VT_R8:
                        result = value.Double;
                        break;
                    case Interop.DataSource.BEDATATYPE.VT_BSTR:
                        result = value.String;
                        break;
                    case Interop.DataSource.BEDATATYPE.VT_DATE:
                        result = value.DateTime;
                        break;
                    default:
                        result = value;
                        break;
                }

                return result;
            }
            catch (Exception exception)
            {
                Logger.Error("Could not read the value of the tag", exception);
                // A failed read gives an empty string, which differs from the "####" placeholders.
                return string.Empty;
            }
        }

        private IDictionary<string, IBasicTag> CreatePreCachedTagReferences()
        {
            var result = new Dictionary<string, IBasicTag>();

            foreach (var tagName in _preCacheTagNames)
            {
                var name = tagName;
                // Names get the prefix only if they lack it, so "Motor1" is looked up as
                // @"\\This\Motor1" but stored under "Motor1".
                if (!name.StartsWith(@"\\This\"))
                {
                    name = @"\\This\" + name;
                }

                var tag = _globalReferenceService.Value.GetObject<IBasicTag>(name);
                // Names that resolve to nothing are left out, so they later count as not found.
                // For a repeated name, only the first entry is kept.
                if (tag != null && !result.ContainsKey(tagName))
                {
                    result.Add(tagName, tag);
                }
            }

            // The batch is scoped to the controllers used by the found tags that are
            // IConnectableTag.
            var dataSourceContainers = _batchService.GetControllersInUse(result.Values.OfType<IConnectableTag>());

            // Every BatchRead is issued between BatchStart and BatchCommit on the same containers.
            // This is what makes the reads one batch and not separate requests.
            _batchService.BatchStart(dataSourceContainers);
            foreach (var tag in result.Values)
            {
                ((IConnectableTag)tag).BatchRead();
            }

            _batchService.BatchCommit(dataSourceContainers);

            return result;
        }
    }
}
