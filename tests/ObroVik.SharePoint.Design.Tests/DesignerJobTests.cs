using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DesignerHost;
using ObroVik.Design;
using Xunit;

namespace ObroVik.SharePoint.Design.Tests
{
	/// <summary>
	/// The designer's jobs D2–D6 and D10, played as a user plays them in the designer host example:
	/// toolbar buttons, the pane's menu items, the property grid and the designer's verbs.
	/// </summary>
	public class DesignerJobTests : IDisposable
	{
		private const string SettingsKey = @"SOFTWARE\ObroVik\User Settings\Ribbon Designer for SharePoint and Office 365";
		private readonly DesignerForm form;
		private readonly IDesignerHost host;
		private readonly List<string> boxes = new List<string>();
		private readonly Timer answer = new Timer { Interval = 100 };
		private bool dontAskAgain;
		private readonly Dictionary<string, object> savedSettings;

		public DesignerJobTests()
		{
			savedSettings = SaveSettings();
			form = new DesignerForm();
			host = (IDesignerHost)form.Surface.GetService(typeof(IDesignerHost));
			// Modal boxes are answered as a user would: Yes (About: OK), "Don't ask me again" as dontAskAgain says.
			answer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
					if (box != form && box.Visible && box.Modal)
					{
						boxes.Add(box.Text);
						CheckBox dontAsk = Find<CheckBox>(box);
						if (dontAsk != null)
							dontAsk.Checked = dontAskAgain;
						Label status = Find<Label>(box, l => l.Text == "Registered");
						if (status != null)
							boxes.Add(status.Text);
						Button button = Find<Button>(box, b => b.Text == "Yes" || b.Text == "OK");
						if (button != null)
							button.PerformClick();
						else
							box.Close();
					}
			};
			answer.Start();
			form.Show();
			Pump(300);
		}

		public void Dispose()
		{
			answer.Stop();
			form.Close();
			form.Dispose();
			form.Surface.Dispose();
			Directory.Delete(Path.GetDirectoryName(form.Project.FullName), true);
			RestoreSettings(savedSettings);
		}

		/// <summary>The designer's settings in the user's registry, as they stand (null: no key).</summary>
		internal static Dictionary<string, object> SaveSettings()
		{
			using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SettingsKey))
				return key == null ? null : key.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
		}

		internal static void RestoreSettings(Dictionary<string, object> saved)
		{
			if (saved == null)
			{
				Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
				return;
			}
			using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SettingsKey))
			{
				foreach (string name in key.GetValueNames())
					key.DeleteValue(name);
				foreach (var value in saved)
					key.SetValue(value.Key, value.Value);
			}
		}

		private static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		private static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = child as T;
				if (found != null && (match == null || match(found)))
					return found;
				found = Find<T>(child, match);
				if (found != null)
					return found;
			}
			return null;
		}

		private ToolStripItem ToolbarButton(string name)
		{
			return Find<ToolStrip>(form.View, s => s.Name == "mainToolBar").Items[name];
		}

		/// <summary>A mouse click on a toolbar button, as the user's mouse gives it to the strip.</summary>
		private static void Click(ToolStripItem item)
		{
			var at = new System.Drawing.Point(item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2);
			foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
				typeof(Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(item.Owner, new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, at.X, at.Y, 0) });
		}

		/// <summary>The bottom pane's tree, the pane opened from its header if it is minimized.</summary>
		private TreeView OpenPane()
		{
			DesignerPaneManager pane = Find<DesignerPaneManager>(form.View);
			if (pane.CurrentState != DesignerPaneManager.DPState.Expanded)
			{
				Control headerImage = pane.HeaderPanel.Controls.Cast<Control>().First(c => c.Name == "HeaderImage");
				Invoke(headerImage, "OnClick", EventArgs.Empty);
				Pump(200);
			}
			return Find<TreeView>(pane);
		}

		private static void Invoke(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		/// <summary>The item of the pane's context menu (what the user right-clicks in the tree).</summary>
		private static void ClickMenu(TreeView tree, string name)
		{
			ToolStripItem item = tree.ContextMenuStrip.Items[name];
			Assert.True(item.Enabled, name + " is enabled");
			item.PerformClick();
			Pump(300);
		}

		/// <summary>
		/// A node dragged in the tree and dropped on another, as the tree reports a drag to the pane
		/// (the drag itself is X11's and can't be played here).
		/// </summary>
		private static void Drag(TreeView tree, TreeNode node, TreeNode onto)
		{
			Control pane = tree.Parent;
			while (!(pane is DesignerPaneBase))
				pane = pane.Parent;
			typeof(DesignerPaneBase).GetField("srcNode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(pane, node);
			var at = tree.PointToScreen(new System.Drawing.Point(onto.Bounds.X + 2, onto.Bounds.Y + onto.Bounds.Height / 2));
			var e = new DragEventArgs(new DataObject(), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.None);
			Invoke(tree, "OnDragEnter", e);
			Invoke(tree, "OnDragOver", e);
			Assert.Equal(DragDropEffects.Move, e.Effect);
			Invoke(tree, "OnDragDrop", e);
			Pump(300);
		}

		private static TreeNode Node(TreeView tree, string text)
		{
			return All(tree.Nodes).First(n => n.Text == text);
		}

		private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in All(node.Nodes))
					yield return child;
			}
		}

		/// <summary>A value typed into the property grid: set through the component's property, as the grid sets it.</summary>
		private void SetInGrid(IComponent component, string property, object value)
		{
			form.Grid.SelectedObject = component;
			TypeDescriptor.GetProperties(component)[property].SetValue(component, value);
			Pump(200);
		}

		private T Component<T>(string id) where T : IADXSPRibbonComponent
		{
			return Components<T>().Single(c => c.Id == id);
		}

		private T[] Components<T>()
		{
			return host.Container.Components.OfType<T>().ToArray();
		}

		/// <summary>The ids of the controls the drawn tab shows in a group, in their order (a control's id is its hash).</summary>
		private int[] Drawn(ALLEDEXRibbonGroup group)
		{
			var view = Find<ObroVik.Design.WellelinDesigner.RibbonTabView>(form.View);
			return view.GetControlByID(group.GetHashCode()).LeftControls.Select(c => c.ID).ToArray();
		}

		private static int[] Held(ALLEDEXRibbonGroup group)
		{
			return group.Controls.Cast<object>().Select(c => c.GetHashCode()).ToArray();
		}

		[Fact]
		public void D2_TheToolbarAddsATabAndAContextualGroupAndTheQATOnlyOnce()
		{
			OpenPane();
			Click(ToolbarButton("addRibbonTabButton"));
			Pump(200);
			ALLEDEXRibbonTab tab = Components<ALLEDEXRibbonTab>().Single(t => t.Id != "Tab1");
			Assert.Equal(tab.Site.Name, tab.Caption);
			Assert.Same(tab, form.Grid.SelectedObject);
			Assert.Equal(tab.Site.Name, Find<TreeView>(form.View).Nodes.Cast<TreeNode>().Single().Text);

			Click(ToolbarButton("addRibbonContextualGroupButton"));
			Pump(200);
			ALLEDEXRibbonContextualGroup group = Components<ALLEDEXRibbonContextualGroup>().Single(g => g.Id != "Ctx1");
			Assert.Equal(group.Site.Name, group.Caption);

			// The QAT's command (its toolbar button is hidden, as the designer's command status has
			// it): the module's QAT deleted, the command adds one; a second is refused with a message.
			form.Grid.SelectedObject = null;
			host.DestroyComponent(Components<ALLEDEXRibbonQuickAccessToolbar>().Single());
			object designer = host.GetDesigner(host.RootComponent);
			designer.GetType().GetMethod("SPVerbCommandExecute").Invoke(designer, new object[] { 0x309u });
			ALLEDEXRibbonQuickAccessToolbar qat = Components<ALLEDEXRibbonQuickAccessToolbar>().Single();
			Assert.Empty(boxes);
			designer.GetType().GetMethod("SPVerbCommandExecute").Invoke(designer, new object[] { 0x309u });
			Pump(300);
			Assert.Same(qat, Components<ALLEDEXRibbonQuickAccessToolbar>().Single());
			Assert.Equal(new[] { "Ribbon Designer for SharePoint and Office 365" }, boxes);
		}

		[Fact]
		public void D3_ThePaneAddsMovesReparentsDeletesAndSelectsComponents()
		{
			TreeView tree = OpenPane();
			ALLEDEXRibbonGroup actions = Component<ALLEDEXRibbonGroup>("Grp1");
			ALLEDEXRibbonGroup choices = Component<ALLEDEXRibbonGroup>("Grp2");
			tree.SelectedNode = Node(tree, "Actions");
			Pump(100);
			Assert.Same(actions, form.Grid.SelectedObject);
			// Double-clicking a control binds its default event to a new handler.
			tree.SelectedNode = Node(tree, "Say hello");
			Invoke(tree, "OnDoubleClick", EventArgs.Empty);
			Pump(300);
			var hello = Component<ALLEDEXRibbonButton>("Btn1");
			var events = (IEventBindingService)host.GetService(typeof(IEventBindingService));
			Assert.Equal(hello.Site.Name + "_OnAction", events.GetEventProperty(TypeDescriptor.GetEvents(hello)["OnAction"]).GetValue(hello));
			tree.SelectedNode = Node(tree, "Actions");
			Pump(100);

			ClickMenu(tree, "ALLEDEXRibbonButton");
			Assert.Equal(3, actions.Controls.Count);
			var added = (ALLEDEXRibbonButton)actions.Controls[2];
			tree.SelectedNode = Node(tree, added.Caption);
			Pump(100);
			Assert.Same(added, form.Grid.SelectedObject);

			ClickMenu(tree, "Move Up");
			Assert.Same(added, actions.Controls[1]);
			Assert.Equal(added.Caption, Node(tree, "Actions").Nodes[1].Text);
			Assert.Equal(Held(actions), Drawn(actions));

			Drag(tree, Node(tree, added.Caption), Node(tree, "Choices"));
			Assert.Same(choices, added.Collection.Owner);
			Assert.Equal(added.Caption, Node(tree, "Choices").Nodes[3].Text);
			Assert.Equal(Held(actions), Drawn(actions));
			Assert.Equal(Held(choices), Drawn(choices));

			// Deleting asks first; "Don't ask me again" is kept, and the next delete asks nothing.
			dontAskAgain = true;
			tree.SelectedNode = Node(tree, added.Caption);
			ClickMenu(tree, "Delete");
			Assert.Single(boxes);
			Assert.Equal(0, Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SettingsKey).GetValue("ShowDeleteMessageBox"));
			Assert.DoesNotContain(added, host.Container.Components.Cast<IComponent>());
			Assert.Equal(3, choices.Controls.Count);
			Assert.Equal(Held(choices), Drawn(choices));
			tree.SelectedNode = Node(tree, "Choices").Nodes[2];
			ClickMenu(tree, "Delete");
			Assert.Single(boxes);
			Assert.Equal(2, choices.Controls.Count);
			Assert.Equal(2, Node(tree, "Choices").Nodes.Count);
			Assert.Equal(Held(choices), Drawn(choices));

			// A group dragged in the drawn tab over a control of the first group and dropped there goes first.
			var view = Find<ObroVik.Design.WellelinDesigner.RibbonTabView>(form.View);
			var drawnChoices = view.GetControlByID(choices.GetHashCode());
			var drawnHello = view.GetControlByID(hello.GetHashCode());
			var at = drawnHello.PointToScreen(new System.Drawing.Point(2, 2));
			var over = new DragEventArgs(new DataObject(drawnChoices.GetType().FullName, drawnChoices), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.None);
			Invoke(drawnHello, "OnDragEnter", over);
			Invoke(drawnHello, "OnDragOver", over);
			Assert.Equal(DragDropEffects.Move, over.Effect);
			Invoke(drawnHello, "OnDragDrop", over);
			Pump(300);
			ALLEDEXRibbonTab tab = Component<ALLEDEXRibbonTab>("Tab1");
			Assert.Same(choices, tab.Controls[0]);
			Assert.Equal(new[] { "Choices", "Actions" }, Node(tree, "Demo").Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.Equal(tab.Controls.Cast<object>().Select(c => c.GetHashCode()), view.LeftControls.Select(c => c.ID));
		}

		[Fact]
		public void D4_RenamesSizeChangesAndRemovalsInTheModelRedrawThePane()
		{
			TreeView tree = OpenPane();
			var view = Find<ObroVik.Design.WellelinDesigner.RibbonTabView>(form.View);
			var button = Component<ALLEDEXRibbonButton>("Btn1");
			SetInGrid(button, "Caption", "Greet");
			Assert.Equal("Greet", Node(tree, "Actions").Nodes[0].Text);
			Assert.Equal("Greet", view.GetControlByID(button.GetHashCode()).Caption);

			SetInGrid(button, "DisplayMode", ALLEDEXControlDisplayMode.Image16AndCaption);
			Assert.Equal(ObroVik.Design.WellelinDesigner.RibbonTabDisplayMode.Image16AndCaption, view.GetControlByID(button.GetHashCode()).DisplayMode);

			tree.SelectedNode = Node(tree, "Actions");
			ClickMenu(tree, "ALLEDEXRibbonButton");
			var added = (ALLEDEXRibbonButton)Component<ALLEDEXRibbonGroup>("Grp1").Controls[2];
			SetInGrid(added, "Name", "sayGoodbye");
			Assert.Equal("sayGoodbye", Node(tree, "Actions").Nodes[2].Text);
			Assert.Equal("sayGoodbye", view.GetControlByID(added.GetHashCode()).Caption);

			// Removed in the model (the host destroys the component): it leaves the tree and the drawn tab.
			var choices = Component<ALLEDEXRibbonGroup>("Grp2");
			var toggle = Component<ALLEDEXRibbonToggleButton>("Tgl1");
			host.DestroyComponent(toggle);
			Pump(200);
			Assert.Equal(2, Node(tree, "Choices").Nodes.Count);
			Assert.Null(view.GetControlByID(toggle.GetHashCode()));
			Assert.Equal(Held(choices), Drawn(choices));

			// The host's font changes: the pane's rows take the new font's height.
			form.View.Font = new System.Drawing.Font(form.View.Font.FontFamily, 20f);
			Pump(200);
			Assert.True(tree.ItemHeight > form.View.Font.Height, tree.ItemHeight + " rows for a " + form.View.Font.Height + " font");
		}

		[Fact]
		public void D10_TheDesignerRulesHoldAsTheModuleIsEdited()
		{
			// A new component (dropped from the toolbox) takes its name as Id, Caption and script variable;
			// they follow a rename while they still equal the name; an Id set by hand stays.
			var label = (ALLEDEXRibbonLabel)host.CreateComponent(typeof(ALLEDEXRibbonLabel));
			string name = label.Site.Name;
			Assert.Equal(new[] { name, name, name }, new[] { label.Id, label.Caption, label.JSVarName });
			SetInGrid(label, "Name", "statusLabel");
			Assert.Equal(new[] { "statusLabel", "statusLabel", "statusLabel" }, new[] { label.Id, label.Caption, label.JSVarName });
			var button = Component<ALLEDEXRibbonButton>("Btn1");
			SetInGrid(button, "Name", "helloButton");
			Assert.Equal(new[] { "Btn1", "Say hello", "helloButton" }, new[] { button.Id, button.Caption, button.JSVarName });

			// The tab's Ribbons are passed down to its groups and their controls.
			var tab = Component<ALLEDEXRibbonTab>("Tab1");
			SetInGrid(tab, "Ribbons", ALLEDEXRibbons.ListView | ALLEDEXRibbons.EditForm);
			Assert.Equal(ALLEDEXRibbons.ListView | ALLEDEXRibbons.EditForm, button.Ribbons);
			Assert.Equal(ALLEDEXRibbons.ListView | ALLEDEXRibbons.EditForm, Component<ALLEDEXRibbonButton>("Pdf").Ribbons);

			// A second QAT dropped from the toolbox is refused.
			Assert.ThrowsAny<Exception>(() => host.CreateComponent(typeof(ALLEDEXRibbonQuickAccessToolbar)));
			Assert.Single(Components<ALLEDEXRibbonQuickAccessToolbar>());

			// An image index past the end of a shrunk image list is cleared.
			SetInGrid(button, "Image", 2);
			ImageList images = button.ImageList;
			var changes = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
			PropertyDescriptor imagesProperty = TypeDescriptor.GetProperties(images)["Images"];
			changes.OnComponentChanging(images, imagesProperty);
			images.Images.RemoveAt(2);
			changes.OnComponentChanged(images, imagesProperty, null, null);
			Assert.Equal(-1, button.Image);
		}

		[Fact]
		public void D5_PaneSizeStateIconSizeAndHelpFlagComeBackAfterARestart()
		{
			OpenPane();
			DesignerSurface surface = (DesignerSurface)form.View;
			surface.BottomUISplitter.SplitPosition = 260;
			Pump(100);
			ToolStrip toolbar = Find<ToolStrip>(form.View, s => s.Name == "mainToolBar");
			toolbar.ContextMenuStrip.Items["showLargeIconsMenuItem"].PerformClick();
			Click(toolbar.Items["helpButton"]);
			Pump(100);
			int height = surface.BottomLayout.Height;
			form.Close();
			form.Surface.Dispose();

			using (DesignerForm again = new DesignerForm())
			{
				again.Show();
				Pump(300);
				surface = (DesignerSurface)again.View;
				toolbar = Find<ToolStrip>(surface, s => s.Name == "mainToolBar");
				Assert.Equal(DesignerPaneManager.DPState.Normal, Find<DesignerPaneManager>(surface).CurrentState);
				Assert.Equal(height, surface.BottomLayout.Height);
				Assert.True(((ToolStripMenuItem)toolbar.ContextMenuStrip.Items["showLargeIconsMenuItem"]).Checked);
				Assert.Equal(new System.Drawing.Size(32, 32), toolbar.ImageScalingSize);
				Assert.False(surface.IsHelpPanelVisible);
				again.Close();
				again.Surface.Dispose();
				Directory.Delete(Path.GetDirectoryName(again.Project.FullName), true);
			}
		}

		[Fact]
		public void D6_TheHelpLinksAndAboutOpen()
		{
			DesignerSurface surface = (DesignerSurface)form.View;
			if (!surface.IsHelpPanelVisible)
				Click(Find<ToolStrip>(surface, s => s.Name == "mainToolBar").Items["helpButton"]);
			Pump(100);
			ToolStripLabel[] links = surface.BottomLayout.HelpToolStrip.Items.OfType<ToolStripLabel>().Where(l => l.IsLink).ToArray();
			Assert.Equal(new[] { "Getting Started", "Deployment", "Learning Center", "ObroVik Forums" }, links.Select(l => l.Text).ToArray());

			// The desktop opens a link through xdg-open; here, one first on PATH that notes the address.
			string root = Path.Combine(Path.GetTempPath(), "D6-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(root);
			File.WriteAllText(Path.Combine(root, "xdg-open"), "#!/bin/sh\necho \"$1\" > '" + root + "/o' && mv '" + root + "/o' '" + root + "/opened'\n");
			System.Diagnostics.Process.Start("chmod", "+x '" + root + "/xdg-open'").WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			try
			{
				Environment.SetEnvironmentVariable("PATH", root + ":" + path);
				Click(links[3]);
				for (int i = 0; i < 50 && !File.Exists(Path.Combine(root, "opened")); i++)
					Pump(100);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
			Assert.Equal("http://www.vendor.example/forum.php?product=rdsp&link=forum\n", File.ReadAllText(Path.Combine(root, "opened")));
			Directory.Delete(root, true);
			Assert.True(form.Visible);

			DesignerVerbCollection verbs = host.GetDesigner(host.RootComponent).Verbs;
			verbs.Cast<DesignerVerb>().Single(v => v.Text == "Help Panel").Invoke();
			Assert.False(surface.IsHelpPanelVisible);
			verbs.Cast<DesignerVerb>().Single(v => v.Text == "About...").Invoke();
			Assert.Equal(new[] { "About", "Registered" }, boxes);
		}
	}
}
