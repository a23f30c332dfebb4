/*
 * Controls the editing aids of one designer element: resize and rotation adorners, selection, the
 * info display, drag-and-drop, point editing and dynamics.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IControlDesigner
    {
        void ToggleResizeAdorner(bool showResize);
        void ToggleRotationAdorner(bool showRotation);
        void Clear();
        FrameworkElement Element { get; }
        bool ObjectCreationSucceded { get; }
        void FinalizeDelete();
        void FinalizeCreate();
        AdditionalFileInfoList GetAdditionalFileInfo(FrameworkElement element);
        void ShowInfo();
        bool IsInfoVisible { get; }
        void DeSelect();
        void Select(bool showHotSpot);
        Adorner BeginDragDrop();
        void EndDragDrop();
        void BeginEditPoints();
        /// <summary>
        /// T must be a class implementing IDynamicsAdorner. IDynamicsService declares the same
        /// BeginDynamics and EndDynamics pair.
        /// </summary>
        T BeginDynamics<T>()
            where T : class, IDynamicsAdorner;
        void EndDynamics();
    }
}
