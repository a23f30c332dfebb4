using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Controls
{
    /// <summary>
    /// Декоратор, который перемещается вместе с мышью и анимирует выпадение перетаскиваемого элемента. 
    /// </summary>
    public class ScreenAdorner : Adorner, IDisposable
    {
        /// <summary>
        /// Отображаемый контент.
        /// </summary>
        private readonly ContentPresenter _contentPresenter;

        /// <summary>
        /// Слой, ну котором размещается декоратор.
        /// </summary>
        private readonly AdornerLayer _adornerLayer;

        /// <summary>
        /// Элемент, к которому прикреплен данный декоратор.
        /// </summary>
        private readonly UIElement _adornedElementToDecorate;

        /// <summary>
        /// Текущего смещение по оси Ох.
        /// </summary>
        private double _currentX;

        /// <summary>
        /// Текущего смещение по оси Оу.
        /// </summary>
        private double _currentY;

        /// <summary>
        /// Флаг очистки.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Раскадровка.
        /// </summary>
        private Storyboard _storyboard;

        /// <summary>
        /// Положение курсора мыши в момент начала перетаскивания.
        /// </summary>
        private Point _pointMouseDown;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="draggedObject">Перетаскиваемый объект</param>
        /// <param name="adornedElement">Элемент к которому будет прикреплен декоратор.</param>
        /// <param name="template">Шаблон для отображения контента элемента управления.</param>
        /// <param name="adornerLayer">Слой на котором будет размещен декоратор.</param>
        public ScreenAdorner(IProjectViewItem draggedObject, UIElement adornedElement, DataTemplate template, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            // Kept in its own field so the mouse-down handler can be detached from the same
            // element later.
            _adornedElementToDecorate = adornedElement;

            _contentPresenter = new ContentPresenter
            {
                Content = draggedObject,
                ContentTemplate = template,
                Opacity = 0.7,
            };

            // Records where the press happened; UpdatePosition measures the drag offset from this
            // point.
            _adornedElementToDecorate.PreviewMouseDown += this.OnAdornedElementMouseDown;

            // Adds itself to the layer on construction, so the overlay shows as soon as it is
            // created; RemoveAdorner takes it out.
            _adornerLayer.Add(this);
        }

        /// <summary>
        /// Обработчик события нажатия кнопки мыши.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnAdornedElementMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Запоминаем позицию курсора в момент начала перетаскивания.
            _pointMouseDown = e.GetPosition(_adornedElementToDecorate);
        }

        /// <summary>
        /// Позволяет определить размер элемента.
        /// </summary>
        /// <param name="constraint">Ограничения.</param>
        /// <returns>Требуемый размер для элемента.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The adorner takes exactly the size its single content asks for.
            _contentPresenter.Measure(constraint);
            return _contentPresenter.DesiredSize;
        }

        /// <summary>
        /// Вызывается для размещения элемента и его содержимого.
        /// </summary>
        /// <param name="finalSize">Финальный размер.</param>
        /// <returns>Фактический размер, занятый в макете.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// Возвращает дочерний визуальный элемент.
        /// </summary>
        /// <param name="index">Index of the child to return. Must be less than the value of the VisualChildrenCount property. (Input)</param>
        /// <returns>Дочерний объект из коллекции объектов взаимодействия.</returns>
        protected override Visual GetVisualChild(int index)
        {
            // Ignores the index since there is only one visual child, matching VisualChildrenCount
            // of 1.
            return _contentPresenter;
        }

        /// <summary>
        /// Геттер дочерних объектов взаимодействий.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Вызывается для вычисления места отображения декоратора.
        /// </summary>
        /// <param name="transform">Трансформация в которую входят текущие трансформации декоратора.</param>
        /// <returns>Место отображения декоратора.</returns>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup transformGroup = new GeneralTransformGroup();

            // Помещаем необходимые трансформации в результирующую группу трансформаций.
            transformGroup.Children.Add(base.GetDesiredTransform(transform));
            // Offsets the overlay 10 units right and down from the pointer, so it does not sit
            // directly under the cursor.
            transformGroup.Children.Add(new TranslateTransform(_currentX + 10.0, _currentY + 10.0));
            return transformGroup;
        }

        /// <summary>
        /// Метод обновляет положение декоратора.
        /// </summary>
        /// <param name="currentPosition">Текущая позиция курсора мыши.</param>
        public void UpdatePosition(Point currentPosition)
        {
            // Рассчитываем смещение между позицией курсора в момент начала перетаскивания и текущей позицией курсора.
            double dx = currentPosition.X - _pointMouseDown.X;
            // Offset from the press point in the adorned element's coordinates: a press at (20,
            // 30) and a move to (50, 45) gives an offset of (30, 15), drawn at (40, 25).
            double dy = currentPosition.Y - _pointMouseDown.Y;

            _currentX = dx;
            _currentY = dy;

            // Обновляем размещение декоратора.
            _adornerLayer.Update(this.AdornedElement);
        }

        /// <summary>
        /// Метод удаляет декоратор.
        /// </summary>
        public void RemoveAdorner()
        {
            _adornedElementToDecorate.PreviewMouseDown -= this.OnAdornedElementMouseDown;
            // Detaches the handler before removal so the element no longer refers back to this
            // adorner.
            _adornerLayer.Remove(this);

            if (_storyboard != null)
            {
                // Unsubscribing Completed stops a later storyboard completion from calling back
                // into RemoveAdorner.
                _storyboard.Completed -= this.OnStoryboardCompleted;
            }
        }

        /// <summary>
        /// Метод анимирует выпадение перетаскиваемого объекта.
        /// </summary>
        public void AnimateDrop()
        {
            _storyboard = new Storyboard();

            // Shrinks from the current rendered size to zero on both axes over half a second.
            DoubleAnimation animationWidth = CreateAnimation(WidthProperty, ActualWidth);
            DoubleAnimation animationHeight = CreateAnimation(HeightProperty, ActualHeight);

            // Добавление анимации в раскадровку
            _storyboard.Children.Add(animationWidth);
            _storyboard.Children.Add(animationHeight);
            _storyboard.Completed += this.OnStoryboardCompleted;
            // Targets this adorner; when both animations finish, Completed removes the overlay
            // from the layer.
            _storyboard.Begin(this);
        }

        /// <summary>
        /// Обработчик окончания анимации.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnStoryboardCompleted(object sender, EventArgs e)
        {
            // Removal waits for the shrink animation to end so the drop is visible before the
            // overlay disappears.
            RemoveAdorner();
        }

        /// <summary>
        /// Метод создает анимацию.
        /// </summary>
        /// <param name="dependencyProperty">Нужное изменяемое свойство для анимации.</param>
        /// <param name="fromValue">Начальное значение анимации.</param>
        /// <returns>Анимация.</returns>
        private DoubleAnimation CreateAnimation(DependencyProperty dependencyProperty, double fromValue)
        {
            DoubleAnimation heightAnimation = new DoubleAnimation()
            {
                To = 0.0,
                From = fromValue,
                Duration = new Duration(TimeSpan.FromSeconds(0.5))
            };
            // Only the property is set; the target comes from Begin(this) in AnimateDrop.
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(dependencyProperty));

            return heightAnimation;
        }

        /// <summary>
        /// Метод освобождает ресурсы.
        /// </summary>
        /// <param name="isDisposing">Если true, выполняется освобождение.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                this.RemoveAdorner();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The flag is set before the work, so a second call returns even if the first one
            // threw.
            if (this._isDisposed) return;

            this._isDisposed = true;

            this.Dispose(true);
        }

        [DebuggerStepThrough]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion
    }
}
