/*
 * Tracks edits to a bevel effect held in one dependency property. The constructors copy the
 * current value into a private BevelEffectInfo. The BevelStyle and BevelWidth setters edit that
 * copy and raise per-field change flags. Apply and Clear touch the owner only once a flag is set.
 * Clone passes the changed fields to a new instance bound to another owner. The explicit
 * IEffectsInfo members forward to the protected virtuals, so subclass overrides also take effect
 * through the interface.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Common.Bevel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    public class EffectsInfo : AppearanceInfo, IEffectsInfo
    {
        /// <summary>
        /// Working value, never null after construction: CloneEffect either clones the current
        /// value or creates a default one.
        /// </summary>
        private BevelEffectInfo _bevelEffectInfo;

        /// <summary>
        /// These flags are set only by the setters or by SetAllPropertiesChanged and are never
        /// reset here, so once set, every later Apply rewrites the property.
        /// </summary>
        private bool _isBevelStyleChanged;

        private bool _isBevelWidthChanged;

        public EffectsInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
            : base(dependencyObject, dependencyProperty)
        {
            CloneEffect(dependencyObject, dependencyProperty);
        }

        public EffectsInfo(
            DependencyObject dependencyObject,
            DependencyProperty dependencyProperty,
            BaseValueSource baseValueSource)
            : base(dependencyObject, dependencyProperty, baseValueSource)
        {
            CloneEffect(dependencyObject, dependencyProperty);
        }

        /// <summary>
        /// Any value that is not a BevelEffectInfo, including null, falls back to a new default
        /// BevelEffectInfo. Edits go to the result of Clone rather than to the object read from the
        /// property, so the owner sees them only when Apply writes it back.
        /// </summary>
        private void CloneEffect(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            var effect = dependencyObject.GetValue(dependencyProperty) as BevelEffectInfo;
            if (effect != null)
            {
                _bevelEffectInfo = effect.Clone() as BevelEffectInfo;
            }
            else
            {
                _bevelEffectInfo = new BevelEffectInfo();
            }
        }

        protected virtual bool IsBevelStyleChanged
        {
            get { return _isBevelStyleChanged; }
        }

        protected virtual bool IsBevelWidthChanged
        {
            get { return _isBevelWidthChanged; }
        }

        protected override bool IsChanged
        {
            get { return base.IsChanged || IsBevelStyleChanged || IsBevelWidthChanged; }
        }

        protected virtual BevelStyle BevelStyle
        {
            get { return _bevelEffectInfo.Style; }
            set
            {
                // Assigning the current style returns early and leaves the flag unset, so a no-op
                // edit never makes Apply write the property.
                if (_bevelEffectInfo.Style == value)
                {
                    return;
                }

                _bevelEffectInfo.Style = value;
                _isBevelStyleChanged = true;
            }
        }

        protected virtual double BevelWidth
        {
            get { return _bevelEffectInfo.Width; }
            set
            {
                // Exact double comparison: setting 2.0 on a width of 2.0 returns here, while 3.0
                // updates the copy and sets the flag.
                if (_bevelEffectInfo.Width == value)
                {
                    return;
                }

                _bevelEffectInfo.Width = value;
                _isBevelWidthChanged = true;
            }
        }

        /// <summary>
        /// Removes the whole local value, style and width together, not just the edited field, and
        /// only after at least one edit.
        /// </summary>
        protected override void Clear()
        {
            if (!_isBevelStyleChanged && !_isBevelWidthChanged)
            {
                return;
            }

            DependencyObject.ClearValue(DependencyProperty);
        }

        protected override void Apply()
        {
            if (!_isBevelStyleChanged && !_isBevelWidthChanged)
            {
                return;
            }

            // Writes the entire working object, so an unedited field is written too, carrying
            // whatever was copied at construction.
            DependencyObject.SetValue(DependencyProperty, _bevelEffectInfo);
        }

        /// <summary>
        /// The new instance starts from the new owner's current value, and only flagged fields are
        /// copied over. For example, a changed style with an unchanged width leaves the new owner's
        /// width as it was.
        /// </summary>
        protected override IAppearanceInfo Clone(DependencyObject newOwner, DependencyProperty dependencyProperty)
        {
            IEffectsInfo newInfo = new EffectsInfo(newOwner, dependencyProperty, BaseValueSource);
            if (IsBevelStyleChanged)
            {
                newInfo.BevelStyle = BevelStyle;
            }

            if (IsBevelWidthChanged)
            {
                newInfo.BevelWidth = BevelWidth;
            }

            return newInfo;
        }

        protected override void SetAllPropertiesChanged()
        {
            _isBevelStyleChanged = true;
            _isBevelWidthChanged = true;
        }

        public override string ToString()
        {
            return string.Format("Style : {0}, Width :{1}", BevelStyle, BevelWidth);
        }

        #region Implementation of IEffectsInfo

        BevelStyle IEffectsInfo.BevelStyle
        {
            get { return BevelStyle; }
            set { BevelStyle = value; }
        }

        double IEffectsInfo.BevelWidth
        {
            get { return BevelWidth; }
            set { BevelWidth = value; }
        }

        bool IEffectsInfo.IsBevelStyleChanged
        {
            get { return IsBevelStyleChanged; }
        }

        bool IEffectsInfo.IsBevelWidthChanged
        {
            get { return IsBevelWidthChanged; }
        }

        #endregion
    }
}
