/*
 * Gives command services access to the designer selection. The selection service is looked up from
 * the service provider on first use and cached, and the selection properties read through it on
 * every access.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Tools.Commands
{

    /// <summary>
    /// Ide command service base.
    /// </summary>
    public abstract class CommandServiceBase
    {
        /* Fields */
        private ISelectionService _selectionService;
        private readonly IServiceProvider _serviceProvider;

        /* Constructors */
        public CommandServiceBase(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /* Properties */
        public ISelectionService SelectionService
        {
            get
            {
                // A null lookup result is not cached, so the lookup repeats on each read until a
                // service is found.
                if (_selectionService == null)
                    _selectionService = ServiceProvider.GetService(typeof(ISelectionService)) as ISelectionService;

                return _selectionService;
            }
        }

        public bool IsSelectionAvailable
        {
            get
            {
                // Any non-null primary selection counts, without consulting SelectedComponents.
                return PrimarySelection != null;
            }
        }

        public bool IsMultipleSelectionAvailable
        {
            get
            {
                // True only for two or more selected components; a single selection or a null
                // collection gives false.
                if(SelectedComponents != null)
                    return SelectedComponents.Count > 1;

                return false;
            }
        }

        public object PrimarySelection
        {
            get
            {
                return SelectionService.PrimarySelection;
            }
        }

        public ICollection SelectedComponents
        {
            get
            {
                return SelectionService.GetSelectedComponents();
            }
        }

        protected IServiceProvider ServiceProvider
        {
            get
            {
                return _serviceProvider;                
            }
        }
    }
}
