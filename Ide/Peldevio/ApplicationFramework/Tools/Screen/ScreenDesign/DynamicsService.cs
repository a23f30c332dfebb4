using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// Begins and ends dynamics on the primary selected control designer.
    /// </summary>
    public class DynamicsService : IDynamicsService
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicsService"/> class.
        /// </summary>
        /// <param name="designerHost">The designer host.</param>
        public DynamicsService(IPeldevioDesignerHost designerHost)
        {
            _designerHost = designerHost;
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Begins the dynamics.
        /// </summary>
        /// <typeparam name="T">dynamics adorner type.</typeparam>
        /// <returns>IDynamicsAdorner instance.</returns>
        protected virtual T BeginDynamics<T>() where T : class, IDynamicsAdorner
        {
            // The designer is looked up on every call, so the adorner always belongs to whatever
            // is primarily selected at that moment.
            IControlDesigner designer = ScreenDesignerView.PrimarySelectedControlDesigner;
            // Returns null when nothing is selected, and also when the adorner the designer
            // returns is not of type T.
            return designer == null ? null : designer.BeginDynamics<T>() as T;
        }

        /// <summary>
        /// Ends the dynamics.
        /// </summary>
        protected virtual void EndDynamics()
        {
            IControlDesigner designer = ScreenDesignerView.PrimarySelectedControlDesigner;
            // With no primary selection there is nothing to end, and the call does nothing.
            if (designer == null)
                return;

            designer.EndDynamics();
        }

        #endregion Protected Methods

        #region Private Properties

        /// <summary>
        /// Gets the designer view.
        /// </summary>
        /// <value>The designer view.</value>
        private IScreenDesignerView ScreenDesignerView
        {
            // The service is fetched on each access rather than cached, so it may be null if the
            // host does not provide it.
            get { return _designerHost.GetService<IScreenDesignerView>(); }
        }

        #endregion Private Properties

        #region Implement Members

        T IDynamicsService.BeginDynamics<T>()
        {
            return BeginDynamics<T>();
        }

        void IDynamicsService.EndDynamics()
        {
            EndDynamics();
        }

        #endregion Implement Members

        #region Fields

        /// <summary>
        /// The designer host.
        /// </summary>
        private readonly IPeldevioDesignerHost _designerHost;

        #endregion Fields
    }
}
