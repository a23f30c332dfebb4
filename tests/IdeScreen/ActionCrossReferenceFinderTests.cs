using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ActionMenu;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Xunit;
using Action = Peldevio.ApplicationFramework.Tools.Action.Action;
using ActionMethodInfo = Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo;
using MultiAction = Peldevio.ApplicationFramework.Tools.Action.MultiAction;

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

        [Fact]
        public void FindReferences_KeepsTheContainersPathForActionsInAMultiAction()
        {
            // Actions inside a multi action once lost the container's property path.
            var group = new MultiAction();
            group.Actions.Add(NewAction("Set Tag", ReferenceType.Tag));
            var supplier = new ActionSupplierInfo(new ActionList { NewAction("Set Tag", ReferenceType.Tag), group }, null, "Items[0]");
            var target = new Answers(typeof(IActionContainer), new Dictionary<string, object>
            {
                { "GetActions", new List<IActionSupplierInfo> { supplier } }
            }).GetTransparentProxy();
            var actionService = (IActionService)new Answers(typeof(IActionService), new Dictionary<string, object>()).GetTransparentProxy();
            var finder = new ActionCrossReferenceFinder<IDataItemBase>("Actions", new LazyWrapper<IActionService>(() => actionService));

            var found = new List<string>();
            finder.FindReferences<object, IAction>(null, target, (t, name, action) => found.Add(action.Name + " " + name));

            // The nested action is named as the plain one beside it.
            Assert.Equal(2, found.Count);
            Assert.StartsWith("Set Tag Items[0].(Actions.Click", found[0]);
            Assert.Equal(found[0], found[1]);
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
