// Runs the SharePoint ribbon wizard (005) as Visual Studio would: a new ribbon project (the user fills in
// the site and sandbox form), then a new ribbon item in it, then the same in a sandboxed project. It lists
// the files, references, signing, features, safe controls and package that came out, and compiles the
// generated C# against the run time (ObroVik.SharePoint.Ribbon).
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CSharp;
using Microsoft.VisualStudio.SharePoint;
using ObroVik.SharePoint.Wizard;

namespace WizardHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string root = Path.Combine(Path.GetTempPath(), "WizardHost-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            using (var mainWindow = new Form { Text = "Microsoft Visual Studio", ShowInTaskbar = false })
            {
                mainWindow.CreateControl();
                var dte = new DteStandIn(mainWindow);
                var service = new SharePointProjectService(Path.Combine(root, "SharePoint"));
                dte.AddService(typeof(ISharePointProjectService), service);

                Console.WriteLine("== New project RibbonProject1 (the user enters http://intranet/sites/dev, farm solution)");
                TemplateEngine.UserAnswers("ALLEDEXNewProjectForm", "http://intranet/sites/dev", false);
                ProjectStandIn project = TemplateEngine.NewProject(new OBDELIXSharePoint2010Wizard(), dte, Path.Combine(root, "RibbonProject1"), "RibbonProject1");
                Print(dte, service, project);

                Console.WriteLine("== New item Ribbon2 in RibbonProject1");
                TemplateEngine.NewItem(new OBDELIXSharePoint2010Wizard(), dte, project, "Ribbon2");
                Print(dte, service, project);
                int errors = Compile(project);

                Console.WriteLine("== New project SandboxProject (the user enters http://intranet/sites/dev, sandboxed), then item Ribbon1");
                TemplateEngine.UserAnswers("ALLEDEXNewProjectForm", "http://intranet/sites/dev", true);
                ProjectStandIn sandboxed = TemplateEngine.NewProject(new OBDELIXSharePoint2010Wizard(), dte, Path.Combine(root, "SandboxProject"), "SandboxProject");
                TemplateEngine.NewItem(new OBDELIXSharePoint2010Wizard(), dte, sandboxed, "Ribbon1");
                Console.WriteLine("Item Ribbon1: Ribbon1Files holds " + sandboxed.ProjectItems.Item("Ribbon1Files").ProjectItems.Count +
                    " files (the wizard skips Elements.xml and OBDELIXRibbonDesignerItem.spdata in a sandboxed project)");
                Print(dte, service, sandboxed);
                Console.WriteLine("Projects are in " + root);
                return errors == 0 ? 0 : 1;
            }
        }

        private static void Print(DteStandIn dte, SharePointProjectService service, ProjectStandIn project)
        {
            ISharePointProject spProject = service.Convert<EnvDTE.Project, ISharePointProject>(project);
            Console.WriteLine("Project " + project.Name + ": site " + spProject.SiteUrl + ", " + (spProject.IsSandboxedSolution ? "sandboxed" : "farm") + " solution");
            Console.WriteLine("  references: " + string.Join(", ", project.VSProject.References.Cast<ReferenceStandIn>().Select(r =>
                r.Identity + (r.CopyLocal ? "" : " (CopyLocal=false, SpecificVersion=" + r.SpecificVersion + ")"))));
            string key = (string)project.Properties.Item("AssemblyOriginatorKeyFile").Value;
            Console.WriteLine("  signing: SignAssembly=" + project.Properties.Item("SignAssembly").Value + ", key " + Path.GetFileName(key) +
                (File.Exists(key) ? " (" + new FileInfo(key).Length + " bytes)" : ""));
            Console.WriteLine("  files:");
            var inProject = new System.Collections.Generic.HashSet<string>();
            CollectItems(project.ProjectItems, inProject);
            string folder = Path.GetDirectoryName(project.FullName);
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => f != project.FullName).OrderBy(f => f, StringComparer.Ordinal))
                Console.WriteLine("    " + file.Substring(folder.Length + 1) + (inProject.Contains(file) ? "" : "  (on disk, not in the project)"));
            foreach (ISharePointProjectFeature feature in spProject.Features)
            {
                Console.WriteLine("  feature " + feature.Name + " (" + feature.Model.Scope + ", \"" + feature.Model.Title + "\", receiver " + feature.Model.ReceiverClass + "): " +
                    string.Join(", ", feature.Model.ProjectItems.Select(r => spProject.ProjectItems.Find(r.ItemId)).Select(i => i.Name + " [" + i.ProjectItemType.Id.Split('.').Last() + "]")));
            }
            foreach (ISharePointProjectItem item in spProject.ProjectItems)
            {
                foreach (ISafeControlEntry entry in item.SafeControlEntries)
                    Console.WriteLine("  safe control " + entry.Name + ": " + entry.Namespace + "." + entry.TypeName + ", safe against script " + entry.IsSafeAgainstScript);
                foreach (ISharePointProjectItemFile file in item.Files)
                    Console.WriteLine("  " + item.Name + " file " + file.Name + " (" + file.DeploymentType + ")");
            }
            foreach (Microsoft.VisualStudio.SharePoint.Packages.ICustomAssembly assembly in spProject.Package.Model.Assemblies)
                Console.WriteLine("  package assembly " + assembly.Location + " (" + assembly.DeploymentTarget + ") from " + assembly.SourcePath);
            foreach (string file in dte.OpenedFiles)
                Console.WriteLine("  opened " + Path.GetFileName(file));
            dte.OpenedFiles.Clear();
        }

        private static void CollectItems(ProjectItemsStandIn items, System.Collections.Generic.HashSet<string> paths)
        {
            foreach (ProjectItemStandIn item in items)
            {
                paths.Add(item.get_FileNames(1));
                CollectItems(item.ProjectItems, paths);
            }
        }

        /// <summary>Compiles the project's generated C# against the run time, as the project's build would.</summary>
        private static int Compile(ProjectStandIn project)
        {
            string[] sources = Directory.GetFiles(Path.GetDirectoryName(project.FullName), "*.EventReceiver*.cs", SearchOption.AllDirectories);
            var parameters = new CompilerParameters { GenerateInMemory = false, OutputAssembly = Path.Combine(Path.GetDirectoryName(project.FullName), project.Name + ".dll") };
            parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Web.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
                typeof(ObroVik.SharePoint.ALLEDEXRibbon).Assembly.Location, typeof(Microsoft.SharePoint.SPFeatureReceiver).Assembly.Location });
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, sources);
            foreach (CompilerError error in results.Errors)
                if (!error.IsWarning)
                    Console.WriteLine("  " + error);
            Console.WriteLine("Compiled " + sources.Length + " generated sources against ObroVik.SharePoint.Ribbon: " +
                (results.Errors.HasErrors ? "errors" : string.Join(", ", results.CompiledAssembly.GetTypes().Select(t => t.FullName))));
            return results.Errors.Cast<CompilerError>().Count(e => !e.IsWarning);
        }
    }
}
