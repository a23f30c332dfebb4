using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Screen
{
    public class TemplateScreen : ITemplateScreen, ICloneable
    {
        private string _name;
        private RenderModes _renderMode;

        public TemplateScreen()
        {
        }

        public TemplateScreen(string name, RenderModes renderMode = RenderModes.Rotating)
        {
            Name = name;
            RenderMode = renderMode;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public RenderModes RenderMode
        {
            get { return _renderMode; }
            set { _renderMode = value; }
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null)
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
            return Equals((TemplateScreen) obj);
        }

        /// <summary>
        /// Returns a hash code for this provider.
        /// </summary>
        /// <returns>
        /// A hash code for this object, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return ((Name != null ? Name.GetHashCode() : 0)*397) ^ (int) RenderMode;
        }

        private bool Equals(TemplateScreen other)
        {
            return string.Equals(Name, other.Name) && RenderMode == other.RenderMode;
        }

        public object Clone()
        {
            return new TemplateScreen{Name = Name, RenderMode = RenderMode};
        }
    }
}
