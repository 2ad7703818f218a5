using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Xunit;

namespace ObroVik.SharePoint.Tests
{
	/// <summary>A module with a contextual group, a tab with a button and a toggle button, and the QAT.</summary>
	[System.Runtime.InteropServices.Guid("0C1D2E3F-4A5B-6C7D-8E9F-A0B1C2D3E4F5")]
	public class TestRibbon : ALLEDEXRibbon
	{
		public static string Caption = "Tests";
		public static List<string> Log = new List<string>();
		public static bool PostBacks = true;
		public static string ItemType = "System";
		private IContainer components = new Container();

		public TestRibbon()
		{
			AllowPostBacks = PostBacks;
			new ALLEDEXRibbonContextualGroup(components) { Id = "Ctx1", Caption = "Tools" };
			var tab = new ALLEDEXRibbonTab(components) { Id = "Tab1", Caption = Caption, ItemType = ItemType };
			var group = new ALLEDEXRibbonGroup(components) { Id = "Grp1", Caption = "Group", Sequence = 20 };
			var pick = new ALLEDEXRibbonGroup(components) { Id = "Pick", Caption = "Pick" };
			var status = new ALLEDEXRibbonDropDown(components) { Id = "Status", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
			var size = new ALLEDEXRibbonComboBox(components) { Id = "Size", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
			status.Controls.Add(States(out var open));
			status.SelectedItem = open;
			size.Controls.Add(States(out open));
			size.SelectedItem = open;
			pick.Controls.Add(status);
			pick.Controls.Add(size);
			tab.Controls.Add(pick);
			var button = new ALLEDEXRibbonButton(components) { Id = "Btn1", Caption = "Go", DisplayMode = ALLEDEXControlDisplayMode.Image32AndCaption };
			var toggle = new ALLEDEXRibbonToggleButton(components) { Id = "Tgl1", Caption = "Bold", DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption };
			var qat = new ALLEDEXRibbonQuickAccessToolbar(components);
			qat.Controls.Add(new ALLEDEXRibbonButton(components) { Id = "QatSave", Caption = "Save", DisplayMode = ALLEDEXControlDisplayMode.Image16Only });
			tab.Controls.Add(group);
			group.Controls.Add(button);
			group.Controls.Add(toggle);
			var images = new System.Windows.Forms.ImageList();
			images.Images.Add(new System.Drawing.Bitmap(16, 16));
			button.ImageList = images;
			button.Image = 0;
			button.OnAction += (s, e) => e.Result = "pressed=" + toggle.Pressed;
			size.OnAction += (s, e) => { e.Result = "text=" + e.Text; e.SelectedItem = null; };
			OnAction += (s, e) => e.Result = "module:" + e.ActionId + ":" + e.CustomData;
			OnLoad += (s, page) => ShowContextualGroup(page, typeof(TestRibbon), "Ctx1");
			OnDeploymentAction += (s, e) => Log.Add(e.DeploymentAction.ToString());
			OnBeforeRibbonLoad += (s, e) => e.Xml = e.Xml.Replace("LabelText=\"Go\"", "LabelText=\"Go!\"");
			OnBeforeScriptLoad += (s, e) => e.Script = "/*hooked*/" + e.Script;
		}

		private ALLEDEXRibbonMenuSection States(out ALLEDEXRibbonButton open)
		{
			var section = new ALLEDEXRibbonMenuSection(components) { Id = "States", Caption = "States", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly };
			section.Controls.Add(open = new ALLEDEXRibbonButton(components) { Id = "Open", Caption = "Open", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly });
			section.Controls.Add(new ALLEDEXRibbonButton(components) { Id = "Closed", Caption = "Closed", DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly });
			return section;
		}

		public override IContainer GetContainer() { return components; }
	}

	public class TestRibbonFeature : ALLEDEXRibbonFeature { public TestRibbonFeature() : base(typeof(TestRibbon)) { } }
	public class TestRibbonDelegate : ALLEDEXRibbonDelegateControl { public TestRibbonDelegate() : base(typeof(TestRibbon)) { } }

	public class TestPage : Page
	{
		private readonly NameValueCollection postData;
		public SPRibbon Ribbon;
		public TestPage(NameValueCollection postData) { this.postData = postData; EnableEventValidation = false; }
		protected override void FrameworkInitialize()
		{
			base.FrameworkInitialize();
			var form = new HtmlForm { ID = "form" };
			Controls.Add(form);
			form.Controls.Add(new TestRibbonDelegate { ID = "Delegate" });
			Ribbon = new SPRibbon(this);
		}
		protected override NameValueCollection DeterminePostBackMode() { return postData; }
	}

	public class RibbonRunTimeTests
	{
		private readonly SPSite site = new SPSite("http://test");
		private readonly SPFeatureReceiverProperties properties;

		public RibbonRunTimeTests()
		{
			TestRibbon.Log.Clear();
			TestRibbon.Caption = "Tests";
			TestRibbon.PostBacks = true;
			TestRibbon.ItemType = "System";
			site.AddWeb("/sub");
			var template = Guid.NewGuid();
			var web = site.RootWeb;
			web.ListTemplates.Add(new SPListTemplate(template, 100));
			var list = web.Lists.Add(new SPList(template, 100));
			list.ContentTypes.Add(new SPContentType("0x01", new SPContentType("0x", null)));
			properties = new SPFeatureReceiverProperties(new SPFeature(site));
			AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
			AppDomain.CurrentDomain.SetData(".hostingInstallDir", System.IO.Path.GetDirectoryName(typeof(object).Assembly.Location));
		}

		private TestPage Request(NameValueCollection postData)
		{
			SPContext.Current = new SPContext(site.RootWeb) { List = site.RootWeb.Lists[0] };
			var page = new TestPage(postData);
			var request = new HttpRequest("AllItems.aspx", "http://test/Lists/Items/AllItems.aspx", string.Empty);
			request.Browser = new HttpBrowserCapabilities { Capabilities = new System.Collections.Hashtable(StringComparer.OrdinalIgnoreCase) { { "browser", "IE" }, { "ecmascriptversion", "3.0" }, { "w3cdomversion", "1.0" }, { "msdomversion", "6.0" } } };
			var output = new System.IO.StringWriter();
			var context = new HttpContext(request, new HttpResponse(output));
			HttpContext.Current = context;
			try { ((IHttpHandler)page).ProcessRequest(context); }
			finally { HttpContext.Current = null; }
			Html = output.ToString();
			return page;
		}
		private string Html;

		private TestPage PostBack(string controlId, params string[] args)
		{
			var post = new NameValueCollection();
			post["__EVENTTARGET"] = "Delegate";
			post["__EVENTARGUMENT"] = "{\"id\":\"" + controlId + "\",\"args\":[" + string.Join(",", args.Select(a => "\"" + a + "\"")) + "]}";
			return Request(post);
		}

		[Fact]
		public void R1_Activation_UploadsImagesAndStoresTheContextualGroup()
		{
			new TestRibbonFeature().FeatureActivated(properties);
			var folder = site.RootWeb.Folders["TestRibbonFiles"];
			Assert.True(folder.Exists);
			Assert.Equal("Btn1.png", folder.Files.Single().Name);
			var action = site.RootWeb.UserCustomActions.Single();
			Assert.Equal("CommandUI.Ribbon", action.Location);
			Assert.Contains("Id=\"Ribbon.ObroVikSharePointTestsTestRibbon_Ctx1\"", action.CommandUIExtension);
			Assert.Equal(new[] { "Activated" }, TestRibbon.Log);
		}

		[Fact]
		public void R2_Deactivation_RemovesFolderAndCustomActions()
		{
			var feature = new TestRibbonFeature();
			feature.FeatureActivated(properties);
			site.RootWeb.UserCustomActions.Add().Update(); // someone else's action stays
			feature.FeatureDeactivating(properties);
			Assert.False(site.RootWeb.Folders["TestRibbonFiles"].Exists);
			Assert.Single(site.RootWeb.UserCustomActions);
		}

		[Fact]
		public void R3_InstallUpgradeUninstall_RaiseOnDeploymentAction()
		{
			var feature = new TestRibbonFeature();
			feature.FeatureInstalled(properties);
			feature.FeatureUpgrading(properties, "Up", new Dictionary<string, string>());
			feature.FeatureUninstalling(properties);
			Assert.Equal(new[] { "Installed", "Upgrading", "Uninstaling" }, TestRibbon.Log);
		}

		[Fact]
		public void R4_PageRequest_RegistersTabQatAndScriptThroughTheHooks()
		{
			TestRibbon.Caption = "Renamed";
			var ribbon = Request(null).Ribbon;
			var tab = ribbon.DataExtensions.Single(d => d.Key == "Ribbon.Tabs._children").Value;
			Assert.Equal("Renamed", tab.Attributes["Title"].Value);
			Assert.Contains("LabelText=\"Go!\"", tab.OuterXml);
			Assert.Contains("Id=\"Ribbon.ObroVikSharePointTestsTestRibbon_Tab1.Grp1.Btn1\"", tab.OuterXml);
			Assert.Contains(ribbon.DataExtensions, d => d.Key == "Ribbon.QAT.Controls._children" && d.Value.OuterXml.Contains("QatSave"));
			Assert.Contains("Ribbon.ObroVikSharePointTestsTestRibbon_Tab1", ribbon.AvailableTabs);
			Assert.Contains("/*hooked*/", Html);
			Assert.Contains("'Ribbon.ObroVikSharePointTestsTestRibbon_Tab1.Grp1.Btn1Command': { control: 'Btn1'", Html);
		}

		[Fact]
		public void R4_MenuInitialItemHasItsFullIdAndOnlyASetGroupSequenceIsWritten()
		{
			var tab = Request(null).Ribbon.DataExtensions.Single(d => d.Key == "Ribbon.Tabs._children").Value;
			const string tabId = "Ribbon.ObroVikSharePointTestsTestRibbon_Tab1.", pick = tabId + "Pick.";
			Assert.Equal("20", tab.SelectSingleNode("Groups/Group[@Id='" + tabId + "Grp1']/@Sequence").Value);
			var group = tab.SelectSingleNode("Groups/Group[@Id='" + tabId + "Pick']");
			Assert.Null(group.Attributes["Sequence"]);
			foreach (string id in new[] { "Status", "Size" })
			{
				var control = (System.Xml.XmlElement)group.SelectSingleNode("Controls/*[@Id='" + pick + id + "']");
				Assert.Equal(pick + id + ".Menu.States.Open", control.GetAttribute("InitialItem"));
				Assert.NotNull(control.SelectSingleNode(".//Button[@Id='" + pick + id + ".Menu.States.Open']"));
			}
		}

		[Fact]
		public void R4_TabOfAnotherListType_IsLeftOffThePage()
		{
			TestRibbon.ItemType = "101";
			var ribbon = Request(null).Ribbon;
			Assert.DoesNotContain(ribbon.DataExtensions, d => d.Key == "Ribbon.Tabs._children");
			Assert.Contains(ribbon.DataExtensions, d => d.Key == "Ribbon.QAT.Controls._children");
		}

		[Fact]
		public void R5_PostBack_SyncsStateRunsTheServerEventAndFallsBackToOnAction()
		{
			PostBack("Btn1", "id=Tgl1|Enabled=true|Pressed=true", "id=customPostBackArg|value=null");
			Assert.Contains("postBackResult: \"pressed=True\"", Html);
			PostBack("Unknown", "id=customPostBackArg|value=42");
			Assert.Contains("postBackResult: \"module:Unknown:42\"", Html);
		}

		[Fact]
		public void R5_ComboBoxPostBack_KeepsTextWithNullInsideAndAHandlerMayClearTheSelection()
		{
			PostBack("Size", "id=Size|Enabled=true|SelectedItemId=Open|Text=annulled");
			Assert.Contains("postBackResult: \"text=annulled\"", Html);
		}

		[Fact]
		public void R6_ShowContextualGroup_MakesItVisibleOnServerAndClient()
		{
			var ribbon = Request(null).Ribbon;
			Assert.Contains("Ribbon.ObroVikSharePointTestsTestRibbon_Ctx1", ribbon.InitiallyVisibleContextualGroups);
			Assert.Contains("RibbonDesigner.FindControl('Ctx1')", Html);
		}

		[Fact]
		public void R7_WithoutPostBacks_TheRibbonIsStoredAsCustomActionsAndRemovedAgain()
		{
			TestRibbon.PostBacks = false;
			var feature = new TestRibbonFeature();
			feature.FeatureActivated(properties);
			var actions = site.RootWeb.UserCustomActions.ToList();
			var tab = actions.Single(a => a.CommandUIExtension != null && a.CommandUIExtension.Contains("Ribbon.Tabs._children"));
			Assert.Equal("CommandUI.Ribbon.ListView", tab.Location);
			Assert.Equal(SPUserCustomActionRegistrationType.ContentType, tab.RegistrationType);
			Assert.Equal("0x", tab.RegistrationId);
			Assert.Contains("CommandUIHandler Command=\"Ribbon.ObroVikSharePointTestsTestRibbon_Tab1.Grp1.Btn1Command\"", tab.CommandUIExtension);
			Assert.Contains(actions, a => a.Location == "ScriptLink" && a.ScriptBlock != null && a.ScriptBlock.StartsWith("/*hooked*/"));
			feature.FeatureDeactivating(properties);
			Assert.Empty(site.RootWeb.UserCustomActions);
		}
	}
}
