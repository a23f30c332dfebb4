namespace Peldevio.ApplicationFramework.Tools.CrossReference.Shell
{
    /// <summary>
    /// One line of the cross reference window: where an item is used (the target and its property)
    /// and the item used (the source).
    /// </summary>
    internal sealed class CrossReferenceInfo
    {
        public CrossReferenceInfo(string target, string property, string source)
        {
            Target = target;
            Property = property;
            Source = source;
        }

        /// <summary>
        /// The project item the target stands in: the first part of the target's full name (chosen
        /// here; the window sorts its lines by it).
        /// </summary>
        public string Type
        {
            get
            {
                if (string.IsNullOrEmpty(Target))
                {
                    return string.Empty;
                }

                int dot = Target.IndexOf('.');
                return dot < 0 ? Target : Target.Substring(0, dot);
            }
        }

        public string Target { get; }

        public string Property { get; }

        public string Source { get; }

        /// <summary>
        /// Two lines with the same target, property and source read the same, so the window shows
        /// them once.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Property) ? Target : Target + "." + Property;
        }
    }
}
