namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	/// <summary>
	/// This class removes Feature requirement for an element.
	/// </summary>
	public abstract class RemoveFeatureRequirementConverter : IDeprecatedFeaturesInfo
	{
		private const string FeatureDependency = "FeatureDependencies";
		private const string FeatureMD5Hash = "Md5Hash";

		/// <inheritdoc />
		public abstract IReadOnlyList<string> FeatureHashes { get; }

		/// <summary>
		/// Removes the features.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <returns> Returns <c>true</c> if removed; otherwise, <c>false</c>. </returns>
		protected bool RemoveFeatures(XDocument document)
		{
			// Only the first FeatureDependencies element is searched; any later ones keep their
			// entries.
			var featureDependencies = document.Descendants(FeatureDependency).FirstOrDefault();
			if (featureDependencies == null)
			{
				// A document without feature dependencies counts as success, and this method never
				// returns false.
				return true;
			}

			foreach (var md5 in this.FeatureHashes)
			{
				var featureHashElements = featureDependencies
					.Descendants()
					.Where(
						x =>
						{
							var md5HashAttribute = x.Attribute(FeatureMD5Hash);
							return md5HashAttribute != null && md5HashAttribute.Value == md5;
						})
					.ToList();
				featureHashElements.Each(i => i.Remove());
			}

			return true;
		}
	}
}
