/*
 * Batch response body holding one tag or tag-value object per requested read.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags
{
    public class BatchTagOperationResultDto
    {
        public IList<object> tags { get; set; }
    }
}
