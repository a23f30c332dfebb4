using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Core.Api.GlobalReference;
using Core.Component.Engine.Design;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// IGlobalReferenceService를 IReferenceProvider에 매팽해주는 실제 Adpater Class. 
    /// Global Reference를 사용하도록 모듈이 생성되면 System.ComponentModel.Design.IReferenceService Service로 등록되는 Object가 변경되므로 Adpater Class 필요
    /// </summary>
    internal sealed class GlobalReferenceToReferenceAdapter : IReferenceProvider
    {
        #region Member
        /// <summary>
        /// GlobalReferenceService. 
        /// </summary>
        private readonly IGlobalReferenceService globalReferenceService;
        #endregion Member

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the GlobalReferenceToReferenceAdapter class. 
        /// </summary>
        /// <param name="referenceService">IGlobalReferenceService instance. </param>
        public GlobalReferenceToReferenceAdapter(IGlobalReferenceService referenceService)
        {
            // Null is rejected here because every lookup is forwarded to this service.
            Assert.IsNotNull(referenceService);
            this.globalReferenceService = referenceService;
        }
        #endregion Constructor

        #region IReferenceProvider
        /// <summary>
        /// Get full name the passed element.
        /// </summary>
        /// <param name="element">element to extract full name.</param>
        /// <returns>a <see cref="string"/> full name.</returns>
        string IReferenceProvider.GetFullName(object element)
        {
            return GetFullName(element);
        }

        /// <summary>
        /// Get full name the passed element.
        /// </summary>
        /// <param name="element">element to extract full name.</param>
        /// <returns>a <see cref="string"/> full name.</returns>
        private static string GetFullName(object element)
        {
            string variableName = ElementHelper.GetVariableName(element);
            // A variable name becomes a reference of the form "@name"; for example "Tank1" becomes
            // "@Tank1". An element without a variable name maps to an empty string, not null.
            return !string.IsNullOrEmpty(variableName) ? "@" + variableName : string.Empty;
        }

        /// <summary>
        /// Gets an element searched by the string.
        /// </summary>
        /// <param name="name">element name to search.</param>
        /// <returns>an <see cref="object"/>.</returns>
        object IReferenceProvider.GetObject(string name)
        {
            // The name is handed on unchanged, so it must be in the form the global reference
            // service expects.
            return this.globalReferenceService.GetObject<object>(name);
        }

        /// <summary>
        /// Gets search result for all elements.
        /// </summary>
        /// <returns>an array of <see cref="object"/>.</returns>
        object[] IReferenceProvider.Objects
        {
            // The argument true is passed on each read, and a fresh result is fetched every time
            // instead of a stored one.
            get { return this.globalReferenceService.GetObjects<object>(true); }
        }
        #endregion IReferenceProvider
    }
}
