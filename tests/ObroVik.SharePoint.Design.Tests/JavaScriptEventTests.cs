using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DesignerHost;
using WizardHost;
using Xunit;

namespace ObroVik.SharePoint.Design.Tests
{
	/// <summary>
	/// Job D9, from the designer host example (examples/DesignerHost): a button's JavaScript events in the events tab,
	/// their handlers in DemoRibbonFiles/DemoRibbon.js, and the bindings in the designer code.
	/// </summary>
	public class JavaScriptEventTests : IDisposable
	{
		private readonly System.Collections.Generic.Dictionary<string, object> savedSettings = DesignerJobTests.SaveSettings();
		private readonly System.Collections.Generic.List<DesignerForm> opened = new System.Collections.Generic.List<DesignerForm>();

		public void Dispose()
		{
			foreach (DesignerForm form in opened)
			{
				form.Surface.Dispose();
				string folder = Path.GetDirectoryName(form.Project.FullName);
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
			}
			DesignerJobTests.RestoreSettings(savedSettings);
		}

		private static ALLEDEXRibbonButton Button(DesignerForm form)
		{
			var host = (IDesignerHost)form.Surface.GetService(typeof(IDesignerHost));
			return host.Container.Components.OfType<ALLEDEXRibbonButton>().First(b => b.Id == "Btn1");
		}

		private static TextDocumentStandIn Script(DesignerForm form)
		{
			return ((DocumentStandIn)form.ScriptItem.Document).TextDocument;
		}

		private static Control Find(Control parent, string typeName)
		{
			foreach (Control child in parent.Controls)
			{
				Control found = child.GetType().Name == typeName ? child : Find(child, typeName);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>As a user: selects the component, opens the grid's events tab and double-clicks the event's entry.</summary>
		private static void DoubleClickInGrid(DesignerForm form, IComponent component, string eventName)
		{
			((ISelectionService)form.Surface.GetService(typeof(ISelectionService))).SetSelectedComponents(new[] { component });
			Application.DoEvents();
			PropertyTab events = form.Grid.PropertyTabs.Cast<PropertyTab>().First(t => t is EventsTab);
			typeof(PropertyGrid).GetMethod("SelectPropertyTab", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Grid, new object[] { events });
			Application.DoEvents();
			GridItem root = form.Grid.SelectedGridItem;
			while (root.Parent != null)
				root = root.Parent;
			root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).First(g => g.Label == eventName).Select();
			Control view = Find(form.Grid, "PropertyGridView");
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { EventArgs.Empty });
			typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 10, 10, 0) });
			Application.RaiseIdle(EventArgs.Empty);
		}

		private DesignerForm Open(string folder = null)
		{
			var form = new DesignerForm(folder);
			opened.Add(form);
			form.Show();
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void D9_DoubleClickingAJavaScriptEventAddsAHandlerStubToTheScriptAndShowsIt()
		{
			using (DesignerForm form = Open())
			{
				DoubleClickInGrid(form, Button(form), "OnClick");
				string[] lines = Script(form).Text.Split(new[] { "\r\n" }, StringSplitOptions.None);
				int stub = Array.IndexOf(lines, "DemoRibbon.prototype.aLLEDEXRibbonButton1OnClick_EventHandler = function (sender) {") + 1;
				Assert.True(stub > 0);
				Assert.Equal(new[] { "", "}" }, lines.Skip(stub).Take(2).ToArray());
				// The script is shown with the caret in the handler's body.
				Assert.Equal(form.ScriptItem.get_FileNames(1), ((DteStandIn)form.Project.DTE).OpenedFiles.Last());
				Assert.Equal(stub + 1, Script(form).Caret.CurrentLine);
				form.Close();
			}
		}

		[Fact]
		public void D9_DoubleClickingAServerEventNotSupportedInSandboxesCommentsItsNewHandler()
		{
			using (DesignerForm form = Open())
			{
				DoubleClickInGrid(form, Button(form), "OnAction");
				string code = ((DocumentStandIn)form.ModuleItem.Document).TextDocument.Text;
				Assert.Contains("private void aLLEDEXRibbonButton1_OnAction(System.Object sender, ObroVik.SharePoint.ALLEDEXButtonActionEventArgs e)\r\n    {\r\n// This event is not supported in sandboxed solutions.\r\n    }", code);
				form.Close();
			}
		}

		[Fact]
		public void D9_PickingAnExistingHandlerBindsItWithoutANewStub()
		{
			using (DesignerForm form = Open())
			{
				ALLEDEXRibbonButton button = Button(form);
				PropertyDescriptor onClick = form.EventProperty(button, "OnClick");
				onClick.SetValue(button, "SayHello");
				Assert.Equal("SayHello", onClick.GetValue(button));
				Assert.Single(Regex.Matches(Script(form).Text, @"DemoRibbon\.prototype\.SayHello ="));
				Assert.Contains("this.aLLEDEXRibbonButton1.OnClick = \"SayHello\";", form.Save());
				form.Close();
			}
		}

		[Fact]
		public void D9_RenamingAHandlerReplacesItsEmptyStubAndClearingRemovesIt()
		{
			using (DesignerForm form = Open())
			{
				ALLEDEXRibbonButton button = Button(form);
				PropertyDescriptor onClick = form.EventProperty(button, "OnClick");
				onClick.SetValue(button, "Greet");
				onClick.SetValue(button, "Welcome");
				Assert.DoesNotContain("prototype.Greet", Script(form).Text);
				Assert.Contains("DemoRibbon.prototype.Welcome = function (sender) {", Script(form).Text);
				onClick.SetValue(button, null);
				Assert.DoesNotContain("prototype.Welcome", Script(form).Text);
				form.Close();
			}
		}

		[Fact]
		public void D9_ClearingAnIndentedHandlerLeavesTheNextOneWhole()
		{
			using (DesignerForm form = Open())
			{
				ALLEDEXRibbonButton button = Button(form);
				PropertyDescriptor onClick = form.EventProperty(button, "OnClick");
				onClick.SetValue(button, "SayHello");
				Script(form).EndPoint.CreateEditPoint().Insert("\r\n    DemoRibbon.prototype.A = function (sender) {\r\n    };\r\n    DemoRibbon.prototype.B = function (sender) {\r\n    };\r\n");
				onClick.SetValue(button, "A");
				onClick.SetValue(button, null);
				Assert.DoesNotContain("prototype.A", Script(form).Text);
				Assert.Contains("\r\n    DemoRibbon.prototype.B = function (sender) {\r\n    };", Script(form).Text);
				form.Close();
			}
		}

		[Fact]
		public void D9_AnEmptyHandlerNameUnbindsTheEventKeepsTheHandlersCodeAndSavesNoBinding()
		{
			using (DesignerForm form = Open())
			{
				ALLEDEXRibbonButton button = Button(form);
				PropertyDescriptor onClick = form.EventProperty(button, "OnClick");
				onClick.SetValue(button, "SayHello");
				// What the grid does with the text the user typed: the event's converter turns "" into no handler.
				Assert.Null(onClick.Converter.ConvertFrom(""));
				onClick.SetValue(button, onClick.Converter.ConvertFrom(""));
				Assert.Null(onClick.GetValue(button));
				Assert.Contains("alert('Hello');", Script(form).Text);
				Assert.DoesNotContain(".OnClick =", form.Save());
				form.Close();
			}
		}

		/// <summary>As a user: opens the bottom pane if it is minimized, selects the node in its tree and clicks the item of its context menu.</summary>
		private static void AddInPane(DesignerForm form, string node, string item)
		{
			var pane = (ObroVik.Design.DesignerPaneManager)Find(form.View, "DesignerPaneManager");
			if (pane.CurrentState != ObroVik.Design.DesignerPaneManager.DPState.Expanded)
				typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pane.HeaderPanel.Controls["HeaderImage"], new object[] { EventArgs.Empty });
			var tree = (TreeView)Find(pane, "TreeView");
			tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Concat(new[] { n })).First(n => n.Text == node);
			for (int i = 0; i < 20; i++, System.Threading.Thread.Sleep(10))
				Application.DoEvents();
			tree.ContextMenuStrip.Items[item].PerformClick();
			for (int i = 0; i < 20; i++, System.Threading.Thread.Sleep(10))
				Application.DoEvents();
		}

		[Fact]
		public void D9_SavingAndReloadingTheModuleKeepsItsNewComponentsAndBindings()
		{
			string folder;
			using (DesignerForm form = Open())
			{
				AddInPane(form, "Demo", "ALLEDEXRibbonGroup");
				var host = (IDesignerHost)form.Surface.GetService(typeof(IDesignerHost));
				ALLEDEXRibbonGroup group = host.Container.Components.OfType<ALLEDEXRibbonGroup>().Last();
				AddInPane(form, group.Caption, "ALLEDEXRibbonButton");
				var button = (ALLEDEXRibbonButton)group.Controls[0];
				TypeDescriptor.GetProperties(button)["Caption"].SetValue(button, "Export all");
				form.EventProperty(button, "OnClick").SetValue(button, "SayHello");
				host.DestroyComponent(host.Container.Components.OfType<ALLEDEXRibbonSplitButton>().Single());
				form.Save();
				folder = Path.GetDirectoryName(form.Project.FullName);
				form.Close();
			}
			using (DesignerForm form = Open(folder))
			{
				var host = (IDesignerHost)form.Surface.GetService(typeof(IDesignerHost));
				ALLEDEXRibbonTab tab = host.Container.Components.OfType<ALLEDEXRibbonTab>().Single();
				var button = (ALLEDEXRibbonButton)((ALLEDEXRibbonGroup)tab.Controls[2]).Controls[0];
				Assert.Equal("Export all", button.Caption);
				Assert.Equal("SayHello", form.EventProperty(button, "OnClick").GetValue(button));
				Assert.Equal("SayHello", button.OnClick);
				Assert.Empty(host.Container.Components.OfType<ALLEDEXRibbonSplitButton>());
				Assert.Empty(host.Container.Components.OfType<ALLEDEXRibbonMenuSection>());
				form.Close();
			}
		}
	}
}
