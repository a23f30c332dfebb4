using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.ReferenceSample.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Service
{
    /// <summary>
    /// Service to sample service for GlobalReferenceService. SampleAction shows how the service can be used to get or save the data from the GlobalReferences.xml file. 
    /// </summary>
    public class ReferenceSampleService : IReferenceSampleService
    {
        private IMessageBoxServiceCF m_MessageBox;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public virtual void Initialize()
        {
            this.m_MessageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
        }

        /// <summary>
        /// Shows all <see cref="ReferenceSampleManager"/>s saved in the GlobalReferences.xml in a message box.
        /// This way you can check if the mapping is correct.
        /// </summary>
        protected virtual void SampleAction()
        {
            IEnumerable<ReferenceSampleManager> referenceSampleManagers = ServiceContainerCF.GetService<IGlobalReferenceService>().GetObjects<ReferenceSampleManager>(true);
            if (!referenceSampleManagers.Any())
            {
                this.m_MessageBox.Show(TextsCF.SampleServiceMessageBoxNoReferenceSampleManagerMessage);
                return;
            }
            foreach (ReferenceSampleManager referenceSampleManager in referenceSampleManagers)
            {
                this.m_MessageBox.Show(string.Format(TextsCF.SampleServiceMessageBoxReferenceSampleManagerFoundMessage, ((RootComponent)referenceSampleManager).Name, referenceSampleManager.Description));
                // you can access all properties that are saved under the xml element that represent the ReferenceSampleManager
            }

            // You can also save an object to the GlobalReferences.xml in the same manner 'SampleAction' reads the data from it
        }

        /// <summary>
        /// Just another method which will be overwritten, to display the replacement steps
        /// </summary>
        protected virtual void DoSomething()
        {
        }

        /// <summary>
        /// Shows all <see cref="ReferenceSampleManager"/>s saved in the GlobalReferences.xml in a message box.
        /// This way you can check if the mapping is correct.
        /// </summary>
        [DebuggerStepThrough]
        void IReferenceSampleService.SampleAction()
        {
            this.SampleAction();
        }

        [DebuggerStepThrough]
        void IReferenceSampleService.DoSomething()
        {
            this.DoSomething();
        }
    }
}
