/*
 * Checks whether a project's SNTP client uses the recommended cloud setup: the first SNTP client
 * project item must exist, be enabled and name pool.ntp.org as its server.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SNTP;

namespace Peldevio.ApplicationFramework.Common.Sntp
{
    public class TimeSynchronizationHelper
    {
        public static bool IsRecommendedTimeSyncConfigurationForCloud(IProjectItemFinder projectItemFinder)
        {
            var sntpClient = GetSntpClientInstance(projectItemFinder);
            // A missing or disabled client fails the check before the server name is read.
            if (sntpClient == null || !sntpClient.IsEnabled)
                return false;

            if (String.IsNullOrEmpty(sntpClient.ServerName))
                return false;
            // Case and surrounding whitespace are ignored, so " Pool.NTP.org " matches, but
            // "0.pool.ntp.org" does not.
            return "pool.ntp.org".Equals(sntpClient.ServerName.ToLower().Trim());
        }

        private static ISntpClientRootComponent GetSntpClientInstance(IProjectItemFinder projectItemFinder)
        {
            // Only the first matching project item is used. If none is registered, null is
            // returned.
            foreach (var projectItem in projectItemFinder.GetProjectItems(typeof(ISntpClientRootComponent)))
                return ((IProjectItem)projectItem).ContainedObject
                    as ISntpClientRootComponent;
            return null;
        }
    }
}
