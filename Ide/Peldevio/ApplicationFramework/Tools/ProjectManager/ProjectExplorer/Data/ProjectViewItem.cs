using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    /// <summary>
    /// Представляет элемент представления проекта.
    /// </summary>
    public class ProjectViewItem : NotifyPropertyChanged, IProjectViewItem, IDisposable
    {
        /// <summary>
        /// Хранит команду, которая выполняется при выборе элемента списка.
        /// </summary>
        private ICommand _command;

        /// <summary>
        /// Хранит текст элемента списка.
        /// </summary>
        private string _text;

        /// <summary>
        /// Хранит элемент дерева проекта.
        /// </summary>
        private IProjectTreeItem _underlyingProjectTreeItem;

        /// <summary>
        /// Флаг очистки.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Хранит команды контекстного меню.
        /// </summary>
        private ObservableCollection<IMenuCommand> _contextualCommands;

        /// <summary>
        /// Хранит изображение.
        /// </summary>
        private System.Drawing.Image _image;

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="text">Текст для отображения.</param>
        public ProjectViewItem(string text)
            : this()
        {
            Text = text;
        }

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public ProjectViewItem()
        {
            // Starts with an empty collection so the context menu never gets null unless a caller
            // assigns it.
            ContextualCommands = new ObservableCollection<IMenuCommand>();
        }

        /// <summary>
        /// Получает или задает команды контекстного меню для элемента.
        /// </summary>
        public virtual ObservableCollection<IMenuCommand> ContextualCommands
        {
            get { return _contextualCommands; }

            set { _contextualCommands = value; }
        }

        /// <summary>
        /// Plain storage with no change notification; callers that replace the image must raise the
        /// change themselves, as UpdateImage does.
        /// </summary>
        public System.Drawing.Image Image
        { 
            get { return _image; }

            set { _image = value; }
        }

        /// <summary>
        /// Получает команду, выполняемую после одиночного нажатия на элемент списка.
        /// </summary>
        public virtual ICommand Command
        {
            get
            {
                // Created lazily once and reused, so every binding to Command sees the same
                // instance.
                return (_command ?? (_command = new DelegateCommand(this.Execute, this.CanExecute)));
            }
        }

        /// <summary>
        /// Получает или задает элемент дерева проекта.
        /// </summary>
        public virtual IProjectTreeItem UnderlyingProjectTreeItem
        {
            get
            {
                return _underlyingProjectTreeItem;
            }

            set
            {
                // Handlers on a previously assigned item are removed before the new item is
                // subscribed, so each assignment leaves exactly one subscription.
                if (_underlyingProjectTreeItem != null)
                {
                    _underlyingProjectTreeItem.ItemRenamed -= this.OnProjectItemRenamed;
                    _underlyingProjectTreeItem.ItemChanged -= this.OnProjectItemChanged;
                }

                _underlyingProjectTreeItem = value;

                // Подписка на события изменения и переименования элемента.
                if (_underlyingProjectTreeItem != null)
                {
                    _underlyingProjectTreeItem.ItemRenamed += this.OnProjectItemRenamed;
                    _underlyingProjectTreeItem.ItemChanged += this.OnProjectItemChanged;
                }
            }
        }

        /// <summary>
        /// Получает или задает текст для отображения.
        /// </summary>
        public virtual string Text
        {
            get { return _text; }

            set
            {
                if (_text == value) return;

                _text = value;

                FirePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Освобождает ресурсы, занятые классом <see cref="ProjectViewItem"/>.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Обработчик события изменения элемента дерева проекта.
        /// </summary>
        protected virtual void OnProjectItemChanged(object sender, EventArgs e)
        {
            // Raises a change for Text without altering it, so bindings re-read the display text
            // after any change in the tree item.
            FirePropertyChanged(() => Text);
        }

        /// <summary>
        /// Обработчик события переименования элемента дерева проекта.
        /// </summary>
        private void OnProjectItemRenamed(object sender, EventArgs e)
        {
            // Copies the new name through the Text setter, which raises the change only when the
            // name actually differs.
            this.Text = this._underlyingProjectTreeItem.Name;
        }

        /// <summary>
        /// Освобождает ресурсы, занятые классом <see cref="ProjectViewItem"/>.
        /// </summary>
        /// <param name="isDisposing">Флаг очистки.</param>
        private void Dispose(bool isDisposing)
        {
            // Repeat calls return at once, so unsubscribing happens at most once.
            if (_isDisposed) return;

            if (isDisposing)
            {
                // Отписка от событий изменения и переименования элемента.
                if (_underlyingProjectTreeItem != null)
                {
                    _underlyingProjectTreeItem.ItemRenamed -= this.OnProjectItemRenamed;
                    _underlyingProjectTreeItem.ItemChanged -= this.OnProjectItemChanged;
                }

                // The flag is set only on the explicit path, where the handlers were removed.
                _isDisposed = true;
            }
        }

        #region IProjectViewItem Members

        /// <summary>
        /// Получает команду, выполняемую после одиночного нажатия на элемент списка.
        /// </summary>
        ICommand IProjectViewItem.Command
        {
            get { return this.Command; }
        }

        /// <summary>
        /// Получает или задает текст для отображения.
        /// </summary>
        string IProjectViewItem.Text
        {
            get { return Text; }

            set { Text = value; }
        }

        /// <summary>
        /// Получает или задает элемент дерева проекта.
        /// </summary>
        IProjectTreeItem IProjectViewItem.UnderlyingProjectTreeItem
        {
            get { return UnderlyingProjectTreeItem; }

            set { UnderlyingProjectTreeItem = value; }
        }

        /// <summary>
        /// Получает или задает команды контекстного меню для элемента.
        /// </summary>
        ObservableCollection<IMenuCommand> IProjectViewItem.ContextualCommands
        {
            get { return ContextualCommands; }

            set { ContextualCommands = value; }
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion

        /// <summary>
        /// Выполняет команду.
        /// </summary>
        private void Execute()
        {
            // Assumes a tree item is set; CanExecute reports false while it is null.
            this._underlyingProjectTreeItem.Show();
        }

        /// <summary>
        /// Получает значение, определяющее, можно ли выполнять команду.
        /// </summary>
        /// <returns>
        /// Значение, определяющее, можно ли выполнять команду.
        /// </returns>
        private bool CanExecute()
        {
            return this._underlyingProjectTreeItem != null;
        }
    }
}
