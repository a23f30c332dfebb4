/*
 * Looks up the CLR type of a local binding source property from the alias definitions of the
 * screen open in the active designer. It walks from the active designer host to its screen root
 * component, then to that screen's alias configuration, then to the definition whose name equals
 * the property name. Every failed step returns null.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;

using Core.Component.Api.Design;

using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Design.Bindings
{
    class AliasConfigurationPropertyTypeResolver : ILocalPropertyTypeResolver
    {
        public Type GetSourceType(LocalPropertyBindingSourceDescription description, DependencyObject target, string propertyName)
        {
            IPeldevioDesignerHost designerHost = CommandFacade.Instance.ActiveDesignerHost;
            if (designerHost is null)
            {
                return null;
            }
            if (!(designerHost.RootDesigner is IScreenRootDesigner))
            {
                return null;
            }
            // Only a Screen root component carries an alias configuration, and the root designer
            // must be a screen root designer; any other root gives null.
            if (!(((IDesignerHost)designerHost).RootComponent is Tools.Screen.ScreenDesign.Screen screen))
            {
                return null;
            }
            var aliasConfiguration = screen.AliasConfiguration;
            if (aliasConfiguration is null)
            {
                return null;
            }
            // The match is on the exact, case-sensitive name. If several definitions share a name,
            // the first one wins.
            var definition = aliasConfiguration.Definitions.FirstOrDefault(a => a.Name == propertyName);
            if (definition is null)
            {
                return null;
            }
            // The definition stores its type as a string. Passing false makes an unresolvable name
            // return null instead of throwing.
            var type = Type.GetType(definition.DataType, false);
            if (type is null)
            {
                return null;
            }
            return type;
        }
    }
}
