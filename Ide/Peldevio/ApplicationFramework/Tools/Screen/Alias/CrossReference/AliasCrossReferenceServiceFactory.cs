/*
 * Builds the alias cross-reference service once: an instance renamer fed with the rename and query
 * services from ServiceContainerCF, plus a data-item reference updater, both joined behind a
 * facade.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Tools.Screen.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias.CrossReference
{
    static class AliasCrossReferenceServiceFactory
    {
        public static IAliasCrossReferenceService CreateAliasInstanceReferenceService()
        {
            // A second call throws InvalidOperationException, and because the flag is set before
            // the objects are built, even a first call that fails blocks every later one.
            EnsureNotCreated();
            
            var instanceRenamer = new AliasInstanceRenamer(
                ServiceContainerCF.GetServiceLazy<ICrossReferenceRenameService>(),
                ServiceContainerCF.GetServiceLazy<ICrossReferenceQueryService>());
            var referenceUpdater = new AliasToDataItemReferenceUpdater();
            return new AliasCrossReferenceFacade(instanceRenamer, referenceUpdater);
        }

        private static void EnsureNotCreated()
        {
            if (isCreated)
                throw new InvalidOperationException("Attempt to create instance more then once. Is not Singleton!");
            isCreated = true;
        }
        
        /// <summary>
        /// Static, so it is shared by all callers and is never reset here.
        /// </summary>
        private static bool isCreated;
    }
}
