using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Design;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.CrossReference.Validation;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor;
using Peldevio.ApplicationFramework.Tools.TypeReference;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;
using IServiceProvider = System.IServiceProvider;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The constructor the other <see cref="ScreenDesignerProjectItem"/> constructors end in.
    /// </summary>
    public partial class ScreenDesignerProjectItem
    {
        /// <summary>
        /// A screen item of the given name. The services are kept as given; the item finder goes
        /// to the helper that renders the screen's resources, in the project's graphics quality.
        /// </summary>
        public ScreenDesignerProjectItem(string name,
                                         ILazy<IProtectableItemServiceIde> protectableItemService,
                                         ILazy<IPropertyBinderFactory> propertyBinderFactory,
                                         ILazy<IProjectItemFinder> projectItemFinder,
                                         ILazy<IEventBrokerService> eventBrokerService,
                                         ILazy<IProjectManager> projectManager,
                                         ILazy<IFontService> fontService)
            : base(name, typeof(Screen.ScreenDesign.Screen))
        {
            m_ProtectableItemService = protectableItemService;
            m_PropertyBinderFactory = propertyBinderFactory;
            m_EventBrokerService = eventBrokerService;
            m_ProjectManagerService = projectManager;
            m_FontService = fontService;
            m_RenderableControlResourcesHelper = new Lazy<RenderableControlResourcesHelper>(
                () => new RenderableControlResourcesHelper(this, projectItemFinder, projectManager.Value.Project.GraphicsQualityMode));
        }
    }
}
