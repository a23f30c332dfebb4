using System.ComponentModel;
using System.Collections.Generic;
using Core.Component.Api;

namespace Peldevio.ApplicationFramework.Common.DelayInput
{
	/// <summary>
	/// Provides the delay input properties for components.
	/// </summary>
	public class DelayInputExtender
	{
		private readonly Dictionary<IComponent, bool> mouseDelayCanExecuteDictionary;
		private readonly Dictionary<IComponent, int> mouseDelayTimeDictionary;

		/// <summary>
		/// Initializes a new instance of <see cref="DelayInputExtender"/>.
		/// </summary>
		public DelayInputExtender()
		{
			this.mouseDelayCanExecuteDictionary = new Dictionary<IComponent, bool>();
			this.mouseDelayTimeDictionary = new Dictionary<IComponent, int>();
		}

		/// <summary>
		/// Gets the delay mouse input.
		/// </summary>
		/// <param name="component">The component triggering drawing
		/// the tooltip.</param>
		/// <returns>The value of <see cref="DelayMouseInput"/>
		/// which indicates whether to delay mouse input.</returns>
		public bool GetDelayMouseInput(IComponent component)
		{
			if (component == null)
			{
				return false;
			}

			bool returnValue;
			if (this.mouseDelayCanExecuteDictionary.TryGetValue(component, out returnValue) == true)
			{
				return returnValue;
			}

			return false;
		}

		/// <summary>
		/// Sets the button delay mouse input.
		/// </summary>
		/// <param name="component">The component triggering drawing
		/// the tooltip.</param>
		/// <param name="value"></param>
		/// <remarks>The value of <see cref="DelayMouseInput"/>
		/// which indicates whether to delay mouse input.</remarks>
		public void SetDelayMouseInput(IComponent component, bool value)
		{
			this.mouseDelayCanExecuteDictionary[component] = value;
		}        

		/// <summary>
		/// Gets the button delay mouse input period.
		/// </summary>
		/// <param name="component">The component triggering drawing
		/// the tooltip.</param>
		/// <returns>The value of <see cref="DelayMouseInput"/>
		/// which indicates whether to delay mouse input.</returns>
		public int GetDelayMouseInputPeriod(IComponent component)
		{
			if (component == null)
			{
				return 0;
			}

			int returnValue;
			if (this.mouseDelayTimeDictionary.TryGetValue(component, out returnValue) == true)
			{
				return returnValue;
			}

			return 0;
		}

		/// <summary>
		/// Sets the button delay mouse input period.
		/// </summary>
		/// <param name="component">The component triggering drawing
		/// the tooltip.</param>
		/// <param name="value"></param>
		/// <remarks>The value of <see cref="DelayMouseInput"/>
		/// which indicates whether to delay mouse input.</remarks>
		public void SetDelayMouseInputPeriod(IComponent component, int value)
		{
			this.mouseDelayTimeDictionary[component] = value;
		}
  }
}
