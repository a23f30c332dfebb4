using System.Windows;
using System.Windows.Controls;

namespace TransferGUI.Controls
{
	/// <summary>
	///     A simple control class which encapsulates a <see cref="PasswordBox" /> control. Binds the password into a dependency
	///     property instead of storing it into the control.
	/// </summary>
	/// <seealso cref="System.Windows.Controls.Decorator" />
	public class BindablePasswordBox : Decorator
	{
		/// <summary>
		///     The dependency property which holds the password
		/// </summary>
		public static readonly DependencyProperty PasswordProperty =
			DependencyProperty.Register("Password",
			                            typeof(string),
			                            typeof(BindablePasswordBox),
			                            new FrameworkPropertyMetadata(
			                                "",
			                                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
			                                FrameworkPropertyMetadataOptions.AffectsRender, OnPasswordPropertyChanged));

		/// <summary>
		///     Prevents the property changed callback while the password is taken over from the control
		/// </summary>
		private bool m_IsPreventCallback;

		/// <summary>
		///     The password control's version of <see cref="OnPasswordChanged" />
		/// </summary>
		private readonly RoutedEventHandler m_SavedCallback;

        /// <summary>
		///     Initializes a new instance of the <see cref="BindablePasswordBox" /> class.
		/// </summary>
		public BindablePasswordBox()
		{
			var passwordBox = new PasswordBox();
			// Keeps one delegate instance so the same handler can be removed and added back.
			m_SavedCallback = OnPasswordChanged;
			Child = passwordBox;
			passwordBox.PasswordChanged += m_SavedCallback;
        }

		public string Password
		{
			get => GetValue(PasswordProperty) as string;
            set => SetValue(PasswordProperty, value);
        }

		public Style ChildControlStyle
		{
			get => ((PasswordBox)Child).Style;

			set => ((PasswordBox)Child).Style = value;
		}

		public VerticalAlignment VerticalContentAlignment
		{
			get => ((PasswordBox)Child).VerticalContentAlignment;

			set => ((PasswordBox)Child).VerticalContentAlignment = value;
		}

		public Thickness Padding
		{
			get => ((PasswordBox)Child).Padding;

			set => ((PasswordBox)Child).Padding = value;
		}

		private static void OnPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The flag check must stay first so that a change coming from the control is not
			// written back into it.
			var control = (BindablePasswordBox)d;
			var passwordBox = (PasswordBox)control.Child;

			if (control.m_IsPreventCallback)
				return;

			// Detaches the handler while setting the text so it does not write the value straight
			// back into the property.
			passwordBox.PasswordChanged -= control.m_SavedCallback;
			// A null bound value clears the box.
			passwordBox.Password = e.NewValue?.ToString() ?? "";
			passwordBox.PasswordChanged += control.m_SavedCallback;
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			var passwordBox = (PasswordBox)sender;

			// Set around the write so the property callback does not reset the box text and caret.
			m_IsPreventCallback = true;
			Password = passwordBox.Password;
			m_IsPreventCallback = false;
        }
	}
}
