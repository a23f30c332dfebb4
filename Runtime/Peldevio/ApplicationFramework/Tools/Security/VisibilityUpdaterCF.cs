/*
 * Applies security-based visibility to the contents of open forms. For each form that has a
 * security extender, a SecurityVisibilityHelper goes over the form's child controls and then its
 * drawing primitives, using the given user and the mode for denied access. UpdateWithInvoke moves
 * the work onto the application's UI thread when it is called from another thread. The Update
 * overload without a root visits every Form that the global reference service returns, and the
 * rootObject overload handles one form.
 */
using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class VisibilityUpdaterCF : IVisibilityUpdater
    {
        protected ILazy<IGlobalReferenceService> m_GlobalReferenceService;

        public VisibilityUpdaterCF(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            m_GlobalReferenceService = globalReferenceService;
        }

        /// <summary>
        /// When no invoke is needed, Update runs directly on the calling thread. Otherwise a lambda
        /// that captures the arguments is handed to PeldevioApplication.InvokeSynchronized.
        /// </summary>
        public virtual void UpdateWithInvoke(ISecurityUser user, Dictionary<Component, ISecurityExtenderCF> securityExtenders, VisibilityModes visibilityOnAccessDenied)
        {
            if (!PeldevioApplication.InvokeRequired)
            {
                Update(user, securityExtenders, visibilityOnAccessDenied);
                return;
            }

            PeldevioApplication.InvokeSynchronized(new UpdateVisibilityDelegate(() => Update(user, securityExtenders, visibilityOnAccessDenied)));
        }

        protected delegate void UpdateVisibilityDelegate();

        public virtual void Update(ISecurityUser user, Dictionary<Component, ISecurityExtenderCF> securityExtenders, VisibilityModes visibilityOnAccessDenied)
        {
            // The query's select returns each item unchanged, so every Form that GetObjects
            // returns is passed to the single-root overload in turn.
            foreach (var owner in from screen in m_GlobalReferenceService.Value.GetObjects<Form>(true) select screen)
            {
                Update(owner, user, securityExtenders, visibilityOnAccessDenied);
            }
        }

        public virtual void Update(object rootObject, ISecurityUser user, Dictionary<Component, ISecurityExtenderCF> securityExtenders, VisibilityModes visibilityOnAccessDenied)
        {
            // A root that is not an IForm is skipped with no change, and so is a form with no
            // entry in securityExtenders.
            var screen = rootObject as IForm;
            if (screen == null)
                return;

            ISecurityExtenderCF extender = null;
            // Extenders are looked up by the form itself, cast to Control, as the dictionary key.
            if (!securityExtenders.TryGetValue(screen as Control, out extender))
                return;

            SetControlsVisibility(screen, extender, user, visibilityOnAccessDenied);
            SetDrawingPrimitivesVisibility(screen, extender, user, visibilityOnAccessDenied);
        }

        void SetControlsVisibility(IForm screen, ISecurityExtenderCF securityExtender, ISecurityUser user, VisibilityModes visibilityOnAccessDenied)
        {
            // Each setter builds a new helper from the same user and mode, so controls and drawing
            // primitives get the same rules.
            var visibilityHelper = new SecurityVisibilityHelper(user, visibilityOnAccessDenied);
            visibilityHelper.UpdateControlsVisibility(screen.Controls, securityExtender);
        }

        void SetDrawingPrimitivesVisibility(IForm screen, ISecurityExtenderCF securityExtender, ISecurityUser user, VisibilityModes visibilityOnAccessDenied)
        {
            var visibilityHelper = new SecurityVisibilityHelper(user, visibilityOnAccessDenied);
            visibilityHelper.UpdateControlsVisibility(screen.DrawingPrimitives, securityExtender);
        }
    }
}
