// A stand-in for Visual Studio's automation model (EnvDTE), not the real thing: just what the .vsz
// wizard (OBDELIXSharePointWizard) calls, over real files in a folder. A solution and its projects
// are files written on File.SaveAll; a project's items are the files added to it; a C# file's code
// model is read from the class declarations in its text. The members nothing calls are in
// DteStandIn.Unused.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using EnvDTE;

namespace ObroVik.Tests
{
	public partial class DteStandIn : DTE
	{
		private readonly SolutionStandIn solution = new SolutionStandIn();
		private readonly IntPtr hwnd;

		public DteStandIn(IntPtr hwnd)
		{
			this.hwnd = hwnd;
		}

		public string RegistryRoot { get { return @"Software\Microsoft\VisualStudio\10.0"; } }
		public bool SuppressUI { get; set; }
		public Solution Solution { get { return solution; } }
		public Commands Commands { get { return new CommandsStandIn(); } }
		public Window MainWindow { get { return new WindowStandIn(hwnd); } }

		public void ExecuteCommand(string CommandName, string CommandArgs)
		{
			if (CommandName != "File.SaveAll")
				throw new ArgumentException("Unknown command: " + CommandName);
			solution.SaveAll();
		}
	}

	public partial class WindowStandIn : Window
	{
		public WindowStandIn(IntPtr hwnd) { HWnd = hwnd; }
		public IntPtr HWnd { get; private set; }
		public void Activate() { }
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
		private readonly List<Project> projects = new List<Project>();
		public string FullName { get; private set; }

		public EnvDTE.Projects Projects { get { return new ProjectsStandIn(projects); } }

		public void Create(string Destination, string Name)
		{
			projects.Clear();
			FullName = Path.Combine(Destination, Name + ".sln");
		}

		/// <summary>Copies the template project file into the destination under the project's name and opens it.</summary>
		public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive)
		{
			Directory.CreateDirectory(Destination);
			string projectFile = Path.Combine(Destination, ProjectName + Path.GetExtension(FileName));
			File.Copy(FileName, projectFile);
			ProjectStandIn project = new ProjectStandIn(ProjectName, projectFile, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");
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

	public partial class ProjectStandIn : Project
	{
		private readonly ProjectItemsStandIn items;
		private readonly List<ReferenceStandIn> references = new List<ReferenceStandIn>();

		public ProjectStandIn(string name, string fullName, string kind)
		{
			Name = name;
			FullName = fullName;
			Kind = kind;
			items = new ProjectItemsStandIn(this, this);
		}

		public string Name { get; set; }
		public string FullName { get; private set; }
		public string Kind { get; private set; }
		public ProjectItems ProjectItems { get { return items; } }
		public List<ReferenceStandIn> References { get { return references; } }
		/// <summary>The language project (VSProject): what the wizard reads late-bound is its References.</summary>
		public object Object { get { return this; } }

		/// <summary>Writes the project file: its name, then one line per item file.</summary>
		public void Save(string FileName)
		{
			List<string> lines = new List<string>();
			lines.Add(Name);
			foreach (ProjectItem item in items)
				lines.Add(item.get_FileNames(1));
			File.WriteAllLines(FileName, lines.ToArray());
		}
	}

	public class ReferenceStandIn
	{
		public ReferenceStandIn(string name, string path) { Name = name; Path = path; }
		public string Name { get; private set; }
		public string Path { get; private set; }
	}

	public partial class ProjectItemsStandIn : ProjectItems
	{
		private readonly List<ProjectItem> items = new List<ProjectItem>();
		public ProjectItemsStandIn(object parent, Project project) { Parent = parent; ContainingProject = project; }

		public object Parent { get; private set; }
		public Project ContainingProject { get; private set; }
		public int Count { get { return items.Count; } }
		public ProjectItem Item(object index) { return items[(int)index - 1]; }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

		public ProjectItem AddFromFile(string FileName)
		{
			ProjectItem item = new ProjectItemStandIn(FileName, ContainingProject);
			items.Add(item);
			return item;
		}
	}

	public partial class ProjectItemStandIn : ProjectItem
	{
		private readonly string path;
		public readonly List<string> OpenedViews = new List<string>();

		public ProjectItemStandIn(string path, Project project)
		{
			this.path = path;
			ContainingProject = project;
			ProjectItems = new ProjectItemsStandIn(this, project);
		}

		public string Name { get { return Path.GetFileName(path); } set { throw new NotSupportedException(); } }
		public Project ContainingProject { get; private set; }
		public ProjectItems ProjectItems { get; private set; }
		public string get_FileNames(short index) { return path; }

		/// <summary>A C# file has a code model read from its text; other files have none.</summary>
		public FileCodeModel FileCodeModel
		{
			get { return Path.GetExtension(path) == ".cs" ? new FileCodeModelStandIn(File.ReadAllText(path)) : null; }
		}

		public Window Open(string ViewKind)
		{
			OpenedViews.Add(ViewKind);
			return new WindowStandIn(IntPtr.Zero);
		}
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
