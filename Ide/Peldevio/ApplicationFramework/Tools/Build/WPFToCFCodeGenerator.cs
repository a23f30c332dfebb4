/*
 * Converts the WPF screen open in a target designer host into a CF Form built inside a second,
 * compact designer host, then serializes that form through CodeDOM into a C# file and returns the
 * file's path. GenerateCFCodeForCurrentScreenWindow stores the target host, builds the compact
 * host and base form, and walks the root elements in z-order. Each element goes through
 * CreateCompactObject, which instantiates the mapped CF type and runs CopyProperties. Each
 * property then either becomes a WinForms binding or goes through the ConvertValue chain, which
 * can recurse into CreateCompactObject for nested values. Most helpers read the targetDesignerHost
 * field, which is set on entry and cleared after the file is written, so they only work during
 * that call.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Api.ComponentModel;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.CodeGenerationUtilities;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Engine.Design;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.DataSources;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Mappings;
using log4net;
using Peldevio.ApplicationFramework.Common.Bindings;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Xaml.Converter;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Design.CodeGeneration;
using Peldevio.ApplicationFramework.Tools.Script.Editor;
using Form = Peldevio.ApplicationFramework.Controls.Controls.Form;

namespace Peldevio.ApplicationFramework.Tools.Build
{
	/// <summary>
	/// Converted CF objects are cached per instance in the constructor and converter dictionaries.
	/// The Location descriptor is cached in a static field, so it is shared by every instance.
	/// </summary>
	internal sealed class WPFToCFCodeGenerator
	{
		#region CodeDOM transformation constants
		private const string AppliedScalingMethodName = "Parent";
		private const string CodeFormatDigitDefinition = "0108";
		private const string CodeFormatPointDefinition = "0114";
		private const string disableWarning = "disable";
		private const string restoreWarning = "restore";
		#endregion

		/// <summary>
		/// Receives warnings for failed property assignments, unreadable custom attributes and
		/// read-only collections, and errors for collection items that could not be mapped.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(WPFToCFCodeGenerator));

		/// <summary>
		/// Lazily filled by LocationProperty and shared across all instances.
		/// PropertyMustBeCopiedToCF compares against it by reference.
		/// </summary>
		private static PropertyDescriptor loc;
		/// <summary>
		/// Both services are resolved only on the first access to Value, so building an instance
		/// does not touch the service container.
		/// </summary>
		private readonly Core.Api.Utilities.ILazy<IPropertyBinderFactory> propertyBinderFactoryLazy;
		private readonly Core.Api.Utilities.ILazy<IReflectionExceptedPropertiesService> reflectionExceptedPropertiesServiceLazy;
		/// <summary>
		/// Supplies the WPF-to-CF type mapping and the renaming of property names. Created on first
		/// use of Converter unless a converter was assigned.
		/// </summary>
		private XamlConverter xamlConverter;
		private IDesignerHost targetDesignerHost;
		/// <summary>
		/// One emitted parameterless-constructor delegate per CF type, so the IL for a type is
		/// generated only once per instance.
		/// </summary>
		private Dictionary<Type, CtorDelegate> dynamicConstructors;
		/// <summary>
		/// Orders root and group children before conversion. Because conversion follows this order,
		/// it also sets the order in which controls are added to the form.
		/// </summary>
		private ZIndexComparer zIndexComparer;
		private DataBindingsCodeChanger dataBindingsCodeChanger;
		private IReflectionOnlyService reflectionOnlyService;

		/// <summary>
		/// Resolves both services lazily from ServiceContainerCF.
		/// </summary>
		public WPFToCFCodeGenerator()
			: this(ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>(), ServiceContainerCF.GetServiceLazy<IReflectionExceptedPropertiesService>())
		{
		}

		/// <summary>
		/// Lets the caller supply the excepted-properties service; the binder factory still comes
		/// from ServiceContainerCF.
		/// </summary>
		public WPFToCFCodeGenerator(Core.Api.Utilities.ILazy<IReflectionExceptedPropertiesService> reflectionExceptedPropertiesService)
			: this(ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>(), reflectionExceptedPropertiesService)
		{
		}

        /// <summary>
        /// TypeConverter instances created from the type names on the converter attributes of CF
        /// properties, keyed by that name. Each one is created once and reused for every property
        /// that names it.
        /// </summary>
        private readonly Dictionary<string, TypeConverter> specifiedConverters = new Dictionary<string, TypeConverter>();

		/// <summary>
		/// Only stores the lazies. No service is resolved here.
		/// </summary>
		private WPFToCFCodeGenerator(Core.Api.Utilities.ILazy<IPropertyBinderFactory> propertyBinderFactory, Core.Api.Utilities.ILazy<IReflectionExceptedPropertiesService> reflectionExceptedPropertiesService)
		{
			this.reflectionExceptedPropertiesServiceLazy = reflectionExceptedPropertiesService;
			this.propertyBinderFactoryLazy = propertyBinderFactory;
		}

		#region Properties

		/// <summary>
		/// Created on first read. Assigning a different comparer changes the order in which
		/// elements are converted.
		/// </summary>
		public ZIndexComparer ZIndexComparer
		{
			get
			{
				zIndexComparer ??= new ZIndexComparer();
				return zIndexComparer;
			}
			set
			{
				zIndexComparer = value;
			}
		}

		public XamlConverter Converter
		{
			get
			{
				xamlConverter ??= new XamlConverter();
				return xamlConverter;
			}
			set
			{
				xamlConverter = value;
			}
		}

		/// <summary>
		/// The predicate includes every component that does not implement
		/// ISupportDataBindingSerialization. A component that does implement it is included only
		/// while its SerializeDataBindings is true.
		/// </summary>
		private DataBindingsCodeChanger DataBindingsCodeChanger
		{
			get
			{
				dataBindingsCodeChanger ??= new DataBindingsCodeChanger((object comp) =>
				{
					return comp is not ISupportDataBindingSerialization supportsSerialization || supportsSerialization.SerializeDataBindings;
				});

				return dataBindingsCodeChanger;
			}
		}

		/// <summary>
		/// Looks up FrameworkElement's "Location" descriptor. If none exists, loc stays null and
		/// the lookup is repeated on every access.
		/// </summary>
		private static PropertyDescriptor LocationProperty
		{
            get
            {
		        if(loc == null)
			        loc = TypeDescriptorCache.GetProperties(typeof(FrameworkElement))["Location"];
		        return loc;
		    }
		}

		private Dictionary<Type, CtorDelegate> DynamicConstructors
		{
			get
			{
				dynamicConstructors ??= new Dictionary<Type, CtorDelegate>();
				return dynamicConstructors;
			}
		}

		/// <summary>
		/// Null when no target host root designer is an IScreenRootDesigner, which
		/// GenerateCFCodeForCurrentScreenWindow treats as nothing to generate.
		/// </summary>
		private IScreenWindow Screen
		{
			get
			{
				if(TargetRootDesigner == null)
					return null;
				return TargetRootDesigner.ScreenWindow;
			}
		}

		/// <summary>
		/// Asks the target host for its root designer on every access, with no caching. It
		/// dereferences targetDesignerHost, so it needs that field to be set.
		/// </summary>
		private IScreenRootDesigner TargetRootDesigner
		{
			get
			{
				return targetDesignerHost.GetDesigner(targetDesignerHost.RootComponent) as IScreenRootDesigner;
			}
		}

		/// <summary>
		/// This resolution service belongs to the target host, not the compact host.
		/// CreateFullFromStub uses it to reference the assembly of each CF type it instantiates.
		/// </summary>
		private ITypeResolutionService TypeResolutionService
		{
			get
			{
				return targetDesignerHost.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
			}
		}

		/// <summary>
		/// Resolved once per instance. Supplies the checks for whether a CF property is supported
		/// and the PropertyInfo lookups used by CopyProperty.
		/// </summary>
		private IReflectionOnlyService ReflectionOnlyService
		{
			get
			{
				reflectionOnlyService ??= ServiceContainerCF.GetService<IReflectionOnlyService>();
				return reflectionOnlyService;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the path of the written .cs file, or an empty string when there is no host, no
		/// screen window, or no form. The host must be stored first, because Screen,
		/// CreateCompactDesignerHost and CreateBaseForm all read the field.
		/// </summary>
		public string GenerateCFCodeForCurrentScreenWindow(ITargetInfo targetInfo, ITarget target, IDesignerHost targetDesignerHost)
		{
			this.targetDesignerHost = targetDesignerHost;

			// when the root designer has been disposed just return string.empty
			if(this.targetDesignerHost == null)
				return String.Empty;

			// Without a valid ScreenWindow there is nothing to generate, just return string.empty
			IScreenWindow screenWindow = Screen;
			// Screen is null when the root designer is missing or is not an IScreenRootDesigner.
			if(screenWindow == null)
				return String.Empty;

			// Create the designer host
			IDesignerHost compactDesignerHost = CreateCompactDesignerHost();

			// Create the base form
			Form form = CreateBaseForm(compactDesignerHost, screenWindow);
			// Stops here when creating the form fails, before anything is written to disk.
			if(form == null)
				return String.Empty;

			// Layout stays suspended while every root element and group child is added, and
			// resumes before serialization reads the form.
			using(new SuspendResumeLayout(form, false))
			{
				// Map then move the root elements
				MoveScreenToForm((IContainer)compactDesignerHost, form);
			}

			// Generate code for the screen
			string filePath = GenerateCFCodeFile(targetInfo, compactDesignerHost, form, ((IScreen)screenWindow).TemplateScreen);

			// Cleanup
			form.Dispose();
			// Cleared only after the form has been serialized and disposed, because serialization
			// still uses the target host through the extender providers and element lookups.
			this.targetDesignerHost = null;

			// The file name comes from the compact root component's site name, which
			// CreateBaseForm set to the target root's name.
			return filePath;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The form is created in the compact host under the target root component's site name.
		/// That name later becomes the generated file's name, and AddActionsForChildren looks
		/// elements up by it.
		/// </summary>
		private Form CreateBaseForm(IDesignerHost compactDesignerHost, IScreenWindow wpfScreenWindow)
		{
			Form form = (Form)compactDesignerHost.CreateComponent(typeof(Form), targetDesignerHost.RootComponent.Site.Name);

			// set wpf window specific properties for form adhering to CF specifications
			form.ClientSize = wpfScreenWindow.ScreenSize;
			form.ScreenID = wpfScreenWindow.ScreenID;
			form.StyleName = wpfScreenWindow.StyleName;
			form.ScreenTitle = wpfScreenWindow.ScreenTitle;

			((IScreen)form).SecurityGroups = wpfScreenWindow.SecurityGroups;
			form.ModalScreen = wpfScreenWindow.ModalScreen;
			form.PopupScreen = wpfScreenWindow.PopupScreen;
			form.Location = wpfScreenWindow.ScreenPosition;
			form.BorderStyle = wpfScreenWindow.BorderStyle;
			form.IsCacheable = wpfScreenWindow.IsCacheable;

			// The background is converted only when it has a visible brush. ConvertValue gets no
			// context, so the mapped-object and converter steps decide the BrushCF result.
			if(!wpfScreenWindow.Background.IsNullOrTransparent())
			{
				form.Background = ConvertValue(wpfScreenWindow.Background, typeof(System.Windows.Media.Brush), typeof(BrushCF)) as BrushCF;
			}

			// Reload the text values for the CompactForm
			if(String.IsNullOrEmpty(form.ScreenTitle))
				form.Text = form.Name;
			else
				form.Text = form.ScreenTitle;

			// The title rule just above falls back to the form's name, so Text is always filled.
			return form;
		}

		/// <summary>
		/// Starts the recursive pass with no parent group, so the top-level elements belong to the
		/// form only.
		/// </summary>
		private void MoveScreenToForm(IContainer compactContainer, Form form)
		{
			if(TargetRootDesigner == null)
				return;

			ProcessRootElements(compactContainer, form, TargetRootDesigner.RootElements, null);
		}

		/// <summary>
		/// Each element that maps to a component is attached to its parent group's Components. The
		/// same component is also added directly to the form's DrawingPrimitives or Controls, even
		/// when nested. A group is processed before its children, so its GroupCF already exists
		/// when they attach to it.
		/// </summary>
		private void ProcessRootElements(IContainer compactContainer, Form form, IList<FrameworkElement> elements, Peldevio.ApplicationFramework.Controls.Controls.GroupCF parentGroupCF)
		{
			foreach(FrameworkElement curFromElement in GetCollectionAsFrameworkItems(elements))
			{
				curFromElement.UpdateLayoutIfNeeded();

				object toComponent = CreateCompactObject(curFromElement, compactContainer);
				IComponent toComponentAsComponent = toComponent as IComponent;
				// Elements with no CF mapping, or whose result is not an IComponent, are dropped
				// together with all of their children.
				if(toComponentAsComponent == null)
					continue;

				if(parentGroupCF != null)
					parentGroupCF.Components.Add(toComponentAsComponent);

				// if its a group, process child items as well
				if(curFromElement is Peldevio.ApplicationFramework.Controls.Group curGroup)
				{
					// A Group element must map to GroupCF; this cast throws InvalidCastException
					// if the mapping yields another component type.
					Peldevio.ApplicationFramework.Controls.Controls.GroupCF curCompactGroupCf = (Peldevio.ApplicationFramework.Controls.Controls.GroupCF)toComponentAsComponent;
					// Links the CF group to its enclosing group, which is null at the top level,
					// before its children are converted.
					curCompactGroupCf.ParentGroup = parentGroupCF;
					ProcessRootElements(compactContainer, form, GetScreenChildren(curGroup), curCompactGroupCf);
				}

				if(toComponent is IScreenOwner screenOwner)
				{
					screenOwner.ScreenOwnerName = form.Name;
				}

				if(toComponent is IDrawingPrimitive drawingPrimitive)
				{
					// A component that is both a drawing primitive and a control ends up in both
					// form collections.
					form.DrawingPrimitives.Add(drawingPrimitive);
				}

				if(toComponent is System.Windows.Forms.Control toControlComponent)
				{
					form.Controls.Add(toControlComponent);
				}
			}
		}

		// Get the framework elements among the items of the control, in their current order.
		private static IList<FrameworkElement> GetScreenChildren(ItemsControl control)
		{
			List<FrameworkElement> childList = new List<FrameworkElement>();
			// Items that are not FrameworkElements are left out, so they are never converted.
			foreach(var child in control.Items)
			{
				FrameworkElement element = child as FrameworkElement;
				if(element == null)
					continue;
				childList.Add(element);
			}

			return childList;
		}

		private IList<FrameworkElement> GetCollectionAsFrameworkItems(IList<FrameworkElement> collection)
		{
			// OrderBy is a stable sort, so elements the comparer ranks equal keep their original
			// order. ToList gives a separate list that the recursion does not modify.
			return collection.OrderBy((f) => f, ZIndexComparer).ToList();
		}

		/// <summary>
		/// Called by ConvertValue only after a converter-based conversion. Nothing happens unless
		/// the source is a DependencyObject and the result is an IComponent.
		/// </summary>
		private void MoveDataBindings(object fromComponent, object toComponent)
		{
			DependencyObject dependencyObject = fromComponent as DependencyObject;
			if(dependencyObject == null)
				return;

			IComponent component = toComponent as IComponent;
			if(component == null)
				return;

			MoveDataBindingsHelper(dependencyObject, component);
		}

		/// <summary>
		/// For each WPF binding on the source, the property name is translated by Converter and the
		/// binding is re-created on the new component. The component also serves as its own binding
		/// container.
		/// </summary>
		private void MoveDataBindingsHelper(DependencyObject fromComponent, IComponent toComponent)
		{
			var binder = propertyBinderFactoryLazy.Value.GetPropertyBinder(fromComponent) as IPropertyBinderWpf;
			// A binder that is not an IPropertyBinderWpf has no bindings to move.
			if(binder == null)
				return;
			// GetBindings pairs each bound dependency property with its live BindingExpression.
			foreach(KeyValuePair<DependencyPropertyDescriptor, System.Windows.Data.BindingExpression> pair in binder.GetBindings(fromComponent))
			{
				string name = pair.Key.Name;
				BindingSourceDescription bindingSourceDescription = null;
				bool twoWay;
				string newName;

				// Using the Parent (not BindingExpression) as the generic Binding class contains the BindableSourceType, but
				// there is no corresponding interface in the BindingExpression.
		
				System.Windows.Data.Binding parentBinding = pair.Value.ParentBinding;

				bindingSourceDescription = binder.GetBindingSourceDescription(parentBinding);
				// Bindings with no describable source are skipped, so the CF property keeps
				// whatever value it already has.
				if(bindingSourceDescription == null || bindingSourceDescription is NullBindingSourceDescription)
					continue;

				Converter.GetMappedProperty(fromComponent.GetType(), name, out newName);

				// Unlike TransformBinding, the mode here comes from IsTwoWay alone, without the
				// ShouldBeOneWayBinding check.
				twoWay = IsTwoWay(parentBinding, fromComponent, pair.Key);
				
				AddBinding(bindingSourceDescription, parentBinding.Converter, toComponent, newName, toComponent, twoWay);
			}
		}

		/// <summary>
		/// Returns true when the property is bound on the WPF object and the binding was re-created
		/// on the CF component; CopyProperty then skips copying the value. A false result in any
		/// case means the plain value is copied instead. Only dependency properties qualify,
		/// because FromProperty returns null for the rest.
		/// </summary>
		public bool TransformBinding(DependencyObject dependencyObject, IComponent component,
			PropertyDescriptor property, string name, IComponent container)
		{
			if (dependencyObject == null || component == null)
			{
				return false;
			}

			DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(property);
			if(dpd == null)
			{
				return false;
			}

			var binder = propertyBinderFactoryLazy.Value.GetPropertyBinder(dependencyObject) as IPropertyBinderWpf;
			if(binder == null)
			{
				return false;
			}

			// GetBinding may return a non-BindingExpression binding type; the as-cast turns that
			// into null, which counts as unbound.
			System.Windows.Data.BindingExpression bindingExpression = binder.GetBinding(dependencyObject, dpd.DependencyProperty) as System.Windows.Data.BindingExpression;
			if(bindingExpression == null)
			{
				return false;
			}

			System.Windows.Data.Binding parentBinding = bindingExpression.ParentBinding;

			BindingSourceDescription bindingSourceDescription = binder.GetBindingSourceDescription(parentBinding);

			if(bindingSourceDescription == null || bindingSourceDescription is NullBindingSourceDescription)
				return false;

			bool twoWay;

			// IsTwoWay is given the descriptor, so its Default-mode check reads the metadata of
			// this dependency property.
			twoWay = IsTwoWay(bindingExpression.ParentBinding, dependencyObject, dpd);

			if(twoWay)
			{
				// A two-way WPF binding is downgraded when the property service marks the CF
				// property as one-way; for example, TwoWay on such a property yields a one-way
				// WinForms binding.
				twoWay = !ShouldBeOneWayBinding(component, name);
			}

			AddBinding(bindingSourceDescription, parentBinding.Converter, component, name, container, twoWay);

			return true;
		}
	
		/// <summary>
		/// Callers must pass an IBindableComponent: the as-cast has no null check before
		/// DataBindings is used. The existing binding for the name is cleared first, so repeated
		/// calls replace the binding rather than add a second one.
		/// </summary>
		public bool AddBinding(BindingSourceDescription bindingSourceDescription, System.Windows.Data.IValueConverter converter,
			IComponent component, string name, IComponent container, bool twoWay)
		{
			IPropertyBinder binder = propertyBinderFactoryLazy.Value.GetPropertyBinder(component);
			if(binder == null)
			{
				return false;
			}

			System.Windows.Forms.IBindableComponent bindableComponent = component as System.Windows.Forms.IBindableComponent;

			// Null when there is no WPF converter or it could not be mapped. The binding is then
			// created without a converter.
			IValueConverterCF valueConverterCf = ConvertWpfCFValueConverterToCompactFrameworkValueConverter(converter);

			// Remove any existing binding of the property before adding the new one
			binder.ClearBinding(bindableComponent, name, false);

			// The binding service is resolved on every call and builds the WinForms Binding from
			// the source description, the property name and the container.
			System.Windows.Forms.Binding binding = ServiceContainerCF.GetService<IBindingService>().ProvideWinFormsBinding(bindingSourceDescription, name, container, valueConverterCf, twoWay);

			bindableComponent.DataBindings.Add(binding);

			return true;
		}

		/// <summary>
		/// Convert a WPF IValueConverter to the value converter that the WinForms side requires. 
		/// </summary>
		/// <param name="wpfValueConverter">The IValueConverter to convert, or null.</param>
		/// <returns>
		/// A new IValueConverterCF or null.
		/// Will return null if the inbound parameter was null or could not be converted.
		/// </returns>
		private IValueConverterCF ConvertWpfCFValueConverterToCompactFrameworkValueConverter(System.Windows.Data.IValueConverter wpfValueConverter)
		{
			// Minimum requirements
			if (wpfValueConverter == null)
			{
				return null;
			}

			// No container is passed, so the CF converter is not registered in the compact host.
			// Its properties are copied with a null binding container.
			object untypedCFValueConverter = CreateCompactObject(wpfValueConverter, (IComponent)null);

			// A variant converter without an expression is not used
			if (untypedCFValueConverter is VariantValueConverterCF valueConverterCF &&
			   string.IsNullOrEmpty(valueConverterCF.ExpressionName))
			{
				// A variant converter with an empty ExpressionName is dropped, so the binding is
				// created without any converter.
				return null;
			}

			// Any other mapped object that is not an IValueConverterCF also yields null.
			return untypedCFValueConverter as IValueConverterCF;
		}

		private bool ShouldBeOneWayBinding(IComponent component, string propertyName)
		{
			// The service is resolved per call and decides from the CF component and property name
			// alone.
			return ServiceContainerCF.GetService<IObjectPropertyService>().ShouldBeOneWayBinding(component, propertyName);
		}
  
		/// <summary>
		/// Decide whether the binding is two way or one way.
		/// </summary>
		/// <param name="parentBinding">WPF binding whose mode is queried.</param>
		/// <param name="dependencyObject">DependencyObject whose the Property will be considered.</param>
		/// <param name="dependencyPropertyDescriptor">Which dependency property on the object.</param>
		/// <returns>True if the binding is to be two-way, otherwise false.</returns>
		private bool IsTwoWay(System.Windows.Data.Binding parentBinding, DependencyObject dependencyObject, DependencyPropertyDescriptor dependencyPropertyDescriptor)
		{
			// OneWay, OneTime and OneWayToSource all fall through to false.
			if (parentBinding.Mode == System.Windows.Data.BindingMode.TwoWay)
			{
				return true;
			}

			if (parentBinding.Mode == System.Windows.Data.BindingMode.Default)
			{
				// The default mode follows the metadata of the dependency property
				if (dependencyPropertyDescriptor.DependencyProperty.GetMetadata(dependencyObject) is FrameworkPropertyMetadata systemMetadata && systemMetadata.BindsTwoWayByDefault)
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region CF Object Transformation Utilities

		/// <summary>
		/// Creates a CF copy of the WPF object.
		/// </summary>
		/// <param name="wpfObject"></param>
		/// <param name="component"></param>
		/// <returns></returns>
		private object CreateCompactObject(object wpfObject, IComponent component)
		{
			// Passes no container, so the new object is never added to a designer container. The
			// component only serves as the binding container for its properties.
			return CreateCompactObject(wpfObject, null, component);
		}

		/// <summary>
		/// Returns null for a null source or an unmapped type. Objects created here can be nested
		/// through ConvertValue, because CopyProperties converts each property value by calling
		/// back into this method.
		/// </summary>
		private object CreateCompactObject(object wpfObject, IContainer compactContainer, IComponent component = null)
		{
			if(wpfObject == null)
				return null;
	
			object compactComponent = CreateFullFromStub(wpfObject, compactContainer);

			if(compactComponent == null)
				return null;

			// The Windows Forms host branch of CreateFullFromStub has already copied the
			// properties, so copying again is skipped.
			if(wpfObject is Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost.PeldevioWindowsFormsHost)
				return compactComponent;

			using(new SuspendResumeLayout(compactComponent, false))
			{
				IDesignerHost compactHost = compactContainer as IDesignerHost;
				// When the container is a designer host, its root component (the form) becomes the
				// binding container for the new object's properties. Otherwise the given component
				// is used.
				if(compactHost != null)
				{
					CopyProperties(wpfObject, compactComponent, compactHost.RootComponent);
				}
				else
				{
					CopyProperties(wpfObject, compactComponent, component);
				}
			}

			return compactComponent;
		}

		/// <summary>
		/// Creates the CF object that is mapped to the WPF object.
		/// </summary>
		/// <param name="origin">The source object</param>
		/// <param name="compactContainer">
		/// The container where the copied object will reside
		/// </param>
		/// <returns>
		/// the new CF object, or null if no mapping exists
		/// </returns>
		private object CreateFullFromStub(object origin, IContainer compactContainer)
		{
			// There are three routes, tried in order: a hosted WinForms control is copied as its
			// own type; a type mapped by Converter; or a type named by a provider attribute on the
			// WPF type. The result is null when none applies.
			Type wpfType = origin.GetType();

			if (origin is Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost.PeldevioWindowsFormsHost windowsFormHost)
			{
				// The hosted control's concrete type is instantiated with Activator, so it needs a
				// public parameterless constructor.
				object formsComponent = Activator.CreateInstance(windowsFormHost.Control.GetType());
				using(new SuspendResumeLayout(formsComponent, false))
				{
					// The component is registered before its properties are copied. After the
					// hosted control's properties, only the host element's Visibility and Location
					// are applied.
					CheckForComponent(origin, formsComponent, compactContainer);
					CopyProperties(windowsFormHost.Control, formsComponent, compactContainer as IComponent, windowsFormHost);
					MapLocation(origin, formsComponent, compactContainer as IComponent);
				}

				return formsComponent;
			}

			// The Converter mapping wins over the provider attribute, which is read only when no
			// mapping exists.
			Type cfType = Converter.GetMappedType(wpfType);

			if(cfType == null)
			{
				var mappedCFTypeProviderAttribute = GetMappedCFTypeProviderAttribute(wpfType);
				if(mappedCFTypeProviderAttribute == null)
				{
					return null;
				}

				// The provider type needs a public constructor taking the WPF object; Activator
				// throws MissingMethodException otherwise.
				var converter = Activator.CreateInstance(mappedCFTypeProviderAttribute.ProviderType, new object[] { origin }) as IMappedCFTypeProvider;
				if(converter == null)
				{
					return null;
				}

				cfType = converter.MappedCFType;
			}

			// Attempt to reference the assembly, if just copied to the machine
			ITypeResolutionService typeReferencingService = TypeResolutionService;
			if(typeReferencingService != null)
			{
				// Only the target host's resolution service is told about the CF type's assembly;
				// the compact host's own service is not used here.
				typeReferencingService.ReferenceAssembly(cfType.Assembly.GetName());
			}

			// Construction always goes through the cached emitted constructor, even for types that
			// are mapped directly.
			object fullForm = CreateAnonymousCFWpfObject(cfType);

			using(new SuspendResumeLayout(fullForm, false))
			{
				// Registration runs with the new object's layout suspended, so adding it to the
				// container does not trigger layout.
				CheckForComponent(origin, fullForm, compactContainer);
			}

			return fullForm;
		}

		private static MappedCFTypeProviderAttribute GetMappedCFTypeProviderAttribute(Type wpfType)
		{
			if(wpfType == null)
			{
				return null;
			}

			// Returns the first matching attribute among those TypeDescriptor reports for the WPF
			// type, or null.
			return TypeDescriptor.GetAttributes(wpfType).OfType<MappedCFTypeProviderAttribute>().FirstOrDefault();
		}

		/// <summary>
		/// Adds the new object to the container using the name of the origin element.
		/// </summary>
		/// <param name="origin">The source element</param>
		/// <param name="destination">The new object</param>
		/// <param name="compactContainer">The new container</param>
		private static void CheckForComponent(object origin, object destination, IContainer compactContainer)
		{
			// Registration needs all three: a container, a component result, and a
			// FrameworkElement origin. Converters, brushes and other nested values are never
			// registered.
			if(compactContainer is null)
				return;

			IComponent destinationComponent = destination as IComponent;
			if(destinationComponent is null)
				return;

			FrameworkElement originElement = origin as FrameworkElement;
			if(originElement is null)
				return;

			// The CF component gets the WPF element's Name. AddActionsForChildren and
			// AddButtonSecurityCodeToScreen rely on this to find the element again.
			compactContainer.Add(destinationComponent, originElement.Name);
			destinationComponent.Site.Name = originElement.Name;
		}
		
		/// <summary>
		/// Emits a tiny method whose IL runs newobj on the public parameterless constructor, then
		/// caches it as a delegate. If the type has no such constructor, GetConstructor returns
		/// null and Emit throws.
		/// </summary>
		private object CreateAnonymousCFWpfObject(Type cfType)
		{
			// The constructor has not been cached yet, create it
			if(!DynamicConstructors.TryGetValue(cfType, out var ctor))
			{
				// The method is attached to this class's module, and skipVisibility is true, which
				// switches off the JIT's access checks for the emitted body.
				var dynamicMethod = new DynamicMethod("EmptyConstructor", cfType, Type.EmptyTypes, typeof(WPFToCFCodeGenerator).Module, true);
				ILGenerator ilGen = dynamicMethod.GetILGenerator();
				ilGen.Emit(OpCodes.Nop);
				ilGen.Emit(OpCodes.Newobj, cfType.GetConstructor(Type.EmptyTypes));
				ilGen.Emit(OpCodes.Ret);
				ctor = (CtorDelegate)dynamicMethod.CreateDelegate(typeof(CtorDelegate));
				DynamicConstructors.Add(cfType, ctor);
			}

			// invoke dynamic ctor
			if(ctor != null)
			{
				return ctor();
			}

			return null;
		}

		private delegate object CtorDelegate();

		/// <summary>
		/// The precedence dictionary is new for each object, so precedence only decides between the
		/// properties of a single WPF object.
		/// </summary>
		private void CopyProperties(object wpfObject, object cfObject, IComponent cfComponent, Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost.PeldevioWindowsFormsHost peldevioWpfFormsHost = null)
		{
			PropertyDescriptorCollection wpfProperties = TypeDescriptor.GetProperties(wpfObject);

			if(wpfProperties.Count == 0)
				return;

            // Runs before the property loop, so any position it writes onto the hosted control is
            // picked up when Left and Top are copied below.
            if(peldevioWpfFormsHost != null)
            {
                // WPF Hosting WinForms, so move all WPF control translations to the WinForms host item
                MoveWpfWrappedItems(wpfObject, peldevioWpfFormsHost);
            }

			Dictionary<string, PropertyPrecedence> copiedProperties = new Dictionary<string, PropertyPrecedence>();
			foreach(PropertyDescriptor property in wpfProperties)
			{
				MapCopyProperty(wpfObject, cfObject, property, copiedProperties, cfComponent);
			}
		}

		/// <summary>
		/// Here wpfObject is the hosted WinForms control. A TextBox whose Left or Top is 0 takes
		/// that coordinate from the host's visual offset, truncated. For example, an offset of
		/// (120.7, 40.2) gives Left 120 and Top 40, while a nonzero Left is left as is.
		/// </summary>
		private void MoveWpfWrappedItems(object wpfObject, Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost.PeldevioWindowsFormsHost peldevioWpfFormsHost)
		{
			// Exit Conditions
			if(peldevioWpfFormsHost == null)
		        return;

		    // Special Cases
		    if(wpfObject is System.Windows.Forms.TextBox textBox)
		    {
		        // Get location from WPF Parent
		        const double fallbackValue = 0.0;
                Vector? offset = System.Windows.Media.VisualTreeHelper.GetOffset(peldevioWpfFormsHost);

                System.Windows.Forms.Control control = textBox;
                if (control.Left == default)
                {
					control.Left = (int) (offset?.X ?? fallbackValue);
                }

                if (control.Top == default)
                {
  					control.Top = (int) (offset?.Y ?? fallbackValue);
                }
            }
		}

		/// <summary>
		/// Map visibility and location of the WinForms host to the CF object.
		/// </summary>
		/// <param name="wpfObject"></param>
		/// <param name="cfObject"></param>
		/// <param name="component"></param>
		private void MapLocation(object wpfObject, object cfObject, IComponent component)
		{
			Dictionary<string, PropertyPrecedence> copiedProperties = new Dictionary<string, PropertyPrecedence>();
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(wpfObject);

			PropertyDescriptor containerVisibilityProperty = properties[nameof(FrameworkElement.Visibility)];
			if (containerVisibilityProperty != null)
			{
				MapCopyProperty(wpfObject, cfObject, containerVisibilityProperty, copiedProperties, component);
			}

			PropertyDescriptor containerLocationProperty = properties["Location"];
			if (containerLocationProperty != null)
			{
				MapCopyProperty(wpfObject, cfObject, containerLocationProperty, copiedProperties, component);
			}
		}

		/// <summary>
		/// When Converter reports a mapping, the mapped name is used and the copy gets Mapped
		/// precedence. Otherwise the WPF name is used unchanged.
		/// </summary>
		private void MapCopyProperty(object wpfObject, object cfObject, PropertyDescriptor property,
			Dictionary<string, PropertyPrecedence> copiedProperties, IComponent container)
		{
			// The item has been mapped, so use the mapped name
			Type wpfType = wpfObject.GetType();
			string cfName;
			bool overridden = Converter.GetMappedProperty(wpfType, property.Name, out cfName);

			if(overridden)
				CopyProperty(wpfObject, cfObject, property, cfName, copiedProperties, overridden, container);
			else
				CopyProperty(wpfObject, cfObject, property, property.Name, copiedProperties, overridden, container);
		}

		/// <summary>
		/// The checks run in order, and each one can end the copy. The precedence step comes before
		/// the support check because it may shorten a dotted name first. Bindings are tried before
		/// values, so a bound property never also gets a static value. Precedence is recorded only
		/// when a value was converted, even if canAssign blocked the assignment.
		/// </summary>
		public void CopyProperty(object wpfObject, object cfObject, PropertyDescriptor property, 
			string propertyName, Dictionary<string, PropertyPrecedence> copiedProperties, bool overridden, IComponent container)
		{
			// Skip the location property
			if(!PropertyMustBeCopiedToCF(property))
			{
				return;
			}

			// May rewrite propertyName, for example "Grid.Row" becomes "Row", so every later
			// lookup uses the shortened name.
			PropertyPrecedence precedence = EnforcePropertyCopyPrecedence(overridden, property, ref propertyName);

			// If the item isn't supported in CF, don't continue
			bool canAssign;
			// canAssign only controls the final assignment. Collections on properties that cannot
			// be assigned are still filled in place by HandleCollectionDuplication.
			bool isProperty = ReflectionOnlyService.IsSupportedInCF(cfObject.GetType(), propertyName, out canAssign);
			if(!isProperty)
			{
				return;
			}

			// If the property has already been copied over and it is of a lower precedence, then don't continue
			if(IsPropertyCopySuppressed(copiedProperties, propertyName, precedence))
			{
				return;
			}

			// A bound property gets its binding instead of a value
			if(TransformBinding(wpfObject as DependencyObject, cfObject as IComponent, property, propertyName, container))
			{
				return;
			}

			// The CF property is found by type full name and assembly location through the
			// reflection-only service, not through the live object's type.
			PropertyInfo cfProperty = GetCFPropertyFromWPFObject(cfObject, propertyName);
			if(cfProperty == null)
			{
				return;
			}

			// A true result means the collection was handled, either copied item by item or
			// skipped because it is read-only. Either way no value is assigned, and no precedence
			// is recorded.
			if (HandleCollectionDuplication(wpfObject, cfObject, property, cfProperty, container))
			{
				return;
			}

			// Skip certain properties
			if (CheckForExceptedProperties(wpfObject, property))
			{
				return;
			}

			// Get the value to be copied
			object wpfValue = property.GetValue(wpfObject);
			// The context carries the WPF object and descriptor, so TypeConverters can tell which
			// property they are converting.
			object cfPropertyValue = ConvertValue(wpfValue, property.PropertyType, cfProperty.PropertyType, new WPFPropertyTypeDescriptorContext(wpfObject, property), cfProperty, container);
			
			// A null WPF value, or one that no step of ConvertValue can convert, leaves the CF
			// property at its existing value rather than assigning null.
			if(cfPropertyValue == null)
			{
				return;
			}

			// Assign the converted value to the matching CF property
			if(canAssign)
			{
				// Assignment failures are logged, but precedence below is still recorded.
				AssignToCompactFrameworkProperty(cfObject, cfProperty, cfPropertyValue, propertyName);
			}

			// Watch for duplicate properties on different object names
			copiedProperties[propertyName] = precedence;
		}

		/// <summary>
		/// Mapped when Converter renamed the property. Override for dotted names, which are trimmed
		/// to their last segment. Base otherwise. A mapped name is never trimmed.
		/// </summary>
		private PropertyPrecedence EnforcePropertyCopyPrecedence(bool overridden, PropertyDescriptor property, ref string propertyName)
		{
			if(overridden)
				return PropertyPrecedence.Mapped;

			if(IsPropertyCopyPrecedenceOverrideRequired(property))
			{
				propertyName = TrimSimpleTypeName(propertyName);
				return PropertyPrecedence.Override;
			}

			return PropertyPrecedence.Base;
		}

		private static bool IsPropertyCopyPrecedenceOverrideRequired(PropertyDescriptor property)
		{
			// Only the descriptor's own name is checked, not the possibly mapped propertyName.
			return property.Name.Contains(".");
		}

		private bool IsPropertyCopySuppressed(Dictionary<string, PropertyPrecedence> copiedProperties, string propertyName, PropertyPrecedence precedence)
		{
			PropertyPrecedence existingPrecedence;
			copiedProperties.TryGetValue(propertyName, out existingPrecedence);
			// A name not yet copied compares against default(PropertyPrecedence), the enum's zero
			// value. Equal precedence is not suppressed, so a later property of the same rank
			// overwrites an earlier one.
			return precedence < existingPrecedence;
		}

		private PropertyInfo GetCFPropertyFromWPFObject(object cfObject, string propertyName)
		{
			Type cfObjectType = cfObject.GetType();

			return ReflectionOnlyService.GetProperty(cfObjectType.FullName, cfObjectType.Assembly.Location, propertyName);
		}

		private bool CheckForExceptedProperties(object wpfObject, PropertyDescriptor property)
		{
			// Exceptions are matched by DisplayName, not Name, for the WPF type.
			return reflectionExceptedPropertiesServiceLazy.Value.IsExceptedProperty(wpfObject.GetType(), property.DisplayName);
		}

		/// <summary>
		/// Setter exceptions are logged as warnings and swallowed, so one failing property does not
		/// stop the rest of the conversion.
		/// </summary>
		private void AssignToCompactFrameworkProperty(object cfObject, PropertyInfo cfProperty, object cfPropertyValue, string propertyName)
		{
			try
			{
				cfProperty.SetValue(cfObject, cfPropertyValue, null);
			}
			catch(Exception e)
			{
				log.Warn(String.Format("Error assigning {0}: {1} to {2}.", propertyName, cfPropertyValue, cfObject), e);
			}
		}

		private static bool PropertyMustBeCopiedToCF(PropertyDescriptor property)
		{
			// A reference comparison against FrameworkElement's Location descriptor; any other
			// descriptor named Location passes.
			return (property != LocationProperty);
		}

		private static bool TargetCFPropertyIsWritable(Type targetCFPropertyType)
		{
			// Returns true when the given type implements ICollection. HandleCollectionDuplication
			// passes the WPF property's type.
			return (typeof(ICollection).IsAssignableFrom(targetCFPropertyType));
		}

		// Handle Collection special case.
		private bool HandleCollectionDuplication(object wpfObject, object cfObject, PropertyDescriptor property, PropertyInfo cfProperty, IComponent container)
		{
			// Returns false whenever the generic value path should run instead: the WPF property
			// is not a collection, the CF value is not an IList, or the WPF value is null.
			if(!TargetCFPropertyIsWritable(property.PropertyType))
			{
				return false;
			}
			
			// Special case: Collection is copied by assignment of new item to list.
			IList cfPropertyWriteOnly = cfProperty.GetValue(cfObject, null) as IList;
			if(cfPropertyWriteOnly == null)
			{
				return false;
			}

			// Exit if this is a read-only property after all
			if(cfPropertyWriteOnly.IsReadOnly)
			{
				log.WarnFormat("Cannot duplicate the collection '{0}' because the list IsReadOnly.", cfProperty.Name);
				return true;
			}
			
			// Special Case: Collections will be Copied rather than simply be represented as a
			// reference
			ICollection wpfList = (ICollection)property.GetValue(wpfObject);
			if(wpfList == null)
			{
				return false;
			}

			// Items that are not primitives or strings are converted to CF objects where a mapping
			// exists; otherwise the original item is stored. A growable list appends, so items
			// already in it stay; for example, 1 existing item plus 2 source items gives 3.
			int destinationIndex = 0;
			IEnumerator wpfEnumerator = wpfList.GetEnumerator();
			while(wpfEnumerator.MoveNext())
			{
				object sourceItem = wpfEnumerator.Current;
				Type sourceItemType = sourceItem.GetType();

				// Map collection items to items only provided they are not
				// "primitive" and able to be mapped. This handles either:
				// 1. Literal Items:	<x:String>Supervisor</x:String>
				// 2. Custom Objects:	<uss:AlarmFilter />
				if(!(sourceItemType.IsPrimitive || sourceItemType == typeof(String )))
				{
					object destinationItem = CreateCompactObject(sourceItem, container);
					if(destinationItem != null)
					{
						sourceItem = destinationItem;
					}
				}

				try
				{
					AssignListItem(cfPropertyWriteOnly, destinationIndex, sourceItem);
				}
				catch(NotSupportedException exception)
				{
					// The failed item is logged, but destinationIndex still advances, so later
					// items in a fixed-size list keep their positions.
					log.Error("Could not map collection item.", exception);
				}

				++destinationIndex;
			}
			return true;
		}

		/// <summary>
		/// In a fixed-size list only existing slots are overwritten; for example, 3 source items
		/// into a 2-slot array replace slots 0 and 1 and drop the third.
		/// </summary>
		private static void AssignListItem(IList cfListInstance, int destinationIndex, object destinationItem)
		{
			// A fixed size list can only have its existing items replaced
			if(cfListInstance.IsFixedSize)
			{
				if(cfListInstance.Count > destinationIndex)
				{
					cfListInstance[destinationIndex] = destinationItem;
				}
				return;
			}

			cfListInstance.Add(destinationItem);
		}

		/// <summary>
		/// With no context, property or container, the attribute-converter step always returns
		/// null; only the mapped-object, type-converter and string steps can produce a value.
		/// </summary>
		private object ConvertValue(object sourceObject, Type sourceType, Type destinationType)
		{
			return ConvertValue(sourceObject, sourceType, destinationType, null, null, null);
		}

		/// <summary>
		/// The steps run in order and the first non-null result wins. A mapped CF object comes
		/// first, then the CF property's attribute converter, the source type's converter, the
		/// destination type's converter, and finally a round trip through a string. Identical types
		/// return the source object as is, including null. Bindings are moved only for results made
		/// by converters.
		/// </summary>
		private object ConvertValue(object sourceObject, Type sourceType, Type destinationType,
			ITypeDescriptorContext context, PropertyInfo targetIDEProperty, IComponent container)
		{
			// No conversion required
			if(sourceType == destinationType)
				return sourceObject;

			// Try for a mapped CF object
			object convertedValue = CreateCompactObject(sourceObject, container);
			if(convertedValue != null)
				return convertedValue;

			// Try the converter specified on the CF property
			convertedValue = ConvertToCFReflectionConvertersFromWPF(sourceObject, destinationType, context, targetIDEProperty);
			if(convertedValue != null)
				return convertedValue;

			// Try the source's converter
			convertedValue = ConvertToCFReflectionConvertersFromIDE(sourceType, destinationType, sourceObject, context);
			if(convertedValue != null)
			{
				MoveDataBindings(sourceObject, convertedValue);
				return convertedValue;
			}

			// Try the destination's converter
			convertedValue = ConvertToCFReflectionConvertersFromIDEReverse(sourceType, destinationType, sourceObject, context);
			if(convertedValue != null)
			{
				MoveDataBindings(sourceObject, convertedValue);
				return convertedValue;
			}

			// Try the String conversion
			convertedValue = ConvertToCFReflectionConvertersFromSimpleString(sourceObject, sourceType, destinationType);
			if(convertedValue != null)
			{
				MoveDataBindings(sourceObject, convertedValue);
				return convertedValue;
			}

			// Not Supported - No conversion could proceed
			return null;
		}

		/// <summary>
		/// Reads the attributes of the CF PropertyInfo. A FileNotFoundException while loading them,
		/// such as a missing dependency assembly, is logged and yields null, so ConvertValue moves
		/// on to the next steps.
		/// </summary>
		private object ConvertToCFReflectionConvertersFromWPF(object sourceObject, Type destinationType,
			ITypeDescriptorContext context, PropertyInfo propertyInfo)
		{
			if(propertyInfo == null)
				return null;

			object convertedObject = null;
			object[] instanceAttribute = null;
			try
			{
				instanceAttribute = propertyInfo.GetCustomAttributes(true);
			}
			catch(System.IO.FileNotFoundException ex)
			{
				log.Warn(String.Format("Could not get custom attributes for '{0}', skipping converter+serialization look up.", propertyInfo.Name), ex);
				return null;
			}
			
			foreach(var attribute in instanceAttribute)
			{
				if(attribute is PeldevioTypeConverterAttribute peldevioTypeConverterAttribute)
				{
					String converterTypeName = peldevioTypeConverterAttribute.ConverterTypeName;
					// Type.GetType resolves the stored name. An unresolvable name throws
					// TypeLoadException, which is not caught anywhere on the path up to
					// GenerateCFCodeForCurrentScreenWindow.
					if(!this.specifiedConverters.ContainsKey(converterTypeName))
					{
						Type converterType = Type.GetType(converterTypeName);
						if(converterType == null)
						    throw new TypeLoadException(String.Format(TextsIde.CouldNotLoadTypeConverterFor0, converterTypeName));
						specifiedConverters[converterTypeName] = Activator.CreateInstance(converterType) as System.ComponentModel.TypeConverter;
					}

					TypeConverter typeConverter = specifiedConverters[converterTypeName];

					// The first converter that can convert to the destination type ends the
					// search, even when its result is null or it overflowed.
					if(typeConverter.CanConvertTo(destinationType))
					{
						try
						{
							convertedObject = typeConverter.ConvertTo(context, CultureInfo.CurrentCulture, sourceObject, destinationType);
						}
						catch(OverflowException)
						{
							// Unable to provide a numeric translation
						}
						break;
					}
				}
			}
			return convertedObject;
		}

		private static object ConvertToCFReflectionConvertersFromIDE(Type sourceType, Type destinationType, object sourceObject, ITypeDescriptorContext context)
		{
			object convertedValue = null;
			// An OverflowException gives null; other exceptions from the converter propagate.
			TypeConverter primaryConverter = TypeDescriptor.GetConverter(sourceType);
			if(primaryConverter.CanConvertTo(destinationType))
			{
				try
				{
					// NaN values are skipped
					if(sourceObject is double && double.IsNaN((double)sourceObject))
					{
						return null;
					}

					convertedValue = primaryConverter.ConvertTo(context, CultureInfo.CurrentCulture, sourceObject, destinationType);
				}
				catch(OverflowException)
				{
					// Unable to provide a numeric translation
				}
			}
			return convertedValue;
		}

		private static object ConvertToCFReflectionConvertersFromIDEReverse(Type sourceType, Type destinationType, object sourceObject, ITypeDescriptorContext context)
		{
			object convertedValue = null;
			TypeConverter destinationConverter = TypeDescriptor.GetConverter(destinationType);

			if(destinationConverter == null)
			{
				return null;
			}

			// Asks the destination type's converter to read the source. There is no NaN check on
			// this path.
			if(destinationConverter.CanConvertFrom(sourceType))
			{
				try
				{
					convertedValue = destinationConverter.ConvertFrom(context, CultureInfo.CurrentCulture, sourceObject);
				}
				catch(OverflowException)
				{
					// Unable to provide a numeric translation
				}
			}
			return convertedValue;
		}

		/// <summary>
		/// Converts through text, for example an enum value becomes its member name and a
		/// destination enum with a member of that name parses it. Every exception from parsing is
		/// swallowed and gives null. ConvertToString runs outside the try, so its exceptions
		/// propagate.
		/// </summary>
		private static object ConvertToCFReflectionConvertersFromSimpleString(object sourceObject, Type sourceType, Type destinationType)
		{
			// Bail conditions
			if(sourceObject == null)
			{
				return null;
			}

			object convertedObject = null;

			// Convert through the string representation of the value
			TypeConverter objectConverter = TypeDescriptor.GetConverter(sourceType);
			TypeConverter destinationConverter = TypeDescriptor.GetConverter(destinationType);

			if(objectConverter.CanConvertTo(typeof(string)) && destinationConverter.CanConvertFrom(typeof(string )))
			{
				String sourceString = objectConverter.ConvertToString(sourceObject);
				try
				{
					// NaN values are skipped
					if(sourceObject is double && double.IsNaN((double)sourceObject))
					{
						return null;
					}
					
					convertedObject = destinationConverter.ConvertFromString(sourceString);
				}
				catch(NotSupportedException)
				{
					// object to convert to and back are not supported - bail
				}
				catch(System.Exception)
				{
					// Unable to provide a translation
				}
			}
			
			return convertedObject;
		}

		/// <summary>
		/// For example "Grid.Row" gives "Row". A name without a period is returned unchanged.
		/// </summary>
		private static String TrimSimpleTypeName(String originalName)
		{
			// Keep only the part after the last period of a qualified property name
			int periodIndex = originalName.LastIndexOf('.');
			if(periodIndex >= 0)
			{
				originalName = originalName.Substring(periodIndex + 1);	// Skip period
			}
			return originalName;
		}

		#endregion

		#region Code Generation Methods

		/// <summary>
		/// Create the designer host for the Compact Framework screen.
		/// </summary>
		/// <returns>DesignerHost</returns>
		private IDesignerHost CreateCompactDesignerHost()
		{
			// The compact host is built from the target root designer, and gets its own type
			// resolution, code provider, component, event and script services.
			IDesignerHost compactDesignerHost = DesignerHostFactory.CreateXamlDesignerHost((IRootDesigner)TargetRootDesigner);

			SampleTypeResolutionService typeResolutionService = new SampleTypeResolutionService();
			compactDesignerHost.AddService(typeof(ITypeResolutionService), typeResolutionService);

			compactDesignerHost.AddService(typeof(CodeDomProvider), new Microsoft.CSharp.CSharpCodeProvider());
			compactDesignerHost.AddService(typeof(IComponentContainerService), new ComponentContainerService(compactDesignerHost));
			compactDesignerHost.AddService(typeof(IComponentAdapterService), new ComponentAdapterService(compactDesignerHost));
			compactDesignerHost.AddService(typeof(IEventBindingService), new SampleEventBindingService(compactDesignerHost));
			compactDesignerHost.AddService(typeof(IScriptEventService), new ScriptEventService(compactDesignerHost));
			// Requests for IScreenDesignerView are resolved through the callback, not when the
			// host is built. IElementAdapterService is shared by reference only if the target host
			// offers it.
			AddForwardedService<IScreenDesignerView>(compactDesignerHost);
			CopyServiceIfAvailable<IElementAdapterService>(compactDesignerHost);

			return compactDesignerHost;
		}

		private void CopyServiceIfAvailable<T>(IServiceContainer serviceContainer)
		{
			object service = targetDesignerHost.GetService(typeof(T));
			if(service != null)
			{
				serviceContainer.AddService(typeof(T), service);
			}
		}

		private void AddForwardedService<T>(IServiceContainer serviceContainer)
		{
			serviceContainer.AddService(typeof(T), new ServiceCreatorCallback(ForwardServiceRequest<T>));
		}

		/// <summary>
		/// Ignores its arguments apart from the service type, and asks whatever host
		/// targetDesignerHost holds when the request arrives.
		/// </summary>
		private object ForwardServiceRequest<T>(IServiceContainer serviceContainer, Type serviceType)
		{
			return targetDesignerHost.GetService(serviceType);
		}

		/// <summary>
		/// Serializes the form into a class, then changes that class: it sets the base type, adds
		/// imports, security and visibility calls, actions and extender-provider code, moves the
		/// Location statement, removes event hookups, and moves data bindings. The result is
		/// written to BuildFilesPath; for example, "Build" with root name "Main.v2" gives
		/// "Build\Main.cs", because ChangeExtension replaces everything after the last period.
		/// </summary>
		private string GenerateCFCodeFile(ITargetInfo targetInfo, IDesignerHost compactDesignerHost, Form compactForm,
			ITemplateScreen templateScreen)
		{
			// Build the serializer provider
			DesignerSerializationManager serializationManager = new DesignerSerializationManager(compactDesignerHost);
			IDesignerSerializationManager serializationProviders = serializationManager;
			// Registration order matters: the manager asks the providers in turn when it needs a
			// serializer.
			serializationProviders.AddSerializationProvider(new LongStringCodeDomSerializerProvider());
			serializationProviders.AddSerializationProvider(new Peldevio.ApplicationFramework.Tools.MultiLanguage.CodeDomMultiLanguageProvider(CodeDomLocalizationModel.PropertyAssignment));
			serializationProviders.AddSerializationProvider(new CompactCodeDomSerializationProvider());

			// DesignerSerializationManager needs an open session while serializing, so everything
			// from Serialize to writing the file runs inside it.
			using(serializationManager.CreateSession())
			{
				IScreen compactScreen = compactForm;

				CodeTypeDeclaration codeClass = new Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenCFTypeCodeDomSerializer().Serialize(serializationManager, compactForm, (ICollection)null);

				// Create a compile unit for this class
				ICompileUnitGenerator compileUnitGenerator = new CompileUnitGenerator("Peldevio.ApplicationFramework.Generated", codeClass, compactForm);

				// Create a code generation wrapper
				ICodeGenerationHelper codeGenerationHelper = CodeGenerationHelperFactory.Create(compileUnitGenerator);

				// Without a named template screen, the class keeps the base type that the
				// serializer gave it.
				if(templateScreen != null && !String.IsNullOrEmpty(templateScreen.Name))
				{
					codeGenerationHelper.ChangeInherits(compactForm.GetType().ToString(), templateScreen.Name);
				}

				compileUnitGenerator.AddImports("System");
				compileUnitGenerator.AddImports("Peldevio.ApplicationFramework.Interfaces");
				compileUnitGenerator.AddImports("Peldevio.ApplicationFramework.Component.Api");
				compileUnitGenerator.AddImports("Peldevio.ApplicationFramework.Controls.Controls");

				// Only the screen's own groups are handled here; groups set on individual elements
				// are handled by the next call.
				AddSecurityCodeToScreen(codeGenerationHelper, compactScreen.SecurityGroups);
				AddButtonSecurityCodeToScreen(codeGenerationHelper, compactDesignerHost.Container.Components);
				AddActionsForChildren(codeGenerationHelper, compactDesignerHost.Container.Components);

				// Check extender providers for additional code changes
				AddExtenderProviderCode(compileUnitGenerator);

				// Runs after every earlier step, so the Location search sees all statements added
				// so far. The event removal that follows also drops attach statements added by
				// those steps.
				AddActionsToInitializeCode(codeGenerationHelper);
				RemoveEventAttachStatements(codeGenerationHelper);

				DataBindingsCodeChanger.MoveDataBindings(codeGenerationHelper, true);

				// Convert the code compile unit to text
				using(StringWriter codeWriter = new StringWriter())
				{
					string code;
					using(var cSharpCodeProvider = new Microsoft.CSharp.CSharpCodeProvider())
					{
						AddPragmaWarning(cSharpCodeProvider, codeWriter, CodeFormatDigitDefinition, disableWarning);
						AddPragmaWarning(cSharpCodeProvider, codeWriter, CodeFormatPointDefinition, disableWarning);

						cSharpCodeProvider.GenerateCodeFromCompileUnit(compileUnitGenerator.CodeCompileUnit, codeWriter, new CodeGeneratorOptions());

						AddPragmaWarning(cSharpCodeProvider, codeWriter, CodeFormatPointDefinition, restoreWarning);
						AddPragmaWarning(cSharpCodeProvider, codeWriter, CodeFormatDigitDefinition, restoreWarning);
					}

					code = codeWriter.ToString();

					string filepath;
					filepath = Path.Combine(targetInfo.BuildFilesPath, compactDesignerHost.RootComponent.Site.Name);
					filepath = Path.ChangeExtension(filepath, ".cs");

					// Write the text to the file
					using(StreamWriter writer = new StreamWriter(filepath))
					{
						// StreamWriter with a path replaces any existing file of that name.
						writer.Write(code);
						writer.Close();
					}

					// Cleanup
					codeWriter.Close();
					return filepath;
				}
			}
		}

		private static void AddPragmaWarning(System.CodeDom.Compiler.CodeDomProvider codeProvider, System.IO.TextWriter codeWriter, string warningNumber, string action)
		{
			CodeSnippetStatement pragmaStatement = new CodeSnippetStatement("#pragma warning " + action + " " + warningNumber);
			codeProvider.GenerateCodeFromStatement(pragmaStatement, codeWriter, new CodeGeneratorOptions());
		}

		/// <summary>
		/// Move the "Location" assignment in InitializeComponent directly after the first "Name" assignment.
		/// </summary>
		/// <param name="codeGenerationHelper">Interface to the generated code for the designer host</param>
		private void AddActionsToInitializeCode(ICodeGenerationHelper codeGenerationHelper)
		{
            // Only the first Location assignment is moved, whatever object it is on. For example,
            // [A.Location, B.Name, B.Size] becomes [B.Name, B.Size], and the statement is then
            // inserted at index 1, giving [B.Name, A.Location, B.Size].
            CodeMemberMethod initializationMethod = codeGenerationHelper.InitializeComponent;

            var actionEvents = initializationMethod.Statements.OfType<CodeStatement>()
	            .FirstOrDefault((a) => HasPropertyAssign(a, "Location"));
		    if(actionEvents == null)
				return;

			codeGenerationHelper.RemoveCodeStatementsFromMethod(initializationMethod, new List<CodeStatement>() { actionEvents });

			// Search the array for earliest component naming
			int targetIndex = -1;
			for(int i = 0; i < initializationMethod.Statements.Count; ++i)
			{
				CodeStatement statement = initializationMethod.Statements[i];

				if(HasPropertyAssign(statement, "Name"))
				{
					targetIndex = i;
					break;
				}
			}

			if(targetIndex < 0)
				return;

			// Insert after the naming statement
			codeGenerationHelper.InsertCodeStatementsToMethod(initializationMethod, targetIndex + 1, new List<CodeStatement>() { actionEvents });
		}

		/// <summary>
		/// Remove all event attach statements from InitializeComponent.
		/// </summary>
		/// <param name="codeGenerationHelper">Interface to the generated code for the designer host</param>
		private void RemoveEventAttachStatements(ICodeGenerationHelper codeGenerationHelper)
		{
			CodeMemberMethod initializationMethod = codeGenerationHelper.InitializeComponent;

			List<CodeStatement> attachEventStatements = new List<CodeStatement>();
			// Attach statements are collected into a list first, because removing them while
			// enumerating Statements would break the enumeration. Only top-level statements are
			// found.
			attachEventStatements.AddRange(initializationMethod.Statements.OfType<CodeAttachEventStatement>());
			if(attachEventStatements.Count == 0)
				return;

			codeGenerationHelper.RemoveCodeStatementsFromMethod(initializationMethod, attachEventStatements);
		}

		/// <summary>
		/// Matches only direct assignments to a property reference with exactly this name,
		/// case-sensitively and on any target object. Field assignments are not matched.
		/// </summary>
		private bool HasPropertyAssign(CodeStatement statement, string propertyName)
		{
		    if(!(statement is CodeAssignStatement aStatement))
				return false;

		    if(!(aStatement.Left is CodePropertyReferenceExpression propertyExpression))
				return false;

		    if(propertyExpression.PropertyName != propertyName)
				return false;

			return true;
		}

        /// <summary>
        /// Add code for the extender providers to the compile unit.
        /// </summary>
        /// <param name="codeGenerator">Interface to the compile unit</param>
        private void AddExtenderProviderCode(ICompileUnitGenerator codeGenerator)
        {
            // Add the codegen for the extender providers
            foreach (IExtenderProvider extenderProvider in ((System.ComponentModel.Design.IExtenderListService)targetDesignerHost).GetExtenderProviders())
            {
                // Extender providers come from the target host, which is cast to
                // IExtenderListService, not from the compact host. Each provider that implements
                // ICodeGeneration adds code to the compile unit and gets the target host.
                ICodeGeneration codeGenerationHelper = extenderProvider as ICodeGeneration;
                if (codeGenerationHelper != null)
                {
                    codeGenerationHelper.AddCode(codeGenerator, targetDesignerHost);
                }
            }
        }
        #endregion

        #region Special Case Component Mapper
        /// <summary>
        /// Add the actions of the designer elements to the native screen.
        /// </summary>
        /// <param name="codeGenerationHelper">Interface to the generated code for the designer host</param>
        /// <param name="collection">The components of the compact designer host</param>
        private void AddActionsForChildren(ICodeGenerationHelper codeGenerationHelper, ComponentCollection collection)
		{
			// Exit Conditions: Designer Container null or not ScreenControl
			if(TargetRootDesigner == null)
				return;

			foreach(IComponent comp in collection)
			{
				// CF components are matched back to WPF elements by site name, which
				// CheckForComponent copied from the element. Components with no matching element
				// are skipped.
				FrameworkElement child = TargetRootDesigner.FindElementByName(comp.Site.Name);
                if(child == null)
					continue;

				codeGenerationHelper.AddActions(child.Name, child);
			}
		}

		#endregion

		#region Security Codegen

		/// <summary>
		/// Emits the assignment "&lt;view&gt;.SecurityGroups = &lt;groups&gt;" as raw snippet text;
		/// SecurityGroups.None adds nothing.
		/// </summary>
		private static void AddSecurityCodeToScreen(ICodeGenerationHelper codegen, SecurityGroups groups)
		{
			if(groups == SecurityGroups.None)
				return;

			CodeSnippetExpression securityGroupRequired = new CodeSnippetExpression(GetSecurityGroupsList(groups));

			CodeStatement assignSecurityGroupsStatement = new CodeAssignStatement(
				new CodeSnippetExpression(Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenDesignerTool.ExtendedViewPropertyName + ".SecurityGroups"),
				securityGroupRequired);
			codegen.AddCodeToInitializeComponent(assignSecurityGroupsStatement);
		}

		private void AddButtonSecurityCodeToScreen(ICodeGenerationHelper codeGenerationHelper, ComponentCollection collection)
		{
			if(TargetRootDesigner == null)
				return;

			foreach(IComponent comp in collection)
			{
				FrameworkElement element = TargetRootDesigner.FindElementByName(comp.Site.Name);
				// Screens are skipped because their groups are already set at screen level; both
				// calls below do nothing for default values.
				if(element == null || element is IScreen)
					continue;

				SecurityGroups securityGroups = SecurityProperties.GetSecurityGroupsRequired(element);
				AddSecurityCodeToButton(codeGenerationHelper, comp, securityGroups);

				VisibilityModes visibility = SecurityProperties.GetVisibilityOnAccessDenied(element);
				AddVisibilityCodeToButton(codeGenerationHelper, comp, visibility);
			}
		}

		private static string ComponentViewFieldName()
		{
			return MoveOutOfDesignModeExtenderProvider.ComponentViewRootName;
		}

		private static string ComponentViewInitMethod()
		{
			return MoveOutOfDesignModeExtenderProvider.ComponentViewInitializationMethodName;
		}

		/// <summary>
		/// Builds the call "this.&lt;view root&gt;.&lt;init method&gt;(this.&lt;component&gt;,
		/// &lt;groups&gt;)", using the component's site name as its field name.
		/// </summary>
		public static void AddSecurityCodeToButton(ICodeGenerationHelper codeGenerationHelper, IComponent component, SecurityGroups securityGroupRequired)
		{
			if(securityGroupRequired == SecurityGroups.None)
				return;

			var thisReference = new CodeThisReferenceExpression();

			var rootFieldReference = new CodeFieldReferenceExpression(thisReference, ComponentViewFieldName());
			var setInitialSecurityGroupsMethodExpression = new CodeMethodInvokeExpression(rootFieldReference, ComponentViewInitMethod());
			setInitialSecurityGroupsMethodExpression.Parameters.Clear();

			var actionEventReferenceExpression = new CodeFieldReferenceExpression(thisReference, component.Site.Name);

			setInitialSecurityGroupsMethodExpression.Parameters.Add(actionEventReferenceExpression);

			CodeSnippetExpression securityGroupRequiredExpression = new CodeSnippetExpression(GetSecurityGroupsList(securityGroupRequired));
			setInitialSecurityGroupsMethodExpression.Parameters.Add(securityGroupRequiredExpression);

			codeGenerationHelper.AddCodeToInitializeComponent(setInitialSecurityGroupsMethodExpression);
		}

		/// <summary>
		/// Turns a flags value into C# source. For example, a value whose ToString gives "X, Y"
		/// becomes "SecurityGroups.X|SecurityGroups.Y".
		/// </summary>
		private static string GetSecurityGroupsList(SecurityGroups securityGroups)
		{
			var allSelectedGroups = securityGroups.ToString();

			var individualGroups = allSelectedGroups.Split(',');
			var groupTypeName = typeof(SecurityGroups).Name;
			var expression = new StringBuilder();

			foreach(var individualGroup in individualGroups)
			{
				// An empty builder marks the first segment, which has no leading space to trim;
				// the later segments keep the space that ToString puts after each comma until
				// TrimStart removes it.
				if(expression.Length == default(int))
				{
					// Will look like this expression: SecurityGroups.Instrumentation_Tech
					expression.AppendFormat("{0}.{1}", groupTypeName, individualGroup);
				}
				else
				{
					// Will look like this expression: |SecurityGroups.Instrumentation_Tech
					expression.AppendFormat("|{0}.{1}", groupTypeName, individualGroup.TrimStart());
				}
			}

			return expression.ToString();
		}

		#endregion

		#region Visibility Codegen

		/// <summary>
		/// VisibilityModes.Default emits nothing. Any other value emits "this.&lt;view
		/// root&gt;.InitializeVisibilityPropertyForComponent(this.&lt;component&gt;,
		/// VisibilityModes.&lt;value&gt;)".
		/// </summary>
		private static void AddVisibilityCodeToButton(ICodeGenerationHelper codeGenerationHelper, IComponent component, VisibilityModes visibility)
		{
			if(visibility == VisibilityModes.Default)
				return;

			var thisReference = new CodeThisReferenceExpression();

			var rootFieldReference = new CodeFieldReferenceExpression(thisReference, ComponentViewFieldName());
			var setInitialVisibilityMethodExpression = new CodeMethodInvokeExpression(rootFieldReference, "InitializeVisibilityPropertyForComponent");
			setInitialVisibilityMethodExpression.Parameters.Clear();

			var actionEventReferenceExpression = new CodeFieldReferenceExpression(thisReference, component.Site.Name);

			setInitialVisibilityMethodExpression.Parameters.Add(actionEventReferenceExpression);

			CodeSnippetExpression visibilityExpression = new CodeSnippetExpression(String.Format("{0}.{1}", typeof (VisibilityModes).Name, visibility.ToString()));
			setInitialVisibilityMethodExpression.Parameters.Add(visibilityExpression);

			codeGenerationHelper.AddCodeToInitializeComponent(setInitialVisibilityMethodExpression);
		}

		#endregion
	}
}
