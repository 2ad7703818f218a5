// Plays the part of Visual Studio that the designer's JavaScript events need, and no more: the module's project
// (DemoRibbon.cs and DemoRibbonFiles/DemoRibbon.js in a folder, through the DTE stand-in of the wizard host example),
// the event binding service with the module's class, the property grid's double-click on an event (a new handler
// name, then the code shown) and saving and reloading the module's designer code (each component's statements
// written by its designer serializer and read back by it, through a designer serialization manager).
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CSharp;
using WizardHost;

namespace DesignerHost
{
	public partial class DesignerForm
	{
		/// <summary>The module's project, its code file and its script file.</summary>
		public ProjectStandIn Project { get; private set; }
		public ProjectItemStandIn ModuleItem { get; private set; }
		public ProjectItemStandIn ScriptItem { get; private set; }
		public EventBindingService EventBinding { get; private set; }

		/// <summary>
		/// The designer code saved by Save, per component name (what the code file holds between sessions); a form
		/// opened on the same project folder reads it back.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<string, CodeStatementCollection>> savedCode = new Dictionary<string, Dictionary<string, CodeStatementCollection>>();

		/// <summary>Opens the module's project in the folder (a new one when null), writing its files when they aren't there yet.</summary>
		private EnvDTE.ProjectItem OpenModule(string folder)
		{
			folder = folder ?? Path.Combine(Path.GetTempPath(), "DesignerHost-" + Guid.NewGuid().ToString("N"));
			string scripts = Path.Combine(folder, "DemoRibbonFiles");
			Directory.CreateDirectory(scripts);
			string code = Path.Combine(folder, "DemoRibbon.cs");
			if (!File.Exists(code))
				File.WriteAllText(code, "public partial class DemoRibbon : ObroVik.SharePoint.ALLEDEXRibbon\r\n{\r\n}\r\n");
			string script = Path.Combine(scripts, "DemoRibbon.js");
			if (!File.Exists(script))
				File.WriteAllText(script,
					"// The JavaScript event handlers of DemoRibbon: the designer adds each one as\r\n" +
					"// DemoRibbon.prototype.<handler> = function (sender) { ... }\r\n" +
					"function DemoRibbon() { }\r\n" +
					"\r\n" +
					"DemoRibbon.prototype.SayHello = function (sender) {\r\n" +
					"    alert('Hello');\r\n" +
					"}\r\n");
			var dte = new DteStandIn(this);
			// A C# project, its kind as Visual Studio gives it (upper case).
			Project = new ProjectStandIn(dte, folder, "DemoProject", "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");
			dte.SelectedProjects.Add(Project);
			ModuleItem = (ProjectItemStandIn)Project.ProjectItems.AddFromFile(code);
			ScriptItem = (ProjectItemStandIn)Project.ProjectItems.AddFolder("DemoRibbonFiles", EnvDTE.Constants.vsProjectItemKindPhysicalFolder).ProjectItems.AddFromFile(script);
			return ModuleItem;
		}

		/// <summary>The event binding service and the module's class, as Visual Studio gives them to a designer.</summary>
		private void AddEventServices(ServiceContainer services)
		{
			var moduleClass = new CodeTypeDeclaration("DemoRibbon") { IsPartial = true };
			EventBinding = new EventBindingService(Surface) { ModuleClass = moduleClass, ModuleItem = ModuleItem };
			services.AddService(typeof(IEventBindingService), EventBinding);
			services.AddService(typeof(CodeTypeDeclaration), moduleClass);
		}

		/// <summary>
		/// What Visual Studio's property grid does when an event is double-clicked: an event with no handler gets a new
		/// handler name; then the handler's code is shown.
		/// </summary>
		public void DoubleClickEvent(IComponent component, PropertyDescriptor eventProperty)
		{
			var events = (IEventBindingService)Surface.GetService(typeof(IEventBindingService));
			EventDescriptor e = events.GetEvent(eventProperty);
			if (e == null)
				return;
			if (string.IsNullOrEmpty((string)eventProperty.GetValue(component)))
				eventProperty.SetValue(component, events.CreateUniqueMethodName(component, e));
			events.ShowCode(component, e);
		}

		/// <summary>The events tab's property of a component's event, by the name the grid shows.</summary>
		public PropertyDescriptor EventProperty(IComponent component, string displayName)
		{
			var events = (IEventBindingService)Surface.GetService(typeof(IEventBindingService));
			foreach (PropertyDescriptor property in events.GetEventProperties(TypeDescriptor.GetEvents(component)))
				if (property.DisplayName == displayName)
					return property;
			return null;
		}

		/// <summary>After the load: the module's class name for its designer, the saved designer code read back, and the grid's double-click.</summary>
		private void OpenDesignerCode()
		{
			var host = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
			// Mono's site keeps its own services in a private container, asked first.
			var siteServicesField = host.RootComponent.Site.GetType().GetField("_siteSpecificServices", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			var siteServices = (ServiceContainer)siteServicesField.GetValue(host.RootComponent.Site) ?? new ServiceContainer();
			siteServices.AddService(typeof(IDesignerHost), new ModuleHost(host, "DemoRibbon"));
			siteServicesField.SetValue(host.RootComponent.Site, siteServices);
			ReadDesignerCode(host);
			// The property browser is sited in Visual Studio, and its events tab asks the site for the event binding service.
			Grid.Site = new PropertyBrowserSite(Grid, Surface);
			Grid.PropertyTabs.AddTabType(typeof(System.Windows.Forms.Design.EventsTab), PropertyTabScope.Global);
			HookDoubleClick(Grid);
		}

		/// <summary>The grid's views (nested in Mono's property grid) pass a double-click on an entry to DoubleClickEvent.</summary>
		private void HookDoubleClick(Control parent)
		{
			foreach (Control view in parent.Controls)
			{
				view.MouseDoubleClick += (s, e) =>
				{
					GridItem item = Grid.SelectedGridItem;
					if (item != null && item.PropertyDescriptor != null && Grid.SelectedObject is IComponent)
						DoubleClickEvent((IComponent)Grid.SelectedObject, item.PropertyDescriptor);
				};
				HookDoubleClick(view);
			}
		}

		/// <summary>Visual Studio's File > Save (Ctrl+S) on the designer: Save below.</summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.Control | Keys.S))
			{
				Save();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private DesignerSerializationManager CreateSerializationManager()
		{
			var manager = new RecyclingSerializationManager(Surface) { RecycleInstances = true };
			((IDesignerSerializationManager)manager).AddSerializationProvider(new EventSerializationProvider());
			// Visual Studio's CodeDom serializers; Mono gives them only to its CodeDom loader, through a private provider.
			Type codeDomProvider = typeof(CodeDomSerializer).Assembly.GetType("System.ComponentModel.Design.Serialization.CodeDomSerializationProvider");
			((IDesignerSerializationManager)manager).AddSerializationProvider((IDesignerSerializationProvider)codeDomProvider.GetProperty("Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(null, null));
			return manager;
		}

		/// <summary>
		/// Reads the saved designer code back, as Visual Studio's loader does: each component's statements go to its
		/// designer serializer; the creation statement makes a component the module doesn't have yet (the manager
		/// recycles the ones it has), and a component named before its own statements (a new group in its tab's
		/// Controls.Add) is read when the manager asks for its name.
		/// </summary>
		private void ReadDesignerCode(IDesignerHost host)
		{
			Dictionary<string, CodeStatementCollection> code;
			if (!savedCode.TryGetValue(Path.GetDirectoryName(Project.FullName), out code))
				return;
			// The saved code creates every ribbon component it names; one it doesn't name was deleted before the save
			// (destroying it destroys its controls too, so the container is asked again each time).
			IComponent deleted;
			while ((deleted = host.Container.Components.OfType<ObroVik.SharePoint.IADXSPRibbonComponent>().Cast<IComponent>()
				.FirstOrDefault(c => !code.ContainsKey(c.Site.Name))) != null)
				host.DestroyComponent(deleted);
			var unread = new Dictionary<string, CodeStatementCollection>(code);
			DesignerSerializationManager manager = CreateSerializationManager();
			using (manager.CreateSession())
			{
				((IDesignerSerializationManager)manager).Context.Push(new RootContext(new CodeThisReferenceExpression(), host.RootComponent));
				new ModuleClassSerializer().NameFields(manager, host);
				((IDesignerSerializationManager)manager).ResolveName += (s, e) =>
				{
					if (unread.ContainsKey(e.Name))
						e.Value = ReadComponent(manager, unread, e.Name);
				};
				while (unread.Count > 0)
					ReadComponent(manager, unread, unread.Keys.First());
			}
		}

		/// <summary>A component's statements, to the serializer of the type its creation statement ("this.x = new T();") names.</summary>
		private static object ReadComponent(IDesignerSerializationManager manager, Dictionary<string, CodeStatementCollection> unread, string name)
		{
			CodeStatementCollection statements = unread[name];
			unread.Remove(name);
			Type type = manager.GetType(statements.OfType<CodeAssignStatement>().Select(s => s.Right).OfType<CodeObjectCreateExpression>().First().CreateType.BaseType);
			var serializer = (CodeDomSerializer)manager.GetSerializer(type, typeof(CodeDomSerializer));
			return serializer.Deserialize(manager, new CodeStatementCollection(statements));
		}

		/// <summary>
		/// Saves the module's designer code: each component's statements, as its designer serializer writes them, go
		/// to DemoRibbon.Designer.cs; the open documents are saved too.
		/// </summary>
		public string Save()
		{
			var host = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
			var code = new Dictionary<string, CodeStatementCollection>();
			var text = new StringWriter();
			DesignerSerializationManager manager = CreateSerializationManager();
			using (manager.CreateSession())
			{
				((IDesignerSerializationManager)manager).Context.Push(new RootContext(new CodeThisReferenceExpression(), host.RootComponent));
				// As the module's class serializer does first: each component is known by its field, "this.<name>".
				new ModuleClassSerializer().NameFields(manager, host);
				foreach (IComponent component in host.Container.Components)
				{
					if (component == host.RootComponent)
						continue;
					// The ribbon's components; Mono can't write an image list's images.
					if (!(component is ObroVik.SharePoint.IADXSPRibbonComponent))
						continue;
					var serializer = (CodeDomSerializer)((IDesignerSerializationManager)manager).GetSerializer(component.GetType(), typeof(CodeDomSerializer));
					var statements = serializer.Serialize((IDesignerSerializationManager)manager, component) as CodeStatementCollection;
					if (statements == null)
						continue;
					code[component.Site.Name] = statements;
					foreach (CodeStatement statement in statements)
						new CSharpCodeProvider().GenerateCodeFromStatement(statement, text, new CodeGeneratorOptions());
				}
			}
			savedCode[Path.GetDirectoryName(Project.FullName)] = code;
			File.WriteAllText(Path.Combine(Path.GetDirectoryName(Project.FullName), "DemoRibbon.Designer.cs"), text.ToString());
			if (ScriptItem.Document != null)
				ScriptItem.Document.Save(null);
			return text.ToString();
		}
	}

	/// <summary>
	/// The serialization manager as Visual Studio's recycles: a component the container has by the name is taken as it
	/// is, where Mono's manager adds it to the container again (a second designer; a second QAT refused).
	/// </summary>
	public class RecyclingSerializationManager : DesignerSerializationManager
	{
		public RecyclingSerializationManager(IServiceProvider provider) : base(provider) { }

		protected override object CreateInstance(Type type, System.Collections.ICollection arguments, string name, bool addToContainer)
		{
			return (name == null ? null : Container.Components[name]) ?? base.CreateInstance(type, arguments, name, addToContainer);
		}
	}

	/// <summary>The property browser's site: the design surface's services.</summary>
	public class PropertyBrowserSite : ISite
	{
		private readonly IServiceProvider services;
		public PropertyBrowserSite(IComponent component, IServiceProvider services) { Component = component; this.services = services; }
		public IComponent Component { get; private set; }
		public IContainer Container { get { return null; } }
		public bool DesignMode { get { return false; } }
		public string Name { get { return "PropertyBrowser"; } set { } }
		public object GetService(Type serviceType) { return services.GetService(serviceType); }
	}

	/// <summary>The serializer of the module's class: it names each component's field before the components are written.</summary>
	public class ModuleClassSerializer : CodeDomSerializer
	{
		public void NameFields(IDesignerSerializationManager manager, IDesignerHost host)
		{
			foreach (IComponent component in host.Container.Components)
				if (component != host.RootComponent)
				{
					manager.SetName(component, component.Site.Name);
					SetExpression(manager, component, new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), component.Site.Name));
				}
		}
	}

	/// <summary>
	/// The designer host as Visual Studio gives it to the module's designer: RootComponentClassName is the class being
	/// designed ("DemoRibbon"), where Mono's host gives its root component type's assembly-qualified name; everything
	/// else is Mono's host.
	/// </summary>
	public class ModuleHost : IDesignerHost, IServiceContainer
	{
		private readonly IDesignerHost host;
		public ModuleHost(IDesignerHost host, string className) { this.host = host; RootComponentClassName = className; }

		public string RootComponentClassName { get; private set; }
		public bool Loading { get { return host.Loading; } }
		public bool InTransaction { get { return host.InTransaction; } }
		public IContainer Container { get { return host.Container; } }
		public IComponent RootComponent { get { return host.RootComponent; } }
		public string TransactionDescription { get { return host.TransactionDescription; } }
		public event EventHandler Activated { add { host.Activated += value; } remove { host.Activated -= value; } }
		public event EventHandler Deactivated { add { host.Deactivated += value; } remove { host.Deactivated -= value; } }
		public event EventHandler LoadComplete { add { host.LoadComplete += value; } remove { host.LoadComplete -= value; } }
		public event DesignerTransactionCloseEventHandler TransactionClosed { add { host.TransactionClosed += value; } remove { host.TransactionClosed -= value; } }
		public event DesignerTransactionCloseEventHandler TransactionClosing { add { host.TransactionClosing += value; } remove { host.TransactionClosing -= value; } }
		public event EventHandler TransactionOpened { add { host.TransactionOpened += value; } remove { host.TransactionOpened -= value; } }
		public event EventHandler TransactionOpening { add { host.TransactionOpening += value; } remove { host.TransactionOpening -= value; } }
		public void Activate() { host.Activate(); }
		public IComponent CreateComponent(Type componentClass) { return host.CreateComponent(componentClass); }
		public IComponent CreateComponent(Type componentClass, string name) { return host.CreateComponent(componentClass, name); }
		public DesignerTransaction CreateTransaction() { return host.CreateTransaction(); }
		public DesignerTransaction CreateTransaction(string description) { return host.CreateTransaction(description); }
		public void DestroyComponent(IComponent component) { host.DestroyComponent(component); }
		public IDesigner GetDesigner(IComponent component) { return host.GetDesigner(component); }
		public Type GetType(string typeName) { return host.GetType(typeName); }
		public object GetService(Type serviceType) { return host.GetService(serviceType); }
		public void AddService(Type serviceType, object serviceInstance) { ((IServiceContainer)host).AddService(serviceType, serviceInstance); }
		public void AddService(Type serviceType, object serviceInstance, bool promote) { ((IServiceContainer)host).AddService(serviceType, serviceInstance, promote); }
		public void AddService(Type serviceType, ServiceCreatorCallback callback) { ((IServiceContainer)host).AddService(serviceType, callback); }
		public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) { ((IServiceContainer)host).AddService(serviceType, callback, promote); }
		public void RemoveService(Type serviceType) { ((IServiceContainer)host).RemoveService(serviceType); }
		public void RemoveService(Type serviceType, bool promote) { ((IServiceContainer)host).RemoveService(serviceType, promote); }
	}
}
