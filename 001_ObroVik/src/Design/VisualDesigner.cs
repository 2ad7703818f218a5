/*
 * Embeds a ribbon designer in a Visual Studio designer window and keeps it in step with the form
 * designer's components. Initialize wraps the host's default view in a DesignerSurface, can build
 * a DesignerPaneManager as a bottom pane, and subscribes to selection and component-change events.
 * Those events push ALLEDEXRibbonTab trees and chosen property values into the pane, keyed by each
 * component's GetHashCode. Pane events for create, remove, reparent, select, properties and
 * default action come back as designer transactions and selection changes. The lockFeedback flag
 * keeps changes made here from echoing back, and Dispose detaches the subscriptions.
 */
using System;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel.Design.Serialization;

using EnvDTE;

using ObroVik.SharePoint;
using ObroVik.Projects.Common;
using Utilities = ObroVik.Projects.Common.Utilities;

namespace ObroVik.Design
{
	/// <summary>
	/// Implements IWin32Window so that message boxes shown here can pass the instance itself as
	/// owner, with Handle resolving to a Visual Studio window. Implements IDisposable to drop the
	/// event subscriptions and free the GCHandles that keep the callback delegates alive.
	/// </summary>
	internal class VisualDesigner : IWin32Window, IDisposable
	{
		/// <summary>
		/// Caption for the delete confirmation and for the error boxes raised by the properties and
		/// default-action handlers.
		/// </summary>
		private const string DesignerCaption = "Ribbon Designer for SharePoint and Office 365";
		/// <summary>
		/// Per-user registry path holding the ShowDeleteMessageBox value, read by
		/// IsDeleteDialogAllowed and written by DisableDeleteMessageBox.
		/// </summary>
		private const string SettingsKey = "SOFTWARE\\ObroVik\\User Settings\\Ribbon Designer for SharePoint and Office 365\\";

		private bool disposed;
		/// <summary>
		/// Set only by the second constructor. When true, Initialize leaves the surface colors
		/// alone and moves the default view's parent into the surface instead of the view itself.
		/// </summary>
		private bool windowsFormsSupport;
		/// <summary>
		/// Used as a ComponentDesigner: GetComponentById and the pane handlers cast it and reach
		/// the component container through its Component.Site.
		/// </summary>
		private object rootDesigner;
		private Control defaultView;
		/// <summary>
		/// Container created in Initialize that holds the default view and the bottom pane; the
		/// View property returns it.
		/// </summary>
		private DesignerSurface designerSurface;
		private IDesignerHost designerHost;
		/// <summary>
		/// Null unless Initialize was called with showBottomDesigner; nearly every pane helper
		/// checks it and does nothing when it is missing.
		/// </summary>
		private DesignerPaneManager designerPane;
		private IComponentChangeService componentChangeService;
		private ISelectionService selectionService;
		/// <summary>
		/// Read from the host's ProjectItem service in Initialize; Handle returns zero until it is
		/// set.
		/// </summary>
		private DTE dteApp;
		/// <summary>
		/// The ALLEDEXRibbonTab whose control tree is loaded in the pane, or null when the pane
		/// holds nothing. SelectSPRibbonContainer sets it and CloseDesigner alone clears it; the
		/// pane event handlers ignore input while it is null.
		/// </summary>
		private IComponent activeRootComponent;
		/// <summary>
		/// Child controls reported by ComponentAdded that are not yet placed in the pane.
		/// ComponentPropertyChanged takes each one out when it shows up in its owner's collection
		/// and then adds it at that position.
		/// </summary>
		private ArrayList newComponentsList;
		private IOleServiceProvider services;

		#region destructor/dispose
		~VisualDesigner()
		{
			Dispose();
		}
		
		/// <summary>
		/// The cleanup runs once, guarded by disposed; later calls only suppress finalization
		/// again. The surface is notified before the pane is disposed and before any handler is
		/// detached.
		/// </summary>
		public void Dispose() 
		{
			if (!disposed) 
			{
				disposed = true;

                if (designerSurface != null)
                    designerSurface.BeforeDestroy();
               
				if (designerPane != null)
				{
					designerPane.Dispose();
					designerPane = null;
				}
                
				
				if (newComponentsList != null)
				{
					newComponentsList.Clear();
					newComponentsList = null;
				}
					
				// Handlers are removed with new delegate instances; delegate equality compares
				// target and method, so these match the ones attached in Initialize.
				if (componentChangeService != null)
				{
					componentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
					componentChangeService.ComponentChanging -= new ComponentChangingEventHandler(ComponentPropertyChanging);
					componentChangeService.ComponentAdding -= new ComponentEventHandler(ComponentAdding);
					componentChangeService.ComponentAdded -= new ComponentEventHandler(ComponentAdded);
					componentChangeService.ComponentRemoving -= new ComponentEventHandler(ComponentRemoving);
					componentChangeService.ComponentRemoved -= new ComponentEventHandler(ComponentRemoved);
				}

				RefreshSelectionServiceInstance();
				if (selectionService != null)
				{
					selectionService.SelectionChanged -= new EventHandler(SelectionChanged);
					selectionService.SelectionChanging -= new EventHandler(SelectionChanging);
				}
				// The hook handles stay zero unless a hook was installed, so UnhookWindowsHookEx
				// is only called for a hook that exists.
				if (oldEnvdteHookProc != IntPtr.Zero)
				{
					UnhookWindowsHookEx(oldEnvdteHookProc);
					oldEnvdteHookProc = IntPtr.Zero;
				}
				if (oldKeyboardHookProc != IntPtr.Zero)
				{
					UnhookWindowsHookEx(oldKeyboardHookProc);
					oldKeyboardHookProc = IntPtr.Zero;
				}

				// IsAllocated guards against freeing a handle that was never allocated, for
				// example when Dispose runs before Initialize has created the delegates.
				if (envdteHookProcHandle.IsAllocated)
				{
					envdteHookProcHandle.Free();
				}
				if (keyboardHookProcHandle.IsAllocated)
				{
					keyboardHookProcHandle.Free();
				}
				if (sendAsyncProcHandle.IsAllocated)
				{
					sendAsyncProcHandle.Free();
				}
			}
			// Reached on every call, not only the first, so finalization is suppressed after any
			// explicit Dispose.
			GC.SuppressFinalize(this);
		}
		#endregion

		
		/// <summary>
		/// Stores the OLE service provider that Initialize later hands to the surface and the pane;
		/// windowsFormsSupport keeps its default of false.
		/// </summary>
		public VisualDesigner(IOleServiceProvider services)
		{
			this.services = services; 
			newComponentsList = new ArrayList();
		}

		public VisualDesigner(IOleServiceProvider services, bool windowsFormsSupport)
		{
			this.services = services; 
			this.windowsFormsSupport = windowsFormsSupport;
			newComponentsList = new ArrayList();
		}
		
		#region windows keyboard
		
		#region old specific
		private const int WH_CALLWNDPROC = 0x4;
		private const int WH_KEYBOARD = 0x2;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;

		private IntPtr oldEnvdteHookProc = IntPtr.Zero;
		private IntPtr oldKeyboardHookProc = IntPtr.Zero;

		/// <summary>
		/// Sequential layout lets Marshal.PtrToStructure read the native record that a call-window
		/// hook receives, so the field order must stay as declared.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		[ComVisible(false)]
		private class CWPSTRUCT
		{
			public IntPtr lParam;
			public IntPtr wParam;
			public uint message;
			public IntPtr hwnd;
		}
		#endregion
		#region declaration
		private delegate IntPtr CallWndHookProc(int nCode, IntPtr wParam, IntPtr lParam);
		
		[DllImport("kernel32.dll")]
		private static extern Int32 GetCurrentThreadId();
		
		[DllImport("user32.dll", SetLastError=true, CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
		private static extern IntPtr SetWindowsHookEx(int idHook, CallWndHookProc lpfn, IntPtr hInstance, int threadId);
    
		[DllImport("user32.dll", SetLastError=true, CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);
    
		[DllImport("user32.dll", SetLastError=true, CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
		#endregion
		
		//handlers
		private GCHandle envdteHookProcHandle;
		
		private delegate IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam);
		
		[DllImport("user32.dll", SetLastError=true, CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
		private static extern IntPtr SetWindowsHookEx(int idHook, KeyboardHookProc lpfn, IntPtr hInstance, int threadId);
		
		private KeyboardHookProc keyboardHookProc;					//VS - executes custom keys with keyboard
		private GCHandle keyboardHookProcHandle;
		
		private delegate void SendAsyncProc(int hwnd, uint uMsg, uint dwData, int lResult);

		private SendAsyncProc sendAsyncProc;
		private GCHandle sendAsyncProcHandle;
		
		private IntPtr ThreadMessageFilterProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			// A negative nCode has to be passed straight on to CallNextHookEx without any
			// processing, as the Windows hook contract requires.
			if (nCode < 0)
				return CallNextHookEx(oldEnvdteHookProc, nCode, wParam, lParam);
				
			IntPtr result = CallNextHookEx(oldEnvdteHookProc, nCode, wParam, lParam);
			CWPSTRUCT cwp = (CWPSTRUCT) Marshal.PtrToStructure(lParam, typeof(CWPSTRUCT));
			return result;
		}
		
		private IntPtr ThreadKeyboardFilterProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode < 0)
				return CallNextHookEx(oldKeyboardHookProc, nCode, wParam, lParam);
				
			return CallNextHookEx(oldKeyboardHookProc, nCode, wParam, lParam);
		}
		
		private bool ProcessKeys(int nCode, IntPtr wParam, IntPtr lParam)
		{
			try
			{
				if (nCode == 0)
				{
					if (wParam != IntPtr.Zero && lParam != IntPtr.Zero)
					{
						uint iFlags = (uint) ((((long) lParam) & 0x40000000L) >> 30);
						uint iPressFlags = (uint) ((((long) lParam) & 0x80000000L) >> 31);
						int iKeyCode = (int) wParam;
						bool isControlPressed = ((Win32.GetKeyState(162) & 0x100) == 0x100) || ((Win32.GetKeyState(163) & 0x100) == 0x100);
						bool isShiftPressed = ((Win32.GetKeyState(160) & 0x100) == 0x100) || ((Win32.GetKeyState(161) & 0x100) == 0x100);
						bool isAltPressed = ((Win32.GetKeyState(164) & 0x100) == 0x100) || ((Win32.GetKeyState(165) & 0x100) == 0x100);
		
						if ((isControlPressed) || (isShiftPressed) || (isAltPressed))
						{
							if ((iKeyCode != 0x10) && (iKeyCode != 0x11) && (iKeyCode != 0x12))
								return false;
						}
						
						if ((iFlags == 0) && (iPressFlags == 0) && (iKeyCode == 46)) //Delete key
						{
							Window activeWindow = dteApp.ActiveWindow;
							if (activeWindow != null)
							{
								object activeObject2 = activeWindow.Object;
								try
								{
									if (activeObject2 is IDesignerHost)
									{
										if ((activeObject2 as IDesignerHost).Equals(designerHost))
										{
											IComponent selection = GetSelectedComponent();
											if ((IsSupportedControl(selection)) || (IsUnsupportedDeletableControls(selection)))
											{
												RemoveComponent(selection);
												return true;
											}									
										}
									}
								}
								catch {}
							}
						}
						return false;		
					}
				}
			}
			catch
			{
			}
			return false;
		}
		private void SendAsyncProcHandler(int hwnd, uint uMsg, uint dwData, int lResult)
		{
		}
		
		#endregion
		
		#region capabilities
		private void CheckDesignableControls()
		{
		}
		/// <summary>
		/// Loads a tab and its whole control tree into the pane. If a tab is already loaded: a null
		/// selection closes it and shows the empty panel, the same tab is only reselected, and a
		/// different tab first closes the current tree without the empty panel. With nothing
		/// loaded, a null selection is ignored.
		/// </summary>
		private void SelectSPRibbonContainer(IComponent selection)
		{
			if (activeRootComponent != null)
			{
				if (selection == null)
				{
					CloseDesigner(true, true);
					return;
				}
				else if (activeRootComponent.Equals(selection))
				{
					SelectControl(selection, string.Empty, -1);
					return;
				}
				else
				{
					CloseDesigner(false, false);
				}
			}
			else if (selection == null)
			{
				return;
			}
			activeRootComponent = selection;
			// Callers pass only components that IsSupportedSPRibbonContainers accepted, that is
			// ALLEDEXRibbonTab instances.
			IADXSPRibbonComponent ribbonContainer = selection as IADXSPRibbonComponent;		
			OpenControlDesigner(ribbonContainer.GetType().Name);
			// BeginUpdate and EndUpdate bracket the whole load, keyed by the tab's hash code; the
			// finally keeps them paired even when a step throws.
			try
			{
				ControlBeginUpdate((IComponent) ribbonContainer);
				AddControl((IComponent) ribbonContainer);
				SetControlProperties((IComponent) ribbonContainer);
            
				// Each child is added, attached to the tab at its collection index with a null
				// collection name, given its property values and then walked into, so a parent
				// always reaches the pane before its children.
				for (int i = 0; i < ribbonContainer.Controls.Count; i++)
				{
					IADXSPRibbonComponent control = ribbonContainer.Controls[i];
					AddControl((IComponent) control);
					SetControlParent((IComponent) ribbonContainer, null, (IComponent) control, i);
					SetControlProperties((IComponent) control);
					ProcessSPChildren(control);
				}
				
				// Selected only after the whole tree has been sent.
				SelectControl((IComponent) ribbonContainer, string.Empty, -1);
			}
			finally
			{
				ControlEndUpdate((IComponent) ribbonContainer);
			}
		}

		/// <summary>
		/// Depth-first walk that repeats the tab-level loop for every level below it; a null
		/// Controls collection ends that branch. Example: a tab holding one group with two buttons
		/// sends the group at index 0, then the buttons at indexes 0 and 1 under the group.
		/// </summary>
		private void ProcessSPChildren(IADXSPRibbonComponent ribbonElement)
		{
			if (ribbonElement.Controls != null)
			{
				for (int i = 0; i < ribbonElement.Controls.Count; i++)
				{
					IADXSPRibbonComponent control = ribbonElement.Controls[i];
					AddControl((IComponent) control);
					SetControlParent((IComponent) ribbonElement, null, (IComponent) control, i);
					SetControlProperties((IComponent) control);
					ProcessSPChildren(control);
				}
			}
		}
		
		private void OpenControlDesigner(string typeName) //selected from selection changed 
		{
			if (designerPane != null)
				designerPane.OpenDesigner(typeName);
		}

		/// <summary>
		/// Pane ids are the component's GetHashCode throughout this class; these helpers turn
		/// components into ids, and GetComponentById turns ids back into components.
		/// </summary>
		private void ControlBeginUpdate(IComponent component)
		{
			if (designerPane != null)
				designerPane.BeginUpdate(component.GetHashCode());
		}
		
		private void ControlEndUpdate(IComponent component)
		{
			if (designerPane != null)
				designerPane.EndUpdate(component.GetHashCode());
		}
		
		/// <summary>
		/// Registers a control with the pane together with the type names its default collection
		/// accepts. The list comes from a non-public GetAllowedTypes method found by reflection and
		/// is joined with semicolons: types Button and Label give "Button;Label". Without that
		/// method, or when it returns no Type[], an empty list is sent. Components that do not
		/// implement IADXSPRibbonComponent are not sent.
		/// </summary>
		private void AddControl(IComponent control) //added
		{
			if (designerPane != null)
			{
				// The default collection is the name in the class's DefaultPropertyAttribute, or
				// an empty string.
				string defaultCollectionName = GetDefaultCollectionName(control);
				if (control is IADXSPRibbonComponent)
				{
					IADXSPRibbonComponent ribbonElement = control as ObroVik.SharePoint.IADXSPRibbonComponent;
					MethodInfo methodInfo = control.GetType().GetMethod("GetAllowedTypes", BindingFlags.Instance | BindingFlags.NonPublic); //Get internal method by name
					if (methodInfo != null)
					{
						Type[] convType = methodInfo.Invoke(control, new object[] {defaultCollectionName}) as Type[]; 
						if (convType != null)
						{
							string restricted = string.Empty;
							for (int i = 0; i < convType.Length; ++i)
							{
								if (!string.IsNullOrEmpty(restricted))
									restricted += ";";
								restricted += convType[i].Name;
							}
							designerPane.AddControl(control.GetType().Name, control.GetHashCode(), ribbonElement.ControlsRestricted,
								restricted, defaultCollectionName, ribbonElement.IsMovable);
							return;
						}
					}
					designerPane.AddControl(control.GetType().Name, control.GetHashCode(), ribbonElement.ControlsRestricted,
						string.Empty , defaultCollectionName, ribbonElement.IsMovable);
				}
			}	
		}
		
		/// <summary>
		/// With a control, attaches it to parent at index within the named collection. With a null
		/// control it describes the parent's collection instead: control id -1 plus the
		/// semicolon-joined types that GetAllowedTypes reports for that collection name.
		/// </summary>
		private void SetControlParent(IComponent parent, string parentCollectionName, IComponent control, int index) //added/reordered
		{
			if (designerPane != null)
			{
				if (control == null)
				{
					string supportedTypes = string.Empty;
					if (parent is IADXSPRibbonComponent)
					{
						MethodInfo methodInfo = parent.GetType().GetMethod("GetAllowedTypes", BindingFlags.Instance | BindingFlags.NonPublic); //Get internal method by name
						if (methodInfo != null)
						{
							Type[] convType = methodInfo.Invoke(parent, new object[] {parentCollectionName}) as Type[]; 
							if (convType != null)
							{
								for (int i = 0; i < convType.Length; ++i)
								{
									if (!string.IsNullOrEmpty(supportedTypes))
										supportedTypes += ";";
									supportedTypes += convType[i].Name;
								}
							}
						}
					}
					designerPane.SetParent(parent.GetHashCode(), parentCollectionName, -1, index, supportedTypes);
				}
				else
					designerPane.SetParent(parent.GetHashCode(), parentCollectionName, control.GetHashCode(), index, null);
			}	
		}
		
		private void DeleteControl(IComponent control) //deleted from ComponentRemoved
		{
			if (designerPane != null)
				designerPane.DeleteControl(control.GetHashCode());
		}

		/// <summary>
		/// Sends the current value of every property carrying an attribute whose type name contains
		/// SupportedInVisualDesignerAttribute, plus Name, through ChangeControlProperty. The match
		/// is a substring test on the attribute's type name, so any attribute class with that text
		/// in its name counts.
		/// </summary>
		private void SetControlProperties(IComponent component)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
			if (properties.Count <= 0)
				return;
			
			for (int i = 0; i < properties.Count; i++)
			{
			    PropertyDescriptor prop = properties[i];
				
				bool isSupproted = false;
				foreach (Attribute attrib in prop.Attributes)
				{
					if (attrib.GetType().Name.IndexOf("SupportedInVisualDesignerAttribute") != -1)
					{
						isSupproted = true;
						break;
					}
				}
				if (isSupproted || prop.Name == "Name")
				{
					ChangeControlProperty(component, prop.Name, prop.GetValue(component));
				}
			}
		}

		/// <summary>
		/// Adapts a component-change event to ChangeControlProperty; a null component or member is
		/// ignored, and the old value plays no part.
		/// </summary>
		private void SetControlProperty(IComponent component, MemberDescriptor member, object newValue, object oldValue)
		{
			if ((component == null) || (member == null))
				return;
			
			ChangeControlProperty(component, member.Name, newValue);
		}
				
		private bool IsUseNameAsCaption(IComponent component)
		{
			return false;
		}

		/// <summary>
		/// Turns one property into pane updates. The listed text members fall back to the site name
		/// when empty, image members are resolved to a bitmap, and other members are sent as they
		/// are, followed by each property named in a RefreshPropertiesListAttribute on that member.
		/// </summary>
		private void ChangeControlProperty(IComponent component, string member, object newValue) //member - name of property e.g. "Caption" (add update)
		{
		    bool useUIUpdating = false;
		    // Returns before any property lookup when there is no pane.
		    if (designerPane == null)
		        return;

			if ((component != null) && (member != null))
			{
				object newValue2 = newValue;
				Attribute memberAttrib = null;
				if ((member == "Caption") || (member == "CommandBarName") || (member == "CategoryName") ||
					(member == "FunctionName") || (member == "ParameterName")) 
				{
					// Example: a control sited as button1 with an empty Caption is shown as
					// "button1", and that update is sent with useUIUpdating set to true.
					if (string.IsNullOrEmpty((string) newValue2))
					{
						newValue2 = component.Site.Name;
						useUIUpdating = true;
					}
				}
				else if (member == "Name")
				{
					if (IsUseNameAsCaption(component))
					{
						member = "Caption";
						newValue2 = component.Site.Name;
					}
				}
				else if ((member == "Abbreviations"))
				{
					PropertyDescriptor prop = TypeDescriptor.GetProperties(component)[member];
					if (prop != null)
					{
						StringCollection collection = prop.GetValue(component) as StringCollection;
						if (collection.Count > 0)
						{
							newValue2 = collection.ToString().Replace("\r\n", ";").Split(new char[] {';'});
						}
						else
							newValue2 = new string[] {};
					}
				}
				else if ((member == "Items"))
				{
					PropertyDescriptor prop = TypeDescriptor.GetProperties(component)[member];
					if (prop != null)
					{
						if (prop.PropertyType.IsSubclassOf(typeof(StringCollection)))
						{
							newValue2 = (prop.GetValue(component) as StringCollection).ToString();
						}
					}
				}
				else if ((member == "Image") || (member == "ImageList") || (member == "ImageTransparentColor"))
				{
					// Image holds an index into an image list; a value below zero leads to the
					// else branch, which clears the pane's image.
					int imageIndex = -1;
					PropertyDescriptor prop = TypeDescriptor.GetProperties(component)["Image"];
					if (prop != null)
						imageIndex = (int) prop.GetValue(component);
						
					if (imageIndex > -1)
					{
						ImageList imageList = null;
						prop = TypeDescriptor.GetProperties(component)["ImageList"];
						if (prop != null)
							imageList = (ImageList) prop.GetValue(component);
						
						// When the component has no ImageList of its own, the designer root's
						// Images property is used, if the root has one.
						if (imageList == null)
						{
							PropertyDescriptorCollection props = TypeDescriptor.GetProperties(designerHost.RootComponent);
							prop = props.Find("Images", false);
							if (prop != null)
								imageList = (ImageList) prop.GetValue(designerHost.RootComponent);
						}
						if (imageList != null)
						{
							// An index past the end sends nothing, leaving the pane's current
							// image: with three images, index 2 is shown and index 3 is skipped.
							if ((imageList.Images.Count > 0) && (imageIndex < imageList.Images.Count))
							{
								Bitmap bmp = null;
								try
								{
									// The clone is disposed in the finally right after UpdateProp,
									// so the pane has to copy anything it keeps from the bitmap.
									// If the clone is not a Bitmap, null is sent.
									bmp = imageList.Images[imageIndex].Clone() as System.Drawing.Bitmap;
									if (bmp != null)
									{
										prop = TypeDescriptor.GetProperties(component)["ImageTransparentColor"];
										if (prop != null)
										{
											System.Drawing.Color transpColor = (System.Drawing.Color) prop.GetValue(component);
											// A transparent color equal to the known Transparent
											// color is treated as no transparency key, and the
											// bitmap is left unchanged.
											if (!transpColor.Equals(System.Drawing.Color.FromKnownColor(KnownColor.Transparent)))
												bmp.MakeTransparent(transpColor);
										}
									}
									designerPane.UpdateProp(component.GetHashCode(), "Image", bmp, useUIUpdating);
								}
								finally
								{
									if (bmp != null)
										bmp.Dispose();
								}
							}
						}
					}
					else
					{
						designerPane.UpdateProp(component.GetHashCode(), "Image", null, useUIUpdating);
					}
					// Returns so that the generic update below is not sent as well for image
					// members.
					return;
				}
				else
				{
					PropertyDescriptor prop = TypeDescriptor.GetProperties(component)[member];
					if (prop != null)
					{
						// Keeps the property's RefreshPropertiesListAttribute, if any, so that the
						// properties it lists are resent after this one.
						memberAttrib = prop.Attributes[typeof(ObroVik.SharePoint.RefreshPropertiesListAttribute)];
					}
				}
				designerPane.UpdateProp(component.GetHashCode(), member, newValue2, useUIUpdating);
				if (memberAttrib != null)
				{
					// Each listed name is looked up again on the component, and names without a
					// matching property are skipped. Example: if Caption's attribute lists Width
					// and Height, one Caption change produces three pane updates.
					ArrayList memberList = (memberAttrib as ObroVik.SharePoint.RefreshPropertiesListAttribute).Properties;
					PropertyDescriptor prop = null;
					for (int i = 0; i < memberList.Count; ++i)
					{
						prop = TypeDescriptor.GetProperties(component)[(string) memberList[i]];
						if (prop != null)
						{
							designerPane.UpdateProp(component.GetHashCode(), prop.Name, prop.GetValue(component), useUIUpdating);
						}
					}
				}
			}
		}

		/// <summary>
		/// Without a pane these helpers return fallbacks: count 0, id 0 and index -1.
		/// </summary>
		private int GetChildCount(IComponent parent, string collectionName)
		{
			int result = 0;
			if (designerPane != null)
				result = designerPane.GetChildCount(parent.GetHashCode(), collectionName);
			return result;
		}

		private int GetChildId(IComponent parent, string collectionName, int index)
		{
			int result = 0;
			if (designerPane != null)
				result = designerPane.GetChildId(parent.GetHashCode(), collectionName, index);
			return result;
		}

		private int GetChildIndex(IComponent parent, string collectionName, IComponent control)
		{
			int result = -1;
			if (designerPane != null)
				result = designerPane.GetChildIndex(parent.GetHashCode(), collectionName, control.GetHashCode());
			return result;
		}

		/// <summary>
		/// An empty collection name with index -1 selects the control itself; designerPane_OnSelect
		/// reads the same convention when converting pane clicks back.
		/// </summary>
		private void SelectControl(IComponent component, string collectionName, int itemIndex)
		{
			if (designerPane != null)
				designerPane.SelectControl(component.GetHashCode(), collectionName, itemIndex);
		}
		#endregion


		#region designer

		#region shutdown
		/// <summary>
		/// Unloads the current tab and clears activeRootComponent even if the pane throws, dropping
		/// queued new components with it. complete is passed to the pane unchanged. showEmptyPanel
		/// shows an empty panel in the default view's background color, whether or not a tab was
		/// loaded.
		/// </summary>
		internal void CloseDesigner(bool complete, bool showEmptyPanel)
		{
			if (designerPane != null)
			{
				if (activeRootComponent != null)
				{
					try
					{
						if (newComponentsList != null)
							newComponentsList.Clear();
						designerPane.CloseDesigner(complete);
					}
					finally
					{
						activeRootComponent = null;
					}
				}
				if (showEmptyPanel)
				{
					designerPane.ShowEmptyPanel(this.defaultView.BackColor);
				}
			}
		}
		
		#endregion

		/// <summary>
		/// True while this class itself changes selection or collections. ComponentPropertyChanged,
		/// SelectionChangedInternal and designerPane_OnSelect return early while it is set, so
		/// those changes do not loop back between the pane and the host.
		/// </summary>
		private bool lockFeedback;
		#endregion

		#region set/get
		/// <summary>
		/// Owner window for dialogs: the active Visual Studio window when one can be read,
		/// otherwise the main window, or zero before Initialize sets dteApp. Errors while reading
		/// the active window are swallowed and fall back to the main window.
		/// </summary>
		public IntPtr Handle
		{
			get 
			{ 
				if (dteApp != null)
				{
					IntPtr handle = IntPtr.Zero;
					try
					{
						Window activeWindow = dteApp.ActiveWindow;
						if (activeWindow != null)
							handle = activeWindow.HWnd;
					}
					catch {}
					if (handle == IntPtr.Zero)
						handle = dteApp.MainWindow.HWnd;
					return handle;
				}
				else
				{
					return IntPtr.Zero;
				}
			}
		}
		#endregion
		
		#region initialize
		/// <summary>
		/// Must run before the other members are used; it gets the DTE through the host's
		/// ProjectItem service. The selection service is fetched before the pane is built because
		/// the pane's constructor takes it, the pane joins the surface before the view does, and
		/// the component-change handlers are attached only after the view is in place.
		/// </summary>
		public void Initialize(object rootDesigner, Control defaultView, IDesignerHost designerHost, string windowName, 
		                       bool showBottomDesigner, bool showTopPanel)
		{
			this.rootDesigner = rootDesigner;
			this.defaultView = defaultView;
			this.designerHost = designerHost;

			ProjectItem designerProjectItem = (ProjectItem) designerHost.GetService(typeof(ProjectItem)); 
			dteApp = designerProjectItem.DTE;

			
			designerSurface = new DesignerSurface(this, services, this.designerHost, this.defaultView, windowName, dteApp.Version);

			// Without Windows Forms support the surface and its splitter take the view's
			// background color; with it, they keep the surface's own colors.
			if (!windowsFormsSupport)
			{
				designerSurface.BackColor = this.defaultView.BackColor;
				designerSurface.BottomUISplitter.BackColor = this.defaultView.BackColor;
			}
			selectionService = (ISelectionService) designerHost.GetService(typeof(ISelectionService));
			selectionService.SelectionChanged += new EventHandler(SelectionChanged);
			selectionService.SelectionChanging += new EventHandler(SelectionChanging);
            
			if (showBottomDesigner)
			{
				designerPane = new DesignerPaneManager(dteApp.Version, this.defaultView, services, this.selectionService,
					designerSurface.BottomUISplitter, this.defaultView.BackColor);
				designerPane.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
				designerPane.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
				designerPane.OnCreate += new OnCreateDelegate(designerPane_OnCreate);
				designerPane.OnRemove += new OnRemoveDelegate(designerPane_OnRemove);
				designerPane.OnChangeParent += new OnChangeParentDelegate(designerPane_OnChangeParent);
				designerPane.OnSelect += new OnSelectDelegate(designerPane_OnSelect);
				designerPane.OnShowProperties += new OnShowPropertiesDelegate(designerPane_OnShowProperties);
				designerPane.OnDefaultAction += new OnDefaultActionDelegate(designerPane_OnDefaultAction);
				designerPane.OnBeforeStateChange += new OnBeforeStateChangeDelegate(designerPane_OnBeforeStateChange);

				designerSurface.AddBottomInplaceManager(designerPane);
			}
			// With Windows Forms support the view's parent is moved into the surface instead of
			// the view, and defaultView is replaced by that parent, so DefaultView and later color
			// reads refer to the parent from here on.
			if (windowsFormsSupport)
			{
				Control defView = this.defaultView.Parent;
				defView.Dock = DockStyle.Fill;
				this.defaultView = defView;
				this.designerSurface.Dock = DockStyle.Fill;
			}
			// Adding the view moves it into the surface. BringToFront puts it first in z-order,
			// which makes Windows Forms lay out its Fill docking after the other docked children.
			this.designerSurface.Controls.Add(this.defaultView); //adding to container
			this.defaultView.Dock = DockStyle.Fill;
			this.defaultView.BringToFront();

			designerSurface.BottomDesignerVisibility = showBottomDesigner;
			designerSurface.TopPanelVisibility = showTopPanel;

			componentChangeService = (IComponentChangeService) designerHost.GetService(typeof(IComponentChangeService));
			componentChangeService.ComponentAdding += new ComponentEventHandler(ComponentAdding);
			componentChangeService.ComponentAdded += new ComponentEventHandler(ComponentAdded);
			componentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
			componentChangeService.ComponentChanging += new ComponentChangingEventHandler(ComponentPropertyChanging);
			componentChangeService.ComponentRemoving += new ComponentEventHandler(ComponentRemoving);
			componentChangeService.ComponentRemoved += new ComponentEventHandler(ComponentRemoved);
            
			// The header starts with the site name of the current primary selection, or is cleared
			// when nothing is selected.
			IComponent component = GetSelectedComponent();
			if (designerPane != null)
			{
				if (component != null)
				{
					designerPane.SetHeaderText(component.Site.Name, false);
				}
				else
				{
					designerPane.SetHeaderText(null, false);
				}
			}

			// Normal GCHandles keep both delegates reachable for as long as native code could call
			// them; Dispose frees the handles.
			keyboardHookProc = new KeyboardHookProc(ThreadKeyboardFilterProc);
			keyboardHookProcHandle = GCHandle.Alloc(keyboardHookProc);
			
			sendAsyncProc = new SendAsyncProc(SendAsyncProcHandler);
			sendAsyncProcHandle = GCHandle.Alloc(sendAsyncProc);
			
			// Mono has no SetWindowsHookEx. The thread's keyboard hook (ThreadKeyboardFilterProc) passes
			// every key on, so it is not installed.
		}
		
		#endregion
		#region designer
		public object RootDesigner
		{
			get
			{
				return this.rootDesigner;
			}
		}
		
		public IDesignerHost DesignerHost
		{
			get 
			{ 
				return this.designerHost; 
			} 
		}
		
		/// <summary>
		/// Returns the surface, not the wrapped view; DefaultView returns the wrapped view.
		/// </summary>
		public Control View
		{
			get
			{
				return designerSurface;
			}
		}
		
		public Control DefaultView
		{
			get
			{
				return defaultView;
			}
		}

		public bool IsHelpPanelVisible
		{
			get
			{
				if (designerSurface != null)
					return designerSurface.IsHelpPanelVisible;
				return false;
			}
			set
			{
				if (designerSurface != null)
					designerSurface.IsHelpPanelVisible = value;
			}
		}
		
		private void NativeParent_ControlAdded(object sender, ControlEventArgs e)
		{
		}
		private void NativeParent_ControlRemoved(object sender, ControlEventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Checks only the surface's direct children, comparing each type name with ComponentTray
		/// through Utilities.CompareOBDELIXStrings; returns null when none matches.
		/// </summary>
		internal System.Windows.Forms.Control GetNativeComponentTray()
		{
			foreach (Control ctrl in View.Controls)
			{
				if (Utilities.CompareOBDELIXStrings(ctrl.GetType().Name, "ComponentTray")) 
				{
					return ctrl;
				}
			}
			return null;
		}
		
		private void RefreshSelectionServiceInstance()
		{
		}
		
		#region selection
		/// <summary>
		/// Returns the primary selection only when it is an IComponent; an empty selection or a
		/// non-component primary selection gives null.
		/// </summary>
		private IComponent GetSelectedComponent()
		{
			RefreshSelectionServiceInstance();
			if ((selectionService != null) && (selectionService.SelectionCount > 0))
			{
				object value = selectionService.PrimarySelection;
				if (value is IComponent)
					return value as IComponent;
			}
			return null;
		}

		/// <summary>
		/// Gives null, not an empty collection, when nothing is selected.
		/// </summary>
		private ICollection GetSelectedComponents()
		{
			RefreshSelectionServiceInstance();
			if ((selectionService != null) && (selectionService.SelectionCount > 0))
				return selectionService.GetSelectedComponents();
			return null;
		}
		
		private bool IsComponentSelected(IComponent component)
		{
			RefreshSelectionServiceInstance();
			if (selectionService != null)
				return selectionService.GetComponentSelected(component);
			return false;
		}
		
		/// <summary>
		/// Reverses the hash-code ids sent to the pane: scans the root component's container in
		/// order and returns the first component whose GetHashCode equals id, or null. If two
		/// components share a hash code, the earlier one in the container wins.
		/// </summary>
		private IComponent GetComponentById(int id)
		{
			ComponentDesigner rootDesigner1 = this.rootDesigner as ComponentDesigner;
			IContainer container = rootDesigner1.Component.Site.Container;
			if (container != null)
			{
				foreach (IComponent component in container.Components)
				{
					if (component.GetHashCode() == id)
					{
						return component;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Replaces the whole selection with this single component.
		/// </summary>
		public void SelectComponent(IComponent component)
		{
			RefreshSelectionServiceInstance();
			if (selectionService != null)
			{
				ArrayList list = new ArrayList();
				list.Add(component);
				selectionService.SetSelectedComponents(list);
			}
		}

		/// <summary>
		/// The pane counts as active only when it exists and is in the Show state; the change and
		/// selection handlers leave the tree alone otherwise.
		/// </summary>
		private bool IsDesignerActive()
		{
			return (designerPane != null) && (designerPane.CurrentState == DesignerPaneManager.DPState.Show);
		}

		private void ComponentRemoving(object sender, ComponentEventArgs e)
		{
		}

		private void ComponentPropertyChanging(object sender, ComponentChangingEventArgs e)
		{
		}
		
		private void ComponentAdding(object sender, ComponentEventArgs e)
		{
		}
		
		/// <summary>
		/// While a tab is loaded, a removed tab is deleted from the pane directly, and a removed
		/// child is deleted inside an update bracket on its owner, found through its Collection. A
		/// child without a collection owner is not removed from the pane. CheckDesignableControls
		/// runs on every path, including the early return.
		/// </summary>
		private void ComponentRemoved(object sender, ComponentEventArgs e)
		{
			try
			{
				if (!IsDesignerActive())
					return;

				if (activeRootComponent != null)
				{
					if (IsSupportedSPRibbonContainers(e.Component))
					{
						DeleteControl(e.Component);
					}
					else if (IsSupportedSPChildControl(e.Component))
					{
						IComponent parent = null; //removed control
						if (e.Component is ALLEDEXRibbonCustomControl)
						{
							ALLEDEXRibbonControlCollection collection = (e.Component as IADXSPRibbonComponent).Collection;
							if (collection != null)
								parent = collection.Owner;
						}
						if (parent != null)
						{
							ControlBeginUpdate(parent);
							try
							{
								DeleteControl(e.Component);
							}
							finally
							{
								ControlEndUpdate(parent);
							}
						}
					}
				}
			}
			finally
			{
				CheckDesignableControls();
			}
		}
		
		/// <summary>
		/// A new child is only queued here, not shown; it is placed once its owner's collection
		/// change reaches ComponentPropertyChanged, which knows its index.
		/// </summary>
		private void ComponentAdded(object sender, ComponentEventArgs e)
		{
			CheckDesignableControls();
			if (!IsDesignerActive())
				return;

			if (activeRootComponent != null)
			{
				if (IsSupportedSPChildControl(e.Component))
					newComponentsList.Add(e.Component);
			}
		}
		
		/// <summary>
		/// Looks for an attribute declared on the property whose type name contains
		/// SupportedInVisualDesignerAttribute and reads its Visible property by reflection into
		/// visible. Returns false and leaves visible unchanged when there is no such attribute.
		/// </summary>
		private bool IsPropertySupported(PropertyInfo pinfo, ref bool visible)
		{
			foreach (Attribute attrib in pinfo.GetCustomAttributes(false))
			{
				if (attrib.GetType().Name.IndexOf("SupportedInVisualDesignerAttribute") != -1)
				{
					visible = Convert.ToBoolean(attrib.GetType().InvokeMember("Visible", BindingFlags.GetProperty, null, attrib, null));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads DefaultPropertyAttribute through TypeDescriptor, so attributes supplied by type
		/// descriptors count as well; returns empty when the attribute is absent or unnamed.
		/// </summary>
		private string GetDefaultCollectionName(object control)
		{
			AttributeCollection attribs = TypeDescriptor.GetAttributes(control);
			DefaultPropertyAttribute defPropAttrib =
				(DefaultPropertyAttribute)attribs[typeof(DefaultPropertyAttribute)];
			if ((defPropAttrib != null) && (!string.IsNullOrEmpty(defPropAttrib.Name)))
			{
				return defPropAttrib.Name;
			}
			return string.Empty;
		}
		
		private string GetCollectionNameByReference(object control, object collection)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(control);
			foreach(PropertyDescriptor prop in properties)
			{
				if ((prop.PropertyType != null) && (prop.PropertyType.IsSubclassOf(typeof(CollectionBase))))
				{
					object val = prop.GetValue(control);
					if ((val != null) && (val.Equals(collection)))
						return prop.Name;
				}
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Mirrors a ribbon control's property change into the pane while a tab is loaded and no
		/// local change is running. TrayLocation is ignored and Name is sent at once. Any other
		/// property needs a SupportedInVisualDesignerAttribute; its Visible value picks between a
		/// plain update and reconciling a CollectionBase collection with the pane's children.
		/// </summary>
		private void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
			if (!IsDesignerActive())
				return;

			if ((activeRootComponent != null) && (!lockFeedback))
			{
				if ((IsSupportedControl(e.Component as System.ComponentModel.IComponent)) &&
					(e.Member != null))
				{
					if (e.Member.Name == "TrayLocation")
						return;
					if (e.Member.Name == "Name") //have to possibly reload whole collection
					{
						// Name changes skip the attribute check and the update bracket.
						SetControlProperty(e.Component as System.ComponentModel.IComponent, e.Member, e.NewValue, e.OldValue);
						return;
					}

					// Looked up by name among the public properties of the runtime type; a member
					// with no public property of that name sends nothing.
					PropertyInfo pinfo = e.Component.GetType().GetProperty(e.Member.Name);
					if (pinfo != null)
					{
						bool useUIUpdating = false;
						if (IsPropertySupported(pinfo, ref useUIUpdating))
						{
							// The attribute's Visible value, read into useUIUpdating, chooses the
							// path: false sends the value inside an update bracket.
							if (!useUIUpdating)
							{
								try
								{
									ControlBeginUpdate(e.Component as System.ComponentModel.IComponent);
									SetControlProperty(e.Component as System.ComponentModel.IComponent, e.Member, e.NewValue, e.OldValue);
								}
								finally
								{
									ControlEndUpdate(e.Component as System.ComponentModel.IComponent);
								}
							}
							else
							{
								// With Visible true, a CollectionBase property is reconciled with
								// the pane, and any other property is sent like a plain update.
								if ((pinfo.PropertyType.BaseType != null) && (pinfo.PropertyType.IsSubclassOf(typeof(CollectionBase))))
								{
									IList coll = pinfo.GetValue(e.Component, null) as IList;
									// Queued new components come first: each item of the
									// collection that matches a queued one leaves the queue and is
									// added to the pane at its position, with its subtree.
									// Example: queue [b] and collection [a, b] adds b at index 1
									// and leaves a untouched.
									if ((newComponentsList != null) && (newComponentsList.Count > 0))
									{
										for (int j = 0; j < coll.Count; ++j)
										{
											IComponent childControl = coll[j] as IComponent;
											for (int k = 0; k < newComponentsList.Count; ++k)
											{
												IComponent newChildControl = newComponentsList[k] as IComponent;
												if (childControl.Equals(newChildControl))
												{
													newComponentsList.RemoveAt(k);
													try
													{
														ControlBeginUpdate(e.Component as System.ComponentModel.IComponent);
														AddControl(newChildControl);
														// Controls and Items map to a null collection name;
														// any other collection property passes its own name.
														if ((pinfo.Name == "Controls") || (pinfo.Name == "Items"))
															SetControlParent(e.Component as System.ComponentModel.IComponent, 
																null, newChildControl, j /*index*/);
														else
															SetControlParent(e.Component as System.ComponentModel.IComponent, 
																pinfo.Name, newChildControl, j /*index*/);
														SetControlProperties(newChildControl);
														if (newChildControl is IADXSPRibbonComponent)
														{
															ProcessSPChildren(newChildControl as IADXSPRibbonComponent);
														}
													}
													finally
													{
														ControlEndUpdate(e.Component as System.ComponentModel.IComponent);
													}
													break;
												}
											}
										}
										return;
									}
									else
									{
										// With nothing queued, the collection is compared with the
										// pane's children stored under the same collection name.
										string itemINdex = null;
										if ((pinfo.Name != "Controls") && (pinfo.Name != "Items"))
											itemINdex = pinfo.Name;

										int collCount = GetChildCount(e.Component as System.ComponentModel.IComponent, itemINdex);
										// Equal counts mean a reorder: each position whose pane id
										// differs from the real child's hash code is reattached at
										// that index. Example: collection [a, b] against pane [b,
										// a] resends a at 0 and b at 1.
										if (coll.Count == collCount)
										{
											try
											{
												ControlBeginUpdate(e.Component as System.ComponentModel.IComponent);
												for (int i = 0; i < coll.Count; ++i)
												{
													int realChildId = (coll[i] as System.ComponentModel.IComponent).GetHashCode();
													if (realChildId != GetChildId(e.Component as System.ComponentModel.IComponent, itemINdex, i))
														SetControlParent(e.Component as System.ComponentModel.IComponent, itemINdex, coll[i] as IComponent, i);
												}
											}
											finally
											{
												ControlEndUpdate(e.Component as System.ComponentModel.IComponent);
											}
										}
										else if (coll.Count > collCount)
										{
											try
											{
												ControlBeginUpdate(e.Component as System.ComponentModel.IComponent);
												for (int i = 0; i < coll.Count; ++i)
												{
													bool controlIsInsesrted = false;
													int realChildId = (coll[i] as System.ComponentModel.IComponent).GetHashCode();
													for (int j = 0; j < collCount; ++j)
													{
														if (GetChildId(e.Component as System.ComponentModel.IComponent, itemINdex, j) == realChildId)
														{
															controlIsInsesrted = true;
															break;
														}
													}
													if (!controlIsInsesrted)
														SetControlParent(e.Component as System.ComponentModel.IComponent, itemINdex, coll[i] as IComponent, i);
												}
											}
											finally
											{
												ControlEndUpdate(e.Component as System.ComponentModel.IComponent);
											}
										}
										return;
									}
								}
								else
								{
									try
									{
										ControlBeginUpdate(e.Component as System.ComponentModel.IComponent);
										SetControlProperty(e.Component as System.ComponentModel.IComponent, e.Member, e.NewValue, e.OldValue);
									}
									finally
									{
										ControlEndUpdate(e.Component as System.ComponentModel.IComponent);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a selection to its tab: a tab returns itself, a child control returns
		/// AsRibbon.Root, and anything else gives null.
		/// </summary>
		private IComponent GetRootSelection(IComponent selection)
		{
			if (selection != null)
			{
				if (IsSupportedSPRibbonContainers(selection))
					return selection;
				else if ((IsSupportedSPChildControl(selection)) && (selection is ALLEDEXRibbonCustomControl))
				{
					ALLEDEXRibbonCustomControl control = (ALLEDEXRibbonCustomControl) selection;
					return control.AsRibbon.Root;
				}
			}
			return null;
		}

		/// <summary>
		/// While the pane is not shown only the header changes: the tab name of the selection with
		/// the flag true, or cleared. When shown, the full handling in SelectionChangedInternal
		/// runs.
		/// </summary>
		private void SelectionChanged(object sender, EventArgs e) //handle common click
		{
			if (!IsDesignerActive())
			{
				if (designerPane != null)
				{
					IComponent selection = GetRootSelection(GetSelectedComponent());
					if (selection != null)
					{
						designerPane.SetHeaderText(selection.Site.Name, true);
					}
					else
					{
						designerPane.SetHeaderText(null, false);
					}
				}
			}
			else
				SelectionChangedInternal();
		}

		/// <summary>
		/// Decides what the pane shows for the current selection. A tab loads that tab; a child
		/// control loads its Root tab if needed and then selects the child; anything else, or no
		/// selection, closes the pane to the empty panel. Errors go to a message box instead of
		/// leaving the selection event.
		/// </summary>
		private void SelectionChangedInternal() //handle common click
		{
			if ((designerPane != null) && (!lockFeedback))
			{
				try
				{
					IComponent selection = GetSelectedComponent();
					if (selection != null)
					{
						bool showEmbeddedDesigner = false;
						try
						{
							if (IsSupportedSPRibbonContainers(selection))
							{
								showEmbeddedDesigner = true;
								SelectSPRibbonContainer(selection);
								return;
							}
							else if (IsSupportedSPChildControl(selection))
							{
								IComponent titleComponent = null;
								showEmbeddedDesigner = true;
								if (selection is ALLEDEXRibbonCustomControl)
								{
									// The child's tab is read through IADXSPRibbonComponent.Root;
									// a child without a root closes the pane.
									titleComponent = (selection as IADXSPRibbonComponent).Root;
								}
								if (titleComponent == null)
								{
									CloseDesigner(true, true);
									return;
								}
								// Switches to the child's root only when that root is a tab;
								// otherwise activeRootComponent still differs and the next check
								// closes the pane.
								if ((activeRootComponent != titleComponent) && (IsSupportedSPRibbonContainers(titleComponent)))
								{
									SelectSPRibbonContainer(titleComponent);
								}
								if (activeRootComponent != titleComponent)
								{
									CloseDesigner(true, true);
									return;
								}
								SelectControl(selection, string.Empty, -1);
								return;
							}
						}
						finally
						{
							selection = GetRootSelection(selection);
							if (selection != null)
							{
								designerPane.SetHeaderText(selection.Site.Name, showEmbeddedDesigner);
							}
							else
							{
								designerPane.SetHeaderText(null, false);
							}
						}
						// Reached only for a selection that is neither a tab nor a child control.
						CloseDesigner(true, true);
						return;
					}

					designerPane.SetHeaderText(null, false);
					CloseDesigner(true, true); //Empty panel
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		
		private void SelectionChanging(object sender, EventArgs e)
		{
		}
		
		#region supported
		private bool IsSupportedControl(IComponent component)
		{
			if ((component as IComponent) is ALLEDEXRibbonCustomControl)
				return true;
			
			return false;
		}
		
		/// <summary>
		/// A tab never passes this check, so it and IsSupportedSPRibbonContainers never both hold
		/// for the same component.
		/// </summary>
		private bool IsSupportedSPChildControl(IComponent component)
		{
			if (component is ALLEDEXRibbonCustomControl)
			{
				if (!(component is ALLEDEXRibbonTab))
					return true;
			}
			return false;
		}

		private bool IsSupportedSPRibbonContainers(IComponent component)
		{
			if (component is ALLEDEXRibbonTab)
				return true;
			return false;
		}

		private bool IsUnsupportedDeletableControls(IComponent component)
		{
			return false;
		}
		
		#endregion
		
		#endregion

		#region designer pane events
		/// <summary>
		/// Rebuilds the pane when it is shown: closes the loaded tab and reloads from the current
		/// selection. A pane that is not shown is left alone.
		/// </summary>
		internal void RefreshActiveDesigner()
		{
			if (IsDesignerActive())
			{
				if ((designerPane != null) && (activeRootComponent != null))
					CloseDesigner(true, true);
				SelectionChangedInternal();
			}
		}

		/// <summary>
		/// Gives the owner a copy of the collection through its property descriptor, then empties
		/// the old instance and calls its Dispose by reflection. Setting a sited component's
		/// property through its descriptor raises the change service's events, which reach
		/// ComponentPropertyChanged. Callers must not use the old collection object afterwards.
		/// </summary>
		private void ReplaceCollection(IComponent owner, string propertyName, object collection)
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(owner)[propertyName];
			object copy = collection.GetType().InvokeMember("Copy",
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, collection, null);
			prop.SetValue(owner, copy);
			(collection as IList).Clear();
			collection.GetType().InvokeMember("Dispose", BindingFlags.InvokeMethod, null, collection, null);
		}

		/// <summary>
		/// Creates a component of the type the pane asked for, inside one undoable transaction,
		/// adds it to the parent's collection and republishes that collection. An unknown parent id,
		/// or a type the designer host does not resolve, does nothing.
		/// </summary>
		private void designerPane_OnCreate(string controlType, int parentId, string parentCollectionName)
		{
			if (activeRootComponent == null)
				return;
			try
			{
				ComponentDesigner documentDesigner = this.rootDesigner as ComponentDesigner;
				IContainer container = documentDesigner.Component.Site.Container;
				if (container == null)
					return;
				foreach (IComponent parent in container.Components)
				{
					if (parent.GetHashCode() != parentId)
						continue;

					Type controlClass = designerHost.GetType(controlType);
					if (controlClass == null)
						break;
					// Without a collection name from the pane, the Controls property is used.
					string collectionName = "Controls";
					if (!string.IsNullOrEmpty(parentCollectionName))
						collectionName = parentCollectionName;
					object collection = parent.GetType().InvokeMember(collectionName, BindingFlags.GetProperty, null, parent, null);
					if (collection == null)
						break;

					// Any failure after creation cancels the transaction, undoing the new
					// component, and rethrows to the message box below.
					using (DesignerTransaction transaction = designerHost.CreateTransaction("Creating a new '" + controlType + "' component..."))
					{
						IComponent newComponent = designerHost.CreateComponent(controlClass);
						try
						{
							IDesigner designer = designerHost.GetDesigner(newComponent);
							if (designer is ComponentDesigner)
								(designer as ComponentDesigner).InitializeNewComponent(null);
							// Ribbon parents take an Add that also receives the parent's Ribbons
							// value; other parents get the one-argument Add.
							if (parent is IADXSPRibbonComponent)
							{
								ALLEDEXRibbons ribbons = (ALLEDEXRibbons) parent.GetType().InvokeMember("Ribbons", BindingFlags.GetProperty, null, parent, null);
								collection.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, collection, new object[] { newComponent, ribbons });
							}
							else
							{
								collection.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, collection, new object[] { newComponent });
							}
							// The replacement raises a change for this collection property;
							// ComponentPropertyChanged then finds the new component queued by
							// ComponentAdded and places it in the pane.
							ReplaceCollection(parent, collectionName, collection);
						}
						catch
						{
							transaction.Cancel();
							throw;
						}
						transaction.Commit();
					}
					// Stops after the first parent whose id matches, whether or not a component
					// was created.
					break;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// An id matching no component gives null, which RemoveComponent ignores.
		/// </summary>
		private void designerPane_OnRemove(int controlId)
		{
			if (activeRootComponent != null)
				RemoveComponent(GetComponentById(controlId));
		}

		private bool IsControlRemovable(IComponent component)
		{
			return true;
		}

		/// <summary>
		/// Asks for confirmation unless the user turned that off, then deletes through the host's
		/// standard Delete command. Tabs are deleted at once. For a child, the pane is closed first
		/// if its tab is selected, and afterwards selection returns to the tab, to the previous
		/// sibling, or to the owner when the child was first.
		/// </summary>
		private void RemoveComponent(IComponent component)
		{
			RefreshSelectionServiceInstance();
			if (component == null)
				return;
			if (!IsControlRemovable(component))
				return;

			// Held while the dialog is open; the finally resets it to false on every path.
			lockFeedback = true;
			DialogResult result = DialogResult.Yes;
			try
			{
				if (IsDeleteDialogAllowed())
				{
					MessageBoxEx mb = null;
					try
					{
						mb = MessageBoxExManager.CreateMessageBox("DeleteComponent");
						mb.Caption = DesignerCaption;
						mb.Text = "Do you want to delete the selected component(s)?";
						mb.StartPosition = FormStartPosition.Manual;
						mb.MainWindowHandle = dteApp.MainWindow.HWnd;
						MessageBoxExButton button1 = new MessageBoxExButton();
						button1.Text = "Yes";
						button1.Value = "Yes";
						button1.HelpText = "";
						MessageBoxExButton button2 = new MessageBoxExButton();
						button2.Text = "No";
						button2.Value = "No";
						button2.HelpText = "";
						button2.IsCancelButton = true;
						mb.AddButton(button1);
						mb.AddButton(button2);
						mb.Icon = MessageBoxExIcon.Question;
						mb.SaveResponseText = "Don't ask me again";
						mb.AllowSaveResponse = true;
						mb.UseSavedResponse = false;
						mb.Font = SystemFonts.MessageBoxFont;
						// Only an explicit No cancels; any other response deletes.
						string response = mb.Show(this);
						if (response == "No")
							result = DialogResult.No;

						// Ticking the save box turns the dialog off for later deletions, whatever
						// answer was given.
						if (mb.SaveResponse)
							DisableDeleteMessageBox();
					}
					finally
					{
						if (mb != null)
							MessageBoxExManager.DeleteMessageBox("DeleteComponent");
					}
				}

				if (result == DialogResult.Yes)
				{
					lockFeedback = false;
					IMenuCommandService menuService = designerHost.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
					if (menuService != null)
					{
						if ((IsSupportedSPRibbonContainers(component)) || (IsUnsupportedDeletableControls(component)))
						{
							menuService.GlobalInvoke(StandardCommands.Delete);
						}
						else if ((IsSupportedSPChildControl(component)) && (component is ALLEDEXRibbonCustomControl))
						{
							ALLEDEXRibbonControlCollection collection = (component as IADXSPRibbonComponent).Collection;
							if (collection != null)
							{
								bool rootSelected = false;
								// Index and root are read before the delete runs. Example:
								// deleting the child at index 2 then selects collection[1], while
								// deleting index 0 selects the owner.
								int index = collection.IndexOf((ALLEDEXRibbonCustomControl) component);
								IComponent root = GetRootSelection(component);
								if (root != null)
									rootSelected = IsComponentSelected(root);
								if (rootSelected)
									CloseDesigner(true, true);

								// Set while Delete runs so the resulting change events do not
								// touch the pane; ComponentRemoved does not check this flag and
								// still removes the entry.
								lockFeedback = true;
								try
								{
									menuService.GlobalInvoke(StandardCommands.Delete);
								}
								finally
								{
									lockFeedback = false;
								}

								// When the tab was selected, the pane was closed above, and
								// SelectionChanged is called directly to rebuild it for the new
								// selection.
								if (rootSelected)
									SelectionChanged(selectionService, EventArgs.Empty);
								else if (index > 0)
									SelectComponent(collection[index - 1]);
								else
									SelectComponent(collection.Owner);
							}
						}
					}
				}
			}
			finally
			{
				lockFeedback = false;
			}
		}

		/// <summary>
		/// Reads ShowDeleteMessageBox under the settings key, defaulting to 1; only a value of
		/// exactly 1 shows the dialog. When the key cannot be opened the dialog is shown.
		/// </summary>
		private bool IsDeleteDialogAllowed()
		{
			using (OBDELIXRegistry registry = OBDELIXRegistry.CurrentUser.CreateKey(SettingsKey))
			{
				if (registry.CurrentKey != null)
				{
					int showMessageBox = (int) registry.CurrentKey.GetValue("ShowDeleteMessageBox", 1);
					return showMessageBox == 1;
				}
			}
			return true;
		}

		/// <summary>
		/// Stores 0, which IsDeleteDialogAllowed reads as not asking again.
		/// </summary>
		private void DisableDeleteMessageBox()
		{
			using (OBDELIXRegistry registry = OBDELIXRegistry.CurrentUser.CreateKey(SettingsKey))
			{
				if (registry.CurrentKey != null)
					registry.CurrentKey.SetValue("ShowDeleteMessageBox", 0);
			}
		}

		/// <summary>
		/// Resolves the three pane ids in one pass over the container and moves the control as soon
		/// as all three are found; if any id is unknown nothing moves. The old and new parent may
		/// be the same component, which reorders within it. Afterwards the moved control becomes
		/// the selection, or, if it already was, the pane is told its new position.
		/// </summary>
		private void designerPane_OnChangeParent(int parentId, int controlId, string controlCollectionName, int newParentId, string newParentCollectionName, int index)
		{
			if (activeRootComponent == null)
				return;

			IComponent parent = null;
			IComponent control = null;
			IComponent newParent = null;
			try
			{
				ComponentDesigner documentDesigner = this.rootDesigner as ComponentDesigner;
				IContainer container = documentDesigner.Component.Site.Container;
				if (container != null)
				{
					foreach (IComponent component in container.Components)
					{
						int id = component.GetHashCode();
						if (parentId == id)
							parent = component;
						if (controlId == id)
							control = component;
						if (newParentId == id)
							newParent = component;

						if ((parent != null) && (control != null) && (newParent != null))
						{
							ChangeParent(parent, control, controlCollectionName, newParent, newParentCollectionName, index);
							IComponent selection = GetSelectedComponent();
							if (control != selection)
								selectionService.SetSelectedComponents(new object[] { control });
							else
								SelectControl(control, newParentCollectionName, index);
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Takes the component out of its old collection and puts it into the new one inside one
		/// transaction; a failure cancels and rethrows. lockFeedback covers only the removal, so
		/// the insertion's collection change reaches ComponentPropertyChanged and updates the pane.
		/// </summary>
		private void ChangeParent(IComponent parent, IComponent component, string controlCollectionName, IComponent newParent, string newParentCollectionName, int index)
		{
			using (DesignerTransaction transaction = designerHost.CreateTransaction("Moving the '" + component.Site.Name + "' component..."))
			{
				string collectionName = "Controls";
				if (!string.IsNullOrEmpty(controlCollectionName))
					collectionName = controlCollectionName;
				try
				{
					object collection = parent.GetType().InvokeMember(collectionName, BindingFlags.GetProperty, null, parent, null);
					if (collection != null)
					{
						try
						{
							lockFeedback = true;
							IList list = collection as IList;
							// A component missing from the old collection gives -1 here, RemoveAt
							// throws, and the transaction is cancelled.
							list.RemoveAt(list.IndexOf(component));
							ReplaceCollection(parent, collectionName, collection);
						}
						finally
						{
							lockFeedback = false;
						}
					}

					collectionName = "Controls";
					if (!string.IsNullOrEmpty(newParentCollectionName))
						collectionName = newParentCollectionName;
					// The new collection is read again after ReplaceCollection, so a move within
					// one parent works on the fresh copy rather than the disposed one.
					collection = newParent.GetType().InvokeMember(collectionName, BindingFlags.GetProperty, null, newParent, null);
					if (collection != null)
					{
						IList list = collection as IList;
						// Example: with three items, index 5 appends at position 3, while index 1
						// inserts before the current second item.
						if (index >= list.Count)
							list.Add(component);
						else
							list.Insert(index, component);
						ReplaceCollection(newParent, collectionName, collection);
					}
				}
				catch
				{
					transaction.Cancel();
					throw;
				}
				transaction.Commit();
			}
		}

		/// <summary>
		/// Turns a pane click into a host selection using mode. A collection name with a
		/// non-negative index selects that item of the named collection, doing nothing when the
		/// index is out of range; otherwise the control itself is selected. lockFeedback stops the
		/// resulting SelectionChanged from rebuilding the pane.
		/// </summary>
		private void designerPane_OnSelect(int controlId, string collectionName, int index, SelectionTypes mode)
		{
			RefreshSelectionServiceInstance();
			if ((activeRootComponent == null) || lockFeedback || (selectionService == null))
				return;

			ComponentDesigner documentDesigner = this.rootDesigner as ComponentDesigner;
			IContainer container = documentDesigner.Component.Site.Container;
			if (container == null)
				return;
			foreach (IComponent component in container.Components)
			{
				if (component.GetHashCode() != controlId)
					continue;

				lockFeedback = true;
				try
				{
					if (!string.IsNullOrEmpty(collectionName) && (index >= 0))
					{
						IList collection = (IList) component.GetType().InvokeMember(collectionName, BindingFlags.GetProperty, null, component, null);
						if (index < collection.Count)
							selectionService.SetSelectedComponents(new object[] { collection[index] }, mode);
					}
					else
					{
						selectionService.SetSelectedComponents(new object[] { component }, mode);
					}
				}
				finally
				{
					lockFeedback = false;
				}
				break;
			}
		}

		/// <summary>
		/// The lookup only confirms that the id is known; the Properties window opens without
		/// changing the selection.
		/// </summary>
		private void designerPane_OnShowProperties(int controlId)
		{
			if (activeRootComponent == null)
				return;
			IComponent component = GetComponentById(controlId);
			if (component != null)
			{
				try
				{
					dteApp.ExecuteCommand("View.PropertiesWindow", "");
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, DesignerCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Opens code for the component's default event: the DefaultEventAttribute declared on its
		/// class names the event, a unique handler name is bound when none is set yet, and ShowCode
		/// jumps to it. A missing service, attribute or event ends silently.
		/// </summary>
		private void designerPane_OnDefaultAction(int controlId)
		{
			if (activeRootComponent == null)
				return;
			IComponent component = GetComponentById(controlId);
			if (component == null)
				return;
			try
			{
				IEventBindingService eventService = component.Site.GetService(typeof(IEventBindingService)) as IEventBindingService;
				if (eventService == null)
					return;
				object[] attributes = component.GetType().GetCustomAttributes(typeof(DefaultEventAttribute), false);
				if ((attributes == null) || (attributes.Length <= 0))
					return;
				string defaultEventName = (attributes[0] as DefaultEventAttribute).Name;
				EventDescriptorCollection events = TypeDescriptor.GetEvents(component);
				if ((events == null) || (events.Count <= 0))
					return;

				EventDescriptor defaultEvent = null;
				foreach (EventDescriptor eventDescriptor in events)
				{
					if (eventDescriptor.Name == defaultEventName)
					{
						defaultEvent = eventDescriptor;
						break;
					}
				}
				if (defaultEvent != null)
				{
					PropertyDescriptor eventProperty = eventService.GetEventProperty(defaultEvent);
					if (eventProperty != null)
					{
						if (eventProperty.GetValue(component) == null)
						{
							string methodName = eventService.CreateUniqueMethodName(component, defaultEvent);
							eventProperty.SetValue(component, methodName);
						}
						eventService.ShowCode(component, defaultEvent);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, DesignerCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Showing the pane rebuilds it from the current selection; any other state closes the
		/// loaded tab and shows the empty panel.
		/// </summary>
		private void designerPane_OnBeforeStateChange(DesignerPaneManager.DPState newState)
		{
			if (newState == DesignerPaneManager.DPState.Show)
			{
				SelectionChangedInternal();
				return;
			}
			CloseDesigner(true, true);
		}
		#endregion

        internal void CutBeforeExecute(ref bool CancelDefault)
		{
		}
		
		internal void CopyBeforeExecute(ref bool CancelDefault)
		{
		}
		
		internal void PasteBeforeExecute(ref bool CancelDefault)
		{
		}
		
		/// <summary>
		/// Confirms a Delete command aimed at this designer when a ribbon control is selected;
		/// answering No sets CancelDefault so the command does not run. Nothing is asked when the
		/// dialog is turned off, or for other windows or selections.
		/// </summary>
		internal void DeleteBeforeExecute(ref bool CancelDefault)
		{
			if (!IsDeleteDialogAllowed())
				return;
			if ((dteApp != null) && (designerHost != null))
			{
				Window activeWindow = dteApp.ActiveWindow;
				if (activeWindow != null)
				{
					object activeObject2 = activeWindow.Object;
					// The active window's object is compared with this host so that deletes in
					// other designer windows are not intercepted.
					if (activeObject2 is IDesignerHost)
					{
						if ((activeObject2 as IDesignerHost).Equals(designerHost))
						{
							IComponent selection = GetSelectedComponent();
							if ((IsSupportedControl(selection)) || (IsUnsupportedDeletableControls(selection)))
							{
								MessageBoxEx mb = null;
								try
								{
									mb = MessageBoxExManager.CreateMessageBox("DeleteComponent");
									mb.Caption = DesignerCaption;
									mb.Text = "Do you want to delete the selected component(s)?";
									mb.StartPosition = FormStartPosition.Manual;
									mb.MainWindowHandle = dteApp.MainWindow.HWnd;
									MessageBoxExButton button1 = new MessageBoxExButton();
									button1.Text = "Yes";
									button1.Value = "Yes";
									button1.HelpText = "";
									MessageBoxExButton button2 = new MessageBoxExButton();
									button2.Text = "No";
									button2.Value = "No";
									button2.HelpText = "";
									button2.IsCancelButton = true;
									mb.AddButton(button1);
									mb.AddButton(button2);
									mb.Icon = MessageBoxExIcon.Question;
									mb.SaveResponseText = "Don't ask me again";
									mb.AllowSaveResponse = true;
									mb.UseSavedResponse = false;
									mb.Font = SystemFonts.MessageBoxFont;
									string response = mb.Show(this);
									if (response == "No")
										CancelDefault = true;

									if (mb.SaveResponse)
										DisableDeleteMessageBox();
								}
								finally
								{
									if (mb != null)
										MessageBoxExManager.DeleteMessageBox("DeleteComponent");
								}
							}
						}
					}
				}
			}
		}
	}
}
