/*
 * Builds a transparent proxy for the designer host held by a designer project item, with the base
 * class receiving the host as a MarshalByRefObject. GetRealObjectInternal reads
 * DesignerHostInternal again on every call, so the proxy targets whichever host the item holds at
 * that moment.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    // A wrapper around designerHost, that allows access to it from other AppDomains.
    public class DesignerHostProxy : PeldevioRealProxyBase
    {
        readonly IDesignerProjectItem designerProjectItem;
        
        protected DesignerHostProxy(IDesignerProjectItem designerProjectItem) : base((MarshalByRefObject)designerProjectItem.DesignerHostInternal)
        {
            this.designerProjectItem = designerProjectItem;
        }

        protected override MarshalByRefObject GetRealObjectInternal()
        {
            return (MarshalByRefObject)designerProjectItem.DesignerHostInternal;
        }

        public static object GetTransparentProxy(object designerProjectItem)
        {
            return new DesignerHostProxy((IDesignerProjectItem)designerProjectItem).GetTransparentProxy();
        }
    }
}
