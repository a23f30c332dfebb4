/*
 * Wraps one handler method, with one input member per parameter, and invokes it only once every
 * input is set. Invoke builds a new handler from the resolved route's handler type, offering
 * request, response and session as optional constructor arguments. It then passes the input values
 * in parameter order.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel {
    public class Operation : IOperation {
        private readonly ICommunicationContext context;
        private readonly MethodInfo method;
        /// <summary>
        /// Built in the constructor in the method's parameter order, which GetArguments relies on
        /// to line values up with the signature.
        /// </summary>
        private IEnumerable<IInputMember> inputs;

        public Operation(ICommunicationContext context, MethodInfo method) {
            this.context = context;
            this.method = method;
            this.Inputs = method.GetParameters().Select(p => new InputMember(p)).ToArray();
        }

        public IEnumerable<IInputMember> Inputs {
            get {
                return this.inputs;
            }
            set {
                this.inputs = value;
            }
        }

        public bool IsAllInputValid {
            get {
                // A parameterless method is always valid, since All over an empty sequence is
                // true.
                return this.Inputs.All(p => p.HasBeenSet);
            }
        }

        public string Name {
            get {
                return this.method.Name;
            }
        }

        public object Invoke() {
            if (!this.IsAllInputValid) {
                throw new InvalidOperationException(Resources.AllInputValuesMustBeSetBeforeOperationCanBeCalled);
            }

            // Creating the handler here gives every call a new instance, so handler fields never
            // carry over between invocations.
            var value = this.CreateHandler();
            var arguments = this.GetArguments();
            // Exceptions thrown inside the handler method surface wrapped by reflection rather
            // than directly.
            var result = this.method.Invoke(value, arguments);
            return result;
        }

        private object[] GetArguments() {
            return this.Inputs.Select(i => i.Value).ToArray();
        }

        private object CreateHandler() {
            return ReflectionHelper.CreateInstanceWithOptionalParameters(this.context.PipelineData.Route.HandlerType, new object[] {
					this.context.Request,
					this.context.Response,
					this.context.Session
				});
        }
    }
}
