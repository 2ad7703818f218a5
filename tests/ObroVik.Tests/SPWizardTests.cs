using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.Win32;
using ObroVik.SharePoint.Wizard;
using WizardHost;
using Xunit;

namespace ObroVik.Tests
{
	/// <summary>
	/// The .vsz wizard (OBDELIXSharePointWizard.Execute) run as Visual Studio runs it, over a DTE
	/// stand-in and files in a temporary folder. Message boxes are answered by a timer and counted.
	/// </summary>
	public class SPWizardTests : IDisposable
	{
		private const string AddinWizard = "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}";
		private const string ItemWizard = "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}";
		private readonly string root = Path.Combine(Path.GetTempPath(), "SPWizardTests-" + Guid.NewGuid().ToString("N"));
		private readonly Form mainWindow = new Form();
		private readonly Timer answer = new Timer();
		private readonly List<string> messageBoxes = new List<string>();
		private readonly DteStandIn dte;

		public SPWizardTests()
		{
			mainWindow.CreateControl();
			dte = new DteStandIn(mainWindow);
			answer.Interval = 100;
			answer.Tick += delegate
			{
				foreach (Form form in new List<Form>(Application.OpenForms.Count == 0 ? new Form[0] : ToArray(Application.OpenForms)))
					if (form != mainWindow && form.Visible)
					{
						messageBoxes.Add(form.Text);
						form.Close();
					}
			};
			answer.Start();
		}

		private static Form[] ToArray(FormCollection forms)
		{
			Form[] array = new Form[forms.Count];
			for (int i = 0; i < forms.Count; i++)
				array[i] = forms[i];
			return array;
		}

		public void Dispose()
		{
			answer.Dispose();
			mainWindow.Dispose();
			if (Directory.Exists(root))
				Directory.Delete(root, true);
		}

		private string WriteFile(string name, string text)
		{
			Directory.CreateDirectory(root);
			string path = Path.Combine(root, name);
			File.WriteAllText(path, text);
			return path;
		}

		private wizardResult Execute(object[] context, object[] custom)
		{
			wizardResult result = wizardResult.wizardResultCancel;
			new OBDELIXSharePointWizard().Execute(dte, mainWindow.Handle, ref context, ref custom, ref result);
			return result;
		}

		[Fact]
		public void AddinBranchCreatesTheProjectWithItsKeyAndSavesTheSolution()
		{
			// The SDK folder (read from the registry) holds bin/sn.exe: Mono's own tool.
			string sdk = Path.Combine(root, "SDK");
			Directory.CreateDirectory(Path.Combine(sdk, "bin"));
			File.Copy(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "sn.exe"), Path.Combine(Path.Combine(sdk, "bin"), "sn.exe"));
			WriteFile("Addin.csproj", "<Project />");
			string location = Path.Combine(root, "RibbonAddin");
			object[] context = { AddinWizard, "RibbonAddin", location, root, true, "RibbonSolution", true };
			object[] custom = { "WIZARD_NAME = ADXVSTOWIZ", "TEMPLATE = Addin.csproj" };

			wizardResult result;
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows"))
			{
				object before = key.GetValue("CurrentInstallFolder");
				key.SetValue("CurrentInstallFolder", sdk);
				try { result = Execute(context, custom); }
				finally
				{
					if (before == null) key.DeleteValue("CurrentInstallFolder"); else key.SetValue("CurrentInstallFolder", before);
				}
			}

			Assert.Equal(wizardResult.wizardResultSuccess, result);
			Assert.Empty(messageBoxes);
			Assert.True(File.Exists(Path.Combine(location, "RibbonAddin.snk")));
			Assert.Equal(new[] { "RibbonAddin = " + Path.Combine(location, "RibbonAddin.csproj") }, File.ReadAllLines(Path.Combine(location, "RibbonSolution.sln")));
			Assert.False(dte.SuppressUI);
		}

		[Fact]
		public void BothBranchesStopWhenCheckNameRefusesTheName()
		{
			object[] context = { AddinWizard, "My-Addin", Path.Combine(root, "My-Addin"), root, true, "My-Addin", true };
			object[] custom = { "WIZARD_NAME = ADXVSTOWIZ", "TEMPLATE = Addin.csproj" };

			// Nothing is created and the result passed in is left as it was.
			Assert.Equal(wizardResult.wizardResultCancel, Execute(context, custom));
			Assert.Empty(messageBoxes);

			// The item branch says why and backs out.
			object[] itemContext = { ItemWizard, "RibbonProject", null, root, "My-Module.cs", root };
			Assert.Equal(wizardResult.wizardResultBackOut, Execute(itemContext, custom));
			Assert.Single(messageBoxes);
			Assert.False(Directory.Exists(root));
		}

		private ProjectStandIn AddProject(string name, string kind)
		{
			ProjectStandIn project = new ProjectStandIn(dte, root, name, kind);
			project.VSProject.References.Add(typeof(ObroVik.VSTO.OBDELIXAddinModule).Assembly.Location).Identity = "ObroVik.VSTO";
			((SolutionStandIn)dte.Solution).Add(project);
			return project;
		}

		[Fact]
		public void ItemBranchAddsTheModuleToACSharpProjectAndRefusesASecond()
		{
			WriteFile("Module.cs", "namespace $rootnamespace$ { public class $safeitemname$ : ObroVik.VSTO.OBDELIXAddinModule { } }");
			ProjectStandIn project = AddProject("RibbonProject", ProjectStandIn.CSharpKind);
			object[] custom = { "WIZARD_NAME = ADXVSTOWIZ", "TEMPLATE = Module.cs" };
			object[] context = { ItemWizard, "RibbonProject", project.ProjectItems, root, "RibbonModule.cs", root, true };

			Assert.Equal(wizardResult.wizardResultSuccess, Execute(context, custom));
			Assert.Equal("namespace RibbonProject { public class RibbonModule : ObroVik.VSTO.OBDELIXAddinModule { } }", File.ReadAllText(Path.Combine(root, "RibbonModule.cs")));
			Assert.Equal(new[] { "RibbonProject", Path.Combine(root, "RibbonModule.cs") }, File.ReadAllLines(project.FullName));
			Assert.Equal(new[] { EnvDTE.Constants.vsViewKindDesigner }, ((ProjectItemStandIn)project.ProjectItems.Item(1)).OpenedViews);

			context[4] = "SecondModule.cs";
			Assert.Equal(wizardResult.wizardResultFailure, Execute(context, custom));
			Assert.Single(messageBoxes);
			Assert.Equal(1, project.ProjectItems.Count);
			Assert.False(File.Exists(Path.Combine(root, "SecondModule.cs")));
		}

		[Fact]
		public void ItemBranchAddsTheModuleToAVBProject()
		{
			WriteFile("Module.vb", "Public Class $safeitemname$\r\n    Inherits ObroVik.VSTO.OBDELIXAddinModule\r\nEnd Class");
			ProjectStandIn project = AddProject("RibbonVB", ProjectStandIn.VBKind);
			object[] custom = { "WIZARD_NAME = ADXVSTOWIZ", "TEMPLATE = Module.vb" };
			object[] context = { ItemWizard, "RibbonVB", project.ProjectItems, root, "RibbonModule.vb", root };

			Assert.Equal(wizardResult.wizardResultSuccess, Execute(context, custom));
			Assert.Equal(new[] { "RibbonVB", Path.Combine(root, "RibbonModule.vb") }, File.ReadAllLines(project.FullName));
			Assert.StartsWith("Public Class RibbonModule", File.ReadAllText(Path.Combine(root, "RibbonModule.vb")));
		}
	}
}
