/*
 * Decides whether the browse button for a database backup action is enabled. It is always on for
 * non-PC terminals, and on a PC only when the selected target is neither SdCard nor
 * SdCardRecovery.
 */
using Core.Api.Actions.Interfaces;
using static Peldevio.ApplicationFramework.Tools.Database.DatabaseBackupService;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Database.BackupDatabases
{
    internal static class DatabaseBackupActionValidator
    {
        public static bool CanEnableBrowseButton(object actionObj, object terminalObj)
        {
            // Both casts throw InvalidCastException when the arguments are not an IAction and an
            // ITerminal.
            var databaseBackupAction = (IAction)actionObj;
            var terminal = (ITerminal)terminalObj;
            if (!terminal.IsPC)
            {
                return true;
            }

            var mySelectTarget = (string)databaseBackupAction.ActionMethodInfo.ActionParameterInfo[(int)Targets.SdCardRecovery].Value;
            if (mySelectTarget == Targets.SdCardRecovery.ToString())
            {
                return false;
            }
            return mySelectTarget != Targets.SdCard.ToString();
        }
    }
}
