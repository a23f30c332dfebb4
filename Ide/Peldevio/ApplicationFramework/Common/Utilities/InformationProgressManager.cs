using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The IDE's progress service: nested named tasks, the newest one current; while any task runs the
    /// IDE shows the wait cursor, and ProgressClosed is raised when the last task ends.
    /// </summary>
    public class InformationProgressManager : IInformationProgressService
    {
        private readonly List<ProgressTask> tasks = new List<ProgressTask>();
        private readonly object syncLock = new object();

        public event EventHandler ProgressClosed;

        public event EventHandler ProgressTaskChanged;

        public bool SupressProgressBar { get; set; }

        public IProgressTask CurrentTask
        {
            get
            {
                lock (syncLock)
                {
                    return tasks.FirstOrDefault();
                }
            }
        }

        public int TaskCount
        {
            get
            {
                lock (syncLock)
                {
                    return tasks.Count;
                }
            }
        }

        /// <summary>
        /// Runs the action as a progress task named by the description, or plainly when no progress is to be shown.
        /// </summary>
        public static void ExecuteTask<T1, T2>(bool showProgress, string description, Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            var service = showProgress ? ServiceContainerCF.GetServiceSafe<IInformationProgressService>() : null;
            using (service?.BeginTask(description))
            {
                action(arg1, arg2);
            }
        }

        public IProgressTask BeginTask(string name, bool canAbort = false, FrameworkElement busyIndicator = null, bool isCancelable = true)
        {
            if (SupressProgressBar)
            {
                return null;
            }

            var task = new ProgressTask(name, canAbort);
            task.Finished += (sender, e) => RemoveTask(task);
            bool first;
            lock (syncLock)
            {
                tasks.Insert(0, task);
                first = tasks.Count == 1;
            }

            if (first)
            {
                SetWaitCursor(true);
            }

            ProgressTaskChanged?.Invoke(this, EventArgs.Empty);
            return task;
        }

        public void EndTask(string name)
        {
            ProgressTask task;
            lock (syncLock)
            {
                task = tasks.FirstOrDefault(t => t.Name == name);
            }

            task?.End();
        }

        private void RemoveTask(ProgressTask task)
        {
            bool last;
            lock (syncLock)
            {
                if (!tasks.Remove(task))
                {
                    return;
                }

                last = tasks.Count == 0;
            }

            ProgressTaskChanged?.Invoke(this, EventArgs.Empty);
            if (last)
            {
                SetWaitCursor(false);
                ProgressClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        private static void SetWaitCursor(bool wait)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                return;
            }

            if (dispatcher.CheckAccess())
            {
                Mouse.OverrideCursor = wait ? Cursors.Wait : null;
            }
            else
            {
                dispatcher.BeginInvoke((Action)(() => Mouse.OverrideCursor = wait ? Cursors.Wait : null));
            }
        }

        private sealed class ProgressTask : IProgressTask
        {
            public ProgressTask(string name, bool isAbortable)
            {
                Name = name;
                IsAbortable = isAbortable;
            }

            public event EventHandler Finished;

            public event EventHandler Aborted;

            public string Name { get; }

            public string Message => Name;

            public bool IsAborting { get; private set; }

            public bool HasEnded { get; private set; }

            public bool IsAbortable { get; }

            public void End()
            {
                if (HasEnded)
                {
                    return;
                }

                HasEnded = true;
                Finished?.Invoke(this, EventArgs.Empty);
            }

            public void Abort()
            {
                if (!IsAbortable || HasEnded)
                {
                    return;
                }

                IsAborting = true;
                Aborted?.Invoke(this, EventArgs.Empty);
                End();
            }

            public void Dispose()
            {
                End();
            }
        }
    }
}
