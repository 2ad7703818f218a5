// Plays SharePoint for the run time, and no more: an in-memory site of two webs, the feature receiver
// called as SharePoint calls it, a list-view page with the delegate control run through the ASP.NET
// page cycle, a postback, and the same in a sandbox (an application domain named "Sandbox...").
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using ObroVik.SharePoint;

namespace SharePointHost
{
	/// <summary>
	/// The ribbon module, as the designer would generate it: a contextual group, a hidden built-in
	/// contextual group, a tab with two groups (button, toggle button, combo box, split button with a menu) and the QAT.
	/// </summary>
	[Guid("5A0E4C51-7F2B-4C1E-9D1A-3C2B1E0F4A77")]
	public class DemoRibbon : ALLEDEXRibbon
	{
		public static string TabCaption = "Demo";
		private IContainer components;
		public DemoRibbon() { InitializeComponent(); }
		public override IContainer GetContainer() { return components; }

		private void InitializeComponent()
		{
			components = new Container();
			var ctx = new ALLEDEXRibbonContextualGroup(components) { Id = "Ctx1", Caption = "Demo tools", Color = ALLEDEXContextualGroupColor.Orange };
			new ALLEDEXRibbonContextualGroup(components) { Id = "HideLibrary", IdMsp = "LibraryTools", Visible = false };
			var tab = new ALLEDEXRibbonTab(components) { Id = "Tab1", Caption = TabCaption, ItemType = "System" };
			var group1 = new ALLEDEXRibbonGroup(components) { Id = "Grp1", Caption = "Actions" };
			var group2 = new ALLEDEXRibbonGroup(components) { Id = "Grp2", Caption = "Choices" };
			var button = new ALLEDEXRibbonButton(components) { Id = "Btn1", Caption = "Say hello", DisplayMode = ALLEDEXControlDisplayMode.Image32AndCaption, OnClick = "btn1Click" };
			var toggle = new ALLEDEXRibbonToggleButton(components) { Id = "Tgl1", Caption = "Bold", DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption };
			var combo = new ALLEDEXRibbonComboBox(components) { Id = "Cmb1", DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption };
			var comboSection = new ALLEDEXRibbonMenuSection(components) { Id = "CmbSec", Caption = "Sizes", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
			var small = new ALLEDEXRibbonButton(components) { Id = "Small", Caption = "Small", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
			var large = new ALLEDEXRibbonButton(components) { Id = "Large", Caption = "Large", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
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
			combo.Controls.Add(comboSection);
			comboSection.Controls.Add(small);
			comboSection.Controls.Add(large);
			split.Controls.Add(splitSection);
			splitSection.Controls.Add(pdf);
			qat.Controls.Add(qatButton);
			var images = new System.Windows.Forms.ImageList();
			images.Images.Add(new System.Drawing.Bitmap(16, 16));
			button.ImageList = images;
			button.Image = 0;

			button.OnAction += (s, e) => e.Result = "Hello from the server (" + e.CustomData + "), Bold pressed: " + toggle.Pressed;
			toggle.OnAction += (s, e) => e.Result = "Bold is " + (e.Pressed ? "on" : "off");
			this.OnAction += (s, e) => e.Result = "Module OnAction for '" + e.ActionId + "' with '" + e.CustomData + "'";
			this.OnLoad += (s, page) => ALLEDEXRibbon.ShowContextualGroup(page, typeof(DemoRibbon), "Ctx1");
			this.OnDeploymentAction += (s, e) => Console.WriteLine("  OnDeploymentAction: " + e.DeploymentAction + (string.IsNullOrEmpty(e.UpgradeActionName) ? "" : " (" + e.UpgradeActionName + ")"));
			this.OnBeforeRibbonLoad += (s, e) => Program.Extensions.Add(e.Control.Id);
			this.OnBeforeScriptLoad += (s, e) => e.Script = "// DemoRibbon page component\r\n" + e.Script;
		}
	}

	public class DemoRibbonFeature : ALLEDEXRibbonFeature
	{
		public DemoRibbonFeature() : base(typeof(DemoRibbon)) { }
	}

	public class DemoRibbonDelegate : ALLEDEXRibbonDelegateControl
	{
		public DemoRibbonDelegate() : base(typeof(DemoRibbon)) { }
	}

	/// <summary>
	/// A list view page: a form holding the delegate control, and the ribbon a master page gives.
	/// Postback data, when given, is what the browser posted.
	/// </summary>
	public class ListViewPage : Page
	{
		private readonly NameValueCollection postData;
		public DemoRibbonDelegate Delegate;
		public SPRibbon Ribbon;

		public ListViewPage(NameValueCollection postData)
		{
			this.postData = postData;
			EnableEventValidation = false;
			EnableViewStateMac = false;
		}

		protected override void FrameworkInitialize()
		{
			base.FrameworkInitialize();
			var form = new HtmlForm { ID = "aspnetForm" };
			Controls.Add(form);
			Delegate = new DemoRibbonDelegate { ID = "RibbonDelegate" };
			form.Controls.Add(Delegate);
			Ribbon = new SPRibbon(this);
		}

		protected override NameValueCollection DeterminePostBackMode()
		{
			return postData;
		}

		public string Run()
		{
			var output = new StringWriter();
			var request = new HttpRequest("AllItems.aspx", "http://intranet/Lists/Tasks/AllItems.aspx", string.Empty);
			request.Browser = new HttpBrowserCapabilities { Capabilities = new System.Collections.Hashtable(StringComparer.OrdinalIgnoreCase) {
				{ "browser", "IE" }, { "javascript", "true" }, { "ecmascriptversion", "3.0" }, { "w3cdomversion", "1.0" }, { "msdomversion", "6.0" }, { "tables", "true" }, { "cookies", "true" } } };
			var context = new HttpContext(request, new HttpResponse(output));
			HttpContext.Current = context;
			try { ((IHttpHandler)this).ProcessRequest(context); }
			finally { HttpContext.Current = null; }
			return output.ToString();
		}
	}

	public static class Program
	{
		public static List<string> Extensions = new List<string>();
		private static readonly Guid TasksFeature = new Guid("00BFEA71-A83E-497E-9BA0-7A5C597D0107");

		public static int Main(string[] args)
		{
			if (args.Length > 0) DemoRibbon.TabCaption = args[0];
			// What an ASP.NET host sets on its application domain: the application's paths.
			AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
			AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
			SPSite site = CreateSite();
			var feature = new SPFeatureReceiverProperties(new SPFeature(site));
			var receiver = new DemoRibbonFeature();

			Console.WriteLine("== R3 feature installed");
			receiver.FeatureInstalled(feature);

			Console.WriteLine("== R1 feature activated on " + site.Url);
			receiver.FeatureActivated(feature);
			PrintWebs(site);

			Console.WriteLine("== R4 page request: list view of Tasks on " + site.RootWeb.Url);
			SPContext.Current = ListContext(site.RootWeb);
			var page = new ListViewPage(null);
			string html = page.Run();
			PrintRibbon(page.Ribbon);
			Console.WriteLine("  OnBeforeRibbonLoad saw: " + string.Join(", ", Extensions));
			PrintScript(html);

			Console.WriteLine("== R5 postback: click on Btn1, with the toggle pressed");
			PrintPostBack("Btn1", "hello");
			Console.WriteLine("== R5 postback: a control id the module does not know");
			PrintPostBack("CustomAction1", "42");

			Console.WriteLine("== R3 feature upgrading, uninstalling");
			receiver.FeatureUpgrading(feature, "AddColumns", new Dictionary<string, string>());

			Console.WriteLine("== R2 feature deactivating");
			receiver.FeatureDeactivating(feature);
			PrintWebs(site);
			receiver.FeatureUninstalling(feature);

			Console.WriteLine("== R7 sandboxed: the same feature in an application domain named Sandbox");
			AppDomain sandbox = AppDomain.CreateDomain("SPUCWorkerProcess Sandbox", null, AppDomain.CurrentDomain.SetupInformation);
			sandbox.DoCallBack(RunSandboxed);
			AppDomain.Unload(sandbox);
			return 0;
		}

		/// <summary>Runs inside the sandbox domain: activation stores the ribbon as custom actions on every web.</summary>
		private static void RunSandboxed()
		{
			SPSite site = CreateSite();
			var feature = new SPFeatureReceiverProperties(new SPFeature(site));
			var receiver = new DemoRibbonFeature();
			receiver.FeatureActivated(feature);
			PrintWebs(site);
			foreach (var action in site.RootWeb.UserCustomActions)
				Console.WriteLine("  --- " + action.Name + " @ " + action.Location + "\r\n" + Shorten(action.CommandUIExtension ?? action.ScriptBlock ?? action.ScriptSrc, 900));
			receiver.FeatureDeactivating(feature);
			Console.WriteLine("  after deactivation:");
			PrintWebs(site);
		}

		private static SPSite CreateSite()
		{
			var site = new SPSite("http://intranet");
			site.AddWeb("/projects");
			foreach (SPWeb web in site.AllWebs)
			{
				web.ListTemplates.Add(new SPListTemplate(TasksFeature, 107));
				var tasks = web.Lists.Add(new SPList(TasksFeature, 107));
				var system = new SPContentType("0x", null);
				var item = new SPContentType("0x01", system);
				tasks.ContentTypes.Add(new SPContentType("0x0108", item));
			}
			return site;
		}

		private static SPContext ListContext(SPWeb web)
		{
			return new SPContext(web) { List = web.Lists[0] };
		}

		private static void PrintPostBack(string controlId, string customArg)
		{
			var post = new NameValueCollection();
			post["__EVENTTARGET"] = "RibbonDelegate";
			post["__EVENTARGUMENT"] = "{\"id\":\"" + controlId + "\",\"args\":[\"id=Btn1|Enabled=true\",\"id=Tgl1|Enabled=true|Pressed=true\",\"id=customPostBackArg|value=" + customArg + "\"]}";
			var page = new ListViewPage(post);
			string html = page.Run();
			string line = html.Split('\n').FirstOrDefault(l => l.Contains("postBackResult:"));
			Console.WriteLine("  server event returned to the client:" + (line ?? " (nothing)").TrimEnd());
		}

		private static void PrintWebs(SPSite site)
		{
			foreach (SPWeb web in site.AllWebs)
			{
				Console.WriteLine("  web " + web.ServerRelativeUrl + ": folders [" + string.Join(", ", web.Folders.Select(f => f.Name + "(" + string.Join(", ", f.Files.Select(x => x.Name + " " + x.Length + "b")) + ")")) + "]");
				Console.WriteLine("    custom actions: " + (web.UserCustomActions.Count == 0 ? "none" : string.Join(", ", web.UserCustomActions.Select(a => a.Location + (a.RegistrationId != null ? " " + a.RegistrationType + "=" + a.RegistrationId : "")))));
			}
		}

		private static void PrintRibbon(SPRibbon ribbon)
		{
			foreach (var extension in ribbon.DataExtensions)
				Console.WriteLine("  RegisterDataExtension @ " + extension.Key + "\r\n" + Shorten(System.Xml.Linq.XElement.Parse(extension.Value.OuterXml).ToString(), 4000));
			Console.WriteLine("  TrimById: " + string.Join(", ", ribbon.TrimmedIds));
			Console.WriteLine("  MakeTabAvailable: " + string.Join(", ", ribbon.AvailableTabs));
			Console.WriteLine("  R6 MakeContextualGroupInitiallyVisible: " + string.Join(", ", ribbon.InitiallyVisibleContextualGroups));
			Console.WriteLine("  ribbon visible: " + ribbon.Visible);
		}

		private static void PrintScript(string html)
		{
			Console.WriteLine("  scripts registered on the page:");
			foreach (System.Text.RegularExpressions.Match script in System.Text.RegularExpressions.Regex.Matches(html, "<script.*?</script>", System.Text.RegularExpressions.RegexOptions.Singleline))
				Console.WriteLine(Shorten(script.Value, 6000));
		}

		private static string Shorten(string text, int max)
		{
			return text.Length <= max ? text : text.Substring(0, max) + "\r\n  ...";
		}
	}
}
