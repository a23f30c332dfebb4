/*
 * Exposes tags from the cached data item service. Get returns a TagDto, or NotFound or Forbidden.
 * GetAllTagNames lists names, and Put writes a value. Each tag read or written is first added to a
 * single TimeLimitedLifetimeContext owned by the handler, with a 60-second lifetime. The same
 * context is passed to the service on each call.
 */
using System;
using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CachedDataItem;
using Peldevio.ApplicationFramework.Tools.CachedDataItem;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags
{
	public class TagsHandler
	{
		private readonly ICachedDataItemService _cachedDataItemService;
		private readonly TimeLimitedLifetimeContext _timeLimitedLifetimeContext;
		internal const double CIP_HTTPD_CLIENT_LIFE_TIME_SECONDS = 60;

		public TagsHandler() : this(ServiceContainerCF.GetService<ICachedDataItemService>()) { }

		internal TagsHandler(ICachedDataItemService cachedDataItemService)
		{
			this._cachedDataItemService = cachedDataItemService;
			_timeLimitedLifetimeContext = new TimeLimitedLifetimeContext(TimeSpan.FromSeconds(CIP_HTTPD_CLIENT_LIFE_TIME_SECONDS));
		}

		public object Get(string tagName)
		{
			IDataItemProxy tagProxy;
			if (!_cachedDataItemService.Exists(tagName))
			{
				return OperationResult.NotFound();
			}
			// Added to the context before GetTag, which receives that same context.
			_timeLimitedLifetimeContext.AddItem(tagName);
			tagProxy = _cachedDataItemService.GetTag(tagName, _timeLimitedLifetimeContext);
			// A tag that exists can still come back as a null proxy, and that case is reported as
			// Forbidden rather than NotFound.
			if (tagProxy == null)
			{
				return OperationResult.Forbidden();
			}
			return DtoFactory.ToTagDto(tagProxy);
		}

		public IEnumerable<string> GetAllTagNames()
		{
			return _cachedDataItemService.GetAllTagNames();
		}

		public object Put(TagValueDto tag)
		{
			// A null or empty name gives BadRequest before the context or the service is touched.
			if (string.IsNullOrEmpty(tag.name))
			{
				return OperationResult.BadRequest();
			}
			_timeLimitedLifetimeContext.AddItem(tag.name);
			_cachedDataItemService.SetTagValue(tag.name, new VariantValue(tag.value), _timeLimitedLifetimeContext);

			// A successful write returns null rather than an OperationResult.
			return null;
		}
	}
}
