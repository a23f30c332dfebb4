using System;
using System.Collections.Generic;

namespace Core.Api.Feature
{
	/// <summary>
	/// The designer's feature security service: lists, enables and disables the registered features
	/// and tells about changes of their state.
	/// </summary>
	public interface IFeatureSecurityServiceIde : IFeatureSecurityService
	{
		IEnumerable<IFeature> GetAllFeatures();

		IEnumerable<ISecuredFeature> GetAllActiveFeatures();

		IEnumerable<IFeature> GetAllFeaturesNotBranded();

		bool FeatureExists<TFeature>() where TFeature : IFeature;

		bool FeatureExists(Guid internalId);

		bool AddFeatureKey(Guid featureId);

		bool RemoveFeature(Guid featureId);

		void SubscribeOnIsEnabledChanged<TTypeOfFeature>(EventHandler<IsEnabledChangedEventArgs> handler) where TTypeOfFeature : IFeature;

		void UnsubscribeOnIsEnabledChanged<TTypeOfFeature>(EventHandler<IsEnabledChangedEventArgs> handler) where TTypeOfFeature : IFeature;

		void SubscribeOnIsEnabledChanged(Type type, EventHandler<IsEnabledChangedEventArgs> handler);

		void UnsubscribeOnIsEnabledChanged(Type type, EventHandler<IsEnabledChangedEventArgs> handler);

		void Disable<TTypeOfFeature>() where TTypeOfFeature : IFeature;

		void Enable<TTypeOfFeature>() where TTypeOfFeature : IFeature;

		void SetEnabled<TTypeOfFeature>(bool isEnabled) where TTypeOfFeature : IFeature;

		void SetEnabled(IFeature feature, bool isEnabled);

		/// <summary>
		/// True while the service can answer.
		/// </summary>
		bool IsAlive { get; }

		/// <summary>
		/// Raised for features that are enabled together although they exclude each other.
		/// </summary>
		event EventHandler<MutuallyExclusiveFeatureViolationEventArgs> MutuallyExclusiveFeatureViolation;
	}
}
