/*
 * Hosts an action menu control created through the platform factory service and exposes its
 * settings to the designer and scripts. Every property and method forwards through exm to the
 * hosted control, so the host keeps no menu state of its own. The size setters drop values that
 * are unchanged or out of range instead of clamping them. BeginInit and EndInit wrap the hosted
 * control's own initialization inside the base host's.
 */
namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
	using System.ComponentModel; 
	using System.Drawing; 
	using System.Windows.Forms;

	using Core.Api.DI.PlatformFactory; 
	using Core.Api.ProjectOutput; 
	using Core.Api.Service; 
	using Core.Component.Api.ComponentModel;
	using Common.Graphics.Logic; 
	using Interfaces;
    using Common.Collections;

	[CopyToOutput("Resco.Core.CF3.dll")] 
	[CopyToOutput("Resco.CommonControls.CF3.dll")] 
	[CopyToOutput("Resco.OutlookControls.CF3.dll")] 
	[Attributes.ScriptAdapter(typeof(Script.ActionMenuCFAdapter))] 
	public class ActionMenuHostCF : RescoHostCF
	{
		/// <summary>
		/// The int size setters below check against these bounds, widening the int to double, so
		/// each range is 1 to 1000 inclusive.
		/// </summary>
		public const double MinimumItemWidth = 1; 
		public const double MaximumItemWidth = 1000; 

		public const double MinimumItemHeight = 1; 
		public const double MaximumItemHeight = 1000; 

		public const double MinimumImageWidth = 1; 
		public const double MaximumImageWidth = 1000; 

		public const double MinimumImageHeight = 1; 
		public const double MaximumImageHeight = 1000; 

		/// <summary>
		/// Zero is allowed here, unlike the other sizes, so the scroll bar width can be set to 0.
		/// </summary>
		public const double MinimumScrollBarWidth = 0; 
		public const double MaximumScrollBarWidth = 1000; 
    		 
		protected override Control CreateHostedControl() 
		{ 
			// The as cast gives null, not an exception, if the factory's IActionMenu is not a
			// Control.
			return ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IActionMenu>() as Control; 
		} 
 
		/// <summary>
		/// Casts HostedControl again on each access and keeps no copy; a hosted control that isn't
		/// an IActionMenu throws InvalidCastException here.
		/// </summary>
		private IActionMenu exm 
		{     
			get  
			{  
				return (IActionMenu)this.HostedControl; 
			}  
		} 
 
		#region ActionMenu user interface 

		public ViewType ViewType 
		{ 
			get  
			{ 
				return this.exm.ViewType; 
			}  
			set  
			{  
				this.exm.ViewType = value; 
			}  
		} 
 
		public System.Windows.Forms.Orientation Orientation 
		{ 
			get  
			{ 
				return this.exm.Orientation; 
			}  
			set  
			{  
				this.exm.Orientation = value; 
			}  
		} 
 
		public int ItemHeight 
		{ 
			get  
			{ 
				return this.exm.ItemHeight; 
			}  
			set  
			{ 
				// An unchanged, too small or too large value returns without error or assignment:
				// 0 and 1001 are dropped, while 1 and 1000 pass.
				if ((this.exm.ItemHeight == value)||(value < ActionMenuHostCF.MinimumItemHeight)||(value > ActionMenuHostCF.MaximumItemHeight)) 
				{ 
					return; 
				} 
 
				this.exm.ItemHeight = value; 
			}  
		} 
 
		public int ItemWidth 
		{ 
			get  
			{ 
				return this.exm.ItemWidth; 
			}  
			set  
			{ 
				if ((this.exm.ItemWidth == value) || (value < ActionMenuHostCF.MinimumItemWidth) || (value > ActionMenuHostCF.MaximumItemWidth)) 
				{ 
					return; 
				} 
 
				this.exm.ItemWidth = value; 
			}  
		} 
 
		public int ImageHeight 
		{ 
			get  
			{ 
				return this.exm.ImageHeight; 
			}  
			set  
			{ 
				if ((this.exm.ImageHeight == value) || (value < ActionMenuHostCF.MinimumImageHeight) || (value > ActionMenuHostCF.MaximumImageHeight)) 
				{ 
					return; 
				} 
 
				this.exm.ImageHeight = value; 
			}  
		} 
 
		public int ImageWidth 
		{ 
			get  
			{ 
				return this.exm.ImageWidth; 
			}  
			set  
			{ 
				if ((this.exm.ImageWidth == value) || (value < ActionMenuHostCF.MinimumImageWidth) || (value > ActionMenuHostCF.MaximumImageWidth)) 
				{ 
					return; 
				} 

				this.exm.ImageWidth = value; 
			}  
		} 
 
		public int ScrollBarWidth 
		{ 
			get  
			{ 
				return this.exm.ScrollBarWidth; 
			}  
			set  
			{ 
				if ((this.exm.ScrollBarWidth == value) || (value < ActionMenuHostCF.MinimumScrollBarWidth) || (value > ActionMenuHostCF.MaximumScrollBarWidth)) 
				{ 
					return; 
				} 

				this.exm.ScrollBarWidth = value; 
			}  
		} 
 
		public BrushCF SelectedBackground 
		{ 
			get  
			{ 
				return this.exm.SelectedBackground; 
			}  
			set  
			{  
				this.exm.SelectedBackground = value; 
			}  
		} 
 
		public Color SelectedForeground 
		{ 
			get  
			{ 
				return this.exm.SelectedForeground; 
			}  
			set  
			{  
				this.exm.SelectedForeground = value; 
			}  
		} 
 
		public BrushCF GroupBackground 
		{ 
			get  
			{ 
				return this.exm.GroupBackground; 
			}  
			set  
			{  
				this.exm.GroupBackground = value; 
			}  
		} 
 
		public Color GroupForeground 
		{ 
			get  
			{ 
				return this.exm.GroupForeground; 
			}  
			set  
			{  
				this.exm.GroupForeground = value; 
			}  
		} 
 
		public BrushCF SelectedGroupBackground 
		{ 
			get  
			{ 
				return this.exm.SelectedGroupBackground; 
			}  
			set  
			{  
				this.exm.SelectedGroupBackground = value; 
			}  
		} 
 
        public Color SelectedGroupForeground 
		{ 
			get  
			{ 
				return this.exm.SelectedGroupForeground; 
			}  
			set  
			{  
				this.exm.SelectedGroupForeground = value; 
			}  
		} 
 
		public Color SeparatorColor 
		{ 
			get  
			{ 
				return this.exm.SeparatorColor; 
			}  
			set  
			{  
				this.exm.SeparatorColor = value; 
			}  
		} 
 
		/// <summary>
		/// Has no setter: the designer serializes the list's content, and groups are edited in
		/// place on the hosted control's own list.
		/// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)] 
		public ActionGroupListCF Groups 
		{ 
			get  
			{ 
				return this.exm.Groups; 
			}  
		} 
 
		public void AddGroup(IActionGroup group) 
		{ 
			this.exm.AddGroup(group); 
		} 
 
		public void ClearGroups() 
		{ 
			this.exm.ClearGroups(); 
		}
        
        public void UpdateSymbols()
        {
            this.exm.UpdateSymbols();
        }
		 
		#endregion 

		protected override void BeginInit() 
		{ 
			base.BeginInit(); 
 
			// The pattern match fails on a null result, so a hosted control that doesn't implement
			// ISupportInitialize is skipped.
			if (this.exm as ISupportInitialize is ISupportInitialize init) 
			{ 
				init.BeginInit(); 
			} 
		} 
 
		protected override void EndInit() 
		{ 
			// The hosted control finishes first and the base last, the reverse of BeginInit, so
			// the two calls nest.
			if (this.exm as ISupportInitialize is ISupportInitialize init) 
			{ 
				init.EndInit(); 
			} 
 
			base.EndInit(); 
		} 
	} 
} 
