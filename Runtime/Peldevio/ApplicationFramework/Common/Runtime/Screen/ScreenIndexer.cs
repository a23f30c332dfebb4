/*
 * Lets a screen type be used as a screen adapter directly, or looked up by instance name. The
 * abstract base forwards every event, every show, close and navigation call, and AdaptedObject to
 * the adapter of the instance named "Default". That adapter is fetched again through the indexer
 * on each access. The generic subclass implements the indexer by building a path with
 * ScreenPathHelper, asking the global reference service for a T at that path and returning that
 * screen's adapter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.GlobalReference;

namespace Peldevio.ApplicationFramework.Common.Runtime.Screen
{
    /// <summary>
    /// Base class on which EditorScreens built for using IScreen
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ScreenIndexer : IScreenAdapter, IInstanceIndexer<IScreenAdapter>
    {
        public abstract IScreenAdapter this[string instanceName] { get; }

        /// <summary>
        /// Default instance of the associated Screen 
        /// </summary>
        protected IScreenAdapter Default => this["Default"];

        /// <summary>
        /// Each add and remove resolves Default again, so the handler is attached to or detached
        /// from whatever adapter the indexer returns at that moment.
        /// </summary>
        public event KeyEventHandler KeyUp
        {
            add => Default.KeyUp += value;
            remove => Default.KeyUp -= value;
        }

        public event EventHandler Opened
        {
            add => Default.Opened += value;
            remove => Default.Opened -= value;
        }

        public event EventHandler Closed
        {
            add => Default.Closed += value;
            remove => Default.Closed -= value;
        }

        public event CancelEventHandler Closing
        {
            add => Default.Closing += value;
            remove => Default.Closing -= value;
        }

        public virtual void Show() => Default.Show();

        public void Show(Point position) => Default.Show(position);

        public void Show(int left, int top) => Default.Show(left, top);

        public void Close() => Default.Close();

        public void BackScreen() => Default.BackScreen();

        public void ForwardScreen() => Default.ForwardScreen();

        public void StartScreen() => Default.StartScreen();

        public object AdaptedObject => Default.AdaptedObject;
    }


    public class ScreenIndexer<T> : ScreenIndexer where T : class, IScreen, new()
    {
        public override IScreenAdapter this[string instanceName]
        {
            get
            {
                // For a screen type named MainScreen and the instance "Default", the path asked
                // for is "Screens.MainScreen.Default".
                var screen = ServiceContainerCF.GetService<IGlobalReferenceService>()
                    .GetObject<T>(ScreenPathHelper.GetPath(typeof(T), instanceName));
                return screen.Adapter;
            }
        }
    }
}
