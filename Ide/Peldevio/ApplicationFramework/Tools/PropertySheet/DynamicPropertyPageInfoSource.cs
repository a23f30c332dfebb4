/*
 * Describes a property page registered at run time: its title, the type name of its page control,
 * its first-page and apply-button options, and a predicate that decides for a given T whether the
 * page is active.
 */
using System;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    public class DynamicPropertyPageInfoSource<T> : IDynamicPropertyPageInfoSource<T>, IPropertyPageInfoSource
    {
        public DynamicPropertyPageInfoSource(Func<T, bool> isActiveTest, string typeName, string title, bool isFirstPage = false)
        {
            IsActiveTest = isActiveTest;
            Title = title;
            TypeName = typeName;
            IsFirstPage = isFirstPage;
        }

        public string Title { get; set; }
        public string TypeName { get; }
        public bool IsFirstPage { get; set; }
        public string DefaultProperty { get; set; }
        public bool ShowApplyButton { get; set; }
        public Func<T, bool> IsActiveTest { get; }
    }
}
