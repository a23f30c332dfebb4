/*
 * Defines the root designer component of a message library. It owns a MessageGroups list created
 * with itself as owner, so every group inserted into Groups gets this library as its
 * MessageLibrary. It also owns a System.ComponentModel.Container that it disposes. The class
 * attributes give the designer metadata, presentation resources, a root designer type named by
 * string, runtime instantiation options and a dependency on MultiLanguageServer.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

using Core.Api.Tools;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools;



namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
										/// <summary>
										/// Among the metadata arguments, AllowMultiple is false,
										/// Deletable is true and LoadOnStartup is false.
										/// </summary>
										[DesignerMetadata(typeof(Component), typeof(MessageLibrary), AllowMultiple = false, Deletable = true, LoadOnStartup = false, Scriptable = false, SupportsHeadless = false)]
				[DesignerPresentation(@"Functions", @"MessageLibraryFunctionDisplayName", @"pack://application:,,,/ResourcesIde;component/Images/Designers/Light/MessageLibrary_32x32.png",
					@"pack://application:,,,/ResourcesIde;component/Images/Designers/MessageLibraryNew_32x32.png", "\uE762")]
					[PeldevioDesigner(@"Peldevio.ApplicationFramework.Tools.MessageLibrary.MessageLibraryRootDesigner, ToolsIde", @"System.ComponentModel.Design.IRootDesigner")]
					[EditorBrowsable(EditorBrowsableState.Never)]
		[CustomTypeCodeDomSerializerOptions(true)]
	[DesignerRuntimeInstantiation(true, true, @"TextLibrary")]
		[DependentUpon(typeof(MultiLanguage.MultiLanguageServer))]
		public class MessageLibrary : DesignerItemBase, IMessageLibrary
		{
        #region Fields

		private readonly MessageGroups _groups;
		private IContainer components;

        #endregion Fields

        #region Constructors

        public MessageLibrary() 
		{
			// InitializeComponent runs first, so components exists before the groups list is
			// built. The list receives this instance as owner, and MessageGroups later casts it
			// back to MessageLibrary.
			InitializeComponent();
			this._groups = new MessageGroups(this);
		}

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Name is marked read-only for the property grid, but the setter still passes values to
        /// the base.
        /// </summary>
        [PeldevioReadOnly(true)]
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

        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public MessageGroups Groups
        {
            get
            {
                return this._groups;
            }
        }

        protected override bool IsSubItemValid(IComponent component)
        {
            // Any group or item component is accepted, whether or not it is in Groups;
            // MessageGroup, in contrast, checks membership in its own list.
            return (component is IMessageGroup) || (component is IMessageItem);
        }

        IMessageGroups IMessageLibrary.Groups
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.Groups;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The container is disposed only on explicit disposal. The null check lets
                // disposal proceed even if components was never assigned.
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion Methods
    }
}
