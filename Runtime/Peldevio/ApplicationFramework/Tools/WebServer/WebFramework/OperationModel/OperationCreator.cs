/*
 * Turns each public instance method declared directly on the resolved route's handler type into an
 * Operation. DeclaredOnly leaves out inherited members such as ToString.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel {
    public class OperationCreator {
        public virtual IEnumerable<IOperation> CreateForHandler(ICommunicationContext context) {
            Type handlerType = context.PipelineData.Route.HandlerType;
            BindingFlags bindingFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public;
            var allPublicMethods = handlerType.GetMethods(bindingFlags);
            // Select is lazy, so every enumeration of the result builds new Operation objects with
            // fresh, unset inputs.
            return allPublicMethods.Select(methodInfo => new Operation(context, methodInfo));
        }
    }
}
