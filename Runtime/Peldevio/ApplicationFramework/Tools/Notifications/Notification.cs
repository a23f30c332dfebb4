/*
 * A notification that holds a message, an optional bitmap and a size, raises PropertyChanged when
 * one of those three changes, and paints itself on request. Every INotification member is
 * implemented explicitly and forwards to a protected virtual member, so callers go through the
 * interface and subclasses override the protected versions. Painting draws the bitmap at the left
 * of the given rectangle with its top-left pixel colour made transparent, then draws the message
 * shifted right by the bitmap's width. Two notifications are equal when their message and bitmap
 * match, whatever their size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Core.Api.Notification;

namespace Peldevio.ApplicationFramework.Tools.Notifications
{
    public class Notification : INotification, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        /// <summary>
        /// Single backing delegate shared by both event declarations. The interface event forwards
        /// to the protected event, so every subscriber lands in this one invocation list, which
        /// FirePropertyChange invokes.
        /// </summary>
        private PropertyChangedEventHandler _propertyChangedHandlers;

        protected event PropertyChangedEventHandler PropertyChanged
        {
            add => _propertyChangedHandlers += value;
            remove => _propertyChangedHandlers -= value;
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => PropertyChanged += value;
            remove => PropertyChanged -= value;
        }

        #endregion

        #region INotification

        void INotification.OnPaint(Graphics graphics, RectangleF rectangle, Font font, Brush brush)
            => OnPaint(graphics, rectangle, font, brush);

        Size INotification.Size
        {
            get => Size;
            set => Size = value;
        }

        Bitmap INotification.Bitmap
        {
            get => Bitmap;
            set => Bitmap = value;
        }

        string INotification.Message
        {
            get => Message;
            set => Message = value;
        }

        bool INotification.AutomaticResizing
        {
            get => AutomaticResizing;
            set => AutomaticResizing = value;
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Unlike the other three properties, changing this one raises no PropertyChanged.
        /// </summary>
        protected virtual bool AutomaticResizing { get; set; }
        protected virtual Size Size
        {
            get => _size;
            set
            {
                // Assigning the current value raises no event. For Bitmap the same check compares
                // references, while for Message it compares string contents.
                if (_size == value) return;
                _size = value;
                FirePropertyChange(nameof(Size));
            }
        }
        protected virtual Bitmap Bitmap
        {
            get => _bitmap;
            set
            {
                if (_bitmap == value) return;
                _bitmap = value;
                FirePropertyChange(nameof(Bitmap));
            }
        }
        protected virtual string Message
        {
            get => _message;
            set
            {
                if (_message == value) return;
                _message = value;
                FirePropertyChange(nameof(Message));
            }
        }

        #endregion

        private Size _size;
        private string _message;
        private Bitmap _bitmap;

        protected virtual void OnPaint(Graphics graphics, RectangleF rectangle, Font font, Brush brush)
        {
            // The bitmap is drawn first, and DrawString computes its own shift past the bitmap, so
            // the two steps stay aligned only while both use the same rectangle.
            DrawBitmap(graphics, rectangle);
            DrawString(graphics, rectangle, font, brush);
        }

        protected virtual void DrawString(Graphics graphics, RectangleF rectangle, Font font, Brush brush)
        {
            // The rectangle is a struct passed by value, so the shift changes only this local
            // copy. Only X and Y reach DrawString, so the text is neither clipped nor wrapped to
            // the rectangle.
            AdjustTextSizeForBitmap(ref rectangle);
            graphics.DrawString(Message, font, brush, rectangle.X, rectangle.Y);
        }

        protected virtual void AdjustTextSizeForBitmap(ref RectangleF rectangle)
        {
            if (Bitmap == null) return;
            // With X at 10 and a bitmap 16 pixels wide, the text starts at X = 26.
            rectangle.X += Bitmap.Width;
        }

        protected virtual void DrawBitmap(Graphics graphics, RectangleF rectangle)
        {
            if (Bitmap == null) return;
            using (var imageAttributes = new ImageAttributes())
            {
                // The top-left pixel serves as the background colour, and keying low and high to
                // the same colour makes exactly that colour transparent wherever it occurs.
                var backgroundColor = Bitmap.GetPixel(0, 0);
                imageAttributes.SetColorKey(backgroundColor, backgroundColor);
                // Drawn at native size, 2 pixels below the rectangle's top, with coordinates
                // truncated to int.
                var imageLocation = new Rectangle((int)rectangle.Left, (int)rectangle.Top + 2, Bitmap.Width, Bitmap.Height);
                graphics.DrawImage(Bitmap, imageLocation, 0, 0, Bitmap.Width, Bitmap.Height, GraphicsUnit.Pixel,
                    imageAttributes);
                imageAttributes.ClearColorKey();
            }
        }

        /// <summary>
        /// Called only after the public Equals has checked for null and an exact type match.
        /// Bitmaps compare by reference.
        /// </summary>
        protected bool Equals(Notification other) => string.Equals(_message, other._message) && Equals(_bitmap, other._bitmap);

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Notification)obj);
        }

        /// <summary>
        /// Combines the same two fields that Equals uses, so equal notifications hash alike.
        /// Changing Message or Bitmap changes the hash, so an instance used as a key in a hashed
        /// collection must not have them changed.
        /// </summary>
        public override int GetHashCode() => ((_message != null ? _message.GetHashCode() : 0) * 397)
                                             ^ (_bitmap != null ? _bitmap.GetHashCode() : 0);

        protected virtual void FirePropertyChange(string propertyName)
        {
            // Does nothing while there are no subscribers, and the sender is always this instance.
            _propertyChangedHandlers?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
