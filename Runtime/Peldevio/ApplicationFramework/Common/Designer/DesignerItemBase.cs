#region Imports

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Core.Component.Api.ComponentModel;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Dynamics;

#endregion

namespace Peldevio.ApplicationFramework.Common.Designer
{
    /// <summary>
    /// Common base class for all designer items that can be part of the dictionary.
    /// </summary>
    [CodeGeneration(CodeGenerationAttribute.MemberAccess.ReadOnly)]
    public abstract class DesignerItemBase : RootComponent, ISubItems, IParentContainer, IDisplayName, IProtectableItem, IPublic, IProjectGuid, IAdditionalStorage
    {
        #region | Member Variables |

        private string m_Site;

        /// <summary>
        /// Flag for the IPublic interface.
        /// </summary>
        private bool m_IsPublic;

        /// <summary>
        /// LocalizationHelper instance.
        /// </summary>
        private LocalizationHelperCF m_LocalizationHelper;

        /// <summary>
        /// The action name.
        /// </summary>
        private string m_ActionName;

        /// <summary>
        /// Guid of the project item.
        /// </summary>
        private Guid m_ProjectGuid;

        private IContainer components;

        /// <summary>
        /// Represents an empty array.
        /// </summary>
        protected static readonly string[] EmptyArray = new string[] { };
        #endregion | Member Variables |

        #region | Constructor |

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerItemBase"/> class.
        /// </summary>
        protected DesignerItemBase()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_IsPublic = true;
        }

        #endregion | Constructor |


        #region | Properties |

        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        /// <value>The name of the item.</value>
        [PeldevioDisplayName("Property_Name")]
        [SupportMultiEdit(false)]
        [PeldevioMergableProperty(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is public or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if item is public, otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public bool IsPublic
        {
            get
            {
                return m_IsPublic;
            }
            set
            {
                if (m_IsPublic == value)
                {
                    return;
                }

                m_IsPublic = value;

                FirePropertyChanged("IsPublic");
            }
        }

        /// <summary>
        /// Gets or sets the site of this component.
        /// </summary>
        /// <value></value>
        /// <returns>A System.ComponentModel.ISite object associated with the component; or null, if the component does not have a site.</returns>
        public override ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                if (value != null && value.Name != m_Site)
                {
                    m_Site = value.Name;
                }
                base.Site = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the action tied to this item.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [PeldevioBrowsable(false)]
        [SupportMultiEdit(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public virtual string ActionName
        {
            get
            {
                return m_ActionName;
            }
            set
            {
                m_ActionName = value;
                FirePropertyChanged("ActionName");
            }
        }

        /// <summary>
        /// Gets the localization helper.
        /// </summary>
        /// <value>The localization helper.</value>
        private LocalizationHelperCF LocalizationHelper
        {
            get
            {
                if (m_LocalizationHelper == null)
                {
                    m_LocalizationHelper = new LocalizationHelperCF();
                }

                return m_LocalizationHelper;
            }
        }

        #endregion | Properties |

        #region | Methods |

        /// <summary>
        /// Called when [list changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected virtual void OnListChanged(object sender, ListChangedEventArgs e)
        {
        }

        /// <summary>
        /// Connects the data bindings the project sets on this item; the generated project class adds its own.
        /// </summary>
        public virtual void ConnectDataBindings()
        {
        }

        /// <summary>
        /// Applies the current language to the texts of this item; the generated project class adds its own.
        /// </summary>
        protected virtual void ApplyLanguage()
        {
        }

        /// <summary>
        /// Determines whether [is sub item valid] [the specified component].
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>
        /// true if the sub item is valid otherwise false.
        /// </returns>
        /// <remarks>This method can be overriden to include certain components as RootComponent in the item list.</remarks>
        protected virtual bool IsSubItemValid(IComponent component)
        {
            return false;
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        protected virtual ICollection Items
        {
            get
            {
                return ServiceContainerCF.GetService<ISubItemsServiceIde>().GetSubItems(this, IsSubItemValid);
            }
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        protected virtual object Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public virtual string DisplayName
        {
            get { return Name; }
            set { }
        }

        /// <summary>
        /// Project wide identifier for the item.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public Guid ProjectGuid
        {
            get { return m_ProjectGuid; }
            set { m_ProjectGuid = value; }
        }

        #endregion | Properties |

        #region IAdditionalStorage Members

        protected virtual void Load(string sourcePath, string fileName)
        {
        }

        protected virtual void Save(string destinationPath, string fileName)
        {
        }

        protected virtual void Delete(string path, string fileName)
        {
        }

        protected virtual string[] GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        protected virtual string[] GetBuildFiles(
            string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        protected virtual string[] GetSimulationFiles(
            string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        protected virtual string[] GetBuildDirectories(
            string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        protected virtual string[] GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        protected virtual string[] GetSimulationFiles(TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        void IAdditionalStorage.Load(string sourcePath, string fileName)
        {
            Load(sourcePath, fileName);
        }

        void IAdditionalStorage.Save(string destinationPath, string fileName)
        {
            Save(destinationPath, fileName);
        }

        void IAdditionalStorage.Delete(string path, string fileName)
        {
            Delete(path, fileName);
        }

        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            return GetReferencedAssemblies(buildTarget);
        }

        string[] IAdditionalStorage.GetBuildFiles(
            string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return GetBuildFiles(sourcePath, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetBuildDirectories(
            string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return GetBuildDirectories(sourcePath, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
        {
            return GetFilesToIgnore(sourcePath, buildTarget);
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform buildTarget)
        {
            return GetSimulationFiles(buildTarget);
        }

        #endregion

        #region | ISubItemsBase |

        ICollection ISubItemsBase.Items
        {
            get
            {
                return Items;
            }
        }

        #endregion | ISubItemsBase |

        #region | IParentContainer |

        object IParentContainer.Parent
        {
            get
            {
                return Parent;
            }
        }

        #endregion | IParentContainer |

        #region | IDisplayName |

        string IDisplayName.DisplayName
        {
            get
            {
                return DisplayName;
            }
        }

        #endregion | IDisplayName |


        /// <summary>
        /// Implementation of <see cref="T:IDisposable.Dispose"/>.
        /// </summary>
        /// <param name="disposing">Disposing flag.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "VS Designer Generated")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
