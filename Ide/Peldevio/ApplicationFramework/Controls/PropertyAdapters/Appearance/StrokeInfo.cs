/*
 * Extends brush tracking for a stroke property with a paired thickness property, found by name
 * from the stroke property's name. Construction resolves that property and reads its current value
 * into a double. The Thickness setter edits that double only while the property exists and has no
 * binding. Apply and Clear handle the brush through the base class before writing or clearing
 * thickness. Values pass between the double and the property's own type through TypeDescriptor
 * converters in both directions.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;
using System.Windows.Media;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    public class StrokeInfo : BrushInfo, IStrokeInfo
    {
        /// <summary>
        /// Resolved at construction but used only inside IsThicknessBinded, once on each check.
        /// </summary>
        private ILazy<IPropertyBinderFactory> _lazyPropertyBinderFactory;
        /// <summary>
        /// Null when no matching thickness property exists; the thickness is then never writable,
        /// changed or applied.
        /// </summary>
        private DependencyProperty _thicknessDependencyProperty;
        private double _thickness;
        private bool _isThicknessChanged;

        public StrokeInfo(DependencyObject dependencyObject, DependencyProperty strokeDependencyProperty)
            : base(dependencyObject, strokeDependencyProperty)
        {
            CloneStroke(dependencyObject, strokeDependencyProperty);
        }

        public StrokeInfo(
            DependencyObject dependencyObject,
            DependencyProperty strokeDependencyProperty,
            BaseValueSource baseValueSource)
            : base(dependencyObject, strokeDependencyProperty, baseValueSource)
        {
            CloneStroke(dependencyObject, strokeDependencyProperty);
        }

        /// <summary>
        /// The thickness property must be resolved before it is read. When none is found,
        /// _thickness stays 0.
        /// </summary>
        private void CloneStroke(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            _lazyPropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
            _thicknessDependencyProperty = GetThicknessDependencyProperty(dependencyProperty);

            if (!HasThicknessDependencyProperty)
            {
                return;
            }

            object value = dependencyObject.GetValue(_thicknessDependencyProperty);
            SetThickness(value);
        }

        protected virtual double Thickness
        {
            get { return _thickness; }
            // Writes to a missing or bound thickness are dropped silently, and an equal value
            // leaves the flag unset, so Apply never overwrites a binding or rewrites an unchanged
            // value.
            set
            {
                if (!IsThicknessWritable)
                {
                    return;
                }

                if (_thickness == value)
                {
                    return;
                }

                _thickness = value;
                _isThicknessChanged = true;
            }
        }

        /// <summary>
        /// Keeps the text before the last "Stroke" and appends "StrokeThickness", so "BorderStroke"
        /// gives "BorderStrokeThickness". A name without "Stroke", such as "Fill", keeps its whole
        /// text and looks up "FillStrokeThickness".
        /// </summary>
        private DependencyProperty GetThicknessDependencyProperty(DependencyProperty dependencyProperty)
        {
            string propertyName = dependencyProperty.Name;

            int index = propertyName.LastIndexOf("Stroke");
            
            // Index 0 (the name starts with "Stroke") leaves an empty prefix, so "Stroke" maps to
            // "StrokeThickness".
            if (index >= 0)
            {
                propertyName = propertyName.Substring(0, index);
            }

            string strokeThicknessPropertyName = propertyName + "StrokeThickness";

            // The lookup runs against the owner; a null result means there is no thickness
            // property.
            return AppearanceAdapter.GetDependencyProperty(strokeThicknessPropertyName, DependencyObject);
        }

        private bool IsThicknessBinded
        {
            get
            {
                // The binder may be null, in which case the thickness counts as unbound.
                IPropertyBinder propertyBinder = _lazyPropertyBinderFactory.Value.GetPropertyBinder(DependencyObject);

                if (propertyBinder != null &&
                    propertyBinder.GetBinding(DependencyObject, ThicknessDependencyProperty.Name) != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Turns the stored double into the given property type when that type's converter accepts
        /// a double; otherwise it returns the double itself.
        /// </summary>
        private object ConvertFrom(Type type)
        {
            var typeConverter = TypeDescriptor.GetConverter(type);
            if (typeConverter != null)
            {
                if (typeConverter.CanConvertFrom(typeof(double)))
                {
                    return typeConverter.ConvertFrom(_thickness);
                }
            }

            return _thickness;
        }

        /// <summary>
        /// Reverse of ConvertFrom: converts the value read from the property to double when its
        /// converter can, otherwise unboxes it as a double.
        /// </summary>
        private void SetThickness(object value)
        {
            var typeConverter = TypeDescriptor.GetConverter(value);
            if (typeConverter != null)
            {
                if (typeConverter.CanConvertTo(_thickness.GetType()))
                {
                    _thickness = (double)typeConverter.ConvertTo(value, _thickness.GetType());
                    return;
                }
            }

            _thickness = (double)value;
        }

        protected virtual bool IsThicknessWritable
        {
            get
            {
                if (HasThicknessDependencyProperty)
                {
                    return !IsThicknessBinded;
                }

                return false;
            }
        }

        private bool HasThicknessDependencyProperty
        {
            get { return _thicknessDependencyProperty != null; }
        }

        bool IStrokeInfo.IsThicknessWritable
        {
            get { return IsThicknessWritable; }
        }

        bool IStrokeInfo.IsThicknessChanged
        {
            get { return IsThicknessChanged; }
        }

        DependencyProperty IStrokeInfo.ThicknessDependencyProperty
        {
            get { return ThicknessDependencyProperty; }
        }

        double IStrokeInfo.Thickness
        {
            get { return Thickness; }
            set { Thickness = value; }
        }

        protected virtual bool IsThicknessChanged
        {
            get { return _isThicknessChanged; }
        }

        protected override bool IsChanged
        {
            get { return base.IsChanged || IsThicknessChanged; }
        }

        /// <summary>
        /// The copy resolves its own thickness property on newOwner, so a copied Thickness is
        /// dropped there if that property is missing or bound.
        /// </summary>
        protected override IAppearanceInfo Clone(DependencyObject newOwner, DependencyProperty dependencyProperty)
        {
            IStrokeInfo result = new StrokeInfo(newOwner, dependencyProperty, BaseValueSource);

            if (IsBrushChanged)
            {
                ((IBrushInfo)result).Brush = Brush;
            }

            if (IsThicknessChanged)
            {
                result.Thickness = Thickness;
            }

            return result;
        }

        /// <summary>
        /// Thickness is marked only when writable, so applying every property leaves bound or
        /// missing thickness properties alone.
        /// </summary>
        protected override void SetAllPropertiesChanged()
        {
            base.SetAllPropertiesChanged();
            if (IsThicknessWritable)
            {
                _isThicknessChanged = true;
            }
        }

        /// <summary>
        /// The brush is cleared first through the base class; the thickness is cleared only if it
        /// was edited.
        /// </summary>
        protected override void Clear()
        {
            base.Clear();
            if (!IsThicknessChanged)
            {
                return;
            }

            DependencyObject.ClearValue(_thicknessDependencyProperty);
        }

        protected override void Apply()
        {
            base.Apply();
            if (!IsThicknessChanged)
            {
                return;
            }

            // Converted to the property's own type before SetValue, because the thickness
            // property's type need not be double.
            object valueToSet = ConvertFrom(_thicknessDependencyProperty.PropertyType);
            DependencyObject.SetValue(_thicknessDependencyProperty, valueToSet);
        }

        protected virtual DependencyProperty ThicknessDependencyProperty
        {
            get { return _thicknessDependencyProperty; }
        }
    }
}
