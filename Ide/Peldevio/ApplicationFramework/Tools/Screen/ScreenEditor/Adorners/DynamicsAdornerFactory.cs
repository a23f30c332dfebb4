/*
 * Chooses and builds the dynamics adorner for an element, based on which adorner interface the
 * caller asks for as T.
 */
using System;
using System.Windows;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public static class DynamicsAdornerFactory
    {
        public static T CreateAdorner<T>(UIElement element, IPeldevioDesignerHost designerHost) where T : class, IDynamicsAdorner
        {
            Type targetType = typeof(T);

            // The check matches when T is IMoveDynamicsAdorner, or a type it can be assigned to,
            // and it is tested before the resize check. A Line gets the line-specific mover. A T
            // matching neither check, or an adorner that fails the "as T" cast, yields null.
            if (targetType.IsAssignableFrom(typeof(IMoveDynamicsAdorner)))
            {
                if (element is Line)
                {
                    return new LineMoveDynamicsAdorner(element, designerHost) as T;
                }

                return new MoveDynamicsAdorner(element, designerHost) as T;
            }

            if (targetType.IsAssignableFrom(typeof(IResizeDynamicsAdorner)))
            {
                return new ResizeDynamicsAdorner(element, designerHost) as T;
            }

            return null;
        }
    }
}
