namespace Core.Component.Engine.Design
{
    using System.ComponentModel.Design;

    /// <summary>
    /// Interface definition <see cref="IPeldevioDesignerEventService"/>
    /// </summary>
    public interface IPeldevioDesignerEventService : IDesignerEventService
    {
        /// <summary>
        /// Sets the active designer.
        /// </summary>
        /// <param name="designer">The designer.</param>
        void SetActiveDesigner(IDesignerHost designer);
    }
}
