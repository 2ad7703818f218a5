// Runs the SharePoint ribbon wizard (005) as Visual Studio would: a new ribbon project (the user fills in
// the site and sandbox form), then a new ribbon item in it, then the same in a sandboxed project. It lists
// the files, references, signing, features, safe controls and package that came out, and compiles the
// generated C# against the run time (ObroVik.SharePoint.Ribbon). Then it runs the older .vsz wizard (006)
// for a new add-in project and for its module item.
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
                Print(dte, service, sandboxed);
                errors += Compile(sandboxed);

                RunVszWizard(mainWindow, Path.Combine(root, "Vsz"));
                Console.WriteLine("Projects are in " + root);
                return errors == 0 ? 0 : 1;
            }
        }

        private const string AddinWizard = "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}";
        private const string ItemWizard = "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}";

        /// <summary>
        /// The older wizard (006) as Visual Studio runs a .vsz file: a new add-in project in a new solution (C#),
        /// one more added to it (VB), the module item in each, a second module, then names the wizard refuses.
        /// The machine has a Windows SDK (its bin holds Mono's sn.exe); the user closes each message box.
        /// </summary>
        private static void RunVszWizard(Form mainWindow, string root)
        {
            var dte = new DteStandIn(mainWindow);
            string product = Path.Combine(root, "Wizards");
            Directory.CreateDirectory(product);
            File.WriteAllText(Path.Combine(product, "RibbonAddin.csproj"), "<Project />\r\n");
            File.WriteAllText(Path.Combine(product, "RibbonAddin.vbproj"), "<Project />\r\n");
            File.WriteAllText(Path.Combine(product, "Module.cs"), "namespace $rootnamespace$\r\n{\r\n    public class $safeitemname$ : ObroVik.VSTO.OBDELIXAddinModule\r\n    {\r\n    }\r\n}\r\n");
            File.WriteAllText(Path.Combine(product, "Module.vb"), "Public Class $safeitemname$\r\n    Inherits ObroVik.VSTO.OBDELIXAddinModule\r\nEnd Class\r\n");
            string sdk = Path.Combine(root, "SDK");
            Directory.CreateDirectory(Path.Combine(sdk, "bin"));
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "sn.exe"), Path.Combine(Path.Combine(sdk, "bin"), "sn.exe"));
            string vsInstall = AppDomain.CurrentDomain.BaseDirectory;
            using (Timer user = AnswerMessageBoxes(mainWindow))
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows"))
            {
                object before = key.GetValue("CurrentInstallFolder");
                key.SetValue("CurrentInstallFolder", sdk);
                try
                {
                    string folder = Path.Combine(root, "RibbonAddin");
                    Console.WriteLine("== .vsz wizard: new project RibbonAddin in a new solution RibbonSolution (RibbonAddin.vsz)");
                    Console.WriteLine("Execute: " + RunVsz(dte, mainWindow, WriteVsz(product, "RibbonAddin", "RibbonAddin.csproj"),
                        new object[] { AddinWizard, "RibbonAddin", folder, vsInstall, true, "RibbonSolution", false }));
                    string key1 = Path.Combine(folder, "RibbonAddin.snk");
                    Console.WriteLine("  key " + Path.GetFileName(key1) + (File.Exists(key1) ? " (" + new FileInfo(key1).Length + " bytes)" : " missing"));
                    PrintSolution(dte);

                    string folderVB = Path.Combine(root, "RibbonAddinVB");
                    Console.WriteLine("== .vsz wizard: new project RibbonAddinVB added to the solution (RibbonAddinVB.vsz)");
                    Console.WriteLine("Execute: " + RunVsz(dte, mainWindow, WriteVsz(product, "RibbonAddinVB", "RibbonAddin.vbproj"),
                        new object[] { AddinWizard, "RibbonAddinVB", folderVB, vsInstall, false, "RibbonSolution", false }));
                    PrintSolution(dte);

                    // Visual Studio reads the template's reference to ObroVik.VSTO from the project file; the stand-in is told.
                    var project = (ProjectStandIn)dte.Solution.Projects.Item(1);
                    var projectVB = (ProjectStandIn)dte.Solution.Projects.Item(2);
                    project.VSProject.References.Add(typeof(ObroVik.VSTO.OBDELIXAddinModule).Assembly.Location).Identity = "ObroVik.VSTO";
                    projectVB.VSProject.References.Add(typeof(ObroVik.VSTO.OBDELIXAddinModule).Assembly.Location).Identity = "ObroVik.VSTO";

                    string module = WriteVsz(product, "Module", "Module.cs");
                    Console.WriteLine("== .vsz wizard: new item RibbonModule.cs in RibbonAddin (Module.vsz)");
                    Console.WriteLine("Execute: " + RunVsz(dte, mainWindow, module, new object[] { ItemWizard, "RibbonAddin", project.ProjectItems, folder, "RibbonModule.cs", vsInstall, false }));
                    PrintProject(dte, project);
                    Console.WriteLine("== .vsz wizard: a second module SecondModule.cs in RibbonAddin");
                    Console.WriteLine("Execute: " + RunVsz(dte, mainWindow, module, new object[] { ItemWizard, "RibbonAddin", project.ProjectItems, folder, "SecondModule.cs", vsInstall, false }));
                    PrintProject(dte, project);
                    Console.WriteLine("== .vsz wizard: new item RibbonModule.vb in RibbonAddinVB (ModuleVB.vsz)");
                    Console.WriteLine("Execute: " + RunVsz(dte, mainWindow, WriteVsz(product, "ModuleVB", "Module.vb"),
                        new object[] { ItemWizard, "RibbonAddinVB", projectVB.ProjectItems, folderVB, "RibbonModule.vb", vsInstall, false }));
                    PrintProject(dte, projectVB);

                    Console.WriteLine("== .vsz wizard: new project My-Addin, then new item My-Module.cs in RibbonAddin");
                    Console.WriteLine("Execute: " + RunVsz(dte, mainWindow, WriteVsz(product, "RibbonAddin", "RibbonAddin.csproj"),
                        new object[] { AddinWizard, "My-Addin", Path.Combine(root, "My-Addin"), vsInstall, true, "My-Addin", false }));
                    Console.WriteLine("  folder My-Addin " + (Directory.Exists(Path.Combine(root, "My-Addin")) ? "created" : "not created") + ", solution still " + Path.GetFileName(((SolutionStandIn)dte.Solution).FullName));
                    Console.WriteLine("Execute: " + RunVsz(dte, mainWindow, module, new object[] { ItemWizard, "RibbonAddin", project.ProjectItems, folder, "My-Module.cs", vsInstall, false }));
                    Console.WriteLine("  My-Module.cs " + (File.Exists(Path.Combine(folder, "My-Module.cs")) ? "written" : "not written") + ", RibbonAddin has " + project.ProjectItems.Count + " item(s)");
                }
                finally
                {
                    if (before == null) key.DeleteValue("CurrentInstallFolder"); else key.SetValue("CurrentInstallFolder", before);
                }
            }
        }

        /// <summary>A .vsz file as the product installs it: the wizard's ProgId and the custom parameters.</summary>
        private static string WriteVsz(string folder, string name, string template)
        {
            string path = Path.Combine(folder, name + ".vsz");
            File.WriteAllLines(path, new[] { "VSWIZARD 7.0", "Wizard=ADXNET.ALLEDEXWizard", "Param=WIZARD_NAME = ADXVSTOWIZ", "Param=TEMPLATE = " + Path.Combine(folder, template) });
            return path;
        }

        /// <summary>
        /// Reads the .vsz file, creates the wizard registered under its ProgId (the class that carries it) and calls
        /// Execute with the context and the Param lines, as Visual Studio does.
        /// </summary>
        private static string RunVsz(DteStandIn dte, Form mainWindow, string vszFile, object[] context)
        {
            string[] lines = File.ReadAllLines(vszFile);
            string progId = lines.First(l => l.StartsWith("Wizard=")).Substring("Wizard=".Length);
            object[] custom = lines.Where(l => l.StartsWith("Param=")).Select(l => (object)l.Substring("Param=".Length)).ToArray();
            Type type = typeof(OBDELIXSharePointWizard).Assembly.GetTypes().First(t =>
                t.GetCustomAttributes(typeof(System.Runtime.InteropServices.ProgIdAttribute), false).Cast<System.Runtime.InteropServices.ProgIdAttribute>().Any(a => a.Value == progId));
            var wizard = (EnvDTE.IDTWizard)Activator.CreateInstance(type);
            EnvDTE.wizardResult result = EnvDTE.wizardResult.wizardResultCancel;
            wizard.Execute(dte, mainWindow.Handle, ref context, ref custom, ref result);
            string shown = string.Concat(said.Select(text => "\r\n  message box " + text));
            said.Clear();
            return result + shown;
        }

        private static readonly System.Collections.Generic.List<string> said = new System.Collections.Generic.List<string>();

        /// <summary>The user: closes each message box the wizard shows, noting its caption and text (Mono's message box keeps it in msgbox_text).</summary>
        private static Timer AnswerMessageBoxes(Form mainWindow)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    if (form != mainWindow && form.Visible)
                    {
                        System.Reflection.FieldInfo text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        said.Add("\"" + form.Text + "\": " + (text != null ? text.GetValue(form) : null));
                        form.Close();
                    }
            };
            timer.Start();
            return timer;
        }

        private static void PrintSolution(DteStandIn dte)
        {
            string solution = ((SolutionStandIn)dte.Solution).FullName;
            Console.WriteLine("  saved " + Path.GetFileName(solution) + ": " + string.Join("; ", File.ReadAllLines(solution)));
        }

        private static void PrintProject(DteStandIn dte, ProjectStandIn project)
        {
            Console.WriteLine("  saved " + Path.GetFileName(project.FullName) + ": " + string.Join("; ", File.ReadAllLines(project.FullName)));
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(project.FullName), "*Module.*").OrderBy(f => f, StringComparer.Ordinal))
                Console.WriteLine("  " + Path.GetFileName(file) + ": " + File.ReadAllText(file).Replace("\r\n", " ").Replace("  ", ""));
            foreach (string file in dte.OpenedFiles)
                Console.WriteLine("  opened " + Path.GetFileName(file) + " in the designer");
            dte.OpenedFiles.Clear();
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
