/*
 * Turns a designer-built set of ribbon components into SharePoint ribbon changes, in one of two
 * ways: edits to the page ribbon on each request, or stored custom actions written to the web when
 * the feature is activated. Static entry points create the subclass by reflection. The delegate
 * control then drives Initialize, RaisePostBackEvent, PreRender and UnLoad in that order, while
 * the feature receiver drives UploadResources, RemoveResources and the install, uninstall and
 * upgrade handlers. Both paths walk GetContainer().Components, fill allRibbonControls keyed by
 * component Id, and pass descriptors to ALLEDEXRibbonEngineImpl. Postbacks carry "id=...|Name=value"
 * strings, which SynchronizeRibbonState copies into the components before the matching server
 * event runs.
 */
using System;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Web.UI;
using System.Web;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.Web.CommandUI;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// Base component for a generated subclass. The subclass's runtime type name drives every
	/// generated ID, script namespace and resource folder name, so renaming the subclass changes
	/// all of them at once.
	/// </summary>
	[ToolboxItem(false)]
	[Designer("ObroVik.SharePoint.Design.SPModuleDesigner, ObroVik.SharePoint.Design", "System.ComponentModel.Design.IRootDesigner, System")]
	[DesignerSerializerAttribute("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public class ALLEDEXRibbon : Component
	{
		/// <summary>
		/// Client command scripts built in InitializeComponent from the runtime type's namespace
		/// and name. Each one calls ExecuteCommand with a different command kind and expects
		/// commandId, properties and sequence to be defined where the string is evaluated.
		/// </summary>
		internal string CommandJavaScript;
		internal string EnableCommandJavaScript;
		internal string MenuOpenCommandJavaScript;
		internal string MenuCloseCommandJavaScript;
		internal string MenuCommandJavaScript;
		internal string PopulateQueryCommandJavaScript;
		internal string PreviewCommandJavaScript;
		internal string PreviewRevertCommandJavaScript;
		internal string RevertCommandJavaScript;
		internal string QueryCommandJavaScript;
		/// <summary>
		/// Server-relative root of the resource folder, "/" + type name + "Files/". It matches the
		/// folder name that UploadResources creates and RemoveResources deletes.
		/// </summary>
		internal string ResourcesRootUrl;
		/// <summary>
		/// Set once by FinalizeComponent, so repeated Dispose calls clear the control list only
		/// once.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Null until a static handler sets it from the web's Language LCID. While it is null,
		/// CurrentCulture falls back to the thread UI culture.
		/// </summary>
		private CultureInfo currentCulture = null;
		/// <summary>
		/// Every collected ribbon component, keyed by Id. Initialize_Sandboxed and
		/// CollectRibbonControls clear and refill it; postback dispatch, state sync and contextual
		/// group lookup read it.
		/// </summary>
		private SortedList allRibbonControls = null;
		/// <summary>
		/// Set true by the static feature handlers when the AppDomain friendly name contains
		/// "Sandbox". Together with allowPostBacks it decides whether DoUploadResources writes the
		/// full set of stored custom actions.
		/// </summary>
		private bool isSandboxed = false;
		private string onInitialize = string.Empty;
		private string onSubmit = string.Empty;
		/// <summary>
		/// When false, the per-request handlers skip all work and DoUploadResources writes stored
		/// custom actions instead, the same as in a sandbox.
		/// </summary>
		private bool allowPostBacks = true;
		private bool enabled = true;
		/// <summary>
		/// Only stored here and exposed through AutoSaveMode.
		/// </summary>
		private ALLEDEXAutoSaveMode autoSaveMode = ALLEDEXAutoSaveMode.Session;
		/// <summary>
		/// Filled by DoInitialize, together with control, from the hosting delegate control and its
		/// page.
		/// </summary>
		private bool isPostBack = false;
		private Control control = null;

		//event handlers
		private ALLEDEXRibbonOnLoad_EventHandler fALLEDEXRibbonOnLoad_EventHandler;
		/// <summary>
		/// Backing delegates for the public events. Each is raised only through its matching Do
		/// method below, and only when at least one handler is attached.
		/// </summary>
		private ALLEDEXRibbonAction_EventHandler fALLEDEXRibbonAction_EventHandler;
		private ALLEDEXBeforeRibbonLoad_EventHandler fALLEDEXBeforeRibbonLoad_EventHandler;
		private ALLEDEXBeforeScriptLoad_EventHandler fALLEDEXBeforeScriptLoad_EventHandler;
		private ALLEDEXDeploymentAction_EventHandler fALLEDEXDeploymentAction_EventHandler;
		//event handlers
		[Description("Occurs when the designer is loaded into the Page object. Not supported in Sandboxed solutions.")]
		[Category("Server events")]
		[SupportedInSandboxedSolutions(false)]
		public event ALLEDEXRibbonOnLoad_EventHandler OnLoad
		{ 
			// Raised by DoInitialize with the hosting page, before any postback state is
			// collected, on every request where the designer is enabled and postbacks are allowed.
			add { this.fALLEDEXRibbonOnLoad_EventHandler += value; }
			remove { this.fALLEDEXRibbonOnLoad_EventHandler -= value; }
		}
		/// <summary>
		/// Raised through DoOnAction when a postback names a control ID with no entry in
		/// allRibbonControls, such as a command of a built-in control.
		/// </summary>
		[SupportedInSandboxedSolutions(false)]
		[Category("Server events")]
		[Description("Occurs when the designer is called from Javascript using the InvokePostBackDelegate method of the Designer Client Class Library. Not supported in Sandboxed solutions.")]
		public event ALLEDEXRibbonAction_EventHandler OnAction
		{ 
			add { this.fALLEDEXRibbonAction_EventHandler += value; }
			remove { this.fALLEDEXRibbonAction_EventHandler -= value; }
		}
		/// <summary>
		/// Raised through DoOnBeforeRegisterRibbonExtension.
		/// </summary>
		[Description("Occurs when a ribbon control is registered for the Server ribbon. Not supported in Sandboxed solutions.")]
		[Category("Server events")]
		[SupportedInSandboxedSolutions(false)]
		public event ALLEDEXBeforeRibbonLoad_EventHandler OnBeforeRibbonLoad
		{ 
			add { this.fALLEDEXBeforeRibbonLoad_EventHandler += value; }
			remove { this.fALLEDEXBeforeRibbonLoad_EventHandler -= value; }
		}
		/// <summary>
		/// Raised through DoOnBeforeRegisterRibbonScript.
		/// </summary>
		[Description("Occurs when the Client Class Library is registered for Server ribbon. Not supported in Sandboxed solutions.")]
		[Category("Server events")]
		[SupportedInSandboxedSolutions(false)]
		public event ALLEDEXBeforeScriptLoad_EventHandler OnBeforeScriptLoad
		{ 
			add { this.fALLEDEXBeforeScriptLoad_EventHandler += value; }
			remove { this.fALLEDEXBeforeScriptLoad_EventHandler -= value; }
		}
		/// <summary>
		/// The one event marked as supported in a sandbox. The DoModule methods raise it from the
		/// static feature handlers, each with its own ALLEDEXDeploymentAction value.
		/// </summary>
		[SupportedInSandboxedSolutions(true)]
		[Category("Server events")]
		[Description("Occurs when the designer feature is installed, uninstalled, activated, deactivated, or upgraded.")]
		public event ALLEDEXDeploymentAction_EventHandler OnDeploymentAction
		{ 
			add { this.fALLEDEXDeploymentAction_EventHandler += value; }
			remove { this.fALLEDEXDeploymentAction_EventHandler -= value; }
		}

		/// <summary>
		/// The static entry points create subclasses with Activator.CreateInstance, so a public
		/// parameterless constructor must remain.
		/// </summary>
		public ALLEDEXRibbon() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only a disposing call clears the control list; the finalizer path leaves managed state
		/// alone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!this.disposed)
					FinalizeComponent();
			}
			base.Dispose(disposing);
		}

		#region "designer"
		/// <summary>
		/// The disposed check turns a second call into a no-op, and the list is cleared only when
		/// it holds something.
		/// </summary>
		private void FinalizeComponent()
		{
			if (!this.disposed)
			{
				this.disposed = true;
				if (this.allRibbonControls != null && this.allRibbonControls.Count > 0)
					this.allRibbonControls.Clear();
			}
		}

		/// <summary>
		/// Builds per-instance strings from the runtime type. For a subclass MyRibbon in namespace
		/// ObroVik.SharePoint, the command script begins
		/// "ObroVik.SharePoint.MyRibbon.PageComponent.RibbonDesigner.ExecuteCommand(" and
		/// ResourcesRootUrl becomes "/MyRibbonFiles/".
		/// </summary>
		private void InitializeComponent()
		{
			this.allRibbonControls = new System.Collections.SortedList();
			this.CommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"Command\", commandId, properties, sequence, false)";
			this.EnableCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"EnabledScript\", commandId, null, null, false)";
			this.MenuOpenCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"MenuOpenCommand\", commandId, properties, sequence, false)";
			this.MenuCloseCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"MenuCloseCommand\", commandId, properties, sequence, false)";
			this.MenuCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"MenuCommand\", commandId, properties, sequence, false)";
			this.PopulateQueryCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"PopulateQueryCommand\", commandId, properties, sequence, false)";
			this.PreviewCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"PreviewCommand\", commandId, properties, sequence, false)";
			this.PreviewRevertCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"PreviewRevertCommand\", commandId, properties, sequence, false)";
			this.RevertCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"RevertCommand\", commandId, properties, sequence, false)";
			this.QueryCommandJavaScript = this.GetType().Namespace + "." + this.GetType().Name + ".PageComponent.RibbonDesigner.ExecuteCommand(\"QueryCommand\", commandId, properties, sequence, false)";
			this.ResourcesRootUrl = "/" + this.GetType().Name + "Files/";
		}

		/// <summary>
		/// Returns null in this class. Every traversal below reads Components of whatever this
		/// returns, so a subclass supplies the container that holds the ribbon components.
		/// </summary>
		public virtual System.ComponentModel.IContainer GetContainer()
		{
			return null;
		}
		#endregion

		#region "module properties"
		/// <summary>
		/// When false, the static request handlers and the upload and removal loops skip their
		/// work, but the Activated and Deactivating events are still raised.
		/// </summary>
		[Browsable(true)]
		[Description("True if the designer is enabled.")]
		public bool Enabled
		{
			get { return this.enabled; }
			set { this.enabled = value;}
		}
		[Browsable(true)]
		[DefaultValue(ALLEDEXAutoSaveMode.Session)]
		[Description("Gets or sets the target storage for Ribbon controls' states.")]
		public ALLEDEXAutoSaveMode AutoSaveMode
		{
			get { return this.autoSaveMode; }
			set { this.autoSaveMode = value; }
		}

		/// <summary>
		/// Copied from Page.IsPostBack in DoInitialize; stays false until then.
		/// </summary>
		[Browsable(false)]
		public bool IsPostBack
		{
			get { return this.isPostBack; }
			internal set { this.isPostBack = value; }
		}
		/// <summary>
		/// The delegate control passed to DoInitialize; null outside a request.
		/// </summary>
		[Browsable(false)]
		public Control Control
		{
			get { return this.control; }
			internal set { this.control = value; }
		}
		[Browsable(false)]
		public bool IsSandboxed
		{
			get { return this.isSandboxed;}
		}
		/// <summary>
		/// Prefers the culture taken from the web language by Initialize, UploadResources or
		/// RemoveResources. The install, uninstall and upgrade handlers never set it, so during
		/// those calls this is the thread UI culture.
		/// </summary>
		[Browsable(false)]
		public CultureInfo CurrentCulture
		{
			get 
			{
				if (this.currentCulture != null)
					return this.currentCulture;
				else
					return CultureInfo.CurrentUICulture;
			}
		}

		/// <summary>
		/// Holds client script text; this class only stores and returns it, as does OnSubmit below.
		/// </summary>
		[JavaScriptEvent(true)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Browsable(false)]
		[Description("Occurs when the client script of the designer is loaded by the browser.")]		
		public string OnInitialize
		{
			get { return this.onInitialize; }
			set { this.onInitialize = value; }
		}

		[JavaScriptEvent(true)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Browsable(false)]
		[Description("Occurs when the FORM is about to be submitted.")]
		public string OnSubmit
		{
			get { return this.onSubmit; }
			set { this.onSubmit = value; }
		}
		#endregion

		#region "static methods"
		/// <summary>
		/// Shows a contextual group from server code in two ways. A client script waits until the
		/// event named after the module's full type name is notified, then finds the group and sets
		/// Visible. A server call marks the ribbon group as initially visible. The server ID
		/// repeats CreateUniqueId's format with a "Ribbon." prefix, e.g.
		/// "Ribbon.ObroVikSharePointMyRibbon_Ctx1" for group Ctx1.
		/// </summary>
		public static void ShowContextualGroup(System.Web.UI.Page page, Type moduleType, string contextualGroupId)
		{
			// A null page or a missing script manager makes the call a silent no-op.
			if (page == null) 
				return;
			ClientScriptManager cs = page.ClientScript;
			if (cs == null) 
				return;
			string script = "SP.SOD.executeOrDelayUntilEventNotified(\r\n" +
				"function () {\r\n    var control = " + 
				moduleType.Namespace + "." + moduleType.Name + ".PageComponent.RibbonDesigner.FindControl('" + contextualGroupId + "');\r\n" +
				"    if (control != null) control.Visible = true;\r\n},'" +
				moduleType.FullName + "');";
			// The key combines the full type name and the group ID, so repeated calls for the same
			// group in one request register the script once.
			cs.RegisterClientScriptBlock(moduleType, moduleType.FullName + "." + contextualGroupId, script, true);
			SPRibbon currentRibbon = SPRibbon.GetCurrent(page);
			// The server-side visibility is set only when the page has a ribbon; the client script
			// is registered either way.
			if (currentRibbon != null)
				((Microsoft.Web.CommandUI.Ribbon)currentRibbon).MakeContextualGroupInitiallyVisible("Ribbon." + 
					moduleType.Namespace.Replace(".", string.Empty) + moduleType.Name + "_" + contextualGroupId, 
					System.String.Empty);
		}
		#endregion

		#region "private methods"
		/// <summary>
		/// Writes a stored custom action for one custom contextual group across all four ribbon
		/// locations, before the main deployment pass. The component scan stops at the first
		/// component that has an Id and no IdMsp. That component is used only if it is a contextual
		/// group; otherwise nothing is written.
		/// </summary>
		private void PreInstallCustomActions(SPWeb web, Guid receiverGuid)
		{
			IComponent component = null;
			IADXSPRibbonComponent ribbonElement = null;
			List<ALLEDEXRibbonContextualGroup> contexts = new List<ALLEDEXRibbonContextualGroup>();
			ALLEDEXRibbonContextualGroup redundantContext = null;
			// Computed before isSandboxed is forced to true, and passed to the engine as its last
			// argument. The finally block stores this value in isSandboxed whether or not the
			// engine throws.
			bool tmpPostBack = this.isSandboxed || !this.allowPostBacks;
			this.isSandboxed = true;
			try
			{
				IContainer container = this.GetContainer();
				for (int i = 0; i < container.Components.Count; i++)
				{
					component = container.Components[i];
					if (component is IADXSPRibbonComponent)
					{
						ribbonElement = component as IADXSPRibbonComponent;
						// Each component is pointed back at this designer before any of its
						// properties or descriptors are used; every traversal in this class
						// repeats this step.
						ribbonElement.RibbonDesigner = this;
						if (!string.IsNullOrEmpty(ribbonElement.Id) && string.IsNullOrEmpty(ribbonElement.IdMsp))
						{
							if (ribbonElement is ALLEDEXRibbonContextualGroup) 
								redundantContext = ribbonElement as ALLEDEXRibbonContextualGroup;
							break;
						}
					}
				}
				//Context
				if (redundantContext != null)
					using (ALLEDEXRibbonEngineImpl ribbon = new ALLEDEXRibbonEngineImpl(this,
						null, web, receiverGuid, tmpPostBack))
					{
						ALLEDEXContextualGroupDescriptor contextGroup;
						ALLEDEXRibbons activeRibbons = ALLEDEXRibbons.ListView | ALLEDEXRibbons.NewForm | ALLEDEXRibbons.EditForm | ALLEDEXRibbons.DisplayForm;
						ribbon.CurrentLocation = activeRibbons;
						//1.Contextual Group
						contextGroup =  redundantContext.CreateDescriptor(activeRibbons) as ALLEDEXContextualGroupDescriptor;
						if (contextGroup != null)
						{
							contextGroup.Id = this.CreateUniqueId(contextGroup.Id);
							ribbon.CreateContextualGroup(contextGroup, null, activeRibbons, false);
							ribbon.CreateCustomAction(receiverGuid, web, string.Empty, ALLEDEXRegistrationTypes.None, activeRibbons);
						}
					}
			}
			finally
			{
				this.isSandboxed = tmpPostBack;
			}
		}

		/// <summary>
		/// Deployment-time counterpart of DoPreRender. Instead of editing the page ribbon, it
		/// writes stored custom actions to the web, one per location and item type. These cover the
		/// first visible tab, built-in groups and controls, hidden built-in contextual groups, and
		/// custom contextual groups. Only the first tab and the first quick access toolbar found
		/// are kept.
		/// </summary>
		private void Initialize_Sandboxed(SPWeb web, Guid receiverGuid)
		{
			//Module, Hidden
			//==============
			IComponent component = null;
			ArrayList contextList = new System.Collections.ArrayList();
			IADXSPRibbonComponent ribbonElement = null;
			IADXSPRibbonComponent quickAccessToolbar = null;
			List<ALLEDEXRibbonContextualGroup> hiddenContexts = new List<ALLEDEXRibbonContextualGroup>();
			ALLEDEXRibbonTab ribbonTab = null;
			// Refilled from scratch on every call; UploadResources calls this once per web.
			this.allRibbonControls.Clear();
			IContainer container = this.GetContainer();
			for (int i = 0; i < container.Components.Count; i++)
			{
				component = container.Components[i];
				if (component is IADXSPRibbonComponent)
				{
					ribbonElement = component as IADXSPRibbonComponent;
					ribbonElement.RibbonDesigner = this;
					// A component is kept only if it has an Id and is visible, points to a
					// built-in element by IdMsp, or is a contextual group. An invisible custom
					// control therefore never enters allRibbonControls.
					if (!string.IsNullOrEmpty(ribbonElement.Id) && 
						(ribbonElement.Visible || !string.IsNullOrEmpty(ribbonElement.IdMsp) || ribbonElement is ALLEDEXRibbonContextualGroup))
					{
						if (ribbonElement is ALLEDEXRibbonQuickAccessToolbar && quickAccessToolbar == null)
						{
							quickAccessToolbar = ribbonElement;
							this.allRibbonControls[ribbonElement.Id] = ribbonElement;
						}
						else
							if (ribbonElement is ALLEDEXRibbonTab)
							{
								if (ribbonTab == null)
								{
									ribbonTab = ribbonElement as ALLEDEXRibbonTab;
									this.allRibbonControls[ribbonElement.Id] = ribbonElement;
								}
							}
							else
								if (ribbonElement is ALLEDEXRibbonContextualGroup)
								{
									// Built-in contextual groups are recorded only when hidden, so
									// they can be hidden below. Custom ones go into the list so
									// tabs can find them by Id.
									if (!string.IsNullOrEmpty(ribbonElement.IdMsp))
									{
										if (!ribbonElement.Visible)
											hiddenContexts.Add(ribbonElement as ALLEDEXRibbonContextualGroup);
									}
									else
									{
										this.allRibbonControls[ribbonElement.Id] = ribbonElement;
									}
								}
								else
								{
									this.allRibbonControls[ribbonElement.Id] = ribbonElement;
								}
					}
				}
			}
			// Nothing is written, not even scripts, unless a tab or a quick access toolbar was
			// found. Unlike DoPreRender, hidden built-in contextual groups alone do not start the
			// engine here.
			if (ribbonTab != null || quickAccessToolbar != null)
			{
				using (ALLEDEXRibbonEngineImpl ribbon = new ALLEDEXRibbonEngineImpl(this,
					null, web, receiverGuid, true))
				{
					string type = string.Empty;
					ALLEDEXGroupDescriptor controlGroup;
					IADXSPRibbonComponent groupElement;
					List<ALLEDEXRibbons> locationsTemp = new List<ALLEDEXRibbons>();
					ALLEDEXRibbonContextualGroup ribbonContext = null;
					ALLEDEXRegistrationTypes registrationTypeTemp = ALLEDEXRegistrationTypes.None;
					string idTemp;
					//Hidden contextual groups
					if (hiddenContexts.Count > 0)
						foreach (ALLEDEXRibbonContextualGroup context in hiddenContexts)
						{
							// Built-in IDs get the "Ribbon." prefix. One custom action per hidden
							// group is written for all four locations, with the current item type,
							// which is still empty at this point.
							idTemp = "Ribbon." + context.IdMsp;
							ribbon.HideControl(null, idTemp);
							ribbon.CreateCustomAction(receiverGuid, web, type, registrationTypeTemp, ALLEDEXRibbons.ListView | ALLEDEXRibbons.NewForm | ALLEDEXRibbons.EditForm | ALLEDEXRibbons.DisplayForm, null);
						}
					ALLEDEXContextualGroupDescriptor contextGroup = null;
					// Custom contextual group descriptors collected while tabs are processed. The
					// key makes tabs that share a group, location and item type end up in one
					// descriptor.
					SortedList<string, ALLEDEXContextualGroupDescriptor> contexts = new SortedList<string, ALLEDEXContextualGroupDescriptor>();
					string key;
					ALLEDEXTabDescriptor tabDesc;
					string controlGroupId;
					//Ribbon TAB
					//===========
					if (ribbonTab != null) //----------->ALLEDEXRibbonTab
					{
						// Returning here leaves the using block, so RegisterScripts at the end
						// never runs for a tab with no locations or an unusable item type.
						if (ribbonTab.Ribbons == ALLEDEXRibbons.None) return;
						type = Utilities.GetIdFromItemType(ribbonTab.ItemType);
						if (string.IsNullOrEmpty(type))
							 return;
						registrationTypeTemp = Utilities.GetRegistrationTypeFromItemType(type);
						// "*" is the one item type allowed to have no registration type; any other
						// type without one stops the whole pass.
						if (registrationTypeTemp == ALLEDEXRegistrationTypes.None && type != "*") 
							return;
						locationsTemp.Clear();
						if (ribbonTab.Ribbons == ALLEDEXRibbons.None)
						{
							locationsTemp.Add(ALLEDEXRibbons.ListView | ALLEDEXRibbons.NewForm | ALLEDEXRibbons.EditForm | ALLEDEXRibbons.DisplayForm);
						}
						else
						{
							// The tab's location flags are split into single-location entries, so
							// each descriptor and custom action covers one location. For Ribbons =
							// ListView | EditForm, the list becomes ListView, EditForm, in the
							// order of these checks.
							if ((ribbonTab.Ribbons & ALLEDEXRibbons.ListView) > 0) locationsTemp.Add(ALLEDEXRibbons.ListView);
							if ((ribbonTab.Ribbons & ALLEDEXRibbons.NewForm) > 0) locationsTemp.Add(ALLEDEXRibbons.NewForm);
							if ((ribbonTab.Ribbons & ALLEDEXRibbons.DisplayForm) > 0) locationsTemp.Add(ALLEDEXRibbons.DisplayForm);
							if ((ribbonTab.Ribbons & ALLEDEXRibbons.EditForm) > 0) locationsTemp.Add(ALLEDEXRibbons.EditForm);
						}
						for (int ctr = 0; ctr < locationsTemp.Count; ctr++)
						{
							// CurrentLocation follows the loop, so the engine's location always
							// matches the one passed to each call.
							ribbon.CurrentLocation = locationsTemp[ctr];
							if (string.IsNullOrEmpty(ribbonTab.IdMsp))
							{ //No Microsoft SharePoint TABS
								tabDesc = ribbonTab.CreateDescriptor(locationsTemp[ctr]) as ALLEDEXTabDescriptor;
								if (tabDesc != null)
								{
									if (ribbonTab.Context != null)
									{
										if (!string.IsNullOrEmpty(ribbonTab.Context.IdMsp))
										{
											//Microsoft SharePoint CG
											if (ribbonTab.Context.Visible)
											{
												// A tab placed in a built-in contextual group gets
												// an ID prefixed by that group's IdMsp and is
												// created under "Ribbon." + IdMsp. If that group is
												// not visible, the tab is not written at all.
												tabDesc.Id = ribbonTab.Context.IdMsp + "." + this.CreateUniqueId(tabDesc.Id);
												ribbon.CreateTab(tabDesc, null, string.Empty, 
													locationsTemp[ctr], "Ribbon." + ribbonTab.Context.IdMsp);
												ribbon.CreateCustomAction(receiverGuid, web, type, registrationTypeTemp, 
													locationsTemp[ctr]);
											}
										}
										else if (!string.IsNullOrEmpty(ribbonTab.Context.Id))
										{
											//Non Microsoft SharePoint CG
											ribbonContext = allRibbonControls[ribbonTab.Context.Id] as ALLEDEXRibbonContextualGroup;
											if (ribbonContext != null)
											{
												// Example: group Ctx1, location ListView and item
												// type T give the key "Ctx1.ListView.T". The first
												// tab with a key creates the descriptor and stamps
												// the location and item type on it; later tabs with
												// the same key are added to that descriptor.
												key = ribbonContext.Id + "." + locationsTemp[ctr].ToString() + "." + 
													ribbonTab.ItemType;
												if (!contexts.ContainsKey(key))
												{
													contextGroup = ribbonContext.CreateDescriptor(locationsTemp[ctr]) as ALLEDEXContextualGroupDescriptor;
													contextGroup.Location = locationsTemp[ctr];
													contextGroup.ItemType = ribbonTab.ItemType;
													contexts[key] = contextGroup;
												}
												else
												{
													contextGroup = contexts[key];
												}
												// Tabs inside custom contextual groups are not
												// created here. They travel in the group descriptor
												// and are written with it in the contextual group
												// loop below.
												tabDesc.Id = this.CreateUniqueId(tabDesc.Id);
												contextGroup.Tabs.Add(tabDesc);
											}
										}
									}
									else
									{
										// A tab with no contextual group goes straight under
										// "Ribbon.Tabs".
										tabDesc.Id = this.CreateUniqueId(tabDesc.Id);
										ribbon.CreateTab(tabDesc, null, "Ribbon.Tabs", 
											locationsTemp[ctr], string.Empty);
										ribbon.CreateCustomAction(receiverGuid, web, type, registrationTypeTemp, 
											locationsTemp[ctr]);
									}
								}
							}
							else
							{//Microsoft SharePoint TAB
								// Built-in tab: its IdMsp gets a "Ribbon." prefix if missing, so
								// "Documents" becomes "Ribbon.Documents". The descriptor takes
								// that ID so its groups attach to the existing tab.
								controlGroupId = ribbonTab.IdMsp;
								if (!controlGroupId.StartsWith("Ribbon.")) controlGroupId = "Ribbon." + controlGroupId;
								if (ribbonTab.Visible)
								{
									tabDesc = ribbonTab.CreateDescriptor(locationsTemp[ctr]) as ALLEDEXTabDescriptor;
									if (tabDesc != null)
									{
										tabDesc.Id = controlGroupId;
										for (int grp = 0; grp < tabDesc.Groups.Count; grp++)
										{
											controlGroup = tabDesc.Groups[grp] as ALLEDEXGroupDescriptor;
											groupElement = controlGroup.Instance as IADXSPRibbonComponent;
											// A custom group inside a built-in tab is written only
											// if it has controls. A built-in group is either
											// edited control by control or hidden as a whole.
											if (string.IsNullOrEmpty(groupElement.IdMsp))
											{
												if (controlGroup.Controls.Count > 0)
												{
													controlGroup.Id = this.CreateUniqueId(controlGroup.Id);
													ribbon.CreateGroup(controlGroup, null, tabDesc.Id, locationsTemp[ctr]);
													ribbon.CreateCustomAction(receiverGuid, web, type, registrationTypeTemp, 
														locationsTemp[ctr]);
												}
											}
											else
											{
												// ParentId and Id become the built-in tab and group
												// IDs. ProcessBuiltInGroupControls then uses the
												// group ID as the parent for the controls it adds.
												controlGroup.ParentId = tabDesc.Id;
												controlGroup.Id = groupElement.IdMsp;
												if (!controlGroup.Id.StartsWith("Ribbon.")) controlGroup.Id = "Ribbon." + controlGroup.Id;
												if (groupElement.Visible)
												{
													ProcessBuiltInGroupControls(ribbon, web, receiverGuid, type, registrationTypeTemp, 
														locationsTemp[ctr], controlGroup, controlGroup.Id, controlGroup.Controls);
												}
												else
												{
													ribbon.HideControl(null, controlGroup.Id);
													ribbon.CreateCustomAction(receiverGuid, web, type, registrationTypeTemp, 
														locationsTemp[ctr]);
												}
											}
										}
									}
								}
								else
								{
									// A hidden built-in tab gets one hide custom action per
									// location.
									ribbon.HideControl(null, controlGroupId);
									ribbon.CreateCustomAction(receiverGuid, web, type, registrationTypeTemp, 
										locationsTemp[ctr]);
								}
							}
						}
					}//ribbonTab
					//Ribbon CONTEXTUAL GROUP
					//=======================
					ALLEDEXRibbonContextualGroup ribbonContextualGroup;
					if (contexts.Count > 0)//----ALLEDEXRibbonContextualGroup
						foreach (var contextualGroupDesc in contexts.Values)
						{
							// IDs get the unique prefix only now, after every tab was gathered
							// under the raw-Id key.
							contextualGroupDesc.Id = this.CreateUniqueId(contextualGroupDesc.Id);
							ribbonContextualGroup = contextualGroupDesc.Instance as ALLEDEXRibbonContextualGroup;
							type = Utilities.GetIdFromItemType(contextualGroupDesc.ItemType);
							if (string.IsNullOrEmpty(type))
								continue;
							registrationTypeTemp = Utilities.GetRegistrationTypeFromItemType(type);
							// Unlike the tab path, there is no "*" exception here: any item type
							// without a registration type is skipped.
							if (registrationTypeTemp == ALLEDEXRegistrationTypes.None)
								continue; //Tabs must be distibuted to the required content types
							ribbon.CreateContextualGroup(contextualGroupDesc, null, contextualGroupDesc.Location, true);
							ribbon.CreateCustomAction(receiverGuid, web, type, registrationTypeTemp, contextualGroupDesc.Location);
						}
					// Runs once, after all custom actions for this web and receiver have been
					// written.
					ribbon.RegisterScripts(web, receiverGuid);
				}
			}

		}

		/// <summary>
		/// Applies a built-in group's control descriptors as stored custom actions. Custom controls
		/// are added under parentId, visible built-in controls are replaced by the descriptor, and
		/// hidden ones are hidden. Built-in containers of inner controls are walked recursively,
		/// with the container's own built-in ID as the new parentId. Every step writes one custom
		/// action for the given item type and scope.
		/// </summary>
		private void ProcessBuiltInGroupControls(ALLEDEXRibbonEngineImpl ribbon, SPWeb web, Guid receiverGuid, string itemType, ALLEDEXRegistrationTypes regType, ALLEDEXRibbons scope, ALLEDEXGroupDescriptor groupDesc, string parentId, IList<ALLEDEXControlDescriptor> controls)
		{
			string idTemp;
			IADXSPRibbonComponent groupElement;
			foreach (ALLEDEXControlDescriptor controlDesc in controls)
			{
				groupElement = controlDesc.Instance as IADXSPRibbonComponent;
				if (string.IsNullOrEmpty(groupElement.IdMsp))
				{ //No Microsoft SharePoint CONTROL
					controlDesc.Id = this.CreateUniqueId(controlDesc.Id);
					controlDesc.ParentGroup = groupDesc;
					// The fourth argument is true only for menu section descriptors.
					ribbon.CreateControl(controlDesc, null, parentId, controlDesc is ALLEDEXMenuSectionDescriptor, scope);
					ribbon.CreateCustomAction(receiverGuid, web, itemType, regType, scope);
				}
				else
				{ //Microsoft SharePoint CONTROL
					if (groupElement.Visible)
					{
						if (controlDesc is IInnerControlsContainer)//Menu Section inside
						{
							// The container keeps its built-in ID and is not recreated; only its
							// children are processed.
							controlDesc.Id = groupElement.IdMsp;
							if (!controlDesc.Id.StartsWith("Ribbon.")) controlDesc.Id = "Ribbon." + controlDesc.Id;
							ProcessBuiltInGroupControls(ribbon, web, receiverGuid, itemType, regType, scope, groupDesc,
								controlDesc.Id, (controlDesc as IInnerControlsContainer).Controls);
						}
						else
						{
							idTemp = groupElement.IdMsp;
							if (!idTemp.StartsWith("Ribbon."))
								idTemp = "Ribbon." + idTemp;
							controlDesc.Id = this.CreateUniqueId(controlDesc.Id);
							controlDesc.ParentGroup = groupDesc;
							// idTemp names the built-in control being replaced, while the
							// descriptor carries the new unique ID.
							ribbon.ReplaceControl(controlDesc, null, idTemp, scope);
							ribbon.CreateCustomAction(receiverGuid, web, itemType, regType, scope);
						}
					}
					else
					{
						controlDesc.Id = groupElement.IdMsp;
						if (!controlDesc.Id.StartsWith("Ribbon."))
							controlDesc.Id = "Ribbon." + controlDesc.Id;
						ribbon.HideControl(null, controlDesc.Id);
						ribbon.CreateCustomAction(receiverGuid, web, itemType, regType, scope);
					}
				}
			}
		}

		/// <summary>
		/// Runs on every request, from Initialize. It records the page and raises OnLoad. On
		/// postbacks only, it fills allRibbonControls so that DoPostBackEvent, which runs later in
		/// the same request, can find controls by Id. On a first load the list stays empty until
		/// DoPreRender fills it.
		/// </summary>
		private void DoInitialize(Control control)
		{
			this.Control = control;
			this.IsPostBack = control.Page.IsPostBack;
			if (this.fALLEDEXRibbonOnLoad_EventHandler != null)
				this.fALLEDEXRibbonOnLoad_EventHandler(this, this.Control.Page);
			if (this.IsPostBack)
			{
				ALLEDEXRibbonQuickAccessToolbar quickAccessToolbar = null;
				List<ALLEDEXRibbonContextualGroup> hiddenContexts = new List<ALLEDEXRibbonContextualGroup>();
				SPContext spContext = SPContext.Current;
				SPRibbon currentRibbon = SPRibbon.GetCurrent(control.Page);
				ALLEDEXRibbons activeRibbons = ALLEDEXRibbons.None;
				// Only the side effect on allRibbonControls is used here; the tab, toolbar and
				// hidden groups found are discarded.
				this.CollectRibbonControls(control, spContext, currentRibbon, ref activeRibbons, ref quickAccessToolbar, ref hiddenContexts);
			}
		}

		/// <summary>
		/// Works out which ribbon location the current page is: display, edit or new form, or list
		/// view. It gathers the list template ID, every content type ID of the list with its
		/// ancestors, the file extension and the list ID, then rebuilds allRibbonControls from the
		/// container. It returns the first tab that matches this context and passes back, by ref,
		/// the first matching quick access toolbar and the hidden built-in contextual groups. With
		/// no ribbon on the page it returns null and leaves allRibbonControls as it was.
		/// </summary>
		private ALLEDEXRibbonTab CollectRibbonControls(Control control, 
			SPContext context, SPRibbon currentRibbon, 
			ref ALLEDEXRibbons activeRibbons, 
			ref ALLEDEXRibbonQuickAccessToolbar quickAccessToolbar, 
			ref List<ALLEDEXRibbonContextualGroup> hiddenContexts)
		{ //----------->IADXSPRibbonComponent
			IComponent component = null;
			ALLEDEXRibbonTab ribbonTab = null;
			IADXSPRibbonComponent ribbonElement = null;
			if (currentRibbon != null)
			{
				string listId = string.Empty;
				string fileExtension = string.Empty;
				string listTemplateId = string.Empty;
				List<string> listContentTypeIds = new List<string>();
				if (control != null)
				{
					// A form context with any other mode counts as list view only when a list is
					// present; no form context at all always counts as list view.
					if (context.FormContext != null)
					{
						switch (context.FormContext.FormMode)
						{
							case SPControlMode.Display:
								activeRibbons = activeRibbons | ALLEDEXRibbons.DisplayForm;
								break;
							case SPControlMode.Edit:
								activeRibbons = activeRibbons | ALLEDEXRibbons.EditForm;
								break;
							case SPControlMode.New:
								activeRibbons = activeRibbons | ALLEDEXRibbons.NewForm;
								break;
							default:
								if (context.List != null)
									activeRibbons = activeRibbons | ALLEDEXRibbons.ListView;
								break;
						}
					}
					else
					{
						activeRibbons = activeRibbons | ALLEDEXRibbons.ListView;
					}
					if (context.File != null)
						fileExtension = Path.GetExtension(context.File.Name);//".doc"
					if (context.List != null)
					{
						// Takes the first template whose FeatureId and type equal the list's
						// TemplateFeatureId and BaseTemplate, and keeps its Type_Client number as text.
						foreach (SPListTemplate lt in context.Web.ListTemplates)
						{
							if(lt.FeatureId == context.List.TemplateFeatureId && lt.Type == context.List.BaseTemplate)
							{
								listTemplateId = lt.Type_Client.ToString(); //attribute TemplateType in List Definition file (e.g. 102 - Access Requests)
								break;
							}
						}
						for (var ctCounter = 0; ctCounter < context.List.ContentTypes.Count; ctCounter++)
						{
							var currentCt = context.List.ContentTypes[ctCounter];
							string idCurrent;
							// Walks each content type up through its parents. The loop ends when a
							// parent has the same ID as the type just added. For a chain A, then
							// B, then root R whose parent is R itself, the IDs A, B and R are each
							// added once; IDs already collected from other list content types are
							// skipped.
							do
							{
								idCurrent = currentCt.Id.ToString();
								if (!listContentTypeIds.Contains(idCurrent))
									listContentTypeIds.Add(idCurrent);
								currentCt = currentCt.Parent;
							} while (idCurrent != currentCt.Id.ToString());
						}
					}
					if (context.ListId != Guid.Empty)
					{
						// The "B" format wraps the GUID in braces. This string is what
						// CheckContextVisibility receives as progId.
						listId = context.ListId.ToString("B");
					}
				} //if (control != null)
				this.allRibbonControls.Clear();
				
				//Ribbon Elements Cycle
				IContainer container = this.GetContainer();
				for (int i = 0; i < container.Components.Count; i++)
				{
					component = container.Components[i];
					if (component is IADXSPRibbonComponent)
					{
						ribbonElement = component as IADXSPRibbonComponent;
						ribbonElement.RibbonDesigner = this;
						if (!string.IsNullOrEmpty(ribbonElement.Id) && (ribbonElement.Visible || !string.IsNullOrEmpty(ribbonElement.IdMsp) || ribbonElement is ALLEDEXRibbonContextualGroup))
						{

							if (ribbonElement is ALLEDEXRibbonQuickAccessToolbar && quickAccessToolbar == null)
							{
								// With no control, the context check is skipped and the first
								// toolbar or tab is taken. Otherwise an element whose Ribbons and
								// item type do not match the page is also left out of
								// allRibbonControls.
								if (control == null || this.CheckContextVisibility(ribbonElement, listTemplateId, listContentTypeIds, fileExtension, listId, activeRibbons))
								{
									quickAccessToolbar = ribbonElement as ALLEDEXRibbonQuickAccessToolbar;
									this.allRibbonControls[ribbonElement.Id] = ribbonElement;
								}
							}
							else
								if (ribbonElement is ALLEDEXRibbonTab)
								{
									if (control == null || this.CheckContextVisibility(ribbonElement, listTemplateId, listContentTypeIds, fileExtension, listId, activeRibbons))
									{
										// Only the first matching tab is kept and registered;
										// later matching tabs are not added to the list.
										if (ribbonTab == null)
										{
											ribbonTab = ribbonElement as ALLEDEXRibbonTab;
											this.allRibbonControls[ribbonElement.Id] = ribbonElement;
										}
									}
								}
								else
									if (ribbonElement is ALLEDEXRibbonContextualGroup)
									{
										if (!string.IsNullOrEmpty(ribbonElement.IdMsp))
										{
											if (!ribbonElement.Visible)
												hiddenContexts.Add(ribbonElement as ALLEDEXRibbonContextualGroup);
										}
										else
										{
											this.allRibbonControls[ribbonElement.Id] = ribbonElement;
										}
									}
									else
									{
										this.allRibbonControls[ribbonElement.Id] = ribbonElement;
									}
						}
					}
				}
			}
			return ribbonTab;
		}

		/// <summary>
		/// Per-request work on the page ribbon. It collects components for the current page and
		/// hides hidden built-in contextual groups. It creates the first matching tab, either
		/// standalone, inside a built-in contextual group, or held in a custom contextual group
		/// descriptor. It also edits built-in tabs and groups, creates custom contextual groups,
		/// and registers the client scripts. resetUIState is only passed on to RegisterScripts.
		/// </summary>
		private void DoPreRender(Control control, bool resetUIState)
		{
			ALLEDEXRibbonContextualGroup context = null;
			ALLEDEXRibbonQuickAccessToolbar quickAccessToolbar = null;
			List<ALLEDEXRibbonContextualGroup> hiddenContexts = new List<ALLEDEXRibbonContextualGroup>();
			SPContext spContext = SPContext.Current;
			SPRibbon currentRibbon = SPRibbon.GetCurrent(control.Page);
			ALLEDEXRibbons activeRibbons = ALLEDEXRibbons.None;
			ALLEDEXRibbonTab ribbonTab = this.CollectRibbonControls(control, spContext, currentRibbon, ref activeRibbons, ref quickAccessToolbar, ref hiddenContexts);

			// Nothing is added to the page unless a tab, a toolbar or a hidden built-in contextual
			// group was found.
			if (ribbonTab != null || quickAccessToolbar != null || hiddenContexts.Count > 0)
			{
				using (var ribbon = new ALLEDEXRibbonEngineImpl(this, control, null, Guid.Empty, false))
				{
					ribbon.CurrentLocation = activeRibbons;
					//Hidden contextual groups
					if (hiddenContexts.Count > 0)
						foreach (var context1 in hiddenContexts)
						{
							string controlGroupId = "Ribbon." + context1.IdMsp;
							ribbon.HideControl(control.Page, controlGroupId);
						}
					ALLEDEXGroupDescriptor controlGroup;
					IADXSPRibbonComponent groupElement;
					ALLEDEXContextualGroupDescriptor contextGroupDesc = null;
					SortedList<string, ALLEDEXContextualGroupDescriptor> contexts = new SortedList<string, ALLEDEXContextualGroupDescriptor>();
					string key;
					ALLEDEXTabDescriptor ribbonTabDesc;
					if (ribbonTab != null) //----------->ALLEDEXRibbonTab
					{
						if (string.IsNullOrEmpty(ribbonTab.IdMsp))
						{ //No Microsoft SharePoint TABS
							ribbonTabDesc = ribbonTab.CreateDescriptor(activeRibbons) as ALLEDEXTabDescriptor;
							if (ribbonTabDesc != null)
							{
								if (ribbonTab.Context != null)
								{
									if (!string.IsNullOrEmpty(ribbonTab.Context.IdMsp))
									{
										//Microsoft SharePoint Contextual Group
										if (ribbonTab.Context.Visible)
										{
											// Same ID scheme as the deployment path: the built-in
											// group's IdMsp, a dot, then the unique-prefixed tab
											// ID.
											ribbonTabDesc.Id = ribbonTab.Context.IdMsp + "." + CreateUniqueId(ribbonTabDesc.Id);
											ribbon.CreateTab(ribbonTabDesc, control.Page, string.Empty, activeRibbons,
												"Ribbon." + ribbonTab.Context.IdMsp);
										}
									}
									else if (!string.IsNullOrEmpty(ribbonTab.Context.Id))
									{
										//Non Microsoft SharePoint Contextual Group
										context = allRibbonControls[ribbonTab.Context.Id] as ALLEDEXRibbonContextualGroup;
										if (context != null)
										{
											// Here descriptors are keyed by group Id alone, since
											// each request handles a single location set.
											if (!contexts.ContainsKey(context.Id))
											{
												contexts[context.Id] = context.CreateDescriptor(activeRibbons) as ALLEDEXContextualGroupDescriptor;
											}
											contextGroupDesc = contexts[context.Id];
											ribbonTabDesc.Id = this.CreateUniqueId(ribbonTabDesc.Id);
											contextGroupDesc.Tabs.Add(ribbonTabDesc);
										}
									}
								}
								else
								{
									ribbonTabDesc.Id = this.CreateUniqueId(ribbonTabDesc.Id);
									ribbon.CreateTab(ribbonTabDesc, control.Page, "Ribbon.Tabs", activeRibbons, string.Empty);
								}
								// A tab whose CommandUIVisibleState is AlwaysVisible turns the
								// ribbon on if it was hidden. The tab is made available only when
								// the ribbon ends up visible, as "Ribbon." plus its final ID.
								if (!currentRibbon.CommandUIVisible && ribbonTab.CommandUIVisibleState == ALLEDEXCommandUIVisibleState.AlwaysVisible) currentRibbon.CommandUIVisible = true;
								if (currentRibbon.CommandUIVisible)
									currentRibbon.MakeTabAvailable("Ribbon." + ribbonTabDesc.Id);
							}
						}
						else if (currentRibbon.CommandUIVisible)
						{//Microsoft SharePoint TAB
							string controlGroupId = ribbonTab.IdMsp;
							if (!controlGroupId.StartsWith("Ribbon.")) controlGroupId = "Ribbon." + controlGroupId;
							if (ribbonTab.Visible)
							{
								ribbonTabDesc = ribbonTab.CreateDescriptor(activeRibbons) as ALLEDEXTabDescriptor;
								if (ribbonTabDesc != null)
								{
									ribbonTabDesc.Id = controlGroupId;
									for (int grp = 0; grp < ribbonTabDesc.Groups.Count; grp++)
									{
										controlGroup = ribbonTabDesc.Groups[grp] as ALLEDEXGroupDescriptor;
										groupElement = controlGroup.Instance as IADXSPRibbonComponent;
										if (string.IsNullOrEmpty(groupElement.IdMsp))
										{
											//No Microsoft SharePoint Control
											if (controlGroup.Controls.Count > 0)
											{
												// Custom groups are created only if they have
												// controls. Built-in groups go through
												// ProcessBuiltInGroupControls_Farm or are hidden.
												controlGroup.Id = this.CreateUniqueId(controlGroup.Id);
												ribbon.CreateGroup(controlGroup, control.Page, ribbonTabDesc.Id, activeRibbons);
											}
										}
										else
										{
											//Existing Microsoft SharePoint Control
											controlGroup.ParentId = ribbonTabDesc.Id;
											controlGroup.Id = groupElement.IdMsp;
											if (!controlGroup.Id.StartsWith("Ribbon."))
												controlGroup.Id = "Ribbon." + controlGroup.Id;
											if (groupElement.Visible)
											{
												ProcessBuiltInGroupControls_Farm(ribbon, control,
													controlGroup, controlGroup.Id, controlGroup.Controls, activeRibbons);
											}
											else
											{
												ribbon.HideControl(control.Page, controlGroup.Id);
											}
										}
									}
								}
							}
							else
							{
								ribbon.HideControl(control.Page, controlGroupId);
							}
						}
					}
					//Contextual Group
					if (contexts.Count > 0)//----ALLEDEXRibbonContextualGroup
					{
						foreach (var contextualGroupDesc in contexts.Values)
						{
							contextualGroupDesc.Id = CreateUniqueId(contextualGroupDesc.Id);
							ribbon.CreateContextualGroup(contextualGroupDesc, control.Page, activeRibbons, true);
							// A custom contextual group is shown initially only if its
							// AsRibbon.Visible is true.
							if ((contextualGroupDesc.Instance as ALLEDEXRibbonContextualGroup).AsRibbon.Visible)
							{
								currentRibbon.MakeContextualGroupInitiallyVisible("Ribbon." + contextualGroupDesc.Id, System.String.Empty);
							}
						}
					}
					// Scripts are registered for the runtime type, after all tabs and groups
					// exist.
					ribbon.RegisterScripts(control, this.GetType(), resetUIState);
					// Visible is set only when the command UI is on and the ribbon is not
					// minimised.
					if (currentRibbon.CommandUIVisible)
					{
						if (!currentRibbon.Minimized) currentRibbon.Visible = true;
					}
				}
			}
		}

		/// <summary>
		/// Prefixes an ID with the namespace without dots and the runtime type name. For namespace
		/// ObroVik.SharePoint, class MyRibbon and id "Tab1", the result is
		/// "ObroVikSharePointMyRibbon_Tab1". Each call adds another prefix, so a descriptor must
		/// pass through it only once.
		/// </summary>
		private string CreateUniqueId(string id)
		{
			return this.GetType().Namespace.Replace(".", string.Empty) + this.GetType().Name + "_" + id;
		}

		/// <summary>
		/// Decides whether a tab or quick access toolbar belongs on the current page. Its Ribbons
		/// flags must overlap the active locations, or both must be None. Its item type must then
		/// match by registration type: list template ID, any content type ID in the list's
		/// ancestry, file extension without dots, the progId argument, or "*" when there is no
		/// registration type. Any other component type leaves type empty and always returns false.
		/// </summary>
		private bool CheckContextVisibility(IADXSPRibbonComponent ribbonElement, 
			string listTemplateId, List<string> contentTypeIds, 
			string fileExtension, string progId, ALLEDEXRibbons activeRibbons)
		{
			string listId = string.Empty;
			ALLEDEXRibbons ribbons = ALLEDEXRibbons.None;
			string type = string.Empty;
			if (ribbonElement is ALLEDEXRibbonTab)
			{
				var tab = ribbonElement as ALLEDEXRibbonTab;
				ribbons = tab.Ribbons;
				type = Utilities.GetIdFromItemType(tab.ItemType);
			}
			else
				if (ribbonElement is ALLEDEXRibbonQuickAccessToolbar)
				{
					var toolbar = ribbonElement as ALLEDEXRibbonQuickAccessToolbar;
					ribbons = toolbar.Ribbons;
					type = Utilities.GetIdFromItemType(toolbar.ItemType);
				}
			// Example: Ribbons = ListView | EditForm on an edit form gives EditForm & (ListView |
			// EditForm) = EditForm, which is non-zero, so the item type test runs.
			if (!string.IsNullOrEmpty(type) && ((ribbons & activeRibbons) > 0 || ribbons  == ALLEDEXRibbons.None && activeRibbons == ALLEDEXRibbons.None))
			{
				//ITEM Type
				ALLEDEXRegistrationTypes regType = Utilities.GetRegistrationTypeFromItemType(type);
				switch (regType)
				{
					case ALLEDEXRegistrationTypes.List:
						if (!string.IsNullOrEmpty(listTemplateId))
						{
							if (Utilities.CompareOBDELIXStrings(type, listTemplateId)) 
								return true;
						}
						break;
					case ALLEDEXRegistrationTypes.ContentType:
						if (contentTypeIds.Count > 0)
						{
							// An exact ID match is required, but because ancestors were collected,
							// a parent content type ID also matches.
							return contentTypeIds.Contains(type);
						}
						break;
					case ALLEDEXRegistrationTypes.FileType:
						// Dots are removed on both sides, so a type ".docx" and an extension
						// ".docx" reach CompareOBDELIXStrings as "docx".
						fileExtension = fileExtension.Replace(".", string.Empty);
						if (!string.IsNullOrEmpty(fileExtension))
						{
							if (Utilities.CompareOBDELIXStrings(type.Replace(".", string.Empty), fileExtension)) 
								return true;
						}
						break;
					case ALLEDEXRegistrationTypes.ProgId:
						if (!string.IsNullOrEmpty(progId))
						{
							if (Utilities.CompareOBDELIXStrings(type, progId)) 
								return true;
						}
						break;
					case ALLEDEXRegistrationTypes.None:
						//Tab, QuickAccessToolbar
						if (type == "*") 
							return true;
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Request-time twin of ProcessBuiltInGroupControls. It applies the same create, replace,
		/// hide and recurse rules to the current page instead of writing stored custom actions.
		/// </summary>
		private void ProcessBuiltInGroupControls_Farm(ALLEDEXRibbonEngineImpl ribbon, Control control, 
			ALLEDEXGroupDescriptor groupDesc, string parentId, 
			IList<ALLEDEXControlDescriptor> controls, ALLEDEXRibbons scope)
		{
			string idTemp;
			IADXSPRibbonComponent groupElement;
			foreach (ALLEDEXControlDescriptor controlDesc in controls)
			{
				groupElement = controlDesc.Instance as IADXSPRibbonComponent;
				if (string.IsNullOrEmpty(groupElement.IdMsp))
				{ //No Microsoft SharePoint CONTROL
					controlDesc.Id = this.CreateUniqueId(controlDesc.Id);
					controlDesc.ParentGroup = groupDesc;
					ribbon.CreateControl(controlDesc, control.Page, parentId, controlDesc is ALLEDEXMenuSectionDescriptor, scope);
				}
				else
				{ //Microsoft SharePoint CONTROL
					if (groupElement.Visible)
					{
						if (controlDesc is IInnerControlsContainer)//Menu Section inside
						{
							controlDesc.Id = groupElement.IdMsp;
							if (!controlDesc.Id.StartsWith("Ribbon.")) controlDesc.Id = "Ribbon." + controlDesc.Id;
							ProcessBuiltInGroupControls_Farm(ribbon, control, groupDesc,
								controlDesc.Id, (controlDesc as IInnerControlsContainer).Controls, scope);
						}
						else
						{
							idTemp = groupElement.IdMsp;
							if (!idTemp.StartsWith("Ribbon."))
								idTemp = "Ribbon." + idTemp;
							controlDesc.Id = this.CreateUniqueId(controlDesc.Id);
							controlDesc.ParentGroup = groupDesc;
							ribbon.ReplaceControl(controlDesc, control.Page, idTemp, scope);
						}
					}
					else
					{
						controlDesc.Id = groupElement.IdMsp;
						if (!controlDesc.Id.StartsWith("Ribbon."))
							controlDesc.Id = "Ribbon." + controlDesc.Id;
						ribbon.HideControl(control.Page, controlDesc.Id);
					}
				}
			}
		}

		private void DoUnLoad(Control control, Guid receiverGuid)
		{
		}

		/// <summary>
		/// Deployment work for one web. First it writes the stored custom action for a custom
		/// contextual group. When sandboxed or when postbacks are off, it then writes the full set
		/// of stored custom actions. Finally it saves each component's image and tooltip image as
		/// PNG into the resource folder, as "&lt;Id&gt;.png" and "&lt;Id&gt;.tooltip.png",
		/// overwriting existing files.
		/// </summary>
		private void DoUploadResources(SPWeb web, Guid receiverGuid, SPFolder resourceFolder)
		{
			MemoryStream imageStream = null;
			SortedList documentsTemp = new SortedList();
			IADXSPRibbonComponent ribbonElement = null;
			try
			{
				//Module is installed
				//====================
				//1. Preinstall custom actions (for built-in Ribbon tabs)
				this.PreInstallCustomActions(web, receiverGuid);
				//2. Delegate control for the Hidden mode, i.e. (isSandboxed || !allowPostBacks) 
				if (this.IsSandboxed || !this.AllowPostBacks) Initialize_Sandboxed(web, receiverGuid);

				//3. Upload resources if needed
				foreach (var cmp in this.GetContainer().Components)
				{
					if (cmp is IADXSPRibbonComponent)
					{
						ribbonElement = cmp as IADXSPRibbonComponent;
						if (!string.IsNullOrEmpty(ribbonElement.Id))
						{
							//3.1. Upload images
							if (ribbonElement.ImageList != null && ribbonElement.Image >= 0 &&
								ribbonElement.Image < ribbonElement.ImageList.Images.Count)
							{
								imageStream = new MemoryStream();
								using (System.Drawing.Image image = ribbonElement.ImageList.Images[ribbonElement.Image])
									image.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
								imageStream.Flush();
								// Empty streams are not uploaded. The path is built from the
								// folder URL of the first web, which UploadResources passes for
								// every web.
								if (imageStream.Length > 0)
									resourceFolder.Files.Add(resourceFolder.ServerRelativeUrl + "/" + ribbonElement.Id + ".png",
										imageStream.ToArray(), true);
							}
							if (ribbonElement.ToolTip != null)
								if (ribbonElement.ToolTip.ImageList != null && ribbonElement.ToolTip.Image >= 0 &&
									ribbonElement.ToolTip.Image < ribbonElement.ToolTip.ImageList.Images.Count)
								{
									imageStream = new MemoryStream();
									using (System.Drawing.Image tipImage = ribbonElement.ToolTip.ImageList.Images[ribbonElement.ToolTip.Image])
										tipImage.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
									imageStream.Flush();
									if (imageStream.Length > 0)
										resourceFolder.Files.Add(resourceFolder.ServerRelativeUrl + "/" + ribbonElement.Id + ".tooltip.png", 
											imageStream.ToArray(), true);
								}
						}
					}
				}
			}
			finally
			{
				//4. Dispose resources
				documentsTemp.Clear();
			}
		}

		/// <summary>
		/// Any failure while removing this web's custom actions is ignored, so RemoveResources
		/// carries on with the next web.
		/// </summary>
		private void DoRemoveResources(SPWeb web, Guid receiverGuid)
		{
			try
			{
				ALLEDEXRibbonEngineImpl.RemoveCustomAction(web, this.GetType(), receiverGuid);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Copies client state from postback arguments into components and returns the custom
		/// postback argument. Each argument is "id=&lt;Id&gt;|Name=value|...", with fields in a
		/// fixed order for each control type. For example,
		/// "id=Cb1|Enabled=true|SelectedItemId=It2|Text=null" enables combo box Cb1, selects the
		/// component with Id It2 and empties its text. Unknown Ids are ignored, and
		/// "id=customPostBackArg|value=null" returns an empty string.
		/// </summary>
		private string SynchronizeRibbonState(string[] args)
		{
			string[] arr;
			string id, strTemp;
			string postBackArg = string.Empty;
			IADXSPRibbonComponent component;
			foreach (var arg in args)
			{
				arr = arg.Split('|');
				if (arg.StartsWith("id=customPostBackArg"))
				{
					postBackArg = arr[1].Replace("value=", string.Empty);
					if (postBackArg == "null") postBackArg = string.Empty;
				}
				else
				{
					id = arr[0].Replace("id=", string.Empty);
					component = this.allRibbonControls[id] as IADXSPRibbonComponent;
					if (component != null)
					{
						if (component is ALLEDEXRibbonMRUSplitButton)
						{
							component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
							// The selected item is looked up in allRibbonControls, so an Id that
							// was not collected gives null.
							component.SelectedItem = this.allRibbonControls[arr[2].Replace("SelectedItemId=", string.Empty)] as ALLEDEXRibbonCustomControl;
						}
						else
							if (component is ALLEDEXRibbonComboBox)
							{
								component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
								component.SelectedItem = this.allRibbonControls[arr[2].Replace("SelectedItemId=", string.Empty)] as ALLEDEXRibbonCustomControl;
								component.Text = arr[3].Replace("Text=", string.Empty) == "null" ? string.Empty : arr[3].Replace("Text=", string.Empty);
							}
							else
								if (component is ALLEDEXRibbonDropDown)
								{
									component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
									component.SelectedItem = this.allRibbonControls[arr[2].Replace("SelectedItemId=", string.Empty)] as ALLEDEXRibbonCustomControl;
								}
								else
									if (component is ALLEDEXRibbonToggleButton)
									{
										component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
										component.Pressed = arr[2].Replace("Pressed=", string.Empty) == "true";
									}
									else
										if (component is ALLEDEXRibbonGalleryButton)
										{
											component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
											component.Pressed = arr[2].Replace("Pressed=", string.Empty) == "true";
										}
										else
											if (component is ALLEDEXRibbonTextBox)
											{
												component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
												component.Text = arr[2].Replace("Text=", string.Empty) == "null" ? string.Empty : arr[2].Replace("Text=", string.Empty);
											}
											else
												if (component is ALLEDEXRibbonCheckBox)
												{
													component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
													component.Checked = arr[2].Replace("Checked=", string.Empty) == "true";
												}
												else
													if (component is ALLEDEXRibbonColorPicker)
													{
														//#00FF00
														var strColor = arr[2].Replace("Color=", string.Empty).Replace("#", string.Empty);
														component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
														// The hex text is parsed into a packed integer for
														// Color.FromArgb, e.g. "00FF00" gives 65280. An
														// empty value leaves DisplayColor unchanged.
														if (!string.IsNullOrEmpty(strColor))
															component.DisplayColor = System.Drawing.Color.FromArgb(int.Parse(strColor, System.Globalization.NumberStyles.HexNumber));
													}
													else
														if (component is ALLEDEXRibbonInsertTable)
														{
															component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
															strTemp = arr[2].Replace("Rows=", string.Empty);
															// An empty Rows or Columns value becomes 0;
															// non-numeric text makes int.Parse throw.
															component.Rows = string.IsNullOrEmpty(strTemp) ? 0 : int.Parse(strTemp);
															strTemp = arr[3].Replace("Columns=", string.Empty);
															component.Columns = string.IsNullOrEmpty(strTemp) ? 0 : int.Parse(strTemp);
														}
														else
															if (component is ALLEDEXRibbonSpinner)
															{
																component.Enabled = arr[1].Replace("Enabled=", string.Empty) == "true";
																// The unit is matched by caption, so an unknown name
																// sets DefaultUnit to null.
																component.DefaultUnit = GetSpinnerUnitByName(component as ALLEDEXRibbonSpinner, arr[2].Replace("UnitName=", string.Empty));
																strTemp = arr[3].Replace("Value=", string.Empty);
																component.Value = string.IsNullOrEmpty(strTemp) ? 0 : decimal.Parse(strTemp, CultureInfo.InvariantCulture);
															}
															else
																if (component is ALLEDEXRibbonContextualGroup)
																{
																	// A contextual group carries only its Visible field.
																	component.Visible = arr[1].Replace("Visible=", string.Empty) == "true";
																}
					}
				}
			}
			return postBackArg;
		}

		/// <summary>
		/// Result text of the last postback action, copied by DoPostBackEvent from the handler's
		/// event args.
		/// </summary>
		internal string PostBackResult = string.Empty;
		/// <summary>
		/// Returns the first spinner unit whose caption matches name, or null when none does.
		/// </summary>
		private ALLEDEXRibbonSpinnerUnit GetSpinnerUnitByName(ALLEDEXRibbonSpinner spinner, string name)
		{
			for (int i =0; i < spinner.Controls.Count; i++)
			{
				if (Utilities.CompareOBDELIXStrings(spinner.Controls[i].AsRibbon.Caption, name)) return spinner.Controls[i] as ALLEDEXRibbonSpinnerUnit;
			}
			return null;
		}

		/// <summary>
		/// Dispatches a postback. A control ID found in allRibbonControls goes to that component's
		/// own DoOnAction, with args specific to its type; any other ID raises OnAction with the
		/// raw control ID. In both cases the client state in args is synced first, and the
		/// handler's Result is kept in PostBackResult.
		/// </summary>
		internal void DoPostBackEvent(Control control, Guid receiverGuid, string controlId, string[] args	)
		{
			// allRibbonControls is filled by DoInitialize on postbacks. A missing list or an empty
			// ID makes the call do nothing.
			if (allRibbonControls == null)
				return;
			if (string.IsNullOrEmpty(controlId))
				return;
			IADXSPRibbonComponent component = allRibbonControls[controlId] as IADXSPRibbonComponent;
			if (component != null)
			{ //Hanlded by ribbon control
				if (component is ALLEDEXRibbonButton)
				{
					ALLEDEXButtonActionEventArgs actionArgs= new ALLEDEXButtonActionEventArgs(SynchronizeRibbonState(args));
					((ALLEDEXRibbonButton)component).DoOnAction(actionArgs);
					this.PostBackResult = actionArgs.Result;
				}
				else
					if (component is ALLEDEXRibbonSplitButton)
					{
						ALLEDEXSplitButtonActionEventArgs actionArgs = new ALLEDEXSplitButtonActionEventArgs(SynchronizeRibbonState(args));
						((ALLEDEXRibbonSplitButton)component).DoOnAction(actionArgs);
						this.PostBackResult = actionArgs.Result;
					}
					else
						if (component is ALLEDEXRibbonMRUSplitButton)
						{
							// After the handler runs, values it set on the args are written back
							// to the component, such as a changed SelectedItem or Pressed state.
							ADXSPMRUSplitButtonActionEventArgs actionArgs = new ADXSPMRUSplitButtonActionEventArgs(SynchronizeRibbonState(args), component.SelectedItem);
							((ALLEDEXRibbonMRUSplitButton)component).DoOnAction(actionArgs);
							(component as ALLEDEXRibbonMRUSplitButton).SelectedItem = actionArgs.SelectedItem;
							this.PostBackResult = actionArgs.Result;
						}
						else
							if (component is ALLEDEXRibbonComboBox)
							{
								ALLEDEXComboBoxActionEventArgs actionArgs = new ALLEDEXComboBoxActionEventArgs(SynchronizeRibbonState(args), component.SelectedItem, component.Text);
								((ALLEDEXRibbonComboBox)component).DoOnAction(actionArgs);
								// If no item is selected, the text from the args is kept;
								// otherwise the text becomes the caption of the item selected in
								// the args.
								if (actionArgs.SelectedItem == null)
								{
									(component as ALLEDEXRibbonComboBox).Text = actionArgs.Text;
								}
								else
								{
									(component as ALLEDEXRibbonComboBox).Text = actionArgs.SelectedItem.AsRibbon.Caption;
									(component as ALLEDEXRibbonComboBox).SelectedItem = actionArgs.SelectedItem;
								}
								this.PostBackResult = actionArgs.Result;
							}
							else
								if (component is ALLEDEXRibbonToggleButton)
								{
									ALLEDEXToggleButtonActionEventArgs actionArgs = new ALLEDEXToggleButtonActionEventArgs(SynchronizeRibbonState(args), component.Pressed);
									((ALLEDEXRibbonToggleButton)component).DoOnAction(actionArgs);
									(component as ALLEDEXRibbonToggleButton).Pressed = actionArgs.Pressed;
									this.PostBackResult = actionArgs.Result;
								}
								else
									if (component is ALLEDEXRibbonGalleryButton)
									{
										ALLEDEXGalleryButtonActionEventArgs actionArgs = new ALLEDEXGalleryButtonActionEventArgs(SynchronizeRibbonState(args), component.Pressed);
										((ALLEDEXRibbonGalleryButton)component).DoOnAction(actionArgs);
										(component as ALLEDEXRibbonGalleryButton).Pressed = actionArgs.Pressed;
										this.PostBackResult = actionArgs.Result;
									}
									else
										if (component is ALLEDEXRibbonTextBox)
										{
											ALLEDEXTextBoxActionEventArgs actionArgs = new ALLEDEXTextBoxActionEventArgs(SynchronizeRibbonState(args), component.Text);
											((ALLEDEXRibbonTextBox)component).DoOnAction(actionArgs);
											(component as ALLEDEXRibbonTextBox).Text = actionArgs.Text;
											this.PostBackResult = actionArgs.Result;
										}
										else
											if (component is ALLEDEXRibbonCheckBox)
											{
												ALLEDEXCheckBoxActionEventArgs actionArgs = new ALLEDEXCheckBoxActionEventArgs(SynchronizeRibbonState(args), component.Checked);
												((ALLEDEXRibbonCheckBox)component).DoOnAction(actionArgs);
												(component as ALLEDEXRibbonCheckBox).Checked = actionArgs.Checked;
												this.PostBackResult = actionArgs.Result;
											}
											else
												if (component is ALLEDEXRibbonColorPicker)
												{
													// The color picker and insert table handlers receive
													// the current values, but nothing is written back
													// from their args.
													ALLEDEXColorPickerActionEventArgs actionArgs = new ALLEDEXColorPickerActionEventArgs(SynchronizeRibbonState(args), component.DisplayColor, string.Empty);
													((ALLEDEXRibbonColorPicker)component).DoOnAction(actionArgs);
													this.PostBackResult = actionArgs.Result;
												}
												else
													if (component is ALLEDEXRibbonInsertTable)
													{
														ALLEDEXInsertTableActionEventArgs actionArgs = new ALLEDEXInsertTableActionEventArgs(SynchronizeRibbonState(args), component.Rows, component.Columns);
														((ALLEDEXRibbonInsertTable)component).DoOnAction(actionArgs);
														this.PostBackResult = actionArgs.Result;
													}
			}
			else
			{ //Handled by server ribbon command
				ALLEDEXRibbonActionEventArgs actionArgs = new ALLEDEXRibbonActionEventArgs(SynchronizeRibbonState(args), controlId);
				this.DoOnAction(actionArgs);
				this.PostBackResult = actionArgs.Result;
			}
		}

		/// <summary>
		/// Each DoModule method raises OnDeploymentAction once with the feature properties; only
		/// upgrading passes an action name and parameters.
		/// </summary>
		private void DoModuleActivated(SPFeatureReceiverProperties properties)
		{
			if (this.fALLEDEXDeploymentAction_EventHandler != null)
			{
				fALLEDEXDeploymentAction_EventHandler(this, new ALLEDEXDeploymentActionEventArgs(properties, 
					string.Empty, null, ALLEDEXDeploymentAction.Activated));
			}
		}
		private void DoModuleDeactivating(SPFeatureReceiverProperties properties)
		{
			if (this.fALLEDEXDeploymentAction_EventHandler != null)
				fALLEDEXDeploymentAction_EventHandler(this, new ALLEDEXDeploymentActionEventArgs(properties, 
					string.Empty, null, ALLEDEXDeploymentAction.Deactivating));
		}

		private void DoModuleInstalled(SPFeatureReceiverProperties properties)
		{
			if (fALLEDEXDeploymentAction_EventHandler != null)
				fALLEDEXDeploymentAction_EventHandler(this, new ALLEDEXDeploymentActionEventArgs(properties, 
					string.Empty, null, ALLEDEXDeploymentAction.Installed));
		}
		private void DoModuleUninstalling(SPFeatureReceiverProperties properties)
		{
			if (fALLEDEXDeploymentAction_EventHandler != null)
				fALLEDEXDeploymentAction_EventHandler(this, new ALLEDEXDeploymentActionEventArgs(properties, 
					string.Empty, null, ALLEDEXDeploymentAction.Uninstaling));
		}
		private void DoModuleUpgrading(SPFeatureReceiverProperties properties, string upgradeActionName, 
			IDictionary<string, string> parameters)
		{
			if (fALLEDEXDeploymentAction_EventHandler != null)
				fALLEDEXDeploymentAction_EventHandler(this, new ALLEDEXDeploymentActionEventArgs(properties, 
					upgradeActionName, parameters, ALLEDEXDeploymentAction.Upgrading));
		}
		#endregion

		#region "internal methods"
		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		internal System.Collections.SortedList AllRibbonControls
		{
			get { return this.allRibbonControls; }
		}
		internal bool AllowPostBacks
		{
			get { return this.allowPostBacks; }
			set { this.allowPostBacks = value; }
		}
		//Handler
		internal static void Initialize(ALLEDEXRibbonDelegateControl control, Type moduleType)
		{
			// Request entry point. It creates a fresh designer of the subclass type for the
			// delegate control and sets the culture from the current web's language. It runs
			// DoInitialize only when postbacks are allowed and the designer is enabled.
			control.RibbonDesigner = Activator.CreateInstance(moduleType) as ALLEDEXRibbon;
			// An instance that cannot be cast to ALLEDEXRibbon comes back null from "as" and is
			// reported by type name.
			if (control.RibbonDesigner == null) throw new ApplicationException("Can't create an instance of the " +
				moduleType.FullName + " class.");
			control.RibbonDesigner.currentCulture = CultureInfo.GetCultureInfo((int)SPContext.Current.Web.Language);
			if (control.RibbonDesigner.AllowPostBacks && control.RibbonDesigner.Enabled)
				control.RibbonDesigner.DoInitialize(control);
		}
		//Handler
		internal static void PreRender(ALLEDEXRibbonDelegateControl control, Type moduleType, bool resetUIState)
		{
			// Does nothing if UnLoad has already cleared the designer, or if the designer is
			// disabled or postbacks are off.
			if (control.RibbonDesigner != null && control.RibbonDesigner.AllowPostBacks && control.RibbonDesigner.Enabled)
				control.RibbonDesigner.DoPreRender(control, resetUIState);
		}
		//Handler
		internal static void UnLoad(ALLEDEXRibbonDelegateControl control, Guid receiverGuid)
		{
			// Exceptions from DoUnLoad are swallowed. The designer is always disposed and
			// detached, so each instance lives for exactly one request.
			try
			{
				if (control.RibbonDesigner != null && control.RibbonDesigner.AllowPostBacks && control.RibbonDesigner.Enabled)
					control.RibbonDesigner.DoUnLoad(control, receiverGuid);
			}
			catch (Exception exc)
			{ }
			finally
			{
				if (control.RibbonDesigner != null)
				{
					control.RibbonDesigner.Dispose();
					control.RibbonDesigner = null;
				}
			}
		}
		//Handler
		internal static void RaisePostBackEvent(ALLEDEXRibbonDelegateControl control, Type moduleType, Guid receiverGuid, string controlId, string[] args)
		{
			// Runs between Initialize and PreRender and depends on the control list that
			// DoInitialize built.
			if (control.RibbonDesigner != null && control.RibbonDesigner.AllowPostBacks && control.RibbonDesigner.Enabled)
				control.RibbonDesigner.DoPostBackEvent(control, receiverGuid, controlId, args);
		}
		internal static void UploadResources(ALLEDEXRibbonFeature feature, List<SPWeb> webList, Type moduleType, Guid receiverGuid, SPFeatureReceiverProperties properties)
		{
			// Activation entry point. The folder "<TypeName>Files" is created in the first web if
			// missing, then fetched again before the Exists test. If it still does not exist,
			// nothing happens, not even the Activated event.
			var resourceFolderName = moduleType.Name + "Files";
			var resourceFolder = webList[0].Folders[resourceFolderName];
			if (!resourceFolder.Exists) webList[0].Folders.Add(resourceFolderName);
			resourceFolder = webList[0].Folders[resourceFolderName];
			if (resourceFolder.Exists)
			{
				//1.Create a module instance
				try
				{
					feature.RibbonDesigner = Activator.CreateInstance(moduleType) as ALLEDEXRibbon;
					if (feature.RibbonDesigner == null) throw new ApplicationException("Can't create an instance of the " +
						moduleType.FullName + " class.");
					feature.RibbonDesigner.currentCulture = CultureInfo.GetCultureInfo((int)webList[0].Language);
					// Sandbox detection relies only on the AppDomain friendly name containing
					// "Sandbox".
					if (System.AppDomain.CurrentDomain.FriendlyName.IndexOf("Sandbox") > -1)
						feature.RibbonDesigner.isSandboxed = true;
					//2.Handle Activated event
					feature.RibbonDesigner.DoModuleActivated(properties);
					// The Activated event fires before the Enabled test, so a handler that sets
					// Enabled to false on the sender stops the upload.
					if (feature.RibbonDesigner.Enabled)
					{
						//3. For each farm member and for each language - upload the resources
						for (int i = 0; i < webList.Count; i++)
						{
							// The same resource folder from the first web is used for every web,
							// while custom actions are written to each web.
							feature.RibbonDesigner.DoUploadResources(webList[i], receiverGuid, resourceFolder);
						}
					}
				}
				finally
				{
					if (feature.RibbonDesigner != null)
					{
						feature.RibbonDesigner.Dispose();
						feature.RibbonDesigner = null;
					}
				}
			}
		}
		internal static void RemoveResources(ALLEDEXRibbonFeature feature, List<SPWeb> webList, Type moduleType, Guid receiverGuid, SPFeatureReceiverProperties properties)
		{
			// Deactivation entry point. It raises Deactivating, deletes the first web's resource
			// folder, then removes custom actions from every web when enabled. Errors from the
			// event and from the folder deletion are swallowed so removal continues, and the
			// designer is disposed in every case.
			try
			{
				//1. Create a module instance
				feature.RibbonDesigner = Activator.CreateInstance(moduleType) as ALLEDEXRibbon;
				if (feature.RibbonDesigner == null) throw new ApplicationException("Can't create an instance of the " +
					moduleType.FullName + " class.");
				feature.RibbonDesigner.currentCulture = CultureInfo.GetCultureInfo((int)webList[0].Language);
				if (System.AppDomain.CurrentDomain.FriendlyName.IndexOf("Sandbox") > -1)
					feature.RibbonDesigner.isSandboxed = true;
				//2.Handle Deactivating event
				try
				{
					feature.RibbonDesigner.DoModuleDeactivating(properties);
				}
				catch (Exception exc)
				{
				}
				//Check if the resource files are not deleted yet
				try
				{
					var resourceFolder = webList[0].Folders[moduleType.Name + "Files"];
					if (resourceFolder.Exists) webList[0].Folders.Delete(moduleType.Name + "Files");
				}
				catch (Exception exc)
				{
				}
				if (feature.RibbonDesigner.Enabled)
				{
					//3. For each farm member and for each language - remove the resources
					for (int i = 0; i < webList.Count; i++)
					{
						feature.RibbonDesigner.DoRemoveResources(webList[i], receiverGuid);
					}
				}
			}
			finally
			{
				if (feature.RibbonDesigner != null)
				{
					feature.RibbonDesigner.Dispose();
					feature.RibbonDesigner = null;
				}
			}
		}

		internal static void FeatureInstalled(ALLEDEXRibbonFeature feature, Type moduleType, SPFeatureReceiverProperties properties)
		{
			//1.Create a module instance
			try
			{
				feature.RibbonDesigner = Activator.CreateInstance(moduleType) as ALLEDEXRibbon;
				if (feature.RibbonDesigner == null) throw new ApplicationException("Can't create an instance of the " +
					moduleType.FullName + " class.");
				if (System.AppDomain.CurrentDomain.FriendlyName.IndexOf("Sandbox") > -1)
					feature.RibbonDesigner.isSandboxed = true;
				//2.Handle Installed event
				feature.RibbonDesigner.DoModuleInstalled(properties);
			}
			finally
			{
				if (feature.RibbonDesigner != null)
				{
					feature.RibbonDesigner.Dispose();
					feature.RibbonDesigner = null;
				}
			}
		}

		internal static void FeatureUninstalling(ALLEDEXRibbonFeature feature, Type moduleType, SPFeatureReceiverProperties properties)
		{
			//1.Create a module instance
			try
			{
				feature.RibbonDesigner = Activator.CreateInstance(moduleType) as ALLEDEXRibbon;
				if (feature.RibbonDesigner == null) throw new ApplicationException("Can't create an instance of the " +
					moduleType.FullName + " class.");
				if (System.AppDomain.CurrentDomain.FriendlyName.IndexOf("Sandbox") > -1)
					feature.RibbonDesigner.isSandboxed = true;
				//2.Handle Uninstalling event
				feature.RibbonDesigner.DoModuleUninstalling(properties);
			}
			finally
			{
				if (feature.RibbonDesigner != null)
				{
					feature.RibbonDesigner.Dispose();
					feature.RibbonDesigner = null;
				}
			}
		}

		internal static void FeatureUpgrading(ALLEDEXRibbonFeature feature, Type moduleType, SPFeatureReceiverProperties properties, 
			string upgradeActionName, IDictionary<string, string> parameters)
		{
			//1.Create a module instance
			try
			{
				feature.RibbonDesigner = Activator.CreateInstance(moduleType) as ALLEDEXRibbon;
				if (feature.RibbonDesigner == null) throw new ApplicationException("Can't create an instance of the " +
					moduleType.FullName + " class.");
				if (System.AppDomain.CurrentDomain.FriendlyName.IndexOf("Sandbox") > -1)
					feature.RibbonDesigner.isSandboxed = true;
				//2.Handle Upgrading event
				feature.RibbonDesigner.DoModuleUpgrading(properties, upgradeActionName, parameters);
			}
			finally
			{
				if (feature.RibbonDesigner != null)
				{
					feature.RibbonDesigner.Dispose();
					feature.RibbonDesigner = null;
				}
			}
		}

		internal void DoOnAction(ALLEDEXRibbonActionEventArgs e)
		{
			// DoPostBackEvent reads e.Result after this returns, so handlers report back through
			// the args.
			if (this.fALLEDEXRibbonAction_EventHandler != null)
			{
				this.fALLEDEXRibbonAction_EventHandler(this, e);
			}
		}

		internal void DoOnBeforeRegisterRibbonExtension(ALLEDEXBeforeRibbonLoadEventArgs e)
		{
			// Raises OnBeforeRibbonLoad only when a handler is attached; the next method does the
			// same for OnBeforeScriptLoad.
			if (this.fALLEDEXBeforeRibbonLoad_EventHandler != null)
			{
				this.fALLEDEXBeforeRibbonLoad_EventHandler(this, e);
			}
		}

		internal void DoOnBeforeRegisterRibbonScript(ALLEDEXBeforeScriptLoadEventArgs e)
		{
			if (this.fALLEDEXBeforeScriptLoad_EventHandler != null)
			{
				this.fALLEDEXBeforeScriptLoad_EventHandler(this, e);
			}
		}
		#endregion
	}
}
