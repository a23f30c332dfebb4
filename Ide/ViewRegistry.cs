using System;
using System.Collections.Generic;
using System.Windows;
using Core.Api.Service;
using Core.Utilities.Assertion;

/// <summary>
/// Registry of view selectors and view factories. Elements get their view applied
/// through the PageName attached property.
/// </summary>
internal class ViewRegistry : IViewRegistry
{
    public static readonly System.Windows.DependencyProperty PageNameProperty =
        System.Windows.DependencyProperty.RegisterAttached("ViewName", typeof(string), typeof(ViewRegistry), new PropertyMetadata(new System.Windows.PropertyChangedCallback(PageNamePropertyChange)));

    readonly Dictionary<Type, IViewSelector> viewSelectorRegistry;
    readonly Dictionary<string, ViewFactory> viewFactoryRegistry;

    /// <summary>Encapsulates a delegate that returns a <see cref="FrameworkElement"/> to be used as the factory</summary>
    class ViewFactory
    {
        readonly Func<object> viewGenerator;

        public ViewFactory(Func<object> viewGenerator)
        {
            Assert.IsNotNull(viewGenerator, "viewGenerator");
            this.viewGenerator = viewGenerator;
        }

        /// <summary>Creates a new view from the factory delegate.</summary>
        public FrameworkElement CreateView() => (FrameworkElement)this.viewGenerator();
    }

    #region Constructor

    /// <summary>Creates the empty selector and factory registries</summary>
    public ViewRegistry()
    {
        viewSelectorRegistry = new Dictionary<Type, IViewSelector>();
        viewFactoryRegistry = new Dictionary<string, ViewFactory>();
    }

    #endregion

    #region Attached Property: PageNameProperty

    /// <summary>Getter for the PageName Attached Dependancy property</summary>
    public static string GetPageName(DependencyObject d)
    {
        Assert.IsNotNull(d, "d");

        return (string)d.GetValue(PageNameProperty);
    }

    /// <summary>Setter for the PageName Attached Dependancy property.</summary>
    public static void SetPageName(DependencyObject d, string value)
    {
        Assert.IsNotNull(d, "d");
        Assert.IsNotNullOrEmpty(value, "value");

        d.SetValue(PageNameProperty, value);
    }

    #endregion

    #region Methods

    /// <see cref="IViewRegistry.RegisterViewSelector{T}"/>
    public void RegisterViewSelector<T>(IViewSelector viewSelector)
        where T : FrameworkElement
    {
        Assert.IsFalse(viewSelectorRegistry.ContainsKey(typeof(T)), "Already contained as a key");

        viewSelectorRegistry[typeof(T)] = viewSelector;
    }

    /// <see cref="IViewRegistry.RegisterType"/>
    public void RegisterType(string key, Type type)
    {
        Assert.IsNotNullOrEmpty(key, "key");
        Assert.IsNotNull(type, "type");

        RegisterFactory(key, () => Activator.CreateInstance(type));
    }

    /// <see cref="IViewRegistry.RegisterFactory"/>
    public void RegisterFactory(string key, Func<object> function)
    {
        Assert.IsNotNullOrEmpty(key, "name");
        Assert.IsNotNull(function, "function");

        viewFactoryRegistry[key] = new ViewFactory(function);
    }

    /// <see cref="IViewRegistry.ApplyPage(FrameworkElement,string)"/>
    public void ApplyPage(FrameworkElement s, string viewName)
    {
        Assert.IsNotNull(s, "s");
        Assert.IsNotNullOrEmpty(viewName, "viewName");

        IViewSelector viewSelector;
        if (false == this.viewSelectorRegistry.TryGetValue(s.GetType(), out viewSelector))
        {
            throw new ArgumentException(System.StringExtensions.InvariantFormat("Could not find the selector for {0}", new object[] { s }), "s");
        }

        ViewFactory viewFactory;
        if (false == this.viewFactoryRegistry.TryGetValue(viewName, out viewFactory))
        {
            viewSelector.SelectView(s, null);
            return;
        }

        viewSelector.SelectView(s, viewFactory.CreateView());
    }

    /// <summary>Method set as a callback for when the PageNameProperty property changes value</summary>
    static void PageNamePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        FrameworkElement s = (FrameworkElement)d;

        string viewName = (string)e.NewValue;

        ServiceContainerCF.GetService<IViewRegistry>().ApplyPage(s, viewName);
    }

    #endregion
}
