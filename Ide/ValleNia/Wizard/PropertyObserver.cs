namespace ValleNia.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;

    /// <summary>
    /// Calls a handler when a named property of a source object changes.
    /// </summary>
    /// <typeparam name="TSource">The type of the observed object.</typeparam>
    public class PropertyObserver<TSource> where TSource : INotifyPropertyChanged
    {
        private readonly TSource source;
        private readonly Dictionary<string, Action<TSource>> handlers = new Dictionary<string, Action<TSource>>();

        public PropertyObserver(TSource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.source = source;
            this.source.PropertyChanged += this.OnPropertyChanged;
        }

        /// <summary>
        /// Calls <paramref name="handler"/> with the source each time the property that
        /// <paramref name="expression"/> names changes.
        /// </summary>
        public PropertyObserver<TSource> RegisterHandler(Expression<Func<TSource, object>> expression, Action<TSource> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            this.handlers[GetPropertyName(expression)] = handler;
            return this;
        }

        /// <summary>
        /// Stops calling the handler registered for the property that <paramref name="expression"/> names.
        /// </summary>
        public PropertyObserver<TSource> UnregisterHandler(Expression<Func<TSource, object>> expression)
        {
            this.handlers.Remove(GetPropertyName(expression));
            return this;
        }

        private static string GetPropertyName(Expression<Func<TSource, object>> expression)
        {
            Expression body = expression.Body;
            UnaryExpression conversion = body as UnaryExpression;
            if (conversion != null)
            {
                body = conversion.Operand;
            }

            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property of the source.", "expression");
            }

            return member.Member.Name;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Action<TSource> handler;
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                // All properties changed.
                foreach (Action<TSource> each in new List<Action<TSource>>(this.handlers.Values))
                {
                    each(this.source);
                }
            }
            else if (this.handlers.TryGetValue(e.PropertyName, out handler))
            {
                handler(this.source);
            }
        }
    }
}
