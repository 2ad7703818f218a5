// A stand-in for Visual Studio's automation model (EnvDTE), not the real thing: just what a template wizard
// and the .vsz wizard (OBDELIXSharePointWizard) call, over real files in a folder. A project is a folder;
// its items are files and sub-folders added through ProjectItems, as the template engine and the
// SharePoint tools add them. A solution and its projects are files written on File.SaveAll; a C# file's
// code model is read from the class declarations in its text. The members no host here calls are in
// DteStandIn.Unused.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using EnvDTE;
using ObroVik.SharePoint.Wizard;

namespace WizardHost
{
    /// <summary>
    /// The environment: its main window, the selected projects and the services it offers. DTE and _DTE are
    /// separate interfaces in the interop assembly, so both are implemented.
    /// </summary>
    public partial class DteStandIn : DTE, _DTE, IOleServiceProvider
    {
        private readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();
        public readonly List<ProjectStandIn> SelectedProjects = new List<ProjectStandIn>();
        public readonly List<string> OpenedFiles = new List<string>();
        private readonly SolutionStandIn solution;

        public DteStandIn(System.Windows.Forms.IWin32Window mainWindow)
        {
            MainWindow = new WindowStandIn(this, mainWindow.Handle, "Microsoft Visual Studio", null);
            solution = new SolutionStandIn(this);
        }

        /// <summary>Offers a service under its type's GUID, as a package proffers it.</summary>
        public void AddService(Type serviceType, object service)
        {
            services[serviceType.GUID] = service;
        }

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            object service;
            ppvObject = IntPtr.Zero;
            if (!services.TryGetValue(guidService, out service))
                return unchecked((int)0x80004002); // E_NOINTERFACE
            ppvObject = Marshal.GetIUnknownForObject(service);
            return 0;
        }

        public Window MainWindow { get; private set; }
        public string RegistryRoot { get { return @"Software\Microsoft\VisualStudio\10.0"; } }
        public object ActiveSolutionProjects { get { return SelectedProjects.Cast<object>().ToArray(); } }
        public DTE DTE { get { return this; } }
        public DTE Application { get { return this; } }
        public string Version { get { return "10.0"; } }
        public bool SuppressUI { get; set; }
        public Solution Solution { get { return solution; } }
        public Commands Commands { get { return new CommandsStandIn(); } }

        public void ExecuteCommand(string CommandName, string CommandArgs)
        {
            if (CommandName == "View.PropertiesWindow")
                return; // the host's property grid is always shown
            if (CommandName != "File.SaveAll")
                throw new ArgumentException("Unknown command: " + CommandName);
            solution.SaveAll();
        }
    }

    public partial class CommandsStandIn : Commands
    {
        public Command Item(object index, int ID) { return new CommandStandIn(); }
    }

    public partial class CommandStandIn : Command
    {
        public bool IsAvailable { get { return true; } }
    }

    public partial class SolutionStandIn : Solution
    {
        private readonly DteStandIn dte;
        private readonly List<Project> projects = new List<Project>();
        public SolutionStandIn(DteStandIn dte) { this.dte = dte; }
        public string FullName { get; private set; }

        public EnvDTE.Projects Projects { get { return new ProjectsStandIn(projects); } }

        public void Create(string Destination, string Name)
        {
            projects.Clear();
            FullName = Path.Combine(Destination, Name + ".sln");
        }

        /// <summary>Copies the template project file into the destination under the project's name and opens it (a .vbproj as a VB project).</summary>
        public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive)
        {
            ProjectStandIn project = new ProjectStandIn(dte, Destination, ProjectName, Path.GetExtension(FileName) == ".vbproj" ? ProjectStandIn.VBKind : ProjectStandIn.CSharpKind);
            File.Copy(FileName, project.FullName, true);
            projects.Add(project);
            return project;
        }

        public void Add(Project project) { projects.Add(project); }

        /// <summary>Writes the solution (one line per project) and every project.</summary>
        public void SaveAll()
        {
            List<string> lines = new List<string>();
            foreach (Project project in projects)
            {
                project.Save(project.FullName);
                lines.Add(project.Name + " = " + project.FullName);
            }
            if (FullName != null)
                File.WriteAllLines(FullName, lines.ToArray());
        }
    }

    public partial class ProjectsStandIn : EnvDTE.Projects
    {
        private readonly List<Project> projects;
        public ProjectsStandIn(List<Project> projects) { this.projects = projects; }
        public int Count { get { return projects.Count; } }
        public Project Item(object index) { return projects[(int)index - 1]; }
        public IEnumerator GetEnumerator() { return projects.GetEnumerator(); }
    }

    public partial class WindowStandIn : Window
    {
        private readonly DteStandIn dte;
        public WindowStandIn(DteStandIn dte, IntPtr hwnd, string caption, ProjectItem item)
        {
            this.dte = dte;
            HWnd = hwnd;
            Caption = caption;
            ProjectItem = item;
        }
        public IntPtr HWnd { get; private set; }
        public string Caption { get; set; }
        public ProjectItem ProjectItem { get; private set; }
        public DTE DTE { get { return dte; } }
        public bool Visible { get; set; }

        public void Activate()
        {
            Visible = true;
            if (ProjectItem != null)
                dte.OpenedFiles.Add(ProjectItem.get_FileNames(1));
        }
    }

    /// <summary>A C# or VB project in a folder, with its properties, references and items.</summary>
    public partial class ProjectStandIn : Project
    {
        public const string CSharpKind = "{fae04ec0-301f-11d3-bf4b-00c04f79efbc}";
        public const string VBKind = "{f184b08f-c81c-45f6-a57f-5abd9991f28f}";
        private readonly DteStandIn dte;

        public ProjectStandIn(DteStandIn dte, string folder, string name, string kind)
        {
            this.dte = dte;
            Directory.CreateDirectory(folder);
            Name = name;
            Kind = kind;
            FullName = Path.Combine(folder, name + (kind == VBKind ? ".vbproj" : ".csproj"));
            File.WriteAllText(FullName, string.Empty);
            ProjectItems = new ProjectItemsStandIn(this, this, folder);
            Properties = new PropertiesStandIn(this);
            Properties.Set("DefaultNamespace", name);
            Properties.Set("RootNamespace", name);
            Properties.Set("SignAssembly", false);
            Properties.Set("AssemblyOriginatorKeyFile", string.Empty);
            VSProject = new VSProjectStandIn();
        }

        public string Name { get; set; }
        public string Kind { get; private set; }
        public string FullName { get; private set; }
        public string FileName { get { return FullName; } }
        public string UniqueName { get { return Path.GetFileName(FullName); } }
        public ProjectItemsStandIn ProjectItems { get; private set; }
        ProjectItems Project.ProjectItems { get { return ProjectItems; } }
        public PropertiesStandIn Properties { get; private set; }
        Properties Project.Properties { get { return Properties; } }
        public VSProjectStandIn VSProject { get; private set; }
        /// <summary>The language-specific project object (VSLangProj's VSProject), reached by late binding.</summary>
        public object Object { get { return VSProject; } }
        public DTE DTE { get { return dte; } }
        internal DteStandIn Dte { get { return dte; } }

        /// <summary>Writes the project file: its name, then one line per item file.</summary>
        public void Save(string FileName)
        {
            List<string> lines = new List<string>();
            lines.Add(Name);
            foreach (ProjectItem item in ProjectItems)
                lines.Add(item.get_FileNames(1));
            File.WriteAllLines(FileName, lines.ToArray());
        }
    }

    /// <summary>The language project object: references and the key pair tool.</summary>
    public class VSProjectStandIn
    {
        public ReferencesStandIn References { get; private set; }
        public VSProjectStandIn() { References = new ReferencesStandIn(); }

        /// <summary>Writes a new RSA key pair, in the strong-name key (.snk) format.</summary>
        public void GenerateKeyPairFiles(string publicPrivateKeyFile, object publicKeyFile)
        {
            using (var rsa = new RSACryptoServiceProvider(1024))
                File.WriteAllBytes(publicPrivateKeyFile, rsa.ExportCspBlob(true));
        }
    }

    public class ReferencesStandIn : IEnumerable
    {
        private readonly List<ReferenceStandIn> references = new List<ReferenceStandIn>();

        /// <summary>The reference whose identity is the given name, or null.</summary>
        public ReferenceStandIn Find(string identity)
        {
            return references.FirstOrDefault(r => string.Equals(r.Identity, identity, StringComparison.OrdinalIgnoreCase));
        }

        public ReferenceStandIn Add(string path)
        {
            var reference = new ReferenceStandIn(path);
            references.Add(reference);
            return reference;
        }

        public int Count { get { return references.Count; } }
        public IEnumerator GetEnumerator() { return references.GetEnumerator(); }
    }

    public class ReferenceStandIn
    {
        public ReferenceStandIn(string path)
        {
            Path = path;
            Identity = System.IO.Path.GetFileNameWithoutExtension(path);
            CopyLocal = true;
            SpecificVersion = true;
        }
        public string Path { get; private set; }
        public string Identity { get; set; }
        /// <summary>What the .vsz wizard reads late-bound: the reference's identity.</summary>
        public string Name { get { return Identity; } }
        public bool CopyLocal { get; set; }
        public bool SpecificVersion { get; set; }
    }

    /// <summary>A file or a folder of a project.</summary>
    public partial class ProjectItemStandIn : ProjectItem
    {
        private readonly ProjectStandIn project;
        private string path;
        public readonly List<string> OpenedViews = new List<string>();

        internal ProjectItemStandIn(ProjectStandIn project, ProjectItemsStandIn collection, string path, bool folder)
        {
            this.project = project;
            this.path = path;
            Collection = collection;
            Kind = folder ? Constants.vsProjectItemKindPhysicalFolder : Constants.vsProjectItemKindPhysicalFile;
            ProjectItems = new ProjectItemsStandIn(project, this, folder ? path : System.IO.Path.GetDirectoryName(path));
        }

        public bool IsFolder { get { return Kind == Constants.vsProjectItemKindPhysicalFolder; } }

        /// <summary>Renaming renames the file or folder on disk.</summary>
        public string Name
        {
            get { return System.IO.Path.GetFileName(path); }
            set
            {
                string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), value);
                if (newPath == path)
                    return;
                if (IsFolder)
                    Directory.Move(path, newPath);
                else
                    File.Move(path, newPath);
                string oldPath = path;
                path = newPath;
                if (IsFolder)
                    ProjectItems.Moved(oldPath, newPath);
            }
        }

        public string get_FileNames(short index) { return path; }
        public short FileCount { get { return 1; } }
        public ProjectItemsStandIn Collection { get; private set; }
        ProjectItems ProjectItem.Collection { get { return Collection; } }
        public ProjectItemsStandIn ProjectItems { get; private set; }
        ProjectItems ProjectItem.ProjectItems { get { return ProjectItems; } }
        public string Kind { get; private set; }
        public Project ContainingProject { get { return project; } }
        public DTE DTE { get { return project.DTE; } }

        /// <summary>A C# file has a code model read from its text; other files have none.</summary>
        public FileCodeModel FileCodeModel
        {
            get { return System.IO.Path.GetExtension(path) == ".cs" ? new FileCodeModelStandIn(document != null ? document.TextDocument.Text : File.ReadAllText(path), this) : null; }
        }

        public Window Open(string ViewKind)
        {
            OpenedViews.Add(ViewKind);
            OpenDocument();
            return new WindowStandIn(project.Dte, IntPtr.Zero, Name, this);
        }

        /// <summary>Removes the item from the project and deletes it from disk.</summary>
        public void Delete()
        {
            Collection.Items.Remove(this);
            if (IsFolder)
                Directory.Delete(path, true);
            else
                File.Delete(path);
        }

        internal void Moved(string oldPath, string newPath)
        {
            path = newPath + path.Substring(oldPath.Length);
            ProjectItems.Moved(oldPath, newPath);
        }
    }

    /// <summary>The items under a project, a folder or a file (1-based, as in Visual Studio).</summary>
    public partial class ProjectItemsStandIn : ProjectItems
    {
        private readonly ProjectStandIn project;
        private string folder;
        internal readonly List<ProjectItemStandIn> Items = new List<ProjectItemStandIn>();

        internal ProjectItemsStandIn(ProjectStandIn project, object parent, string folder)
        {
            this.project = project;
            this.folder = folder;
            Parent = parent;
        }

        public object Parent { get; private set; }
        public int Count { get { return Items.Count; } }
        public Project ContainingProject { get { return project; } }
        public DTE DTE { get { return project.DTE; } }

        /// <summary>By 1-based position or by name; null when there is no such item.</summary>
        public ProjectItem Item(object index)
        {
            if (index is int)
                return Items[(int)index - 1];
            return Items.FirstOrDefault(i => string.Equals(i.Name, (string)index, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }

        /// <summary>Adds an existing file; a file outside the folder is linked where it is.</summary>
        public ProjectItem AddFromFile(string FileName)
        {
            var item = new ProjectItemStandIn(project, this, FileName, false);
            Items.Add(item);
            return item;
        }

        public ProjectItem AddFolder(string Name, string Kind)
        {
            string path = Path.Combine(folder, Name);
            Directory.CreateDirectory(path);
            var item = new ProjectItemStandIn(project, this, path, true);
            Items.Add(item);
            return item;
        }

        internal void Moved(string oldPath, string newPath)
        {
            if (folder.StartsWith(oldPath))
                folder = newPath + folder.Substring(oldPath.Length);
            foreach (ProjectItemStandIn item in Items)
                item.Moved(oldPath, newPath);
        }
    }

    public partial class PropertiesStandIn : Properties
    {
        private readonly object parent;
        private readonly List<PropertyStandIn> properties = new List<PropertyStandIn>();
        internal PropertiesStandIn(object parent) { this.parent = parent; }

        internal void Set(string name, object value)
        {
            PropertyStandIn property = properties.FirstOrDefault(p => p.Name == name);
            if (property == null)
                properties.Add(property = new PropertyStandIn(this, name));
            property.Value = value;
        }

        public int Count { get { return properties.Count; } }
        public object Parent { get { return parent; } }

        /// <summary>By 1-based position or by name.</summary>
        public Property Item(object index)
        {
            if (index is int)
                return properties[(int)index - 1];
            PropertyStandIn property = properties.FirstOrDefault(p => p.Name == (string)index);
            if (property == null)
                throw new ArgumentException("No property named " + index + ".");
            return property;
        }

        public IEnumerator GetEnumerator() { return properties.GetEnumerator(); }
    }

    public partial class PropertyStandIn : Property
    {
        private readonly PropertiesStandIn collection;
        internal PropertyStandIn(PropertiesStandIn collection, string name) { this.collection = collection; Name = name; }
        public string Name { get; private set; }
        public object Value { get; set; }
        public Properties Collection { get { return collection; } }
        public Properties Parent { get { return collection; } }
    }

    /// <summary>The classes declared in a C# text ("class Name : Base"), each with its first base.</summary>
    public partial class FileCodeModelStandIn : FileCodeModel
    {
        private readonly List<CodeElement> classes = new List<CodeElement>();

        public FileCodeModelStandIn(string text)
        {
            foreach (Match match in Regex.Matches(text, @"class\s+(\w+)\s*(?::\s*([\w.]+))?"))
            {
                List<CodeElement> bases = new List<CodeElement>();
                if (match.Groups[2].Success)
                    bases.Add(new CodeClassStandIn(match.Groups[2].Value, new List<CodeElement>()));
                classes.Add(new CodeClassStandIn(match.Groups[1].Value, bases));
            }
        }

        public CodeElements CodeElements { get { return new CodeElementsStandIn(classes); } }
    }

    public partial class CodeElementsStandIn : CodeElements
    {
        private readonly List<CodeElement> elements;
        public CodeElementsStandIn(List<CodeElement> elements) { this.elements = elements; }
        public int Count { get { return elements.Count; } }
        public CodeElement Item(object index) { return elements[(int)index - 1]; }
        public IEnumerator GetEnumerator() { return elements.GetEnumerator(); }
    }

    public partial class CodeClassStandIn : CodeClass, CodeElement
    {
        private readonly List<CodeElement> bases;
        public CodeClassStandIn(string fullName, List<CodeElement> bases) { FullName = fullName; this.bases = bases; }
        public string FullName { get; private set; }
        public vsCMElement Kind { get { return vsCMElement.vsCMElementClass; } }
        public CodeElements Bases { get { return new CodeElementsStandIn(bases); } }
    }
}
