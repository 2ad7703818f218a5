using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CSharp;
using Microsoft.VisualStudio.SharePoint;
using WizardHost;
using Xunit;

namespace ObroVik.SharePoint.Wizard.Tests
{
	/// <summary>
	/// The wizard run as the template engine runs it (examples/WizardHost), over projects in a temporary folder.
	/// </summary>
	public class WizardTests : IDisposable
	{
		private readonly string root = Path.Combine(Path.GetTempPath(), "WizardTests-" + Guid.NewGuid().ToString("N"));
		private readonly Form mainWindow = new Form();
		private readonly DteStandIn dte;
		private readonly SharePointProjectService service;

		public WizardTests()
		{
			mainWindow.CreateControl();
			dte = new DteStandIn(mainWindow);
			service = new SharePointProjectService(Path.Combine(root, "SharePoint"));
			dte.AddService(typeof(ISharePointProjectService), service);
		}

		public void Dispose()
		{
			mainWindow.Dispose();
			if (Directory.Exists(root))
				Directory.Delete(root, true);
		}

		private ProjectStandIn NewProject(string name, bool sandboxed)
		{
			using (TemplateEngine.UserAnswers("ALLEDEXNewProjectForm", "http://intranet/sites/dev", sandboxed))
				return TemplateEngine.NewProject(new OBDELIXSharePoint2010Wizard(), dte, Path.Combine(root, name), name);
		}

		private ISharePointProject SharePoint(ProjectStandIn project)
		{
			return service.Convert<EnvDTE.Project, ISharePointProject>(project);
		}

		[Fact]
		public void W1_NewProjectGetsReferencesKeySiteAndRibbonFeature()
		{
			ProjectStandIn project = NewProject("P1", false);
			ReferenceStandIn ribbon = project.VSProject.References.Find("ObroVik.SharePoint.Ribbon");
			Assert.False(ribbon.CopyLocal);
			Assert.NotNull(project.VSProject.References.Find("System.Web"));
			Assert.Equal(true, project.Properties.Item("SignAssembly").Value);
			Assert.True(File.Exists((string)project.Properties.Item("AssemblyOriginatorKeyFile").Value));
			ISharePointProject sp = SharePoint(project);
			Assert.Equal(new Uri("http://intranet/sites/dev"), sp.SiteUrl);
			Assert.False(sp.IsSandboxedSolution);
			ISharePointProjectFeature feature = sp.Features.Single();
			Assert.Equal("SPRibbon", feature.Name);
			Assert.Equal(2, feature.Model.ProjectItems.Count);
			Assert.True(File.Exists(Path.Combine(project.ProjectItems.Item("SPRibbonFiles").get_FileNames(1), "SPRibbon.js")));
		}

		[Fact]
		public void W2_NewItemGeneratesModuleSourcesThatCompileAgainstTheRunTime()
		{
			ProjectStandIn project = NewProject("P2", false);
			Assert.True(TemplateEngine.NewItem(new OBDELIXSharePoint2010Wizard(), dte, project, "Ribbon2"));
			string feature = Path.Combine(root, "P2", "Features", "Ribbon2");
			Assert.True(File.Exists(Path.Combine(root, "P2", "Ribbon2Files", "Ribbon2.js")));
			Assert.Equal(3, SharePoint(project).ProjectItems.Single(i => i.Name == "Ribbon2").SafeControlEntries.Count);
			Assert.Equal(Path.Combine(feature, "Ribbon2.EventReceiver.cs"), dte.OpenedFiles.Last());
			Assert.Contains(Path.Combine(feature, "Ribbon2.EventReceiver.Designer.cs"), project.ProjectItems.Item("Features").ProjectItems.Item("Ribbon2").ProjectItems.Item(1)
				.ProjectItems.Cast<EnvDTE.ProjectItem>().Select(i => i.get_FileNames(1)));
			var parameters = new CompilerParameters { GenerateInMemory = true };
			parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Web.dll", typeof(ALLEDEXRibbon).Assembly.Location,
				typeof(Microsoft.SharePoint.SPFeatureReceiver).Assembly.Location });
			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters,
				Path.Combine(feature, "Ribbon2.EventReceiver.cs"), Path.Combine(feature, "Ribbon2.EventReceiver.Designer.cs"));
			Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
			Type module = results.CompiledAssembly.GetType("P2.Features.Ribbon2.Ribbon2");
			Assert.True(module.IsSubclassOf(typeof(ALLEDEXRibbon)));
			Assert.Equal("/Ribbon2Files/", ((ALLEDEXRibbon)Activator.CreateInstance(module)).ResourcesRootUrl);
		}

		[Fact]
		public void SecondModuleGetsItsOwnFeatureAndTheLibraryIsPackagedOnce()
		{
			ProjectStandIn project = NewProject("P3", false);
			TemplateEngine.NewItem(new OBDELIXSharePoint2010Wizard(), dte, project, "Ribbon2");
			ISharePointProject sp = SharePoint(project);
			Guid second = sp.ProjectItems.Single(i => i.Name == "Ribbon2").Id;
			Assert.DoesNotContain(sp.Features.Single(f => f.Name == "SPRibbon").Model.ProjectItems, r => r.ItemId == second);
			Assert.Equal(second, sp.Features.Single(f => f.Name == "Ribbon2").Model.ProjectItems.Single().ItemId);
			Assert.Equal(1, sp.Package.Model.Assemblies.Count);
		}

		[Fact]
		public void SandboxedItemGetsFeatureClassesAndScriptWithoutElementsSpdataOrSafeControls()
		{
			ProjectStandIn project = NewProject("P4", true);
			Assert.True(SharePoint(project).IsSandboxedSolution);
			TemplateEngine.NewItem(new OBDELIXSharePoint2010Wizard(), dte, project, "Ribbon1");
			Assert.Equal("Ribbon1Files", SharePoint(project).Features.Single(f => f.Name == "Ribbon1").Model.ProjectItems.Cast<ISharePointProjectMemberReference>()
				.Select(r => SharePoint(project).ProjectItems.Find(r.ItemId).Name).Single());
			Assert.True(File.Exists(Path.Combine(root, "P4", "Features", "Ribbon1", "Ribbon1.EventReceiver.Designer.cs")));
			Assert.Equal(new[] { "Ribbon1.js", "SharePointProjectItem.spdata" },
				project.ProjectItems.Item("Ribbon1Files").ProjectItems.Cast<EnvDTE.ProjectItem>().Select(i => i.Name).OrderBy(n => n, StringComparer.Ordinal));
			Assert.Null(project.ProjectItems.Item("Ribbon1"));
			Assert.All(SharePoint(project).ProjectItems, i => Assert.Equal(0, i.SafeControlEntries.Count));
		}

		[Fact]
		public void EmptyOrRelativeSiteUrlKeepsOkDisabled()
		{
			using (var form = new ALLEDEXNewProjectForm())
			{
				form.textSite.Text = "http://intranet/sites/dev";
				Assert.True(form.buttonOK.Enabled);
				form.textSite.Text = "";
				Assert.False(form.buttonOK.Enabled);
				form.textSite.Text = "sites/dev";
				Assert.False(form.buttonOK.Enabled);
			}
		}
	}
}
