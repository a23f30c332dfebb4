/*
 * Keeps a process-wide registry, guarded by one lock, that maps window handles back to forms and
 * to the nested controls each form had when it was registered. A form's handle is the key both in
 * formsWithHandle and for its per-form control dictionary in parentsWithReferences, and the two
 * entries are added and removed together. Weak references let registered forms and controls be
 * collected, so lookups may return null targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common
{
    public static class PeldevioFormsWithHandles
    {
        private static readonly Dictionary<IntPtr, WeakReference> formsWithHandle = new Dictionary<IntPtr, WeakReference>();
        private static readonly Dictionary<IntPtr, Dictionary<IntPtr,WeakReference>> parentsWithReferences = new Dictionary<IntPtr, Dictionary<IntPtr,WeakReference>>();
        private static readonly object syncRoot = new object();

        public static void UpdateForm(Form form)
        {
            lock(syncRoot)
            {
                // Remove an entry that may still exist for this "instance" of a Form (it also may not)
                // To avoid a removal (and possibly the next add) a call to "Remove(form)" is not called
                if(formsWithHandle.ContainsKey(form.Handle))
                    RemoveForm(form); // A form may be replaced, for example in FormView (this may also be done by the Form's Force Instantiate command)

                Add(form);
            }
        }

        private static void Add(Form form)
        {
            formsWithHandle.Add(form.Handle, new WeakReference(form));

            Dictionary<IntPtr, WeakReference> newWeakReferences = new Dictionary<IntPtr, WeakReference>();
            // Only controls present at this moment are recorded; controls added later stay unknown
            // until UpdateForm runs again.
            FillDictionaryWithControlHandles(newWeakReferences, form.Controls);

            parentsWithReferences.Add(form.Handle, newWeakReferences);
        }

        private static void FillDictionaryWithControlHandles(Dictionary<IntPtr, WeakReference> dictWeakReferences, Control.ControlCollection controls)
        {
            foreach(Control control in controls)
            {
                dictWeakReferences.Add(control.Handle, new WeakReference(control));
                // The recursion flattens the whole control tree into one dictionary, so a nested
                // control is found just like a direct child.
                FillDictionaryWithControlHandles(dictWeakReferences, control.Controls);
            }

        }

        public static void RemoveForm(Form form)
        {
            lock(syncRoot)
            {
                // Matching on the form reference rather than its current handle also removes
                // entries stored under an earlier handle of the same form. The array is a snapshot
                // because the dictionary cannot change while it is being enumerated.
                IntPtr[] parents = (from keyValue in formsWithHandle where keyValue.Value.Target == form select keyValue.Key).ToList().ToArray();
                foreach(var parent in parents)
                {
                    parentsWithReferences.Remove(parent);
                    formsWithHandle.Remove(parent);
                }
            }
        }

        public static bool GetControlFromHandle(IntPtr handle, out Control targetControl, out Control targetRoot)
        {
            WeakReference weakReference;
            bool foundControl = false;

            lock (syncRoot)
            {
                targetRoot = null;
                targetControl = null;

                // Form handles are checked first, so a form's own handle returns that form as both
                // the control and the root.
                if(formsWithHandle.TryGetValue(handle, out weakReference))
                {
                    targetRoot = weakReference.Target as Form;
                    targetControl = targetRoot;
                    // Returns true whenever the key exists, even if the referenced form has been
                    // collected and both outputs are null.
                    return true;
                }

                foreach(var keyValue in parentsWithReferences)
                {
                    if(keyValue.Value.TryGetValue(handle, out weakReference))
                    {
                        // The key is always present because both dictionaries share the handle
                        // keys written in Add and removed in RemoveForm.
                        targetRoot = formsWithHandle[keyValue.Key].Target as Form;
                        targetControl = weakReference.Target as Control;
                        foundControl = true;
                        break;
                    }
                }
            }

            return foundControl;
        }

        public static IEnumerable<Form> GetForms()
        {
            lock(syncRoot)
            {
                return ((from weakReference in formsWithHandle.Values where weakReference.IsAlive select weakReference).Select(weakReference => (Form)weakReference.Target)).ToArray();
            }
        }

        public static Form Find(System.Func<Form, bool> filter)
        {
            foreach(Form form in GetForms())
            {
                // Scans an array copy outside the lock, skips disposed forms, and returns the
                // first match in dictionary order, or null if none matches.
                if(!form.IsDisposed && filter(form))
                    return form;
            }
            
            return null;
        }
    }
}
