namespace Peldevio.ApplicationFramework.Common.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// Property class that adds observability.
    /// </summary>
    /// <typeparam name="T">The type to encapsulate.</typeparam>
    public class Observable<T> : NotifyPropertyChanged
    {
        #region Fields

        private readonly List<Action<T>> actionsAfterPropertyChanged;
        private readonly Func<T, bool> validateFunction;
        private T value;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Observable{T}"/> class.
        /// </summary>
        public Observable()
        {
            // Created before any other constructor body runs, so AddActionAfterPropertyChange is
            // usable from the chained constructors.
            this.actionsAfterPropertyChanged = new List<Action<T>>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Observable{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public Observable(T defaultValue) : this()
        {
            // Set directly, so the default bypasses validation and triggers neither the actions
            // nor PropertyChanged.
            this.value = defaultValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Observable{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="actionAfterPropertyChanged">The action after property changed.</param>
        public Observable(T defaultValue, Action<T> actionAfterPropertyChanged)
            : this(defaultValue)
        {
            this.AddActionAfterPropertyChange(actionAfterPropertyChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Observable{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="actionAfterPropertyChanged">The action after property changed.</param>
        /// <param name="validateFunction">The validate function.</param>
        public Observable(T defaultValue, Action<T> actionAfterPropertyChanged, Func<T, bool> validateFunction)
            : this(defaultValue, actionAfterPropertyChanged)
        {
            this.validateFunction = validateFunction;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Observable{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="validateFunction">The validate function.</param>
        public Observable(T defaultValue, Func<T, bool> validateFunction)
            : this(defaultValue)
        {
            this.validateFunction = validateFunction;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is null.
        /// </summary>
        public bool IsNull
        {
            get
            {
                // A value type can never be null, so false is returned without checking the stored
                // value.
                if (typeof(T).IsValueType)
                {
                    return false;
                }

                return this.value == null;
            }
        }

        /// <summary>
        /// Gets or sets the value being observed.
        /// </summary>
        public T Value
        {
            get { return this.value; }
            set
            {
                // Assigning an equal value is a no-op: no validation, no actions, no notification.
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }

                // A rejected value is dropped silently; the old value stays and nothing fires.
                if (this.validateFunction != null &&
                    !this.validateFunction(value))
                {
                    return;
                }

                this.value = value;
                // Actions run in the order they were added, before PropertyChanged is raised, so
                // listeners see their side effects already applied.
                this.actionsAfterPropertyChanged.Each(a => a(this.value));
                this.FirePropertyChanged(() => this.Value);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Get the string representation of this instance.
        /// </summary>
        /// <returns>Represenation of the class instance.</returns>
        public override string ToString()
        {
            if (typeof(T).IsValueType)
            {
                return this.value.ToString();
            }

            if (this.value != null)
            {
                return this.value.ToString();
            }

            // A null reference value prints as an empty string rather than throwing.
            return string.Empty;
        }

        /// <summary>
        /// Adds the specified action to be executed if value is changed.
        /// </summary>
        /// <param name="action">The action.</param>
        public void AddActionAfterPropertyChange(Action<T> action)
        {
            // No duplicate check; adding the same action twice runs it twice per change.
            this.actionsAfterPropertyChanged.Add(action);
        }

        #endregion Methods
    }
}
