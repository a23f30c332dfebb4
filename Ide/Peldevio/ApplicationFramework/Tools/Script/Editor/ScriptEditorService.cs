/*
 * Wires designer events to handler methods in a script held by the designer item, and opens the
 * script editor. A lazily created C# generator does the text work: AddEventHandler inserts a
 * handler into the script, and RemoveUnusedEventHookups parses the script and unhooks any event
 * whose handler is no longer a compatible method. Script text lives on the owner until the editor
 * is first created; after that, new handlers are written to the editor. The interface members
 * forward to protected virtual members that subclasses can override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public class ScriptEditorService : IScriptEditorService, IDisposable
    {
        /// <summary>
        /// Created on first read of ScriptGenerator. It also keeps the method list from the last
        /// Parse, which EventWirering reads.
        /// </summary>
        private ScriptGenerator _scriptGenerator;

        /// <summary>
        /// Null when the item does not implement IScriptOwner, yet most members use it without a
        /// check.
        /// </summary>
        private readonly IScriptOwner _scriptOwner;
        private readonly IDesignerProjectItem _designerProjectItem;

        /// <summary>
        /// Stays null until ScriptEditor is first read. IsScriptEditorCreated tests it without
        /// forcing creation.
        /// </summary>
        private IScriptEditor _scriptEditor;

        private bool _disposed;
        public ScriptEditorService(IDesignerProjectItem designerProjectItem)
        {
            this._scriptOwner = designerProjectItem as IScriptOwner;

            this._designerProjectItem = designerProjectItem;
        }

        #region Handling Script Parsing
        public ScriptGenerator ScriptGenerator
        {
            get
            {
                // One generator per service, so parse results carry over between calls on this
                // instance.
                if (this._scriptGenerator == null)
                    this._scriptGenerator = new CSharpScriptGenerator();

                return this._scriptGenerator;
            }
        }
        #endregion

        #region Handling Events

        /// <summary>
        /// Takes the owner's current text and lets the generator insert the handler into the class
        /// named after the designer document, creating that class if the text is empty. If a method
        /// with the same prototype already exists, the text comes back unchanged but is still
        /// written back.
        /// </summary>
        protected virtual void AddEventHandler(EventDescriptor eventDescriptor, string methodName)
        {
            var scriptOwner = this._scriptOwner as IDesignerProjectItem;
            if (scriptOwner == null)
                return;

            var script = this._scriptOwner.ScriptText;

            this.ScriptGenerator.CreateEventHandler(eventDescriptor, methodName, scriptOwner.DesignerDocument.Name, ref script, null);

            //스크립트 에디터가 생성되지 않았으면 소유자의 스크립트에 저장하고
            //Editor쪽이 생성될 때 그 스크립트를 들고감
            if (this.IsScriptEditorCreated)
                this.ScriptEditor.ScriptText = script;
            else
                this._scriptOwner.ScriptText = script;
        }

        // 스크립트에서 사용되지 않는 이벤트에 등록된 메서드를 제거
        // 다음의 경우 발생할 수 있음
        // 뷰를 복사해서 붙여넣기 했을 경우
        // 스크립트 에디터로 body 등이 변경 되었으나 이벤트 핸들러가 제거 되었을 경우
        protected virtual void RemoveUnusedEventHookups(IScriptOwner scriptOwner)
        {
            // Returns quietly when the owner is not a designer project item.
            var projectItem = scriptOwner as IDesignerProjectItem;

            if (projectItem == null)
                return;

            // Must run before EventWirering, which matches handler names against this parsed list.
            this.ScriptGenerator.Parse(scriptOwner.ScriptText);

            // A screen designer checks its window and each element. Any other designer checks
            // every component in the contained object's container.
            var rootDesigner = projectItem.DesignerHost.RootDesigner as IScreenRootDesigner;

            if (rootDesigner != null)
            {
                this.EventWirering(rootDesigner.ScreenWindow, scriptOwner);

                foreach (FrameworkElement element in rootDesigner.Elements)
                    this.EventWirering(element, scriptOwner);
            }
            else
            {
                var designerComponent = projectItem.ContainedObject as Component;

                if (designerComponent == null)
                    return;

                var designerComponentContainer = designerComponent.Container;

                if (designerComponentContainer != null)
                {
                    foreach (IComponent comp in designerComponentContainer.Components)
                        this.EventWirering(comp, scriptOwner);
                }
            }
        }

        //Parsing된 EventHandler Method가 실제 구현체에 없으면 스크립트에 이벤트를 제거한다
        //v4.3 부터 script에서 method 를 삭제하지는 않고 unhookup event 만 처리한다.
        private void EventWirering(Object component, IScriptOwner scriptOwner)
        {
            // For each hooked event, the wired handler name must be among the parsed methods whose
            // parameter types fit that event. Otherwise only the hookup is dropped and the script
            // text is left as it is.
            foreach (EventDescriptor ev in this.ScriptEventService.GetHookedUpEvents(component))
            {
                var eventHandler = this.ScriptEventService.GetEventHandlerName(component, ev);
                if (!this.ScriptGenerator.GetCompatibleMethods(ev).Contains(eventHandler))
                    this.ScriptEventService.UnhookEvent(component, ev);
            }
        }

        protected virtual ICollection GetCompatibleMethods(EventDescriptor eventDescriptor)
        {
            // Reparses the owner's stored text on every call, then copies the names into a new
            // list.
            return new List<string>(this.ScriptGenerator.GetCompatibleMethods(eventDescriptor, this._scriptOwner.ScriptText));
        }

        protected virtual IScriptEventService ScriptEventService
        {
            // Asked of the designer host on each access rather than cached, so it can be null if
            // the host offers no such service.
            get { return ((IServiceProvider)this._designerProjectItem.DesignerHost).GetService(typeof(IScriptEventService)) as IScriptEventService; }
        }

        private void OnShowScript(object sender, EventArgs e)
        {
            var containedObject = this._designerProjectItem.ContainedObject;
            var defaultEvent = TypeDescriptor.GetDefaultEvent(containedObject);

            // The default event is hooked up before the editor opens. The contained object is
            // passed as is, whether or not it is a Component.
            if (defaultEvent != null)
                this.ScriptEventService.HookupEvent(containedObject, defaultEvent);

            this.ShowEditor(1);
        }

        #endregion


        #region Support Script Editor Functions

        // 스크립트 윈도우에서 개별적으로 특정 라인을 선택해서 보여주는 경우 사용하기 위한 함수
        // 이벤트가 동일한 스크립트에 여러개가 존재해서 각가긱 다른 핸들러와 wire 돼어있을 경우
        // 특정 핸들러를 선택해서 보기 위함
        protected virtual void Show(int line)
        {
            // Reading ScriptEditor builds the editor if needed, which may also rewrite the owner's
            // text through CreateScriptEditor.
            this.ScriptEditor.Show(line);
        }

        protected virtual IScriptEditor ScriptEditor
        {
            get
            {
                if (this._scriptEditor == null)
                    this._scriptEditor = this.CreateScriptEditor();

                return this._scriptEditor;
            }
        }

        protected bool IsScriptEditorCreated
        {
            get
            {
                return this._scriptEditor != null;               
            }
        }

        protected virtual IScriptEditor CreateScriptEditor()
        {
            var storedText = this._scriptOwner.ScriptText;

            // CreateClass changes the text only when it is empty. The class skeleton is then
            // stored on the owner before the owner is handed to the new editor.
            this.ScriptGenerator.CreateClass(this._designerProjectItem.DesignerDocument.Name, ref storedText);
            this._scriptOwner.ScriptText = storedText;

            return new ScriptEditor(this._scriptOwner);
        }

        protected virtual void ShowEditor(int line)
        {
            // Passes an empty string as the second argument.
            this._scriptOwner.ShowEditor(line, string.Empty);
        }

        protected virtual void ShowEditor()
        {
            this._scriptOwner.ShowEditor();
        }


        #endregion


        /// <summary>
        /// Each explicit interface member forwards to the protected virtual one.
        /// DebuggerStepThrough keeps the debugger from stopping in these forwarders.
        /// </summary>
        [DebuggerStepThrough]
        void IScriptEditorService.AddEventHandler(EventDescriptor eventDescriptor, string methodName)
        {
            this.AddEventHandler(eventDescriptor, methodName);
        }

        [DebuggerStepThrough]
        void IScriptEditorService.RemoveUnusedEventHookups(IScriptOwner scriptOwner)
        {
            this.RemoveUnusedEventHookups(scriptOwner);
        }

        [DebuggerStepThrough]
        ICollection IScriptEditorService.GetCompatibleMethods(EventDescriptor eventDescriptor)
        {
            return this.GetCompatibleMethods(eventDescriptor);
        }

        IScriptEventService IScriptEditorService.ScriptEventService
        {
            [DebuggerStepThrough]
            get { return this.ScriptEventService; }
        }

        [DebuggerStepThrough]
        void IScriptEditorService.Show(int line)
        {
            this.Show(line);
        }

        IScriptEditor IScriptEditorService.ScriptEditor
        {
            [DebuggerStepThrough]
            get
            {
                return this.ScriptEditor;
            }
        }

        [DebuggerStepThrough]
        void IScriptEditorService.ShowEditor()
        {
            this.ShowEditor();
        }

        [DebuggerStepThrough]
        void IScriptEditorService.ShowEditor(int line)
        {
            this.ShowEditor(line);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                // Set before cleanup, so a repeated call does nothing.
                this._disposed = true;

                if (disposing)
                {
                    // Disposes the editor only when it already exists, so disposal never creates
                    // one.
                    if (this.IsScriptEditorCreated)
                        this._scriptEditor.DisposeDisposable();
                }
            }
        }

        public void Dispose()
        {
            // 이 코드를 변경하지 마세요.  Dispose(disposing as bool) 메서드에 
            // 정리 코드를 입력합니다.
            this.Dispose(true);
            GC.SuppressFinalize(this);            
        }
    }
}
