// Plays Visual Studio for the ribbon designer, and no more: a design surface whose loader plays the
// designer's deserializer (the module's InitializeComponent run against the designer's container),
// the services Visual Studio gives a designer (IUIService with the style keys the designer reads,
// menu commands, property-value UI, the OLE service provider, event binding, the module's project through the
// wizard host's DTE stand-in: DesignerForm.Scripts.cs), and the root designer's view with a property grid beside it.
// Start: xvfb-run -a mono build/bin/DesignerHost/Debug/net48/DesignerHost.exe [--exit-after N]
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ObroVik.SharePoint;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace DesignerHost
{
	/// <summary>
	/// The ribbon module, as the designer would generate it: a contextual group, a tab with two groups
	/// (button, toggle button, combo box, text box, split button with a menu), an image list and the QAT.
	/// </summary>
	[Guid("6B1F5D62-8A3C-4D2F-AE2B-4D3C2F1A5B88")]
	public class DemoRibbon : ALLEDEXRibbon
	{
		private IContainer components;
		public DemoRibbon() { InitializeComponent(); }
		public override IContainer GetContainer() { return components; }

		private void InitializeComponent()
		{
			components = new Container();
			InitializeComponent(components);
		}

		/// <summary>The statements of InitializeComponent, run against the given container.</summary>
		internal static void InitializeComponent(IContainer components)
		{
			new ALLEDEXRibbonContextualGroup(components) { Id = "Ctx1", Caption = "Demo tools", Color = ALLEDEXContextualGroupColor.Orange };
			var tab = new ALLEDEXRibbonTab(components) { Id = "Tab1", Caption = "Demo" };
			var group1 = new ALLEDEXRibbonGroup(components) { Id = "Grp1", Caption = "Actions" };
			var group2 = new ALLEDEXRibbonGroup(components) { Id = "Grp2", Caption = "Choices" };
			var images = new ImageList(components);
			images.Images.AddRange(new Image[] { SystemIcons.Information.ToBitmap(), SystemIcons.Warning.ToBitmap(), SystemIcons.Error.ToBitmap() });
			var button = new ALLEDEXRibbonButton(components) { Id = "Btn1", Caption = "Say hello", DisplayMode = ALLEDEXControlDisplayMode.Image32AndCaption, ImageList = images, Image = 0 };
			var toggle = new ALLEDEXRibbonToggleButton(components) { Id = "Tgl1", Caption = "Bold", DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption };
			var combo = new ALLEDEXRibbonComboBox(components) { Id = "Cmb1", DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption };
			var text = new ALLEDEXRibbonTextBox(components) { Id = "Txt1" };
			var split = new ALLEDEXRibbonSplitButton(components) { Id = "Spl1", Caption = "Export", DisplayMode = ALLEDEXControlDisplayMode.Image32AndCaption };
			var splitSection = new ALLEDEXRibbonMenuSection(components) { Id = "SplSec", Caption = "Formats", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
			var pdf = new ALLEDEXRibbonButton(components) { Id = "Pdf", Caption = "PDF", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
			var qat = new ALLEDEXRibbonQuickAccessToolbar(components);
			var qatButton = new ALLEDEXRibbonButton(components) { Id = "QatSave", Caption = "Save", DisplayMode = ALLEDEXControlDisplayMode.Image16Only };
			tab.Controls.Add(group1);
			tab.Controls.Add(group2);
			group1.Controls.Add(button);
			group1.Controls.Add(split);
			group2.Controls.Add(toggle);
			group2.Controls.Add(combo);
			group2.Controls.Add(text);
			split.Controls.Add(splitSection);
			splitSection.Controls.Add(pdf);
			qat.Controls.Add(qatButton);
		}
	}

	/// <summary>
	/// Loads a module as Visual Studio's designer loader does: the root component is the module's base
	/// class, and the module's InitializeComponent statements create the components in the designer's container.
	/// </summary>
	public class ModuleLoader : DesignerLoader
	{
		public override void BeginLoad(IDesignerLoaderHost host)
		{
			host.CreateComponent(typeof(ALLEDEXRibbon), "DemoRibbon");
			DemoRibbon.InitializeComponent(host.Container);
			host.EndLoad("DemoRibbon", true, null);
		}

		public override void Dispose() { }
	}

	/// <summary>Names new components as Visual Studio does: the type name, first letter lower-cased, and the next free number.</summary>
	public class NameCreationService : INameCreationService
	{
		public string CreateName(IContainer container, Type dataType)
		{
			string baseName = char.ToLowerInvariant(dataType.Name[0]) + dataType.Name.Substring(1);
			for (int i = 1; ; i++)
				if (container == null || container.Components[baseName + i] == null)
					return baseName + i;
		}

		public bool IsValidName(string name)
		{
			if (string.IsNullOrEmpty(name) || !char.IsLetter(name[0]) && name[0] != '_')
				return false;
			foreach (char c in name)
				if (!char.IsLetterOrDigit(c) && c != '_')
					return false;
			return true;
		}

		public void ValidateName(string name)
		{
			if (!IsValidName(name))
				throw new ArgumentException("'" + name + "' is not a valid identifier.");
		}
	}

	/// <summary>Resolves type names as Visual Studio does, through the project's references (the run time).</summary>
	public class TypeResolutionService : ITypeResolutionService
	{
		public System.Reflection.Assembly GetAssembly(System.Reflection.AssemblyName name) { return GetAssembly(name, false); }
		public System.Reflection.Assembly GetAssembly(System.Reflection.AssemblyName name, bool throwOnError) { return System.Reflection.Assembly.Load(name); }
		public string GetPathOfAssembly(System.Reflection.AssemblyName name) { return GetAssembly(name).Location; }
		public Type GetType(string name) { return GetType(name, false, false); }
		public Type GetType(string name, bool throwOnError) { return GetType(name, throwOnError, false); }
		public Type GetType(string name, bool throwOnError, bool ignoreCase)
		{
			Type type = Type.GetType(name, false, ignoreCase) ?? typeof(ALLEDEXRibbon).Assembly.GetType(name, false, ignoreCase);
			if (type == null && throwOnError)
				throw new TypeLoadException("The type '" + name + "' is not found.");
			return type;
		}
		public void ReferenceAssembly(System.Reflection.AssemblyName name) { }
	}

	/// <summary>Visual Studio's (Name) property of every component: it renames the component's site.</summary>
	[ProvideProperty("Name", typeof(IComponent))]
	public class NameExtenderProvider : IExtenderProvider
	{
		public bool CanExtend(object extendee) { return extendee is IComponent; }

		[DesignOnly(true), ParenthesizePropertyName(true), MergableProperty(false), Category("Design")]
		public string GetName(IComponent component) { return component.Site == null ? null : component.Site.Name; }
		public void SetName(IComponent component, string name) { component.Site.Name = name; }
	}

	/// <summary>IUIService with the style keys the designer reads.</summary>
	public class UIService : IUIService
	{
		private readonly IWin32Window owner;
		private readonly Hashtable styles = new Hashtable();

		public UIService(IWin32Window owner)
		{
			this.owner = owner;
			styles["DialogFont"] = Control.DefaultFont;
			styles["HighlightColor"] = SystemColors.Highlight;
			styles["VsColorDesignerTray"] = SystemColors.Control;
			styles["VsColorToolWindowBorder"] = SystemColors.ControlDark;
			styles["VsToolWindowRenderer"] = new ToolStripProfessionalRenderer();
		}

		public IDictionary Styles { get { return styles; } }
		public bool CanShowComponentEditor(object component) { return false; }
		public IWin32Window GetDialogOwnerWindow() { return owner; }
		public void SetUIDirty() { }
		public bool ShowComponentEditor(object component, IWin32Window parent) { return false; }
		public DialogResult ShowDialog(Form form) { return form.ShowDialog(owner); }
		public void ShowError(string message) { MessageBox.Show(owner, message); }
		public void ShowError(Exception ex) { MessageBox.Show(owner, ex.Message); }
		public void ShowError(Exception ex, string message) { MessageBox.Show(owner, message); }
		public void ShowMessage(string message) { MessageBox.Show(owner, message); }
		public void ShowMessage(string message, string caption) { MessageBox.Show(owner, message, caption); }
		public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons) { return MessageBox.Show(owner, message, caption, buttons); }
		public bool ShowToolWindow(Guid toolWindow) { return false; }
	}

	/// <summary>The property-value UI service: the handlers the designer adds give the glyphs of a property.</summary>
	public class PropertyValueUIService : IPropertyValueUIService
	{
		private PropertyValueUIHandler handlers;
		public event EventHandler PropertyUIValueItemsChanged;
		public void AddPropertyValueUIHandler(PropertyValueUIHandler newHandler) { handlers += newHandler; }
		public void RemovePropertyValueUIHandler(PropertyValueUIHandler newHandler) { handlers -= newHandler; }
		public void NotifyPropertyValueUIItemsChanged() { if (PropertyUIValueItemsChanged != null) PropertyUIValueItemsChanged(this, EventArgs.Empty); }
		public PropertyValueUIItem[] GetPropertyUIValueItems(ITypeDescriptorContext context, PropertyDescriptor propDesc)
		{
			var items = new ArrayList();
			if (handlers != null) handlers(context, propDesc, items);
			return (PropertyValueUIItem[])items.ToArray(typeof(PropertyValueUIItem));
		}
	}

	/// <summary>The OLE service provider: answers from the design surface's services.</summary>
	public class OleServiceProvider : IOleServiceProvider
	{
		public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
		{
			ppvObject = IntPtr.Zero;
			return unchecked((int)0x80004002); // E_NOINTERFACE
		}
	}

	public partial class DesignerForm : Form
	{
		public readonly DesignSurface Surface;
		public readonly PropertyGrid Grid;
		public readonly Control View;

		public DesignerForm(string projectFolder = null)
		{
			Text = "DemoRibbon.cs [Design]";
			Size = new Size(1100, 700);
			var services = new ServiceContainer();
			// Mono's DesignerHost finds a root designer only when the [Designer] base type is named by its full or
			// assembly-qualified name; ALLEDEXRibbon names it "System.ComponentModel.Design.IRootDesigner, System".
			TypeDescriptor.AddAttributes(typeof(ALLEDEXRibbon), new DesignerAttribute("ObroVik.SharePoint.Design.SPModuleDesigner, ObroVik.SharePoint.Design", typeof(IRootDesigner)));
			Surface = new DesignSurface(services);
			var item = OpenModule(projectFolder);
			services.AddService(typeof(IUIService), new UIService(this));
			var menuCommands = new MenuCommandService(Surface);
			services.AddService(typeof(IMenuCommandService), menuCommands);
			services.AddService(typeof(INameCreationService), new NameCreationService());
			services.AddService(typeof(ITypeResolutionService), new TypeResolutionService());
			services.AddService(typeof(IPropertyValueUIService), new PropertyValueUIService());
			services.AddService(typeof(IOleServiceProvider), new OleServiceProvider());
			services.AddService(typeof(EnvDTE.ProjectItem), item);
			AddEventServices(services);
			((IExtenderProviderService)Surface.GetService(typeof(IExtenderProviderService))).AddExtenderProvider(new NameExtenderProvider());
			Surface.BeginLoad(new ModuleLoader());
			if (Surface.LoadErrors.Count > 0)
				foreach (object error in Surface.LoadErrors) Console.Error.WriteLine(error);

			// Visual Studio shows the root designer's verbs in the property grid and the context menu.
			var host = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
			foreach (DesignerVerb verb in host.GetDesigner(host.RootComponent).Verbs)
				menuCommands.AddVerb(verb);
			var selection = (ISelectionService)Surface.GetService(typeof(ISelectionService));
			// Visual Studio's Delete command: the selected components are destroyed as one undoable step.
			menuCommands.AddCommand(new MenuCommand((s, e) =>
			{
				using (DesignerTransaction transaction = host.CreateTransaction("Delete"))
				{
					foreach (IComponent component in new ArrayList(selection.GetSelectedComponents()))
						if (component != host.RootComponent)
							host.DestroyComponent(component);
					transaction.Commit();
				}
			}, StandardCommands.Delete));

			Grid = new PropertyGrid { Dock = DockStyle.Right, Width = 320 };
			View = (Control)Surface.View;
			View.Dock = DockStyle.Fill;
			Controls.Add(Grid);
			OpenDesignerCode();
			selection.SelectionChanged += (s, e) => Grid.SelectedObjects = new ArrayList(selection.GetSelectedComponents()).ToArray();
			Grid.SelectedObject = host.RootComponent;
			// Visual Studio shows the designer's view in an open window; then the user clicks the
			// module's tab in the component tray.
			Shown += (s, e) =>
			{
				Controls.Add(View);
				View.BringToFront();
				foreach (IComponent component in host.Container.Components)
					if (component is ALLEDEXRibbonTab)
					{
						selection.SetSelectedComponents(new[] { component });
						break;
					}
			};
		}
	}

	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			var form = new DesignerForm();
			int at = Array.IndexOf(args, "--exit-after");
			if (at >= 0 && at + 1 < args.Length)
			{
				var timer = new Timer { Interval = int.Parse(args[at + 1]) * 1000 };
				timer.Tick += (s, e) => { timer.Stop(); form.Close(); };
				timer.Start();
			}
			Application.Run(form);
			form.Surface.Dispose();
		}
	}
}
