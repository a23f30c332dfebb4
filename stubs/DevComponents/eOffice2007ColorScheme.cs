// Stand-in for DevComponents.DotNetBar.Rendering.eOffice2007ColorScheme (DotNetBar, commercial, not served): the ribbon's colour scheme; the IDE names only the type.
namespace DevComponents.DotNetBar.Rendering
{
    public enum eOffice2007ColorScheme
    {
        Default
    }
}
