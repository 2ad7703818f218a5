/*
 * Lets a UITypeEditor run against one property of a designer's component outside the property
 * grid. The same object serves as the editor's type descriptor context, its service provider and
 * its Windows Forms editor service. Requests for other services go to the component's site. Change
 * notifications go through the site's component change service, keyed on the component and the
 * target property.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;

// project namespace
namespace ObroVik.Design
{
	#region EditorServiceContext
	internal class EditorServiceContext : IWindowsFormsEditorService,
		ITypeDescriptorContext,
		IServiceProvider
	{
		/// <summary>
		/// Fetched on first use by ChangeService and reused afterwards.
		/// </summary>
		private IComponentChangeService _componentChangeSvc = null;
		private ComponentDesigner _designer;
		/// <summary>
		/// Property reported to editors and named in change notifications; stays null when neither
		/// the caller nor a collection-typed default property supplies one.
		/// </summary>
		private PropertyDescriptor _targetProperty = null;

		#region EditorServiceContext.ctors

		internal EditorServiceContext(ComponentDesigner designer) 
		{
			_designer = designer;			
		}

		internal EditorServiceContext(
			ComponentDesigner designer, PropertyDescriptor prop) 
		{
			_designer = designer;
			_targetProperty = prop;
			
			// With no property given, the default property is adopted only if its type implements
			// ICollection, so a default string property leaves the target null.
			if (prop == null) 
			{
				prop = TypeDescriptor.GetDefaultProperty(designer.Component);

				if (prop != null && 
					typeof(ICollection).IsAssignableFrom(prop.PropertyType)) 
				{
					_targetProperty = prop;
				}
			}
		}

		internal EditorServiceContext(ComponentDesigner designer,
			PropertyDescriptor prop,
			string newVerbText) : this(designer, prop)
		{  
			// The verb's handler is OnEditItems on this instance, so the verb opens the collection
			// editor on the target property.
			designer.Verbs.Add(new DesignerVerb(newVerbText, new EventHandler(OnEditItems)));
		}

		#endregion


		/// <summary>
		/// This static function can be used to invoke the editor for 
		/// a particular property on a particular control.
		/// </summary>
		/// <param name="designer">The designer in question.</param>
		/// <param name="propName">
		/// The name of the property whose editor we wish to invoke.
		/// </param>
		public static object EditValue(ComponentDesigner designer,
			object objectToChange, string propName) 
		{
			PropertyDescriptor prop = 
				TypeDescriptor.GetProperties(objectToChange)[propName];

			EditorServiceContext context = new EditorServiceContext(designer, prop);
			UITypeEditor editor = 
				prop.GetEditor(typeof(UITypeEditor)) as UITypeEditor;

			object value = prop.GetValue(objectToChange);
			// The context is passed both as ITypeDescriptorContext and as IServiceProvider, so the
			// editor's dialogs and change calls come back through this class.
			object newValue = editor.EditValue(context, context, value);
			
			// Reference comparison: an editor that changes and returns the same instance skips
			// SetValue. A CheckoutException from the write is ignored, and the new value is still
			// returned.
			if (newValue != value) 
			{
				try 
				{
					prop.SetValue(objectToChange, newValue);
				}
				catch (CheckoutException) {}
			}
			return newValue;
		}

		private void OnEditItems(object sender, EventArgs e) 
		{
			// The collection is read fresh each time the verb runs; nothing opens when it is null
			// or its editor is not a CollectionEditor.
			object items = _targetProperty.GetValue(_designer.Component);
			if (items != null)
			{
				CollectionEditor editor = 
					TypeDescriptor.GetEditor(items, typeof(UITypeEditor)) as CollectionEditor;

				if (editor != null) 
				{
					editor.EditValue(this, this, items);
				}
			}
		}

		#region EditorServiceContext.ITypeDescriptorContext

		void ITypeDescriptorContext.OnComponentChanged() 
		{
			// Old and new values are passed as null, so listeners learn only which component and
			// member changed.
			ChangeService.OnComponentChanged(
				_designer.Component, _targetProperty, null, null);
		}

		bool ITypeDescriptorContext.OnComponentChanging() 
		{
			try 
			{
				ChangeService.OnComponentChanging(_designer.Component,
					_targetProperty);
			}
			catch (CheckoutException ex) 
			{
				// A cancelled checkout becomes false so the editor abandons the edit; any other
				// checkout failure propagates.
				if (ex == CheckoutException.Canceled) 
				{
					return false;
				}
				throw;
			}
			return true;
		}

		#endregion

		#region EditorServiceContext.IServiceProvider

		object IServiceProvider.GetService(Type serviceType) 
		{
			if (serviceType == typeof(ITypeDescriptorContext) ||
				serviceType == typeof(IWindowsFormsEditorService)) 
			{
				return this;
			}

			// An unsited component yields null for every other service.
			if (_designer.Component != null && _designer.Component.Site != null) 
			{
				return _designer.Component.Site.GetService(serviceType);
			}

			return null;
		}
		#endregion

		#region EditorServiceContext.IWindowsFormsEditorService

		void IWindowsFormsEditorService.CloseDropDown() {}
		void IWindowsFormsEditorService.DropDownControl(Control control){}

		DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog) 
		{
			IUIService uiSvc =  
				(IUIService)((IServiceProvider)this).GetService(typeof(IUIService));
			
			// The designer's IUIService is used when present; otherwise the component is the owner
			// only if it implements IWin32Window, and the cast gives null if it does not.
			if(uiSvc != null) 
			{
				return uiSvc.ShowDialog(dialog);
			}

			return dialog.ShowDialog(_designer.Component as IWin32Window);
		}

		#endregion

		#region EditorServiceContext.MemberVars

		private IComponentChangeService ChangeService 
		{
			get 
			{
				if (_componentChangeSvc == null) 
				{
					_componentChangeSvc = 
						(IComponentChangeService)((IServiceProvider)this).GetService(
						typeof(IComponentChangeService));
				}
				return _componentChangeSvc;
			}
		}
	
		IContainer ITypeDescriptorContext.Container 
		{
			get 
			{
				return _designer.Component.Site != null
					? _designer.Component.Site.Container
					: null;
			}
		}
	
		object ITypeDescriptorContext.Instance 
		{
			get 
			{
				return _designer.Component;
			}
		}

		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor 
		{
			get 
			{
				return _targetProperty;
			}
		}
		#endregion
	}
	#endregion
}
