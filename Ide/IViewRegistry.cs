using System;
using System.Windows;

/// <summary>
/// The view registry ViewRegistry implements and tools reach through the service container: view
/// selectors per element type, view factories per name, and the page applied to an element.
/// </summary>
internal interface IViewRegistry
{
    void RegisterViewSelector<T>(IViewSelector viewSelector) where T : FrameworkElement;

    void RegisterType(string key, Type type);

    void RegisterFactory(string key, Func<object> function);

    void ApplyPage(FrameworkElement s, string viewName);
}

/// <summary>
/// Puts a view into an element; the registry hands it null when no factory holds the page name.
/// </summary>
internal interface IViewSelector
{
    void SelectView(FrameworkElement element, FrameworkElement view);
}
