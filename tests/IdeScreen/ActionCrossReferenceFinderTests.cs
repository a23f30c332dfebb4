using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Xunit;
using Action = Peldevio.ApplicationFramework.Tools.Action.Action;
using ActionMethodInfo = Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo;

namespace Tests.IdeScreen
{
    /// <summary>
    /// Which of an object's actions the action cross reference finder reports: those pointing at
    /// data items, data item types, data connection types, or with no reference type set are left
    /// to other finders.
    /// </summary>
    public sealed class ActionCrossReferenceFinderTests
    {
        [Fact]
        public void FindReferences_SkipsDataItemAndUnsetReferences()
        {
            var target = new object();
            var actions = new ActionList
            {
                NewAction("Set Tag", ReferenceType.Tag),
                NewAction("Toggle", ReferenceType.DataItem),
                NewAction("Show", default(ReferenceType)),
                NewAction("Export", ReferenceType.DataConnectionType)
            };
            var actionService = (IActionService)new Answers(typeof(IActionService), new Dictionary<string, object>
            {
                { "GetActionList", actions }
            }).GetTransparentProxy();
            // Finders of data items look at every action, whatever its action type.
            var finder = new ActionCrossReferenceFinder<IDataItemBase>("Actions", new LazyWrapper<IActionService>(() => actionService));

            var found = new List<string>();
            finder.FindReferences<object, IAction>(null, target, (t, name, action) => found.Add(action.Name + " " + name));

            Assert.Equal(new[] { "Set Tag (Actions.Click.Set Tag)" }, found.ToArray());
        }

        private static IAction NewAction(string name, ReferenceType referenceType)
        {
            var action = new Action(new ActionMethodInfo()) { Name = name };
            action.ActionMethodInfo.EventName = "Click";
            action.ActionMethodInfo.ReferenceType = referenceType;
            return action;
        }

        /// <summary>An interface whose methods hand back fixed values by method name.</summary>
        private sealed class Answers : RealProxy
        {
            private readonly Dictionary<string, object> m_Values;

            public Answers(Type type, Dictionary<string, object> values) : base(type)
            {
                m_Values = values;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                m_Values.TryGetValue(call.MethodName, out object value);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
