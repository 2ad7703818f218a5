/*
 * Turns the descriptors that ALLEDEXRibbon builds into server ribbon CommandUI XML. In a page request
 * (hidden mode off) every piece is registered on the page's ribbon at once. In hidden mode (sandboxed,
 * or postbacks off) the pieces pile up until CreateCustomAction stores them as a user custom action of
 * the web, at the ribbon location and registration type the module names; RemoveCustomAction finds
 * them again by the module type and the feature id in the action's name. RegisterScripts writes the
 * page component script: the commands of every control, the controls' client state, the postback to
 * the delegate control and the state storage that AutoSaveMode asks for.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Xml;
using System.Xml.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace ObroVik.SharePoint
{
	internal class ALLEDEXRibbonEngineImpl : IDisposable
	{
		/// <summary>
		/// The engine being used on this thread; the descriptors read the command suffix from it
		/// while they write their attributes.
		/// </summary>
		[ThreadStatic]
		private static ALLEDEXRibbonEngineImpl current;
		internal static ALLEDEXRibbonEngineImpl Current
		{
			get { return current; }
		}

		private ALLEDEXRibbon module = null;
		private Control control = null;
		private SPWeb web = null;
		private Guid featureId = Guid.Empty;
		private bool hiddenMode = false;
		private ALLEDEXRibbonEngineImpl previous = null;
		private ALLEDEXRibbons currentLocation = ALLEDEXRibbons.None;
		/// <summary>
		/// CommandUI definitions (location, element) waiting for the next CreateCustomAction; a null
		/// element hides the control at that location.
		/// </summary>
		private List<KeyValuePair<string, XElement>> pendingDefinitions = new List<KeyValuePair<string, XElement>>();
		private List<ALLEDEXRibbonCommand> pendingCommands = new List<ALLEDEXRibbonCommand>();
		/// <summary>
		/// Every command written by this engine, for the page component script.
		/// </summary>
		private List<ALLEDEXRibbonCommand> commands = new List<ALLEDEXRibbonCommand>();
		/// <summary>
		/// Group templates already written, so a template shared by several locations goes out once
		/// per custom action or page.
		/// </summary>
		private ALLEDEXContextNamesCollection registeredTemplates;
		private int customActionCount = 0;

		public ALLEDEXRibbonEngineImpl(ALLEDEXRibbon module, Control control, SPWeb web, Guid featureId, bool hiddenMode)
		{
			this.module = module;
			this.control = control;
			this.web = web;
			this.featureId = featureId;
			this.hiddenMode = hiddenMode;
			this.registeredTemplates = new ALLEDEXContextNamesCollection(this);
			this.previous = current;
			current = this;
		}

		public void Dispose()
		{
			if (current == this)
				current = previous;
			registeredTemplates.Dispose();
			pendingDefinitions.Clear();
			pendingCommands.Clear();
			commands.Clear();
		}

		public ALLEDEXRibbons CurrentLocation
		{
			get { return currentLocation; }
			set { currentLocation = value; }
		}

		/// <summary>
		/// Appended to a control's full id to name its command, e.g. "Ribbon.Tab1.Grp1.Btn1Command".
		/// </summary>
		public string GetCommandSuffix()
		{
			return "Command";
		}

		#region CommandUI XML
		public void CreateTab(ALLEDEXTabDescriptor tab, Page page, string parentId, ALLEDEXRibbons location, string contextualGroupId)
		{
			string tabId = RibbonId(tab.Id);
			XElement element = BuildTab(tab, tabId, page);
			// A tab inside a contextual group is placed under that group, otherwise under the given
			// parent ("Ribbon.Tabs").
			string xmlLocation = (string.IsNullOrEmpty(contextualGroupId) ? parentId : contextualGroupId) + "._children";
			Register(page, xmlLocation, tab.Instance, element, location);
		}

		public void CreateGroup(ALLEDEXGroupDescriptor group, Page page, string parentId, ALLEDEXRibbons location)
		{
			string tabId = RibbonId(parentId);
			RegisterTemplate(page, group.Template, location);
			Register(page, tabId + ".Scaling._children", null, BuildMaxSize(group, tabId), location);
			Register(page, tabId + ".Groups._children", group.Instance, BuildGroup(group, tabId), location);
		}

		/// <summary>
		/// Adds a control to a built-in group or container: a menu section goes into the parent's
		/// menu, any other control into its controls.
		/// </summary>
		public void CreateControl(ALLEDEXControlDescriptor controlDesc, Page page, string parentId, bool isMenuSection, ALLEDEXRibbons location)
		{
			XElement element = BuildControl(controlDesc, parentId, null);
			Register(page, parentId + (isMenuSection ? ".Menu._children" : ".Controls._children"), controlDesc.Instance, element, location);
		}

		/// <summary>
		/// A definition at the location of a built-in control takes its place.
		/// </summary>
		public void ReplaceControl(ALLEDEXControlDescriptor controlDesc, Page page, string replacedId, ALLEDEXRibbons location)
		{
			string ns = replacedId.Contains(".") ? replacedId.Substring(0, replacedId.LastIndexOf('.')) : replacedId;
			XElement element = BuildControl(controlDesc, ns, null);
			Register(page, replacedId, controlDesc.Instance, element, location);
		}

		public void HideControl(Page page, string id)
		{
			if (PageOf(page) == null)
				pendingDefinitions.Add(new KeyValuePair<string, XElement>(id, null));
			else
			{
				SPRibbon ribbon = SPRibbon.GetCurrent(PageOf(page));
				if (ribbon != null)
					ribbon.TrimById(id);
			}
		}

		public void CreateContextualGroup(ALLEDEXContextualGroupDescriptor group, Page page, ALLEDEXRibbons location, bool withTabs)
		{
			string groupId = RibbonId(group.Id);
			XElement element = new XElement("ContextualGroup",
				new XAttribute("Id", groupId),
				new XAttribute("Title", group.Title ?? string.Empty),
				new XAttribute("Color", group.Color.ToString()),
				new XAttribute("ContextualGroupId", group.Id));
			if (group.Sequence > 0)
				element.Add(new XAttribute("Sequence", group.Sequence));
			AddCommand(element, "Command", groupId + GetCommandSuffix(), group.CommandJavaScript, group.EnableCommandJavaScript, group);
			if (withTabs && group.Tabs != null)
				foreach (ALLEDEXTabDescriptor tab in group.Tabs)
					element.Add(BuildTab(tab, RibbonId(tab.Id), page));
			Register(page, "Ribbon.ContextualTabs._children", group.Instance, element, location);
		}

		private XElement BuildTab(ALLEDEXTabDescriptor tab, string tabId, Page page)
		{
			XElement element = new XElement("Tab", new XAttribute("Id", tabId), new XAttribute("Title", tab.Title ?? string.Empty));
			if (!string.IsNullOrEmpty(tab.Description))
				element.Add(new XAttribute("Description", tab.Description));
			if (tab.Sequence > 0)
				element.Add(new XAttribute("Sequence", tab.Sequence));
			AddCommand(element, "Command", tabId + GetCommandSuffix(), tab.CommandJavaScript, tab.EnableCommandJavaScript, tab);
			XElement scaling = new XElement("Scaling", new XAttribute("Id", tabId + ".Scaling"));
			XElement groups = new XElement("Groups", new XAttribute("Id", tabId + ".Groups"));
			if (tab.Groups != null)
				foreach (ALLEDEXGroupDescriptor group in tab.Groups)
				{
					RegisterTemplate(page, group.Template, currentLocation);
					scaling.Add(BuildMaxSize(group, tabId));
					groups.Add(BuildGroup(group, tabId));
				}
			element.Add(scaling, groups);
			return element;
		}

		private XElement BuildMaxSize(ALLEDEXGroupDescriptor group, string tabId)
		{
			string groupId = GroupId(group, tabId);
			return new XElement("MaxSize",
				new XAttribute("Id", groupId + ".MaxSize"),
				new XAttribute("GroupId", groupId),
				new XAttribute("Size", group.Template != null ? group.Template.SizeId : string.Empty));
		}

		private XElement BuildGroup(ALLEDEXGroupDescriptor group, string tabId)
		{
			string groupId = GroupId(group, tabId);
			XElement element = new XElement("Group", new XAttribute("Id", groupId), new XAttribute("Title", group.Title ?? string.Empty));
			if (!string.IsNullOrEmpty(group.Description))
				element.Add(new XAttribute("Description", group.Description));
			if (group.Sequence > 0)
				element.Add(new XAttribute("Sequence", group.Sequence));
			if (group.Template != null)
				element.Add(new XAttribute("Template", group.Template.Id));
			if (group.Image != null && !string.IsNullOrEmpty(group.Image.Url32))
				element.Add(new XAttribute("Image32by32Popup", group.Image.Url32));
			AddCommand(element, "Command", groupId + GetCommandSuffix(), group.CommandJavaScript, group.EnableCommandJavaScript, group);
			XElement controls = new XElement("Controls", new XAttribute("Id", groupId + ".Controls"));
			if (group.Controls != null)
				foreach (ALLEDEXControlDescriptor controlDesc in group.Controls)
				{
					controlDesc.ParentGroup = group;
					controls.Add(BuildControl(controlDesc, groupId, null));
				}
			element.Add(controls);
			return element;
		}

		/// <summary>
		/// Sets the control's namespace and parent menu, builds its menu (so the items' ids are known)
		/// before it writes its attributes, then writes its menu or its section's controls below it.
		/// </summary>
		private XElement BuildControl(ALLEDEXControlDescriptor controlDesc, string nameSpace, ALLEDEXMenuSectionDescriptor parentMenu)
		{
			controlDesc.NameSpace = nameSpace;
			controlDesc.ParentMenu = parentMenu;
			XElement element = new XElement(controlDesc.Tag);
			// A menu's items get their namespaces first: InitialItem is written with the item's FullId.
			XElement menu = controlDesc is IInnerControlsContainer && controlDesc is IMenuContainer ? BuildMenu(controlDesc) : null;
			controlDesc.AddAttributes(element);
			if (controlDesc.Sequence > 0 && element.Attribute("Sequence") == null)
				element.Add(new XAttribute("Sequence", controlDesc.Sequence));
			AddControlCommands(controlDesc);
			if (controlDesc is ALLEDEXGalleryDescriptor)
			{
				// The gallery writes its own buttons; only their commands are collected here.
				foreach (ALLEDEXControlDescriptor button in new[] { controlDesc }.WithDescendants(d => (d as IInnerControlsContainer)?.Controls).Skip(1))
					AddControlCommands(button);
			}
			else if (controlDesc is ALLEDEXMenuSectionDescriptor)
			{
				ALLEDEXMenuSectionDescriptor section = controlDesc as ALLEDEXMenuSectionDescriptor;
				XElement controls = new XElement("Controls", new XAttribute("Id", section.FullId + ".Controls"));
				if (section.Gallery != null)
					controls.Add(BuildControl(section.Gallery, section.FullId, section));
				foreach (ALLEDEXControlDescriptor item in section.Controls)
					controls.Add(BuildControl(item, section.FullId, section));
				element.Add(controls);
			}
			else if (menu != null)
				element.Add(menu);
			return element;
		}

		private XElement BuildMenu(ALLEDEXControlDescriptor controlDesc)
		{
			XElement menu = new XElement("Menu", new XAttribute("Id", controlDesc.FullId + ".Menu"));
			if (((IMenuContainer)controlDesc).MenuMaxWidth > 0)
				menu.Add(new XAttribute("MaxWidth", ((IMenuContainer)controlDesc).MenuMaxWidth));
			IList<ALLEDEXControlDescriptor> items = ((IInnerControlsContainer)controlDesc).Controls;
			if (items != null)
				foreach (ALLEDEXControlDescriptor item in items)
					menu.Add(BuildControl(item, controlDesc.FullId + ".Menu", null));
			return menu;
		}

		private void AddControlCommands(ALLEDEXControlDescriptor c)
		{
			string suffix = GetCommandSuffix();
			if (!string.IsNullOrEmpty(c.CommandJavaScript) || !string.IsNullOrEmpty(c.EnableCommandJavaScript))
				AddCommand(null, null, c.FullId + suffix, c.CommandJavaScript, c.EnableCommandJavaScript, c);
			AddCommand(null, null, c.FullId + "Query" + suffix, c.QueryCommandJavaScript, null, c);
			AddCommand(null, null, c.FullId + "Menu" + suffix, c.MenuCommandJavaScript, null, c);
			AddCommand(null, null, c.FullId + "MenuOpen" + suffix, c.MenuOpenCommandJavaScript, null, c);
			AddCommand(null, null, c.FullId + "MenuClose" + suffix, c.MenuCloseCommandJavaScript, null, c);
			AddCommand(null, null, c.FullId + "PopulateQuery" + suffix, c.PopulateQueryCommandJavaScript, null, c);
			AddCommand(null, null, c.FullId + "Preview" + suffix, c.PreviewCommandJavaScript, null, c);
			AddCommand(null, null, c.FullId + "Revert" + suffix, c.RevertCommandJavaScript, null, c);
			AddCommand(null, null, c.FullId + "PreviewRevert" + suffix, c.PreviewRevertCommandJavaScript, null, c);
		}

		/// <summary>
		/// Records a command with its scripts; with an element, also writes the command attribute
		/// on it (tabs, groups and contextual groups write it here, controls in AddAttributes). In
		/// hidden mode no page component runs the commands, so the custom action carries them.
		/// </summary>
		private void AddCommand(XElement element, string attribute, string commandId, string handler, string enabled, ALLEDEXRibbonDescriptor descriptor)
		{
			if (string.IsNullOrEmpty(handler) && string.IsNullOrEmpty(enabled))
				return;
			if (element != null)
				element.Add(new XAttribute(attribute, commandId));
			ALLEDEXRibbonCommand command = new ALLEDEXRibbonCommand(commandId, handler, enabled, descriptor);
			commands.Add(command);
			if (hiddenMode)
				pendingCommands.Add(command);
		}

		private void RegisterTemplate(Page page, ALLEDEXGroupTemplateDescriptor template, ALLEDEXRibbons location)
		{
			if (template == null || registeredTemplates.IndexOfString(template.Id) > -1)
				return;
			registeredTemplates.Add(template.Id);
			Register(page, "Ribbon.Templates._children", null, XElement.Parse(template.XML), location);
		}

		/// <summary>
		/// Lets OnBeforeRibbonLoad see and change the XML of a component before it is registered on
		/// the page or kept for the custom action; an emptied Xml drops it.
		/// </summary>
		private void Register(Page page, string xmlLocation, object instance, XElement element, ALLEDEXRibbons location)
		{
			if (instance is IADXSPRibbonComponent)
			{
				ALLEDEXBeforeRibbonLoadEventArgs e = new ALLEDEXBeforeRibbonLoadEventArgs(instance as IADXSPRibbonComponent, element.ToString(), location);
				module.DoOnBeforeRegisterRibbonExtension(e);
				if (string.IsNullOrEmpty(e.Xml))
					return;
				element = XElement.Parse(e.Xml);
			}
			if (PageOf(page) == null)
				pendingDefinitions.Add(new KeyValuePair<string, XElement>(xmlLocation, element));
			else
			{
				SPRibbon ribbon = SPRibbon.GetCurrent(PageOf(page));
				if (ribbon != null)
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(element.ToString());
					ribbon.RegisterDataExtension(doc.DocumentElement, xmlLocation);
				}
			}
		}

		/// <summary>
		/// The quick access toolbar of the module, when one was collected for this request or web.
		/// </summary>
		private ALLEDEXRibbonQuickAccessToolbar CreateQuickAccessToolbar(Page page, ALLEDEXRibbons location)
		{
			ALLEDEXRibbonQuickAccessToolbar toolbar = module.AllRibbonControls.Values.OfType<ALLEDEXRibbonQuickAccessToolbar>().FirstOrDefault();
			if (toolbar == null)
				return null;
			ALLEDEXGroupDescriptor qat = toolbar.CreateDescriptor(location) as ALLEDEXGroupDescriptor;
			if (qat == null || qat.Controls.Count == 0)
				return null;
			string qatId = "Ribbon.QAT." + module.GetType().FullName.Replace(".", string.Empty);
			foreach (ALLEDEXControlDescriptor controlDesc in qat.Controls)
				Register(page, "Ribbon.QAT.Controls._children", controlDesc.Instance, BuildControl(controlDesc, qatId, null), location);
			return toolbar;
		}
		#endregion

		#region custom actions
		/// <summary>
		/// Stores what was created without a page since the last call as a user custom action of
		/// the web, one per ribbon location. Nothing pending, nothing stored.
		/// </summary>
		public void CreateCustomAction(Guid featureId, SPWeb web, string itemType, ALLEDEXRegistrationTypes registrationType, ALLEDEXRibbons location, string name = null)
		{
			if (pendingDefinitions.Count == 0)
				return;
			XElement definitions = new XElement("CommandUIDefinitions");
			foreach (var definition in pendingDefinitions)
			{
				XElement def = new XElement("CommandUIDefinition", new XAttribute("Location", definition.Key));
				if (definition.Value != null)
					def.Add(definition.Value);
				definitions.Add(def);
			}
			XElement handlers = new XElement("CommandUIHandlers");
			foreach (ALLEDEXRibbonCommand command in pendingCommands)
			{
				XElement handler = new XElement("CommandUIHandler", new XAttribute("Command", command.Id),
					new XAttribute("CommandAction", "javascript:" + CommandCall(command.Id, command.HandlerStatement)));
				if (!string.IsNullOrEmpty(command.EnabledStatement))
					handler.Add(new XAttribute("EnabledScript", "javascript:" + CommandCall(command.Id, command.EnabledStatement)));
				handlers.Add(handler);
			}
			string extension = new XElement("CommandUIExtension", definitions, handlers).ToString();
			foreach (string actionLocation in GetCustomActionLocations(location))
			{
				SPUserCustomAction action = web.UserCustomActions.Add();
				action.Name = GetCustomActionPrefix(module.GetType(), featureId) + (string.IsNullOrEmpty(name) ? action.Id.ToString("N") : name);
				action.Title = module.GetType().Name;
				action.Location = actionLocation;
				action.Sequence = 1000 + (++customActionCount);
				if (registrationType != ALLEDEXRegistrationTypes.None)
				{
					action.RegistrationType = (SPUserCustomActionRegistrationType)Enum.Parse(typeof(SPUserCustomActionRegistrationType), registrationType.ToString());
					action.RegistrationId = itemType;
				}
				action.CommandUIExtension = extension;
				action.Update();
			}
			pendingDefinitions.Clear();
			pendingCommands.Clear();
		}

		private static string CommandCall(string commandId, string statement)
		{
			return "(function (commandId, properties, sequence) { return " + statement + "; })('" + commandId + "', null, null);";
		}

		/// <summary>
		/// All four locations together are the whole ribbon; otherwise one location per flag.
		/// </summary>
		private static List<string> GetCustomActionLocations(ALLEDEXRibbons location)
		{
			List<string> locations = new List<string>();
			ALLEDEXRibbons all = ALLEDEXRibbons.ListView | ALLEDEXRibbons.NewForm | ALLEDEXRibbons.EditForm | ALLEDEXRibbons.DisplayForm;
			if (location == ALLEDEXRibbons.None || (location & all) == all)
				locations.Add("CommandUI.Ribbon");
			else
				foreach (ALLEDEXRibbons flag in new[] { ALLEDEXRibbons.ListView, ALLEDEXRibbons.NewForm, ALLEDEXRibbons.EditForm, ALLEDEXRibbons.DisplayForm })
					if ((location & flag) > 0)
						locations.Add("CommandUI.Ribbon." + flag.ToString());
			return locations;
		}

		private static string GetCustomActionPrefix(Type moduleType, Guid featureId)
		{
			return moduleType.FullName + "." + featureId.ToString("N") + ".";
		}

		/// <summary>
		/// Deletes every custom action that this module and feature stored in the web.
		/// </summary>
		public static void RemoveCustomAction(SPWeb web, Type moduleType, Guid featureId)
		{
			string prefix = GetCustomActionPrefix(moduleType, featureId);
			foreach (SPUserCustomAction action in web.UserCustomActions.Where(a => a.Name != null && a.Name.StartsWith(prefix)).ToList())
				action.Delete();
		}
		#endregion

		#region scripts
		/// <summary>
		/// Hidden mode: the quick access toolbar gets its own custom action, and the page component
		/// is stored as a ScriptLink custom action (with no postback, since no delegate control
		/// runs).
		/// </summary>
		public void RegisterScripts(SPWeb web, Guid featureId)
		{
			ALLEDEXRibbonQuickAccessToolbar toolbar = CreateQuickAccessToolbar(null, currentLocation);
			if (toolbar != null)
			{
				string type = Utilities.GetIdFromItemType(toolbar.ItemType);
				CreateCustomAction(featureId, web, type, Utilities.GetRegistrationTypeFromItemType(type), toolbar.Ribbons);
			}
			string script = CreatePageComponentScript(module.GetType(), null, false);
			if (string.IsNullOrEmpty(script))
				return;
			SPUserCustomAction include = web.UserCustomActions.Add();
			include.Name = GetCustomActionPrefix(module.GetType(), featureId) + "Include";
			include.Location = "ScriptLink";
			include.Sequence = 1000;
			include.ScriptSrc = "~site" + module.ResourcesRootUrl + module.GetType().Name + ".js";
			include.Update();
			SPUserCustomAction action = web.UserCustomActions.Add();
			action.Name = GetCustomActionPrefix(module.GetType(), featureId) + "Script";
			action.Location = "ScriptLink";
			action.Sequence = 1001;
			action.ScriptBlock = script;
			action.Update();
		}

		/// <summary>
		/// Page request: the quick access toolbar, the module's handler script, the page component
		/// and the submit hook are registered on the page.
		/// </summary>
		public void RegisterScripts(Control control, Type moduleType, bool resetUIState)
		{
			Page page = control.Page;
			CreateQuickAccessToolbar(page, currentLocation);
			ClientScriptManager cs = page.ClientScript;
			// Makes the page render __doPostBack, which the page component calls.
			cs.GetPostBackEventReference(control, string.Empty);
			string script = CreatePageComponentScript(moduleType, control.UniqueID, resetUIState);
			if (string.IsNullOrEmpty(script))
				return;
			cs.RegisterClientScriptInclude(moduleType, moduleType.FullName + ".Handlers", module.ResourcesRootUrl + moduleType.Name + ".js");
			cs.RegisterClientScriptBlock(moduleType, moduleType.FullName + ".PageComponent", script, true);
			if (!string.IsNullOrEmpty(module.OnSubmit))
				cs.RegisterOnSubmitStatement(moduleType, moduleType.FullName + ".OnSubmit",
					moduleType.FullName + ".PageComponent.RibbonDesigner.RaiseEvent('" + module.OnSubmit + "', null);");
		}

		/// <summary>
		/// Writes the client object "&lt;Namespace&gt;.&lt;Type&gt;.PageComponent" with its
		/// RibbonDesigner: the command table, the controls' state (fields in the order
		/// SynchronizeRibbonState reads them), ExecuteCommand, FindControl, the postback to the
		/// delegate control and the state storage. OnBeforeScriptLoad may change or drop it.
		/// </summary>
		private string CreatePageComponentScript(Type moduleType, string postBackTarget, bool resetUIState)
		{
			string fullName = moduleType.FullName;
			StringBuilder sb = new StringBuilder();
			sb.Append("(function () {\r\n");
			sb.Append("  var o = window, parts = '" + fullName + "'.split('.');\r\n");
			sb.Append("  for (var i = 0; i < parts.length; i++) o = o[parts[i]] = o[parts[i]] || function () { };\r\n");
			sb.Append("})();\r\n");
			sb.Append(fullName + ".PageComponent = function () { };\r\n");
			sb.Append(fullName + ".PageComponent.prototype = {\r\n");
			sb.Append("  getId: function () { return '" + fullName + ".PageComponent'; },\r\n");
			sb.Append("  getFocusedCommands: function () { return []; },\r\n");
			sb.Append("  getGlobalCommands: function () { return " + fullName + ".PageComponent.RibbonDesigner.GetCommands(); },\r\n");
			sb.Append("  isFocusable: function () { return false; },\r\n");
			sb.Append("  canHandleCommand: function (commandId) { return " + fullName + ".PageComponent.RibbonDesigner.CanHandleCommand(commandId); },\r\n");
			sb.Append("  handleCommand: function (commandId, properties, sequence) { return " + fullName + ".PageComponent.RibbonDesigner.HandleCommand(commandId, properties, sequence); }\r\n");
			sb.Append("};\r\n");
			sb.Append(fullName + ".PageComponent.RibbonDesigner = {\r\n");
			sb.Append("  autoSaveMode: '" + module.AutoSaveMode.ToString() + "',\r\n");
			sb.Append("  storageKey: '" + fullName + "',\r\n");
			sb.Append("  resetUIState: " + (resetUIState ? "true" : "false") + ",\r\n");
			sb.Append("  isPostBack: " + (module.IsPostBack ? "true" : "false") + ",\r\n");
			// The server event's Result goes in a double-quoted string; Result has turned its quotes
			// into single ones.
			sb.Append("  postBackResult: \"" + module.PostBackResult.Replace("\\", "\\\\") + "\",\r\n");
			sb.Append("  postBackTarget: " + (postBackTarget == null ? "null" : Js(postBackTarget)) + ",\r\n");
			sb.Append("  onInitialize: " + Js(module.OnInitialize) + ",\r\n");
			// commands
			sb.Append("  commands: {\r\n");
			bool first = true;
			foreach (ALLEDEXRibbonCommand command in commands)
			{
				IADXSPRibbonComponent owner = command.Descriptor.Instance as IADXSPRibbonComponent;
				sb.Append(first ? "    " : ",\r\n    ");
				first = false;
				sb.Append(Js(command.Id) + ": { control: " + Js(owner != null ? owner.Id : string.Empty));
				sb.Append(", handler: " + (string.IsNullOrEmpty(command.HandlerStatement) ? "null" : "function (commandId, properties, sequence) { return " + command.HandlerStatement + "; }"));
				sb.Append(", enabled: " + (string.IsNullOrEmpty(command.EnabledStatement) ? "null" : "function (commandId, properties, sequence) { return " + command.EnabledStatement + "; }"));
				sb.Append(" }");
			}
			sb.Append("\r\n  },\r\n");
			// controls
			sb.Append("  controls: {\r\n");
			first = true;
			foreach (System.Collections.DictionaryEntry entry in module.AllRibbonControls)
			{
				IADXSPRibbonComponent component = entry.Value as IADXSPRibbonComponent;
				if (component == null)
					continue;
				sb.Append(first ? "    " : ",\r\n    ");
				first = false;
				sb.Append(Js(component.Id) + ": " + CreateControlState(component));
			}
			sb.Append("\r\n  },\r\n");
			sb.Append(@"  GetCommands: function () { var r = []; for (var id in this.commands) r.push(id); return r; },
  CanHandleCommand: function (commandId) { return this.commands[commandId] != null; },
  HandleCommand: function (commandId, properties, sequence) {
    var command = this.commands[commandId];
    if (command == null || command.handler == null) return false;
    return command.handler(commandId, properties, sequence);
  },
  FindControl: function (id) { return this.controls[id] || null; },
  RaiseEvent: function (name, sender, arg) {
    if (!name) return;
    var owner = " + fullName + @";
    var handler = (typeof (owner) == 'function' && owner.prototype[name]) || window[name];
    if (typeof (handler) == 'function') return handler.call(this, sender, arg);
  },
  ExecuteCommand: function (kind, commandId, properties, sequence, postBack) {
    var command = this.commands[commandId];
    if (command == null) return false;
    var control = this.controls[command.control];
    if (kind == 'EnabledScript') return control == null || control.Enabled;
    if (control != null && properties != null) {
      if (properties.On !== undefined) { control.Pressed = properties.On; control.Checked = properties.On; }
      if (properties.Value !== undefined) { control.Text = properties.Value; control.Value = properties.Value; }
      if (properties.SelectedItemId !== undefined) control.SelectedItemId = properties.SelectedItemId;
      if (properties.Color !== undefined) control.Color = properties.Color;
      if (properties.Rows !== undefined) { control.Rows = properties.Rows; control.Columns = properties.Columns; }
      if (properties.Unit !== undefined) control.UnitName = properties.Unit;
    }
    var events = { Command: 'OnClick', QueryCommand: 'OnStateQuery', MenuOpenCommand: 'OnMenuOpen', MenuCloseCommand: 'OnMenuClose', PreviewCommand: 'OnPreviewOpen', PreviewRevertCommand: 'OnPreviewClose', RevertCommand: 'OnPreviewClose' };
    if (control != null && control.events) this.RaiseEvent(control.events[events[kind]] || (kind == 'Command' ? control.events.OnActivate : null), control, properties);
    this.SaveState();
    if (kind == 'QueryCommand' && control != null && properties != null) { properties.On = control.Pressed; properties.Value = control.Text; }
    if (postBack && kind == 'Command') this.InvokePostBackDelegate(command.control, null);
    return true;
  },
  GetState: function () {
    var r = [];
    for (var id in this.controls) {
      var c = this.controls[id], s = 'id=' + id;
      for (var i = 0; i < c.fields.length; i++) {
        var v = c[c.fields[i]];
        s += '|' + c.fields[i] + '=' + (v === '' || v == null ? 'null' : String(v));
      }
      r.push(s);
    }
    return r;
  },
  InvokePostBackDelegate: function (id, arg) {
    if (this.postBackTarget == null) return;
    var args = this.GetState();
    args.push('id=customPostBackArg|value=' + (arg == null || arg === '' ? 'null' : String(arg)));
    __doPostBack(this.postBackTarget, JSON.stringify({ id: id, args: args }));
  },
  Storage: function () {
    try { return this.autoSaveMode == 'Local' ? window.localStorage : (this.autoSaveMode == 'Session' ? window.sessionStorage : null); } catch (e) { return null; }
  },
  SaveState: function () {
    var storage = this.Storage();
    if (storage == null) return;
    for (var id in this.controls)
      if (this.controls[id].AutoSaveState !== false) this.RaiseEvent(this.controls[id].events.OnBeforeSaveState, this.controls[id]);
    var state = {};
    for (var id in this.controls) if (this.controls[id].AutoSaveState !== false) state[id] = this.controls[id];
    storage.setItem(this.storageKey, JSON.stringify(state));
  },
  LoadState: function () {
    var storage = this.Storage();
    if (storage == null) return;
    if (this.resetUIState) { this.SaveState(); return; }
    var state = JSON.parse(storage.getItem(this.storageKey) || '{}');
    for (var id in state) if (this.controls[id] && this.controls[id].AutoSaveState !== false) for (var f in state[id]) if (f != 'events') this.controls[id][f] = state[id][f];
  },
  Initialize: function () {
    this.LoadState();
    this.RaiseEvent(this.onInitialize, this, this.isPostBack);
  }
};
");
			sb.Append("SP.SOD.executeOrDelayUntilScriptLoaded(function () {\r\n");
			sb.Append("  " + fullName + ".PageComponent.RibbonDesigner.Initialize();\r\n");
			sb.Append("  SP.Ribbon.PageManager.get_instance().addPageComponent(new " + fullName + ".PageComponent());\r\n");
			sb.Append("  SP.SOD.notifyEventAndExecuteWaitingJobs('" + fullName + "');\r\n");
			sb.Append("}, 'sp.ribbon.js');\r\n");
			ALLEDEXBeforeScriptLoadEventArgs e = new ALLEDEXBeforeScriptLoadEventArgs(sb.ToString());
			module.DoOnBeforeRegisterRibbonScript(e);
			return e.Script;
		}

		/// <summary>
		/// The client state of one control: its fields in the order SynchronizeRibbonState reads
		/// them, its JavaScript event handlers, and whether its state is saved.
		/// </summary>
		private static string CreateControlState(IADXSPRibbonComponent c)
		{
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			if (c is ALLEDEXRibbonContextualGroup)
				fields.Add(new KeyValuePair<string, string>("Visible", Bool(c.Visible)));
			else
			{
				fields.Add(new KeyValuePair<string, string>("Enabled", Bool(c.Enabled)));
				string selected = Js(c.SelectedItem != null ? c.SelectedItem.AsRibbon.Id : string.Empty);
				if (c is ALLEDEXRibbonMRUSplitButton || c is ALLEDEXRibbonDropDown)
					fields.Add(new KeyValuePair<string, string>("SelectedItemId", selected));
				else if (c is ALLEDEXRibbonComboBox)
				{
					fields.Add(new KeyValuePair<string, string>("SelectedItemId", selected));
					fields.Add(new KeyValuePair<string, string>("Text", Js(c.Text)));
				}
				else if (c is ALLEDEXRibbonToggleButton || c is ALLEDEXRibbonGalleryButton)
					fields.Add(new KeyValuePair<string, string>("Pressed", Bool(c.Pressed)));
				else if (c is ALLEDEXRibbonTextBox)
					fields.Add(new KeyValuePair<string, string>("Text", Js(c.Text)));
				else if (c is ALLEDEXRibbonCheckBox)
					fields.Add(new KeyValuePair<string, string>("Checked", Bool(c.Checked)));
				else if (c is ALLEDEXRibbonColorPicker)
					fields.Add(new KeyValuePair<string, string>("Color", Js("#" + (c.DisplayColor.ToArgb() & 0xFFFFFF).ToString("X6"))));
				else if (c is ALLEDEXRibbonInsertTable)
				{
					fields.Add(new KeyValuePair<string, string>("Rows", c.Rows.ToString()));
					fields.Add(new KeyValuePair<string, string>("Columns", c.Columns.ToString()));
				}
				else if (c is ALLEDEXRibbonSpinner)
				{
					fields.Add(new KeyValuePair<string, string>("UnitName", Js(c.DefaultUnit != null ? c.DefaultUnit.AsRibbon.Caption : string.Empty)));
					fields.Add(new KeyValuePair<string, string>("Value", c.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				}
			}
			StringBuilder sb = new StringBuilder("{ fields: [" + string.Join(", ", fields.Select(f => Js(f.Key))) + "]");
			foreach (var f in fields)
				sb.Append(", " + f.Key + ": " + f.Value);
			sb.Append(", events: {");
			bool first = true;
			foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(c))
			{
				JavaScriptEventAttribute a = p.Attributes[typeof(JavaScriptEventAttribute)] as JavaScriptEventAttribute;
				if (a == null || !a.IsJavaScriptEvent || p.PropertyType != typeof(string))
					continue;
				string handler = p.GetValue(c) as string;
				if (string.IsNullOrEmpty(handler))
					continue;
				sb.Append((first ? " " : ", ") + p.Name + ": " + Js(handler));
				first = false;
			}
			sb.Append(first ? "}" : " }");
			PropertyDescriptor autoSave = TypeDescriptor.GetProperties(c)["AutoSaveState"];
			if (autoSave != null && autoSave.PropertyType == typeof(bool))
				sb.Append(", AutoSaveState: " + Bool((bool)autoSave.GetValue(c)));
			sb.Append(" }");
			return sb.ToString();
		}
		#endregion

		#region helpers
		private Page PageOf(Page page)
		{
			return page ?? (control != null ? control.Page : null);
		}

		private static string RibbonId(string id)
		{
			return id.StartsWith("Ribbon.") ? id : "Ribbon." + id;
		}

		private static string GroupId(ALLEDEXGroupDescriptor group, string tabId)
		{
			return group.Id.StartsWith("Ribbon.") ? group.Id : tabId + "." + group.Id;
		}

		private static string Bool(bool value)
		{
			return value ? "true" : "false";
		}

		private static string Js(string value)
		{
			if (value == null) return "''";
			return "'" + value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("</", "<\\/") + "'";
		}
		#endregion
	}
}
