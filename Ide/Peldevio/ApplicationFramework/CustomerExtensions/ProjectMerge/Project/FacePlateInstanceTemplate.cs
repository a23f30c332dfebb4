namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// The project item FacePlateInstanceTemplate, as far as the template protection names it: the identifier of its
    /// designer view (the type's full name, as for the other items the template protection names).
    /// </summary>
    public class FacePlateInstanceTemplate
    {
        public static string TypeName => typeof(FacePlateInstanceTemplate).FullName;
    }
}
