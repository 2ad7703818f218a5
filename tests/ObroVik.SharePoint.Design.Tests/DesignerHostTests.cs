using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DesignerHost;
using ObroVik.Design;
using Xunit;

namespace ObroVik.SharePoint.Design.Tests
{
	/// <summary>
	/// The designer opened as Visual Studio opens it (examples/DesignerHost): SPModuleDesigner's view
	/// with the bottom pane.
	/// </summary>
	public class DesignerHostTests
	{
		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = child as T ?? Find<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void D1_TheDesignerOpensForAModuleAndThePaneHoldsItsTabAndGroups()
		{
			var settings = DesignerJobTests.SaveSettings();
			using (DesignerForm form = new DesignerForm())
			{
				form.Show();
				Application.DoEvents();
				DesignerPaneManager pane = Find<DesignerPaneManager>(form.View);
				Assert.NotNull(pane);
				// The user opens a minimized pane from its header.
				if (pane.CurrentState != DesignerPaneManager.DPState.Expanded)
				{
					Control headerImage = pane.HeaderPanel.Controls.Cast<Control>().First(c => c.Name == "HeaderImage");
					typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(headerImage, new object[] { EventArgs.Empty });
					Application.DoEvents();
				}
				TreeView tree = Find<TreeView>(pane);
				Assert.NotNull(tree);
				TreeNode tab = tree.Nodes.Cast<TreeNode>().Single();
				Assert.Equal("Demo", tab.Text);
				Assert.Equal(new[] { "Actions", "Choices" }, tab.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
				Assert.Equal(new[] { "Say hello", "Export" }, tab.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
				Assert.Equal(3, tab.Nodes[1].Nodes.Count);
				// Each control is drawn in the tab view; groups and buttons under their captions.
				var view = Find<ObroVik.Design.WellelinDesigner.RibbonTabView>(pane);
				var host = (System.ComponentModel.Design.IDesignerHost)form.Surface.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
				foreach (IADXSPRibbonComponent control in host.Container.Components.OfType<ALLEDEXRibbonCustomControl>().Cast<IADXSPRibbonComponent>())
					if (control.Root is ALLEDEXRibbonTab && !(control is ALLEDEXRibbonTab))
					{
						Assert.NotNull(view.GetControlByID(control.GetHashCode()));
						if (control is ALLEDEXRibbonGroup || control is ALLEDEXRibbonButton)
							Assert.Equal(control.Caption, view.GetControlByID(control.GetHashCode()).Caption);
					}
				form.Close();
				form.Surface.Dispose();
				System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(form.Project.FullName), true);
			}
			DesignerJobTests.RestoreSettings(settings);
		}
	}
}
