/*
 * Holds a single static design-mode flag that any code can read or set.
 */
namespace Core.Controls.Api.Designer
{
	public static class PeldevioDesignerProperties
	{
		public static bool IsInDesignMode { get; set; }
	}
}
