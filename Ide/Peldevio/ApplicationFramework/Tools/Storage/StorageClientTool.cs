/*
 * Adds nothing to StorageClientToolCF except its DependentUpon attribute, which names the message
 * box, system tag and database tools as dependencies.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using Peldevio.ApplicationFramework.Tools.SystemTag;

namespace Peldevio.ApplicationFramework.Tools.Storage
{
    [DependentUpon(new []{typeof(MessageBoxTool), typeof(SystemTagTool), typeof(DatabaseTool)})]
    public sealed class StorageClientTool : StorageClientToolCF
    {

    }
}
