/*
 * A user control that shows recipe items in a grid and exposes the BindingSource feeding that grid
 * to callers.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	public partial class RecipeView : UserControl
	{
		public RecipeView()
		{
			InitializeComponent();
		}

		public BindingSource BindingSource
		{
			get { return m_BindingSource; }
			set { m_BindingSource = value; }
		}
	}
}
