/*
 * Registers the screen manager, screen ID and momentary services and, on Init, starts them and
 * installs the local-property binding provider. ScreenPathLookupIndex maps screen paths to screen
 * objects, creating each on first request and caching it by normalized path under a lock.
 * Non-cacheable screens leave the cache when either of two release events fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Runtime.Screen;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Screen.Momentary;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class ScreenManagerToolCF : ToolBase
    {
        private static readonly ILog sclog = LogManager.GetLogger(typeof(ScreenManagerToolCF));
        private IScreenManager screenManager;
        private IMomentaryServiceCF momentaryService;

        public ScreenManagerToolCF()
        {
            sclog.Debug(StringResolver.Resolve("", 57853));
            this.Name = StringResolver.Resolve("", 58558);
        }

        /// <summary>
        /// The manager and momentary service instances are kept in fields because Init starts these
        /// same instances.
        /// </summary>
        protected override void RegisterServices()
        {
            this.screenManager = new ScreenManager();
            this.RegisterService<IScreenManager>(this.screenManager);
            this.RegisterService<IScreenIDService>(new ScreenIDService());
            this.momentaryService = new MomentaryServiceCF();
            this.RegisterService<IMomentaryServiceCF>(this.momentaryService);
        }

        /// <summary>
        /// Relies on RegisterServices having set both fields; otherwise the Init calls below throw
        /// NullReferenceException.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            this.screenManager.Init();
            this.momentaryService.Init();
            ComponentPropertyBinderCF.RegisterBindingSourceDescriptionProvider(new LocalPropertyBindingSourceDescriptionProvider());
        }
    }
}
internal sealed class ScreenPathLookupIndex : Core.Api.GlobalReference.IPathLookupIndex
{
      /// <summary>
      /// Live screens keyed by normalized path; every read and write happens under syncRoot.
      /// </summary>
      private readonly IDictionary<string, IScreen> screens;
      private readonly object syncRoot = new object();

      public ScreenPathLookupIndex()
      {
            this.screens = new Dictionary<string, IScreen>();
      }

      T Core.Api.GlobalReference.IPathLookupIndex.GetObject<T>(string path)
      {
            T obj = default (T);
            global::Core.Utilities.Assertion.Assert.IsNotNullOrEmpty(path, StringResolver.Resolve("", 60707));
            // Normalizing means a path given with or without the default instance maps to the same
            // cache key.
            path = ScreenPathHelper.AddDefaultInstanceToPathIfMissing(path);
            // Any type not assignable to IScreen gets default(T) without touching the cache.
            if (typeof (IScreen).IsAssignableFrom(typeof (T)))
                  return this.GetScreen(path) as T;
            return obj;
      }

      T[] Core.Api.GlobalReference.IPathLookupIndex.GetObjects<T>(bool collectGlobalObjects)
      {
            // ToArray copies the matching values, so the caller's snapshot stays valid after the
            // lock is released.
            lock (this.syncRoot)
                  return Enumerable.ToArray<T>(Enumerable.OfType<T>((IEnumerable) this.screens.Values));
      }

      string Core.Api.GlobalReference.IPathLookupIndex.RootName
      {
            get
            {
                  return ScreenPathHelper.RootName;
            }
      }

      private IScreen GetScreen(string path)
      {
            // Off the application thread, the call is re-run through InvokeSynchronized, so
            // creation and caching happen on that thread.
            if (PeldevioApplication.InvokeRequired)
            {
                  Func<string, IScreen> method = new Func<string, IScreen>(this.GetScreen);
                  object[] args = new object[1]
                  {
                        path
                  };
                  return PeldevioApplication.InvokeSynchronized(method, args) as IScreen;
            }
            else
            {
                  lock (this.syncRoot)
                  {
                        IScreen screen;
                        // A null from CreateScreen is not cached, so a later request for the same
                        // path tries creation again.
                        if (!this.screens.TryGetValue(path, out screen))
                        {
                              screen = this.CreateScreen(path);
                              if (screen != null)
                                    this.screens.Add(path, screen);
                        }
                        return screen;
                  }
            }
      }

      private IScreen CreateScreen(string path)
      {
            IScreen screen = (IScreen) GlobalsBase.CreateObject(ScreenPathHelper.GetScreenName(path));
            ((IInstantiatable) screen).InstanceName = ScreenPathHelper.GetInstanceName(path);
            // A screen lacking either event just gets no handler for it, since AttachEventHandler
            // ignores missing events.
            this.AttachEventHandler(screen, StringResolver.Resolve("", 58299), new EventHandler(this.OnScreenReleased));
            this.AttachEventHandler(screen, StringResolver.Resolve("", 58222), new EventHandler(this.OnScreenReleased));
            return screen;
      }

      private void AttachEventHandler(object instance, string eventName, Delegate eventHandler)
      {
            Type type = instance.GetType();
            EventInfo @event = type.GetEvent(eventName);
            if (@event == null)
            {
                  return;
            }
            @event.AddEventHandler(instance, eventHandler);
      }

      /// <summary>
      /// RemoveEventHandler matches delegates by target and method, so a fresh EventHandler removes
      /// the one attached earlier.
      /// </summary>
      private void DetachEventHandler(object instance, string eventName, Delegate eventHandler)
      {
            Type type = instance.GetType();
            EventInfo @event = type.GetEvent(eventName);
            if (@event == null)
            {
                  return;
            }
            @event.RemoveEventHandler(instance, eventHandler);
      }

      private void OnScreenReleased(object sender, EventArgs e)
      {
            IScreen screen = sender as IScreen;
            global::Core.Utilities.Assertion.Assert.IsNotNull<IScreen>(screen, StringResolver.Resolve("", 61873));
            // Cacheable screens stay cached and keep their handlers.
            if (((IInstantiatable) screen).IsCacheable)
                  return;
            string path;
            lock (this.syncRoot)
            {
                  // The key is rebuilt from Name and InstanceName; it must equal the normalized
                  // path used when adding, or the entry stays cached.
                  path = ScreenPathHelper.GetPath(screen.Name, ((IInstantiatable) screen).InstanceName);
                  if (this.screens.ContainsKey(path))
                        this.screens.Remove(path);
            }
            // Detaching happens outside the lock, after the cache entry is gone.
            this.DetachEventHandler(sender, StringResolver.Resolve("", 61581), new EventHandler(this.OnScreenReleased));
            this.DetachEventHandler(sender, StringResolver.Resolve("", 61891), new EventHandler(this.OnScreenReleased));
      }
}
