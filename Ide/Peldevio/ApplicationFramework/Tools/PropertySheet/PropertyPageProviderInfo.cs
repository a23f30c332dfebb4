/*
 * Immutable description of one property page: its displayed title, the control type that renders
 * it, whether it comes first, the property selected by default, and whether an Apply button shows.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    public class PropertyPageProviderInfo : IPropertyPageInfo
    {
        public PropertyPageProviderInfo(string title, Type controlType, bool isFirstPage, string defaultProperty, bool showApplyButton)
        {
            Title = title;
            ControlType = controlType;
            IsFirstPage = isFirstPage;
            DefaultProperty = defaultProperty;
            ShowApplyButton = showApplyButton;
        }

        public string Title { get; }
        public Type ControlType { get; }
        public bool IsFirstPage { get; }
        public string DefaultProperty { get; }
        public bool ShowApplyButton { get; }
    }
}
