/*
 * Wraps the container an element sits in behind IElementOwner, so callers can take an element out,
 * remember its index, put it back at that index and find the enclosing ElementCanvas. Create picks
 * the wrapper from the owner's type: an ElementCanvas uses its Children collection and a Group its
 * Items collection. Any other owner type raises an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Screen;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Photographing
{
  /// <summary>
  /// Used by <see cref="ElementContainer"/> to remember which panel each Element came from,
  /// and where it was in that Panel.  Foribly takes an element out of its current parent.
  /// </summary>
  static class ElementOwnerFactory
  {
    public static IElementOwner Create(DependencyObject owner)
    {
      {
        var elementCanvas = owner as ElementCanvas;
        if (elementCanvas != null)
        {
          return new ElementCanvasElementOwner(elementCanvas);
        }
      }

      {
        var group = owner as Group;
        if (@group != null)
        {
          return new GroupElementOwner(@group);
        }
      }

      throw new Exception("Unexpected owner type: " + owner.GetType().FullName);
    }
  }

  interface IElementOwner
  {
    /// <summary>
    /// The index should be one returned by RemoveAndGetIndex; it restores the old position only if
    /// the sibling list has not changed since.
    /// </summary>
    void ReinsertAt(int index, FrameworkElement element);
    /// <summary>
    /// Reads the index before removing, since after removal later siblings shift down by one; an
    /// element not in the collection gives -1.
    /// </summary>
    int RemoveAndGetIndex(FrameworkElement element);
    ElementCanvas GetElementCanvas();
  }

  sealed class ElementCanvasElementOwner : IElementOwner
  {
    public ElementCanvasElementOwner(ElementCanvas owner)
    {
      this.owner = owner;
    }

    public void ReinsertAt(int index, FrameworkElement element)
    {
      owner.Children.Insert(index, element);
    }

    public int RemoveAndGetIndex(FrameworkElement element)
    {
      int idx = owner.Children.IndexOf(element);
      owner.Children.Remove(element);

      return idx;
    }

    public ElementCanvas GetElementCanvas()
    {
      return owner;
    }

    private ElementCanvas owner;
  }

  sealed class GroupElementOwner : IElementOwner
  {
    public GroupElementOwner(Group owner)
    {
      this.owner = owner;
    }

    public void ReinsertAt(int index, FrameworkElement element)
    {
      owner.Items.Insert(index, element);
    }

    public int RemoveAndGetIndex(FrameworkElement element)
    {
      int idx = owner.Items.IndexOf(element);
      owner.Items.Remove(element);

      return idx;
    }

    /// <summary>
    /// Walks the visual tree upward starting from the group itself, so a canvas found at any depth
    /// is returned.
    /// </summary>
    public ElementCanvas GetElementCanvas()
    {
      // If a Group is used for a screen's root element, it won't have any parents.
      DependencyObject ancestor = owner;
      while (ancestor != null && !(ancestor is ElementCanvas))
      {
        ancestor = VisualTreeHelper.GetParent(ancestor);
      }

      // When no ElementCanvas is reached the assertion fails, and the cast of the null ancestor
      // gives null.
      Assert.IsTrue(ancestor is ElementCanvas, "Unable to find parent ElementCanvas of Group.");
      return (ElementCanvas)ancestor;
    }

    private Group owner;
  }
}
