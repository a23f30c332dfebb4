/*
 * IDE side of the reference sample service. Initialize subscribes to the project manager's
 * ProjectOpened event. Each opened project whose origin is not New triggers a lookup of every
 * ReferenceSampleManager through the global reference service. The explicit interface member
 * DoSomethingIde forwards to the private DoSomething.
 */
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.ReferenceSample.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using ProjectOrigin = Peldevio.ApplicationFramework.Interfaces.Events.ProjectOriginEnum;

namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Service
{
    class ReferenceSampleServiceIde : ReferenceSampleService, IReferenceSampleServiceIde
    {

        public override void Initialize()
        {
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            // The handler is attached here, so projects opened before Initialize runs are not
            // handled.
            projectManager.ProjectOpened += ProjectManager_ProjectOpened;
        }

        private void DoSomething()
        {

        }

        void IReferenceSampleServiceIde.DoSomethingIde()
        {
            DoSomething();
        }

        private void ProjectManager_ProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            if (e.ProjectOrigin == ProjectOrigin.New)
                return;

            InitializeReferenceSample();
        }

        private void InitializeReferenceSample()
        {
            var globalReferenceService = ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>();
            // ToList runs the query once, so the emptiness check below does not enumerate it
            // again.
            var referenceSampleList = globalReferenceService.GetObjects<ReferenceSampleManager>(false).ToList();

            var isEmpty = !referenceSampleList.Any();
        }
    }
}
