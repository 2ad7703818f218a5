// A stand-in for Visual Studio's automation model (EnvDTE), not the real thing: the interface members
// that no host here calls. Each throws, so a caller that needs one shows at once.
using System;

namespace WizardHost
{
	public partial class DteStandIn
	{
		public string Name { get { throw new NotImplementedException(); } }
		public string FileName { get { throw new NotImplementedException(); } }
		public object CommandBars { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Windows Windows { get { throw new NotImplementedException(); } }
		public global::EnvDTE.AddIns AddIns { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Window ActiveWindow { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsDisplay DisplayMode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.SelectedItems SelectedItems { get { throw new NotImplementedException(); } }
		public string CommandLineArguments { get { throw new NotImplementedException(); } }
		public int LocaleID { get { throw new NotImplementedException(); } }
		public global::EnvDTE.WindowConfigurations WindowConfigurations { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Documents Documents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Document ActiveDocument { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Globals Globals { get { throw new NotImplementedException(); } }
		public global::EnvDTE.StatusBar StatusBar { get { throw new NotImplementedException(); } }
		public string FullName { get { throw new NotImplementedException(); } }
		public bool UserControl { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.ObjectExtenders ObjectExtenders { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Find Find { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsIDEMode Mode { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ItemOperations ItemOperations { get { throw new NotImplementedException(); } }
		public global::EnvDTE.UndoContext UndoContext { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Macros Macros { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DTE MacrosIDE { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ContextAttributes ContextAttributes { get { throw new NotImplementedException(); } }
		public global::EnvDTE.SourceControl SourceControl { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Debugger Debugger { get { throw new NotImplementedException(); } }
		public string Edition { get { throw new NotImplementedException(); } }
		public void Quit() { throw new NotImplementedException(); }
		public object GetObject(string Name) { throw new NotImplementedException(); }
		public global::EnvDTE.Properties get_Properties(string Category, string Page) { throw new NotImplementedException(); }
		public global::EnvDTE.Window OpenFile(string ViewKind, string FileName) { throw new NotImplementedException(); }
		public bool get_IsOpenFile(string ViewKind, string FileName) { throw new NotImplementedException(); }
		public global::EnvDTE.wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) { throw new NotImplementedException(); }
		public string SatelliteDllPath(string Path, string Name) { throw new NotImplementedException(); }
	}

	public partial class ProjectStandIn
	{
		public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.Projects Collection { get { throw new NotImplementedException(); } }
		public object ExtenderNames { get { throw new NotImplementedException(); } }
		public string ExtenderCATID { get { throw new NotImplementedException(); } }
		public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.ConfigurationManager ConfigurationManager { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Globals Globals { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ProjectItem ParentProjectItem { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeModel CodeModel { get { throw new NotImplementedException(); } }
		public void SaveAs(string NewFileName) { throw new NotImplementedException(); }
		public object get_Extender(string ExtenderName) { throw new NotImplementedException(); }
		public void Delete() { throw new NotImplementedException(); }
	}

	public partial class ProjectItemStandIn
	{
		public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
		public object Object { get { throw new NotImplementedException(); } }
		public object ExtenderNames { get { throw new NotImplementedException(); } }
		public string ExtenderCATID { get { throw new NotImplementedException(); } }
		public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.ConfigurationManager ConfigurationManager { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Project SubProject { get { throw new NotImplementedException(); } }
		public bool SaveAs(string NewFileName) { throw new NotImplementedException(); }
		public bool get_IsOpen(string ViewKind) { throw new NotImplementedException(); }
		public void Remove() { throw new NotImplementedException(); }
		public void ExpandView() { throw new NotImplementedException(); }
		public object get_Extender(string ExtenderName) { throw new NotImplementedException(); }
		public void Save(string FileName) { throw new NotImplementedException(); }
	}

	public partial class ProjectItemsStandIn
	{
		public string Kind { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ProjectItem AddFromTemplate(string FileName, string Name) { throw new NotImplementedException(); }
		public global::EnvDTE.ProjectItem AddFromDirectory(string Directory) { throw new NotImplementedException(); }
		public global::EnvDTE.ProjectItem AddFromFileCopy(string FilePath) { throw new NotImplementedException(); }
	}

	public partial class PropertiesStandIn
	{
		public object Application { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
	}

	public partial class PropertyStandIn
	{
		public short NumIndices { get { throw new NotImplementedException(); } }
		public object Application { get { throw new NotImplementedException(); } }
		public object Object { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public void let_Value(object lppvReturn) { throw new NotImplementedException(); }
		public object get_IndexedValue(object Index1, object Index2, object Index3, object Index4) { throw new NotImplementedException(); }
		public void set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object Val) { throw new NotImplementedException(); }
	}

	public partial class WindowStandIn
	{
		public global::EnvDTE.Windows Collection { get { throw new NotImplementedException(); } }
		public int Left { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public int Top { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public int Width { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public int Height { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.vsWindowState WindowState { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.vsWindowType Type { get { throw new NotImplementedException(); } }
		public global::EnvDTE.LinkedWindows LinkedWindows { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Window LinkedWindowFrame { get { throw new NotImplementedException(); } }
		public string Kind { get { throw new NotImplementedException(); } }
		public string ObjectKind { get { throw new NotImplementedException(); } }
		public object Object { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Project Project { get { throw new NotImplementedException(); } }
		public object Selection { get { throw new NotImplementedException(); } }
		public bool Linkable { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool IsFloating { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool AutoHides { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.ContextAttributes ContextAttributes { get { throw new NotImplementedException(); } }
		public void SetFocus() { throw new NotImplementedException(); }
		public void SetKind(global::EnvDTE.vsWindowType eKind) { throw new NotImplementedException(); }
		public void Detach() { throw new NotImplementedException(); }
		public void Attach(global::System.IntPtr lWindowHandle) { throw new NotImplementedException(); }
		public object get_DocumentData(string bstrWhichData) { throw new NotImplementedException(); }
		public void Close(global::EnvDTE.vsSaveChanges SaveChanges) { throw new NotImplementedException(); }
		public void SetSelectionContainer(ref object[] Objects) { throw new NotImplementedException(); }
		public void SetTabPicture(object Picture) { throw new NotImplementedException(); }
	}

	public partial class CommandsStandIn
	{
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DTE Parent { get { throw new NotImplementedException(); } }
		public int Count { get { throw new NotImplementedException(); } }
		public void Add(string Guid, int ID, ref object Control) { throw new NotImplementedException(); }
		public void Raise(string Guid, int ID, ref object CustomIn, ref object CustomOut) { throw new NotImplementedException(); }
		public void CommandInfo(object CommandBarControl, out string Guid, out int ID) { throw new NotImplementedException(); }
		public global::System.Collections.IEnumerator GetEnumerator() { throw new NotImplementedException(); }
		public global::EnvDTE.Command AddNamedCommand(global::EnvDTE.AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue) { throw new NotImplementedException(); }
		public object AddCommandBar(string Name, global::EnvDTE.vsCommandBarType Type, object CommandBarParent, int Position) { throw new NotImplementedException(); }
		public void RemoveCommandBar(object CommandBar) { throw new NotImplementedException(); }
	}

	public partial class CommandStandIn
	{
		public string Name { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Commands Collection { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public string Guid { get { throw new NotImplementedException(); } }
		public int ID { get { throw new NotImplementedException(); } }
		public object Bindings { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string LocalizedName { get { throw new NotImplementedException(); } }
		public object AddControl(object Owner, int Position) { throw new NotImplementedException(); }
		public void Delete() { throw new NotImplementedException(); }
	}

	public partial class SolutionStandIn
	{
		public global::System.Collections.IEnumerator GetEnumerator() { throw new NotImplementedException(); }
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DTE Parent { get { throw new NotImplementedException(); } }
		public int Count { get { throw new NotImplementedException(); } }
		public string FileName { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
		public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string get_TemplatePath(string ProjectType) { throw new NotImplementedException(); }
		public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.Globals Globals { get { throw new NotImplementedException(); } }
		public global::EnvDTE.AddIns AddIns { get { throw new NotImplementedException(); } }
		public object get_Extender(string ExtenderName) { throw new NotImplementedException(); }
		public object ExtenderNames { get { throw new NotImplementedException(); } }
		public string ExtenderCATID { get { throw new NotImplementedException(); } }
		public bool IsOpen { get { throw new NotImplementedException(); } }
		public global::EnvDTE.SolutionBuild SolutionBuild { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Project Item(object index) { throw new NotImplementedException(); }
		public void SaveAs(string FileName) { throw new NotImplementedException(); }
		public global::EnvDTE.Project AddFromFile(string FileName, bool Exclusive) { throw new NotImplementedException(); }
		public void Open(string FileName) { throw new NotImplementedException(); }
		public void Close(bool SaveFirst) { throw new NotImplementedException(); }
		public void Remove(global::EnvDTE.Project proj) { throw new NotImplementedException(); }
		public global::EnvDTE.ProjectItem FindProjectItem(string FileName) { throw new NotImplementedException(); }
		public string ProjectItemsTemplatePath(string ProjectKind) { throw new NotImplementedException(); }
	}

	public partial class ProjectsStandIn
	{
		public global::EnvDTE.DTE Parent { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
		public string Kind { get { throw new NotImplementedException(); } }
	}

	public partial class FileCodeModelStandIn
	{
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ProjectItem Parent { get { throw new NotImplementedException(); } }
		public string Language { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElement CodeElementFromPoint(global::EnvDTE.TextPoint Point, global::EnvDTE.vsCMElement Scope) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeNamespace AddNamespace(string Name, object Position) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeClass AddClass(string Name, object Position, object Bases, object ImplementedInterfaces, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeInterface AddInterface(string Name, object Position, object Bases, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeFunction AddFunction(string Name, global::EnvDTE.vsCMFunction Kind, object Type, object Position, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeVariable AddVariable(string Name, object Type, object Position, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeAttribute AddAttribute(string Name, string Value, object Position) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeStruct AddStruct(string Name, object Position, object Bases, object ImplementedInterfaces, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeEnum AddEnum(string Name, object Position, object Bases, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeDelegate AddDelegate(string Name, object Type, object Position, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public void Remove(object Element) { throw new NotImplementedException(); }
	}

	public partial class CodeElementsStandIn
	{
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public object Parent { get { throw new NotImplementedException(); } }
		public void Reserved1(object Element) { throw new NotImplementedException(); }
		public bool CreateUniqueID(string Prefix, ref string NewName) { throw new NotImplementedException(); }
	}

	public partial class CodeClassStandIn
	{
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Collection { get { throw new NotImplementedException(); } }
		public string Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.ProjectItem ProjectItem { get { throw new NotImplementedException(); } }
		public bool IsCodeType { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsCMInfoLocation InfoLocation { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Children { get { throw new NotImplementedException(); } }
		public string Language { get { throw new NotImplementedException(); } }
		public global::EnvDTE.TextPoint StartPoint { get { throw new NotImplementedException(); } }
		public global::EnvDTE.TextPoint EndPoint { get { throw new NotImplementedException(); } }
		public object ExtenderNames { get { throw new NotImplementedException(); } }
		public object get_Extender(string ExtenderName) { throw new NotImplementedException(); }
		public string ExtenderCATID { get { throw new NotImplementedException(); } }
		public object Parent { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeNamespace Namespace { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsCMAccess Access { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Attributes { get { throw new NotImplementedException(); } }
		public string DocComment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string Comment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool get_IsDerivedFrom(string FullName) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeElements DerivedTypes { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements ImplementedInterfaces { get { throw new NotImplementedException(); } }
		public bool IsAbstract { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.TextPoint GetStartPoint(global::EnvDTE.vsCMPart Part) { throw new NotImplementedException(); }
		public global::EnvDTE.TextPoint GetEndPoint(global::EnvDTE.vsCMPart Part) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeElement AddBase(object Base, object Position) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeAttribute AddAttribute(string Name, string Value, object Position) { throw new NotImplementedException(); }
		public void RemoveBase(object Element) { throw new NotImplementedException(); }
		public void RemoveMember(object Element) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeInterface AddImplementedInterface(object Base, object Position) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeFunction AddFunction(string Name, global::EnvDTE.vsCMFunction Kind, object Type, object Position, global::EnvDTE.vsCMAccess Access, object Location) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeVariable AddVariable(string Name, object Type, object Position, global::EnvDTE.vsCMAccess Access, object Location) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeProperty AddProperty(string GetterName, string PutterName, object Type, object Position, global::EnvDTE.vsCMAccess Access, object Location) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeClass AddClass(string Name, object Position, object Bases, object ImplementedInterfaces, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeStruct AddStruct(string Name, object Position, object Bases, object ImplementedInterfaces, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeEnum AddEnum(string Name, object Position, object Bases, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeDelegate AddDelegate(string Name, object Type, object Position, global::EnvDTE.vsCMAccess Access) { throw new NotImplementedException(); }
		public void RemoveInterface(object Element) { throw new NotImplementedException(); }
	}
}
