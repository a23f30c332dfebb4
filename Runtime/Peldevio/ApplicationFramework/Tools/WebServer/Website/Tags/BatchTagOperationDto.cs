/*
 * Batch request body: tag names to read, name-value pairs to write, and a full-metadata flag.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags
{
    public class BatchTagOperationDto
    {
        public bool includeTagMetadata { get; set; }
        public IList<string> getTags { get; set; }
        public IList<TagValueDto> setTags { get; set; }
    }
}
