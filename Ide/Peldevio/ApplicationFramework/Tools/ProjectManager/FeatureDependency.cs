namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// This class manages the dependent feature for IX Designers.
    /// </summary>
    public class FeatureDependency : IFeatureDependency
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureDependency"/> class.
        /// </summary>
        public FeatureDependency()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureDependency"/> class.
        /// </summary>
        /// <param name="typeOfFeature">The type of feature.</param>
        /// <param name="friendlyName">Name of the friendly.</param>
        /// <param name="featureGuid">The feature unique identifier.</param>
        /// <param name="isEssential">if set to <c>true</c> [is essential].</param>
        public FeatureDependency(Type typeOfFeature, string friendlyName, Guid featureGuid, bool isEssential)
        {
            // All properties are settable, so an instance made with the parameterless constructor
            // has null type, name and hash until they are assigned.
            this.TypeOfFeature = typeOfFeature;
            this.FriendlyName = friendlyName;
            // Only the MD5 hash of the GUID's default string form is stored, not the GUID itself.
            // A GUID formatted any other way hashes differently.
            this.Md5Hash = Md5Helper.CalculateMd5Hash(featureGuid.ToString());
            this.IsEssential = isEssential;
        }

        /// <summary>
        /// Gets or sets the type of the feature.
        /// </summary>
        /// <value>
        /// The type of the feature.
        /// </value>
        public Type TypeOfFeature { get; set; }

        /// <summary>
        /// Gets or sets the name of the friendly.
        /// </summary>
        /// <value>
        /// The name of the friendly.
        /// </value>
        public string FriendlyName { get; set; }

        /// <summary>
        /// Gets or sets the md5 hash.
        /// </summary>
        /// <value>
        /// The md5 hash.
        /// </value>
        public string Md5Hash { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is essential.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is essential; otherwise, <c>false</c>.
        /// </value>
        public bool IsEssential { get; set; }
    }
}
