/*
 * Adds a selected item with its own background brush and foreground colour, and
 * SelectedValueChanged for changes to it.
 */
using System; 
using System.Drawing; 

using Peldevio.ApplicationFramework.Common.Graphics.Logic; 
 
namespace Peldevio.ApplicationFramework.Controls 
{ 
	public interface IRescoSelectionControl : IRescoControl 
	{ 
		BrushCF SelectedBackground 
		{ 
			get; set; 
		} 
 
		Color SelectedForeground 
		{ 
			get; set; 
		} 
 
		event EventHandler SelectedValueChanged; 

		object SelectedItem 
		{ 
			get; set; 
		} 
	} 
} 
