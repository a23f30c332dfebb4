using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Controls
{
    /// <summary>
    /// Реализует класс аргументов передачи событий.
    /// </summary>
    public class ScreenGroupSelectedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Группа экранов.
        /// </summary>
        public IScreenGroupProjectItem Group { get; private set; }

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="routedEvent">Событие, связанное с аргументами.</param>
        /// <param name="group">Группа.</param>
        public ScreenGroupSelectedRoutedEventArgs(RoutedEvent routedEvent, IScreenGroupProjectItem group)
            : base(routedEvent)
        {
            // The group may be null; the constructor does not check it.
            this.Group = group;
        }
    }
}
