/*
 * Declares the contract for reading and writing the appearance of one FrameworkElement, exposed as
 * AdaptedObject. Fill, stroke, effects, effect and font settings travel as IAppearanceInfo
 * objects: each kind has a Get method and an Apply method keyed by property name, while GetInfo,
 * ApplyInfo, GetDefaultInfo and ApplyDefaultInfo do the same for any IAppearanceInfo type. The
 * settable default info properties sit next to string property names for fill, button background,
 * stroke, effects and effect, and GetDefaultPropertyName returns such a name for a given info
 * type.
 */
using System.Collections.Generic;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAppearanceAdapter
    {
        #region Properties

        string DefaultFillPropertyName { get; }
        string DefaultButtonBackgroundPropertyName { get; }
        string DefaultStrokePropertyName { get; }
        string DefaultEffectsPropertyName { get; }
        string DefaultEffectPropertyName { get; }

        /// <summary>
        /// Gets/Sets the default fill does not include button background fill infos.
        /// </summary>
        IFillInfo DefaultFillInfo { get; set; }

        List<IFillInfo> FillInfoList { get; }

        IButtonBackgroundFillInfo DefaultButtonBackgroundFillInfo { get; set; }


        IStrokeInfo DefaultStrokeInfo { get; set; }

        IEffectsInfo DefaultEffectsInfo { get; set; }
        IEffectInfo DefaultEffectInfo { get; set; }

        IFontInfo DefaultFontInfo { get; set; }

        FrameworkElement AdaptedObject { get; }
        #endregion

        #region Methods

        IFillInfo GetFillInfo(string propertyName);
        void ApplyFillInfo(string propertyName, IFillInfo modifiedFillInfo);

        IStrokeInfo GetStrokeInfo(string propertyName);
        void ApplyStrokeInfo(string propertyName, IStrokeInfo modifiedStrokeInfo);

        IEffectsInfo GetEffectsInfo(string propertyName);
        void ApplyEffectsInfo(string propertyName, IEffectsInfo modifiedEffectsInfo);

        IEffectInfo GetEffectInfo(string propertyName);
        void ApplyEffectInfo(string propertyName, IEffectInfo modifiedEffectInfo);

        /// <summary>
        /// This overload takes no property name, and ApplyFontInfo likewise takes none, unlike the
        /// Apply methods for the other kinds.
        /// </summary>
        IFontInfo GetFontInfo();
        IFontInfo GetFontInfo(string propertyName);
        void ApplyFontInfo(IFontInfo modifiedFontInfo);

        T GetDefaultInfo<T>() where T : IAppearanceInfo;
        void ApplyDefaultInfo<T>(T modifiedInfo) where T : IAppearanceInfo;

        T GetInfo<T>(string propertyName) where T : IAppearanceInfo;
        void ApplyInfo<T>(string propertyName, T appearanceInfo) where T : IAppearanceInfo;

        /// <summary>
        /// IncreaseFontSize
        /// terminal screens will ignore this call
        /// </summary>
        void IncreaseFontSize();

        /// <summary>
        /// DecreaseFontSize
        /// terminal screens will ignore this call
        /// </summary>
        void DecreaseFontSize();

        void RevertAppearance();
        void CommitAppearance();

        /// <summary>
        /// Unlike the other methods, this one takes its target object and property name explicitly
        /// instead of acting on AdaptedObject.
        /// </summary>
        void ClearAppearance(DependencyObject dependencyObject, string dependencyPropertyName);

        string GetDefaultPropertyName<T>() where T : IAppearanceInfo;
        #endregion
    }
}
