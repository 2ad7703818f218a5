using System;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using EnvDTE;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Text;

namespace ObroVik.SharePoint.Wizard
{
    [Guid("07562708-952F-4f7b-A999-B66B9D6F4CA9"), ProgId("ADXNET.ALLEDEXWizard")]
    public partial class OBDELIXSharePointWizard : IDTWizard, IWin32Window
    {
        public DTE application;
        ProjectItems projectItems;
        private object[] activeContext;
        private int owner;
        private string officeVersion = string.Empty;
        private string runtimeVersion = string.Empty;
        private ResourceManager resources = null;
        private CultureInfo wizardLocalization = CultureInfo.InvariantCulture;

        public OBDELIXSharePointWizard()
		{
		}

		#region IWin32Window Members

        public IntPtr Handle
        {
            get { return new IntPtr((int)application.MainWindow.HWnd); }
        }

		#endregion

		#region .NET Designer Wizard Members

        public void Execute(object Application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval)
		{
            this.application = (DTE)Application;
            this.activeContext = contextParams;
            this.owner = hwndOwner.ToInt32();
            string id = (string)contextParams[0];
            resources = new ResourceManager(this.GetType());
            string dotNetSDKRoot = "", sdkRoot = "";
            string regRoot = this.application.RegistryRoot;
            regRoot = Path.GetFileName(regRoot);

            if (string.Compare(id, "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", true) == 0)
            {
                #region Addin Wizard
                // The runtime version is only present when eight or more context parameters are
                // passed.
                if (contextParams.Length >= 8) runtimeVersion = (string)contextParams[7];
                #region .NET SDK root
                using (ObroVik.Projects.Common.OBDELIXRegistry reg = ObroVik.Projects.Common.OBDELIXRegistry.LocalMachine.OpenKey(this.application.RegistryRoot + "\\AssemblyFolders\\PublicAssemblies", false))
                {
                    if (reg.CurrentKey != null)
                    {
                        dotNetSDKRoot = (string)reg.CurrentKey.GetValue("", string.Empty);
                    }
                }
                #endregion
                #region Windows SDK root
                using (ObroVik.Projects.Common.OBDELIXRegistry reg = ObroVik.Projects.Common.OBDELIXRegistry.LocalMachine.OpenKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows", false))
                {
                    if (reg.CurrentKey != null)
                    {
                        sdkRoot = (string)reg.CurrentKey.GetValue("CurrentInstallFolder", string.Empty);
                    }
                }
                #endregion

                string destinationFolder = (string)contextParams[1];
                if (CheckName(destinationFolder))
                {
                    // The previous SuppressUI value is put back after the work, but only if no
                    // exception escapes before that.
                    bool suppressUI = this.application.SuppressUI;
                    this.application.SuppressUI = true;
                    string productInstallDirectory = (string)contextParams[2];
                    string newSolutionName = (string)contextParams[3];
                    bool exclusiveProject = (bool)contextParams[4];

                    string assembliesFolder = (string)contextParams[5];
                    bool runSilent = (bool)contextParams[6];
                    string customParam0 = ((string)customParams[0]).Trim();

                    if (NativeMethods.CompareOBDELIXStrings(customParam0, "WIZARD_NAME = ADXVSTOWIZ"))
                        retval = NewProject(OBDELIXNewProjectType.Addin, destinationFolder, productInstallDirectory, newSolutionName, exclusiveProject, assembliesFolder, runSilent, customParams, dotNetSDKRoot, sdkRoot);

                    if (retval == wizardResult.wizardResultSuccess)
                        SaveSolution();
                    this.application.SuppressUI = suppressUI;
                }
                #endregion
            }
            else if (string.Compare(id, "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}", true) == 0)
            {
                #region Item Wizard
                try
                {
                    // Visual Studio 9.0 and 10.0 read the SDK path from the Windows SDK key; other
                    // versions read the .NET Framework v2.0 SDK root. Registry errors leave
                    // sdkRoot empty.
                    if (NativeMethods.CompareOBDELIXStrings(regRoot, "9.0") || NativeMethods.CompareOBDELIXStrings(regRoot, "10.0"))
                    {
                        using (ObroVik.Projects.Common.OBDELIXRegistry reg = ObroVik.Projects.Common.OBDELIXRegistry.LocalMachine.OpenKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows", false))
                        {
                            if (reg.CurrentKey != null)
                            {
                                sdkRoot = (string)reg.CurrentKey.GetValue("CurrentInstallFolder", string.Empty);
                            }
                        }
                    }
                    else
                    {
                        using (ObroVik.Projects.Common.OBDELIXRegistry reg = ObroVik.Projects.Common.OBDELIXRegistry.LocalMachine.OpenKey("SOFTWARE\\Microsoft\\.NETFramework", false))
                        {
                            if (reg.CurrentKey != null)
                            {
                                sdkRoot = (string)reg.CurrentKey.GetValue("sdkInstallRootv2.0", string.Empty);
                            }
                        }
                    }
                }
                catch
                {
                }

                string itemName = (string)contextParams[4];
                if (CheckName(itemName))
                {
                    string targetProjectName = (string)contextParams[1];
                    projectItems = (ProjectItems)contextParams[2];
                    string newItemLocation = (string)contextParams[3];
                    string productInstallDirectory = (string)contextParams[5];
                    bool runSilent = false;
                    // The silent flag is optional and defaults to false when only six context
                    // parameters are passed.
                    if (contextParams.Length > 6) runSilent = (bool)contextParams[6];

                    // At least two custom parameters are required before any project is touched.
                    if (customParams.Length < 2)
                        throw new Exception("Wrong length of custom parameters.");

                    string targetPrjKind = "";
                    // EnvDTE collections are 1-based. When the named project is found, its own
                    // item collection replaces the one passed in if the two differ, so items and
                    // setup edits go to that project.
                    for (int i = 1; i <= ((_Solution)this.application.Solution).Projects.Count; i++)
                    {
                        if (((_Solution)this.application.Solution).Projects.Item(i).Name == targetProjectName)
                        {
                            targetPrjKind = ((_Solution)this.application.Solution).Projects.Item(i).Kind;
                            if (projectItems.Parent != ((_Solution)this.application.Solution).Projects.Item(i))
                                projectItems = ((_Solution)this.application.Solution).Projects.Item(i).ProjectItems;
                            break;
                        }
                    }
                    bool suppressUI = this.application.SuppressUI;
                    this.application.SuppressUI = true;
                    // Only C# and VB project kinds are supported; any other kind, including an
                    // unmatched name that leaves the kind empty, throws.
                    switch (NativeMethods.ToUpperOBDELIXString(targetPrjKind))
                    {
                        case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":
                            retval = AddItemToCSharpProject(targetProjectName, projectItems, newItemLocation, itemName, productInstallDirectory, runSilent, customParams, sdkRoot);
                            break;
                        case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":
                            retval = AddItemToVBProject(targetProjectName, projectItems, newItemLocation, itemName, productInstallDirectory, runSilent, customParams, sdkRoot);
                            break;
                        default:
                            throw new Exception("Unsupported project type.");
                    }
                    // The setup project is only changed and the solution saved after an item was
                    // added successfully.
                    if (retval == wizardResult.wizardResultSuccess)
                    {
                        ModifySetupProject(targetProjectName, projectItems.Parent as Project);
                        SaveSolution();
                    }
                    this.application.SuppressUI = suppressUI;
                }
                else
                {
                    // The check allows only letters and digits in the item name without its
                    // extension.
                    MessageBox.Show("The item name '" + itemName + "' is not valid. You can use letters and digits only.", "Ribbon Designer for SharePoint", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    retval = wizardResult.wizardResultBackOut;
                }
                #endregion
            }
            else
            {
                throw new Exception("Unsupported wizard type.");
            }
		}

        #region Check whether the optional component is available
        private bool IsDeploymentAvailable(string vsVersion)
        {
            try
            {
                using (ObroVik.Projects.Common.OBDELIXRegistry hkDeploy = ObroVik.Projects.Common.OBDELIXRegistry.LocalMachine.OpenKey("Software\\Microsoft\\VisualStudio\\" + vsVersion + "\\Projects\\{54435603-DBB4-11D2-8724-00A0C9A8B90C}", false))
                {
                    if (hkDeploy.CurrentKey != null)
                    {
                        string package = (string)hkDeploy.CurrentKey.GetValue("Package", string.Empty);
                        if (!string.IsNullOrEmpty(package)) return true;
                    }
                }
            }
            catch { }
            return false;
        }
        #endregion
        #region Check name
        /// <summary>
        /// Only the name without its extension is checked, so "Ribbon1.cs" passes; an empty name
        /// also passes because the loop does nothing.
        /// </summary>
        private bool CheckName(string itemName)
        {
            string itemNameWitoutExt = Path.GetFileNameWithoutExtension(itemName);
            for (int i = 0; i < itemNameWitoutExt.Length; i++)
                if (!char.IsLetterOrDigit(itemNameWitoutExt, i))
                    return false;
            return true;
        }
        #endregion
        #region Walk around classes
        /// <summary>
        /// Walks the base classes of a code model class, stopping as soon as found is set; a base
        /// inside ObroVik.VSTO is tested against baseType, and any other base is followed further
        /// up its own chain.
        /// </summary>
        private void ProcessClass(CodeClass _class, Type baseType, ref bool found)
        {
            Type type;
            string fullName;
            CodeElement codeElement = null;
            CodeElements codeElements = null;

            try
            {
                codeElements = _class.Bases;
            }
            catch { }
            if (codeElements != null)
            {
                // Items are 1-based, so the index is raised before each Item call.
                for (int nBase = 0; nBase < codeElements.Count && !found; )
                {
                    nBase++;
                    codeElement = codeElements.Item(nBase);
                    if (codeElement.Kind == vsCMElement.vsCMElementClass ||
                        codeElement.Kind == vsCMElement.vsCMElementVCBase)
                    {
                        fullName = codeElement.FullName;
                        fullName = fullName.Replace("::", ".");
                        // A base name without a dot is taken as a type in the ObroVik.VSTO
                        // namespace; "::" is turned into "." first for C++ style names.
                        if (fullName.IndexOf(".") == -1)
                            fullName = "ObroVik.VSTO." + fullName;
                        type = System.Type.GetType(fullName, false, true);
                        if (type == null)
                            type = baseType.Assembly.GetType(fullName, false, true);
                        if (type != null)
                        {
                            if (NativeMethods.IndexOfOBDELIXString(type.FullName, "ObroVik.VSTO") >= 0)
                            {
                                if (type.IsSubclassOf(baseType) || type.Equals(baseType))
                                    found = true;
                            }
                            else
                            {
                                ProcessClass(codeElement as CodeClass, baseType, ref found);
                            }
                        }
                        else
                        {
                            ProcessClass(codeElement as CodeClass, baseType, ref found);
                        }
                    }
                }
            }
        }
        private void ProcessNamespace(CodeNamespace _namespace, Type baseType, ref bool found)
        {
            CodeElements codeElements = null;
            CodeElement codeElement = null;

            codeElements = _namespace.Members;
            for (int nCodeElement = 0; nCodeElement < codeElements.Count && !found; )
            {
                nCodeElement++;
                codeElement = codeElements.Item(nCodeElement);
                switch (codeElement.Kind)
                {
                    case vsCMElement.vsCMElementNamespace:
                        ProcessNamespace(codeElement as CodeNamespace, baseType, ref found);
                        break;
                    case vsCMElement.vsCMElementClass:
                        ProcessClass(codeElement as CodeClass, baseType, ref found);
                        break;
                }
            }
        }
        /// <summary>
        /// Walks project items recursively; an item with a code model has its namespaces and
        /// classes checked, and one without is treated as a folder and walked into.
        /// </summary>
        private void ProcessItems(object rootItemObj, Type baseType, ref bool found)
        {
            int item = 0, codeelem;
            FileCodeModel fileCodeModel = null;
            ProjectItem projectItem = null;
            ProjectItems projectItems = null;
            CodeElement codeElement = null;
            CodeElements codeElements = null;

            // The ProjectItems property is read by reflection so both a project and a project item
            // can be passed in.
            projectItems = rootItemObj.GetType().InvokeMember("ProjectItems", BindingFlags.GetProperty, null, rootItemObj, null) as ProjectItems;
            while (item < projectItems.Count && !found)
            {
                item++;
                projectItem = projectItems.Item(item);
                fileCodeModel = projectItem.FileCodeModel;
                if (fileCodeModel != null)
                {
                    codeelem = 0;
                    codeElements = fileCodeModel.CodeElements;
                    while (codeelem < codeElements.Count && !found)
                    {
                        codeelem++;
                        codeElement = codeElements.Item(codeelem);
                        switch (codeElement.Kind)
                        {
                            case vsCMElement.vsCMElementNamespace:
                                ProcessNamespace(codeElement as CodeNamespace, baseType, ref found);
                                break;
                            case vsCMElement.vsCMElementClass:
                                ProcessClass(codeElement as CodeClass, baseType, ref found);
                                break;
                        }
                    }
                }
                else
                {
                    ProcessItems(projectItem, baseType, ref found);
                }
            }
        }
        #endregion
        #region Load file, assembly...
        /// <summary>
        /// Reads the whole file in one call; the loaded assembly bytes come from memory, so the
        /// file on disk is not locked by the load.
        /// </summary>
        private byte[] LoadFile(string filename)
        {
            byte[] bytes = null;

            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(filename, FileMode.Open);
                bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
            }
            return bytes;
        }
        private Assembly LoadFrom(string assemblyfile)
        {
            byte[] bytes = LoadFile(assemblyfile);
            return Assembly.Load(bytes);
        }
        #endregion
        #region Check whether module exists
        /// <summary>
        /// Returns false only when no module deriving from OBDELIXAddinModule is found; when one
        /// is found, or on any error after it is reported, it returns true.
        /// </summary>
        private bool IsModuleExists(string vstoAssembly)
        {
            try
            {
                bool found = false;

                // An empty path means the assembly is not among the project references.
                if (vstoAssembly == string.Empty)
                    throw new ApplicationException(@"The ObroVik.VSTO.dll assembly doesn't exist in the project referencies.");

                Assembly assembly = LoadFrom(vstoAssembly);
                Type addinModuleType = assembly.GetType("ObroVik.VSTO.OBDELIXAddinModule", true, true);
                ProcessItems(projectItems.ContainingProject, addinModuleType, ref found);
                if (found)
                    MessageBox.Show("It is not allowable to add more than one OBDELIX Module to the VSTO based project.", "Ribbon Designer for SharePoint", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    return false;
            }
            catch (Exception e)
            {
                NativeMethods.DoError(this, e);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// A second module is refused; otherwise the module item is rendered from the template named
        /// by the second custom parameter and added to the project.
        /// </summary>
        private wizardResult AddItemToCSharpProject(string projectName, ProjectItems projectItems, string newItemLocation, string newItemName, string productInstallDirectory, bool runSilent, object[] customParams, string sdkRoot)
        {
            if (IsModuleExists(GetReferencePath(projectItems.ContainingProject, "ObroVik.VSTO")))
                return wizardResult.wizardResultFailure;
            string vsVersion = Path.GetFileName(this.application.RegistryRoot);
            string fileName = RenderTemplateCSharp(0, GetTemplatePath(customParams, productInstallDirectory), newItemName, newItemLocation, projectName, false, sdkRoot, vsVersion, customParams);
            return AddProjectItem(fileName, projectItems, null, null);
        }
        private wizardResult AddItemToVBProject(string projectName, ProjectItems projectItems, string newItemLocation, string newItemName, string productInstallDirectory, bool runSilent, object[] customParams, string sdkRoot)
        {
            if (IsModuleExists(GetReferencePath(projectItems.ContainingProject, "ObroVik.VSTO")))
                return wizardResult.wizardResultFailure;
            string vsVersion = Path.GetFileName(this.application.RegistryRoot);
            string fileName = RenderTemplateVB(0, GetTemplatePath(customParams, productInstallDirectory), newItemName, newItemLocation, projectName, false, sdkRoot, vsVersion);
            return AddProjectItem(fileName, projectItems, null, null);
        }
        /// <summary>
        /// The path of the project reference with the given name (read late-bound from the
        /// project's VSProject object), or an empty string when the project has no such reference.
        /// </summary>
        private string GetReferencePath(Project project, string referenceName)
        {
            object references = project.Object.GetType().InvokeMember("References", BindingFlags.GetProperty, null, project.Object, null);
            foreach (object reference in (IEnumerable)references)
            {
                string name = (string)reference.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, reference, null);
                if (NativeMethods.CompareOBDELIXStrings(name, referenceName))
                    return (string)reference.GetType().InvokeMember("Path", BindingFlags.GetProperty, null, reference, null);
            }
            return string.Empty;
        }
        /// <summary>
        /// The second custom parameter names the template as "TEMPLATE = file"; a relative file is
        /// taken from the install directory.
        /// </summary>
        private string GetTemplatePath(object[] customParams, string installDirectory)
        {
            string template = (string)customParams[1];
            template = template.Substring(template.IndexOf('=') + 1).Trim();
            return Path.Combine(installDirectory, template);
        }

        /// <summary>
        /// Adds the file, and when subFile is given also adds it as a child item, giving both the
        /// same SubType; then opens the designer and saves the project. An empty fileName returns
        /// failure without touching the project.
        /// </summary>
        private wizardResult AddProjectItem(string fileName, ProjectItems projectItems, string subFile, string subType)
        {
            try
            {
                if (fileName != string.Empty)
                {
                    ProjectItem item = projectItems.AddFromFile(fileName);
                    if (!string.IsNullOrEmpty(subFile))
                    {
                        Property subTypeProp = item.Properties.Item("SubType");
                        subTypeProp.Value = subType;
                        ProjectItem subItem = item.ProjectItems.AddFromFile(Path.Combine(Path.GetDirectoryName(fileName), subFile));
                        subTypeProp = subItem.Properties.Item("SubType");
                        subTypeProp.Value = subType;
                    }
                    item.Open(EnvDTE.Constants.vsViewKindDesigner).Activate();
                    projectItems.ContainingProject.Save(projectItems.ContainingProject.FullName);
                    return wizardResult.wizardResultSuccess;
                }
            }
            catch (Exception e)
            {
                NativeMethods.DoError(this, e);
            }
            return wizardResult.wizardResultFailure;
        }
        #region Render templates
        private string RenderTemplateCSharp(int template, string templateName, string newItemName, string destdir, string projectName, bool shimed, string sdkRoot, string vsVersion, object[] parameters)
        {
            return RenderTemplate(templateName, newItemName, destdir, projectName, ".cs");
        }
        private string RenderTemplateVB(int template, string templateName, string newItemName, string destdir, string projectName, bool shimed, string sdkRoot, string vsVersion)
        {
            return RenderTemplate(templateName, newItemName, destdir, projectName, ".vb");
        }
        /// <summary>
        /// Writes "<item name><extension>" into destdir from the template text, with $safeitemname$
        /// replaced by the item name without extension and $rootnamespace$ by the project name.
        /// </summary>
        private string RenderTemplate(string templateName, string newItemName, string destdir, string projectName, string extension)
        {
            string className = Path.GetFileNameWithoutExtension(newItemName);
            string text = File.ReadAllText(templateName);
            text = text.Replace("$safeitemname$", className).Replace("$rootnamespace$", projectName);
            string fileName = Path.Combine(destdir, className + extension);
            SaveItem(fileName, text, Encoding.UTF8);
            return fileName;
        }
        #endregion
        #region Check language installed
        /// <summary>
        /// The language counts as installed if its project templates folder or item templates
        /// folder exists.
        /// </summary>
        private bool IsLanguageInstalled(string vsVersion, string language)
        {
            using (ObroVik.Projects.Common.OBDELIXRegistry reg = ObroVik.Projects.Common.OBDELIXRegistry.LocalMachine.OpenKey("Software\\Microsoft\\VisualStudio\\" + vsVersion + "\\Projects\\" + language, false))
            {
                if (reg.CurrentKey != null)
                {
                    string templatesDir = (string)reg.CurrentKey.GetValue("ProjectTemplatesDir", string.Empty);
                    if (Directory.Exists(templatesDir)) return true;
                    templatesDir = (string)reg.CurrentKey.GetValue("ItemTemplatesDir", string.Empty);
                    if (Directory.Exists(templatesDir)) return true;
                }
            }
            return false;
        }
        #endregion
        #region Write strings
        private void WriteStrings(string fileName, string[] strings)
        {
            FileStream fileStream = null;
            StreamWriter streamWriter = null;

            try
            {
                fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                streamWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8);
                for (int i = 0; i < strings.Length; i++)
                {
                    streamWriter.WriteLine(strings[i]);
                }
                streamWriter.Close();
                fileStream.Close();
            }
            catch (Exception e)
            {
                if (streamWriter != null)
                    streamWriter.Close();
                if (fileStream != null)
                    fileStream.Close();

                NativeMethods.DoError(this, e);				
            }
        }        
        #endregion

        #region Save Solution
        /// <summary>
        /// File.SaveAll is run only when the command exists and is available right now, so saving
        /// is skipped silently otherwise.
        /// </summary>
        private void SaveSolution()
        {
            Command command = null;
            try { command = this.application.Commands.Item("File.SaveAll", -1); }
            catch { }
            if (command != null && command.IsAvailable)
            {
                this.application.ExecuteCommand("File.SaveAll", "");
            }
        }
        #endregion
        #region GetPrimaryOutput
        /// <summary>
        /// The output path is the configured OutputPath resolved against the project's full path
        /// when it is relative; for "C:\\P\\" with "bin\\Debug\\" and "A.dll" this gives
        /// "C:\\P\\bin\\Debug\\A.dll". An empty OutputPath puts the file in the project folder.
        /// </summary>
        private string GetPrimaryOutput(Project project, SolutionBuild solutionBuild)
        {
            string primaryOutput = string.Empty;
            Property property;
            string activeProject = string.Empty;
            string outputFileName = string.Empty;
            int i;
            switch (NativeMethods.ToUpperOBDELIXString(project.Kind))
            {
                case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":
                case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":
                case "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}":
                    for (i = 1; i <= project.Properties.Count; i++)
                    {
                        property = project.Properties.Item(i);
                        if (NativeMethods.CompareOBDELIXStrings(property.Name, "FULLPATH"))
                            activeProject = (string)property.Value;
                        else if (NativeMethods.CompareOBDELIXStrings(property.Name, "OUTPUTFILENAME"))
                            outputFileName = (string)property.Value;
                    }
                    Configuration config = project.ConfigurationManager.ActiveConfiguration;
                    string outputPath = Convert.ToString(config.Properties.Item("OutputPath").Value);
                    if (outputPath != string.Empty)
                    {
                        if (Path.IsPathRooted(outputPath))
                        {
                            primaryOutput = Path.Combine(outputPath, outputFileName);
                        }
                        else
                        {
                            primaryOutput = Path.GetFullPath(Path.Combine(activeProject, outputPath));
                            primaryOutput = Path.Combine(primaryOutput, outputFileName);
                        }
                    }
                    else
                        primaryOutput = Path.Combine(activeProject, outputFileName);
                    break;
                default:
                    throw new Exception("Unsupported project type.");
            }
            return primaryOutput;
        }
        #endregion
        private void ModifySetupProject(string projectName, Project project)
        {
            Project deplProject;
            string filePath = string.Empty;
            Solution solution = this.application.Solution;
            for (int i = 1; i <= solution.Projects.Count; i++)
            {
                deplProject = solution.Projects.Item(i);
                // The target project itself is skipped even when its name matches.
                if (!NativeMethods.CompareOBDELIXStrings(deplProject.Name, projectName))
                    if (NativeMethods.ToUpperOBDELIXString(deplProject.Kind) == "{54435603-DBB4-11D2-8724-00A0C9A8B90C}")
                    {
                        // Only a setup project whose name contains both the target project name
                        // and "SETUP" is changed, and the loop stops after the first one handled.
                        if (NativeMethods.IndexOfOBDELIXString(deplProject.Name, projectName) >= 0 && NativeMethods.IndexOfOBDELIXString(deplProject.Name, "SETUP") >= 0)
                        {
                            #region reference to setup project
                            DeployPluginsLib80.IVsdDeployable deploy = (deplProject.Object as DeployPluginsLib80.IVsdDeployable);
                            string name;
                            DeployPluginsLib80.IVsdFilePlugIn filePlugIn = deploy.PlugIns.Item("File") as DeployPluginsLib80.IVsdFilePlugIn;
                            IEnumerator itemEnumerator = filePlugIn.Items.GetEnumerator();
                            while (itemEnumerator.MoveNext())
                            {
                                if (itemEnumerator.Current is DeployPluginsLib80.IVsdAssembly)
                                {
                                    name = (itemEnumerator.Current as DeployPluginsLib80.IVsdAssembly).Name;
                                    // A setup project that already holds adxregaddin is left as it
                                    // is, so running the wizard again does not add the tool twice.
                                    if (NativeMethods.IndexOfOBDELIXString(name, "adxregaddin") > -1)
                                    {
                                        return;
                                    }
                                }
                            }

                            DeployPluginsLib80.IVsdFolderPlugIn folderPlugInSetup = deploy.PlugIns.Item("Folder") as DeployPluginsLib80.IVsdFolderPlugIn;
                            IEnumerator enu = folderPlugInSetup.Items.GetEnumerator();
                            DeployPluginsLib80.VsdFolder folder;
                            // Only the first target folder has its default location set.
                            while (enu.MoveNext())
                            {
                                folder = enu.Current as DeployPluginsLib80.VsdFolder;
                                if (folder is DeployPluginsLib80.IVsdTargetFolder)
                                {
                                    (folder as DeployPluginsLib80.IVsdTargetFolder).DefaultLocation = @"[AppDataFolder][Manufacturer]\[ProductName]";
                                    break;
                                }
                            }
                            DeployPluginsLib80.IVsdProductPlugIn productPlugIn = deploy.PlugIns.Item("Product") as DeployPluginsLib80.IVsdProductPlugIn;

                            // The tool paths are taken relative to the folder of this assembly:
                            // DisableUAC.exe two levels up, adxregaddin.exe in a Redistributables
                            // folder beside that root.
                            Uri rootUri = new Uri(this.GetType().Assembly.CodeBase);
                            string root = Path.GetDirectoryName(rootUri.LocalPath);
                            root = Path.GetFullPath(Path.Combine(root, @"..\..\"));
                            string disableUAC = Path.Combine(root, @"DisableUAC.exe");
                            // The post-build step runs DisableUAC.exe on the built output with
                            // /UAC=Off.
                            productPlugIn.PostBuildEvent = "\"" + disableUAC + "\" \"$(BuiltOuputPath)\" /UAC=Off";

                            #region add assembly to setup.exe
                            // Everything is saved first because the setup project is then removed
                            // and its file edited on disk; unsaved changes in it would be lost.
                            SaveSolution();
                            string setupFile = deplProject.FullName;
                            // The project is taken out of the solution so its file can be
                            // rewritten as text and loaded again afterwards.
                            solution.Remove(deplProject);
                            string fileNewPath;
                            // A setup file with no extension is renamed to .vdproj; setupFile
                            // points to the new name even if the copy or delete fails.
                            if (String.IsNullOrEmpty(Path.GetExtension(setupFile)))
                            {
                                fileNewPath = setupFile + ".vdproj";
                                try
                                {
                                    File.Copy(setupFile, fileNewPath);
                                    File.Delete(setupFile);
                                }
                                catch { }
                                finally
                                {
                                    setupFile = fileNewPath;
                                }
                            }
                            try
                            {
                                System.Text.StringBuilder testSB = null;
                                FileStream fileStream = new FileStream(setupFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                                try
                                {
                                    if (fileStream != null)
                                    {
                                        StringWriter stringWriter = new StringWriter();
                                        // The file is read in the system default code page and
                                        // written back as UTF-8.
                                        StreamReader readSt = new StreamReader(fileStream, Encoding.Default);
                                        try
                                        {
                                            readSt.BaseStream.Seek(0, SeekOrigin.Begin);
                                            // Each line is written back with the platform newline,
                                            // so line endings become CRLF even if the file used
                                            // another style.
                                            while (readSt.Peek() > -1)
                                            {
                                                stringWriter.WriteLine(readSt.ReadLine());
                                            }
                                            testSB = stringWriter.GetStringBuilder();
                                        }
                                        finally
                                        {
                                            if (readSt != null) readSt.Close();
                                            if (stringWriter != null) stringWriter.Close();
                                        }
                                    }
                                }
                                finally
                                {
                                    if (fileStream != null) fileStream.Close();
                                }
                                // An empty setup file is written back unchanged and is only
                                // reloaded.
                                if (testSB.Length > 0)
                                {
                                    string test = testSB.ToString();
                                    string valueMsm = Guid.NewGuid().ToString("N").ToUpper();
                                    StringBuilder strBuilder = new StringBuilder();
                                    StringBuilder strBuilderMsm = new StringBuilder();
                                    strBuilderMsm.Append("\r\n\"Entry\"");
                                    strBuilderMsm.Append("\r\n{");
                                    strBuilderMsm.Append("\r\n\"MsmKey\" = \"8:_" + valueMsm + "\"");
                                    strBuilderMsm.Append("\r\n\"OwnerKey\" = \"8:_UNDEFINED\"");
                                    strBuilderMsm.Append("\r\n\"MsmSig\" = \"8:_UNDEFINED\"");
                                    strBuilderMsm.Append("\r\n}");
                                    strBuilderMsm.Append("\r\n\"Entry\"");
                                    strBuilderMsm.Append("\r\n{");
                                    strBuilderMsm.Append("\r\n\"MsmKey\" = \"8:_UNDEFINED\"");
                                    strBuilderMsm.Append("\r\n\"OwnerKey\" = \"8:_" + valueMsm + "\"");
                                    strBuilderMsm.Append("\r\n\"MsmSig\" = \"8:_UNDEFINED\"");
                                    strBuilderMsm.Append("\r\n}");
                                    // The two Entry blocks pair the new key with _UNDEFINED in
                                    // both directions, so the new file has a Hierarchy entry that
                                    // owns nothing and is owned by nothing; they go just inside
                                    // the first brace after the "Hierarchy" section name.
                                    int counter = NativeMethods.IndexOfOBDELIXString(test, "\"Hierarchy\"");
                                    // The search for "{" starts at the section name, so an earlier
                                    // brace in the file is never picked; if "Hierarchy" is absent
                                    // the counter is negative and the insert point depends on how
                                    // IndexOfOBDELIXString treats that start.
                                    int index = NativeMethods.IndexOfOBDELIXString(test, counter, "{");
                                    testSB.Insert(index + 1, strBuilderMsm.ToString());

                                    test = testSB.ToString();
                                    string verStr = string.Empty;
                                    string adxregaddin = Path.Combine(root, @"..\Redistributables\adxregaddin.exe");
                                    adxregaddin = Path.GetFullPath(adxregaddin);
                                    byte[] fileBytes = LoadFile(adxregaddin);
                                    Assembly asm = Assembly.Load(fileBytes);
                                    string asmPath = "adxregaddin, Version=";
                                    asmPath += asm.GetName().Version.ToString(4) + ", Culture=neutral, PublicKeyToken=";
                                    byte[] token = asm.GetName().GetPublicKeyToken();
                                    // Each public key token byte is written as two lowercase hex
                                    // digits, padding with a leading zero below 0x10, so a byte of
                                    // 0x0A becomes "0a" rather than "a".
                                    for (int j = 0; j < token.Length; j++)
                                        if (token[j] > 0x0F) verStr += token[j].ToString("x"); else verStr = verStr + "0" + token[j].ToString("x");
                                    asmPath += verStr + ", processorArchitecture=x86";
                                    // Backslashes are doubled because the setup file stores path
                                    // strings in escaped form.
                                    adxregaddin = adxregaddin.Replace(@"\", @"\\");
                                    string fVar = "{3C67513D-01DD-4637-8A68-80971EB9504F}";
                                    counter = NativeMethods.IndexOfOBDELIXString(test, "\"Folder\"");
                                    index = NativeMethods.IndexOfOBDELIXString(test, counter, fVar);
                                    // Skips the GUID and the one character after it, so the
                                    // substring starts at the key that names this folder.
                                    index = index + fVar.Length + 1;
                                    // The folder key is read from the text that follows the fixed
                                    // folder GUID and its separator: valueMsm.Length + 1
                                    // characters, which is an underscore plus 32 hex digits,
                                    // matching the "_" + "N"-format GUID shape used for the new
                                    // keys.
                                    string fData = test.Substring(index, valueMsm.Length + 1);

                                    // The file entry uses valueMsm as its key, the same key
                                    // inserted into Hierarchy and referred to by the custom
                                    // actions as their Object.
                                    strBuilder.Append("\r\n\"{9F6F8455-1EF1-4B85-886A-4223BCC8E7F7}:_" + valueMsm + "\"");
                                    strBuilder.Append("\r\n{");
                                    strBuilder.Append("\r\n\"AssemblyRegister\" = \"3:1\"");
                                    strBuilder.Append("\r\n\"AssemblyIsInGAC\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"AssemblyAsmDisplayName\" = \"8:" + asmPath + "\"");
                                    strBuilder.Append("\r\n    \"ScatterAssemblies\"");
                                    strBuilder.Append("\r\n    {");
                                    strBuilder.Append("\r\n        \"_" + valueMsm + "\"");
                                    strBuilder.Append("\r\n        {");
                                    strBuilder.Append("\r\n        \"Name\" = \"8:adxregaddin.exe\"");
                                    strBuilder.Append("\r\n        \"Attributes\" = \"3:512\"");
                                    strBuilder.Append("\r\n        }");
                                    strBuilder.Append("\r\n    }");
                                    strBuilder.Append("\r\n\"SourcePath\" = \"8:" + adxregaddin + "\"");
                                    strBuilder.Append("\r\n\"TargetName\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Tag\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Folder\" = \"8:" + fData + "\"");
                                    strBuilder.Append("\r\n\"Condition\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Transitive\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"Vital\" = \"11:TRUE\"");
                                    strBuilder.Append("\r\n\"ReadOnly\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"Hidden\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"System\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"Permanent\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"SharedLegacy\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"PackageAs\" = \"3:1\"");
                                    strBuilder.Append("\r\n\"Register\" = \"3:1\"");
                                    strBuilder.Append("\r\n\"Exclude\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"IsDependency\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"IsolateTo\" = \"8:\"");
                                    strBuilder.Append("\r\n}");
                                    // Inserted right after the first brace following "File", so it
                                    // becomes the first entry in that section.
                                    counter = NativeMethods.IndexOfOBDELIXString(test, "\"File\"");
                                    index = NativeMethods.IndexOfOBDELIXString(test, counter, "{");
                                    testSB.Insert(index + 1, strBuilder.ToString());

                                    #region custom actions
                                    test = testSB.ToString();
                                    string firstCA = Guid.NewGuid().ToString("N").ToUpper();
                                    string secondCA = Guid.NewGuid().ToString("N").ToUpper();
                                    string thirdCA = Guid.NewGuid().ToString("N").ToUpper();
                                    string fourthCA = Guid.NewGuid().ToString("N").ToUpper();
                                    string fifthCA = Guid.NewGuid().ToString("N").ToUpper();
                                    string sixthCA = Guid.NewGuid().ToString("N").ToUpper();

                                    filePath = GetPrimaryOutput(project, solution.SolutionBuild);
                                    // The arguments point the tool at the manifest next to the
                                    // primary output in TARGETDIR; for an output "Foo.dll" this is
                                    // /install="[TARGETDIR]\Foo.dll.manifest" /displayerrors=1,
                                    // with quotes and backslash escaped for the setup file text.
                                    string argInstall = @"/install=\""[TARGETDIR]\\" + Path.GetFileName(filePath) + @".manifest\"" /displayerrors=1";
                                    // Uninstall uses the same manifest path without
                                    // /displayerrors.
                                    string argUnInstall = @"/uninstall=\""[TARGETDIR]\\" + Path.GetFileName(filePath) + @".manifest\""";

                                    // Reuses the builder; the file entry was already inserted, so
                                    // it is cleared before the custom actions are built.
                                    strBuilder.Length = 0;
                                    // Three custom actions all run adxregaddin.exe (Object =
                                    // valueMsm); the install one takes argInstall, the two others
                                    // take argUnInstall with different InstallAction values.
                                    strBuilder.Append("\r\n\"{4AA51A2D-7D85-4A59-BA75-B0809FC8B380}:_" + firstCA + "\"");
                                    strBuilder.Append("\r\n{");
                                    strBuilder.Append("\r\n\"Name\" = \"8:adxregaddin.exe\"");
                                    strBuilder.Append("\r\n\"Condition\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Object\" = \"8:_" + valueMsm + "\"");
                                    strBuilder.Append("\r\n\"FileType\" = \"3:2\"");
                                    strBuilder.Append("\r\n\"InstallAction\" = \"3:1\"");
                                    strBuilder.Append("\r\n\"Arguments\" = \"8:" + argInstall + "\"");
                                    strBuilder.Append("\r\n\"EntryPoint\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Sequence\" = \"3:1\"");
                                    strBuilder.Append("\r\n\"Identifier\" = \"8:_" + fifthCA + "\"");
                                    strBuilder.Append("\r\n\"InstallerClass\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"CustomActionData\" = \"8:\"");
                                    strBuilder.Append("\r\n}");

                                    strBuilder.Append("\r\n\"{4AA51A2D-7D85-4A59-BA75-B0809FC8B380}:_" + secondCA + "\"");
                                    strBuilder.Append("\r\n{");
                                    strBuilder.Append("\r\n\"Name\" = \"8:adxregaddin.exe\"");
                                    strBuilder.Append("\r\n\"Condition\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Object\" = \"8:_" + valueMsm + "\"");
                                    strBuilder.Append("\r\n\"FileType\" = \"3:2\"");
                                    strBuilder.Append("\r\n\"InstallAction\" = \"3:4\"");
                                    strBuilder.Append("\r\n\"Arguments\" = \"8:" + argUnInstall + "\"");
                                    strBuilder.Append("\r\n\"EntryPoint\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Sequence\" = \"3:1\"");
                                    strBuilder.Append("\r\n\"Identifier\" = \"8:_" + fourthCA + "\"");
                                    strBuilder.Append("\r\n\"InstallerClass\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"CustomActionData\" = \"8:\"");
                                    strBuilder.Append("\r\n}");

                                    strBuilder.Append("\r\n\"{4AA51A2D-7D85-4A59-BA75-B0809FC8B380}:_" + thirdCA + "\"");
                                    strBuilder.Append("\r\n{");
                                    strBuilder.Append("\r\n\"Name\" = \"8:adxregaddin.exe\"");
                                    strBuilder.Append("\r\n\"Condition\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Object\" = \"8:_" + valueMsm + "\"");
                                    strBuilder.Append("\r\n\"FileType\" = \"3:2\"");
                                    strBuilder.Append("\r\n\"InstallAction\" = \"3:3\"");
                                    strBuilder.Append("\r\n\"Arguments\" = \"8:" + argUnInstall + "\"");
                                    strBuilder.Append("\r\n\"EntryPoint\" = \"8:\"");
                                    strBuilder.Append("\r\n\"Sequence\" = \"3:1\"");
                                    strBuilder.Append("\r\n\"Identifier\" = \"8:_" + sixthCA + "\"");
                                    strBuilder.Append("\r\n\"InstallerClass\" = \"11:FALSE\"");
                                    strBuilder.Append("\r\n\"CustomActionData\" = \"8:\"");
                                    strBuilder.Append("\r\n}");

                                    // Inserted after the first brace following "CustomAction";
                                    // every search here uses the text as it stands after the
                                    // previous insert, since test is rebuilt from testSB each
                                    // time.
                                    counter = NativeMethods.IndexOfOBDELIXString(test, "\"CustomAction\"");
                                    index = NativeMethods.IndexOfOBDELIXString(test, counter, "{");
                                    testSB.Insert(index + 1, strBuilder.ToString());
                                    #endregion

                                    // FileMode.Create truncates the setup file before the whole
                                    // edited text is written back, as UTF-8.
                                    fileStream = new FileStream(setupFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                                    try
                                    {
                                        StreamWriter sw = new StreamWriter(fileStream, Encoding.UTF8);
                                        sw.Write(testSB.ToString());
                                        sw.Close();
                                    }
                                    finally
                                    {
                                        if (fileStream != null) fileStream.Close();
                                    }
                                }
                            }
                            finally
                            {
                                // Runs even when reading or editing failed, so the setup project
                                // removed above is always added back to the solution from
                                // setupFile.
                                deplProject = solution.AddFromFile(setupFile, false);
                                deploy = (deplProject.Object as DeployPluginsLib80.IVsdDeployable);
                                filePlugIn = deploy.PlugIns.Item("File") as DeployPluginsLib80.IVsdFilePlugIn;
                                itemEnumerator = filePlugIn.Items.GetEnumerator();
                                while (itemEnumerator.MoveNext())
                                {
                                    if (itemEnumerator.Current is DeployPluginsLib80.IVsdFile)
                                    {
                                        DeployPluginsLib80.IVsdFile iVsdFile = itemEnumerator.Current as DeployPluginsLib80.IVsdFile;
                                        // Dependency type libraries (.tlb or .olb) are excluded
                                        // from the package, with COM registration set on them.
                                        if (iVsdFile.IsDependency)
                                        {
                                            string fileExt = Path.GetExtension(iVsdFile.Name);
                                            if (NativeMethods.CompareOBDELIXStrings(fileExt, ".tlb") || NativeMethods.CompareOBDELIXStrings(fileExt, ".olb"))
                                            {
                                                iVsdFile.Exclude = true;
                                                iVsdFile.Register = DeployPluginsLib80.vsdRegisterFile.vsdrfCOM;
                                            }
                                        }
                                    }
                                }
                                // filePath stays empty if editing stopped before the primary
                                // output was found, and then no project output is marked for COM
                                // registration.
                                if (filePath != string.Empty)
                                {
                                    string outputName = Path.GetFileName(filePath);
                                    DeployPluginsLib80.IVsdProjectOutputPlugIn outputPlugIn = deploy.PlugIns.Item("ProjectOutput") as DeployPluginsLib80.IVsdProjectOutputPlugIn;
                                    // Registration is set on the reloaded project's plug-ins,
                                    // after the text edit, so these values are not overwritten by
                                    // it.
                                    itemEnumerator = outputPlugIn.Items.GetEnumerator();
                                    while (itemEnumerator.MoveNext())
                                    {
                                        if (itemEnumerator.Current is DeployPluginsLib80.IVsdProjectOutputGroup)
                                        {
                                            DeployPluginsLib80.IVsdProjectOutputGroup outputGroup = itemEnumerator.Current as DeployPluginsLib80.IVsdProjectOutputGroup;
                                            // A project output group is matched by file name only,
                                            // so any group whose source file has the same name as
                                            // the primary output gets COM registration.
                                            if (NativeMethods.CompareOBDELIXStrings(outputName, Path.GetFileName(outputGroup.SourcePath)))
                                            {
                                                outputGroup.Register = DeployPluginsLib80.vsdRegisterProjectOutputGroup.vsdrpoCOM;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                            #endregion
                            break;
                        }
                    }
            }
        }
        #region AddNewProjectTemplate 
        /// <summary>
        /// Creates the project in newProjectLocation from the template named by the second custom
        /// parameter (in a new solution when the project is exclusive) and gives it a key file made
        /// by the SDK's sn.exe.
        /// </summary>
        private wizardResult NewProject(OBDELIXNewProjectType prjType, string newProjectName, string newProjectLocation, string vsInstallDiretory, bool exclusiveProject, string newSolutionName, bool runSilent, object[] customParams, string assembliesFolder, string sdkRoot)
		{
            try
            {
                string template = GetTemplatePath(customParams, vsInstallDiretory);
                if (exclusiveProject)
                    this.application.Solution.Create(newProjectLocation, newSolutionName);
                this.application.Solution.AddFromTemplate(template, newProjectLocation, newProjectName, false);
                CreateSNKFile(Path.Combine(Path.Combine(sdkRoot, "bin"), "sn.exe"), newProjectLocation, newProjectName);
                return wizardResult.wizardResultSuccess;
            }
            catch (Exception e)
            {
                NativeMethods.DoError(this, e);
            }
            return wizardResult.wizardResultFailure;
		}

        #endregion
        private void AddDependencyFile(string filePath, string deplPath)
        {
            FileStream fileStream;
            StringBuilder strBuilder = null;
            fileStream = new FileStream(deplPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                if (fileStream != null)
                {
                    StringWriter stringWriter = new StringWriter();
                    StreamReader readSt = new StreamReader(fileStream, Encoding.Default);
                    try
                    {
                        readSt.BaseStream.Seek(0, SeekOrigin.Begin);
                        while (readSt.Peek() > -1)
                        {
                            stringWriter.WriteLine(readSt.ReadLine());
                        }
                        strBuilder = stringWriter.GetStringBuilder();
                    }
                    finally
                    {
                        if (readSt != null) readSt.Close();
                        if (stringWriter != null) stringWriter.Close();
                    }
                }
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
            }
            // strBuilder is only set once the whole file is read; an empty file is left untouched.
            if (strBuilder.Length > 0)
            {
                string test = strBuilder.ToString();
                string valueMsm = Guid.NewGuid().ToString("N").ToUpper();
                StringBuilder strBuilderIns = new StringBuilder();
                StringBuilder strBuilder2 = new StringBuilder();
                strBuilder2.Append("\r\n\t\"Entry\"");
                strBuilder2.Append("\r\n\t{");
                strBuilder2.Append("\r\n\t\"MsmKey\" = \"8:_" + valueMsm + "\"");
                strBuilder2.Append("\r\n\t\"OwnerKey\" = \"8:_UNDEFINED\"");
                strBuilder2.Append("\r\n\t\"MsmSig\" = \"8:_UNDEFINED\"");
                strBuilder2.Append("\r\n\t}");
                strBuilder2.Append("\r\n\t\"Entry\"");
                strBuilder2.Append("\r\n\t{");
                strBuilder2.Append("\r\n\t\"MsmKey\" = \"8:_UNDEFINED\"");
                strBuilder2.Append("\r\n\t\"OwnerKey\" = \"8:_" + valueMsm + "\"");
                strBuilder2.Append("\r\n\t\"MsmSig\" = \"8:_UNDEFINED\"");
                strBuilder2.Append("\r\n\t}");
                int counter = NativeMethods.IndexOfOBDELIXString(test, "\"Hierarchy\"");
                int index = NativeMethods.IndexOfOBDELIXString(test, counter, "{");
                strBuilder.Insert(index + 1, strBuilder2.ToString());

                test = strBuilder.ToString();
                string fVar = "{3C67513D-01DD-4637-8A68-80971EB9504F}";
                counter = NativeMethods.IndexOfOBDELIXString(test, "\"Folder\"");
                index = NativeMethods.IndexOfOBDELIXString(test, counter, fVar);
                index = index + fVar.Length + 1;
                // Same folder key lookup as for the registration tool: the characters that follow
                // the fixed folder GUID and one separator.
                string valueGuid = test.Substring(index, valueMsm.Length + 1);

                string tVar = Path.GetFileNameWithoutExtension(filePath);
                strBuilderIns.Append("\r\n\t    \"{9F6F8455-1EF1-4B85-886A-4223BCC8E7F7}:_" + valueMsm + "\"");
                strBuilderIns.Append("\r\n\t    {");
                strBuilderIns.Append("\r\n\t    \"AssemblyRegister\" = \"3:1\"");
                strBuilderIns.Append("\r\n\t    \"AssemblyIsInGAC\" = \"11:FALSE\"");
                // The display name here is only the file name without extension, for example "Foo"
                // for "C:\\Out\\Foo.dll".
                strBuilderIns.Append("\r\n\t    \"AssemblyAsmDisplayName\" = \"8:" + tVar + "\"");
                strBuilderIns.Append("\r\n\t        \"ScatterAssemblies\"");
                strBuilderIns.Append("\r\n\t        {");
                strBuilderIns.Append("\r\n\t            \"_" + valueMsm + "\"");
                strBuilderIns.Append("\r\n\t            {");
                strBuilderIns.Append("\r\n\t            \"Name\" = \"8:" + Path.GetFileName(filePath) + "\"");
                strBuilderIns.Append("\r\n\t            \"Attributes\" = \"3:512\"");
                strBuilderIns.Append("\r\n\t            }");
                strBuilderIns.Append("\r\n\t        }");
                strBuilderIns.Append("\r\n\t    \"SourcePath\" = \"8:" + filePath.Replace(@"\", @"\\") + "\"");
                strBuilderIns.Append("\r\n\t    \"TargetName\" = \"8:\"");
                strBuilderIns.Append("\r\n\t    \"Tag\" = \"8:\"");
                strBuilderIns.Append("\r\n\t    \"Folder\" = \"8:" + valueGuid + "\"");
                strBuilderIns.Append("\r\n\t    \"Condition\" = \"8:\"");
                strBuilderIns.Append("\r\n\t    \"Transitive\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"Vital\" = \"11:TRUE\"");
                strBuilderIns.Append("\r\n\t    \"ReadOnly\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"Hidden\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"System\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"Permanent\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"SharedLegacy\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"PackageAs\" = \"3:1\"");
                strBuilderIns.Append("\r\n\t    \"Register\" = \"3:1\"");
                strBuilderIns.Append("\r\n\t    \"Exclude\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"IsDependency\" = \"11:FALSE\"");
                strBuilderIns.Append("\r\n\t    \"IsolateTo\" = \"8:\"");
                strBuilderIns.Append("\r\n\t    }");

                counter = NativeMethods.IndexOfOBDELIXString(test, "\"File\"");
                index = NativeMethods.IndexOfOBDELIXString(test, counter, "{");
                strBuilder.Insert(index + 1, strBuilderIns.ToString());

                string testSB = strBuilder.ToString();

                // The file is written as UTF-8 with the three-byte byte order mark put in front by
                // hand; charCount is the byte count, so a 100-byte text makes a 103-byte array.
                int charCount = Encoding.UTF8.GetByteCount(testSB);
                byte[] testArr = new byte[charCount + 3];
                testArr[0] = (byte)0xEF;
                testArr[1] = (byte)0xBB;
                testArr[2] = (byte)0xBF;
                Array.Copy(Encoding.UTF8.GetBytes(testSB), 0, testArr, 3, charCount);

                SaveDataItem(deplPath, testArr);
            }
        }
        public static void SaveItem(string fileName, string text, System.Text.Encoding encoding)
        {
            FileStream fileStream = null;
            StreamWriter streamWriter = null;

            try
            {
                fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                streamWriter = new StreamWriter(fileStream, encoding);
                streamWriter.Write(text);
            }
            finally
            {
                if (streamWriter != null) streamWriter.Close();
                if (fileStream != null) fileStream.Close();
            }
        }
        public static void SaveDataItem(string fileName, byte[] data)
        {
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                fileStream.Write(data, 0, data.Length);
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
            }
        }
        private partial class PostponeSetupRefresh : IDisposable
        {
            private bool disposed;

            static PostponeSetupRefresh instance = null;

            Timer timer;
            Project deplProject;
            string setupFile;
            OBDELIXSharePointWizard owner;
            BuildEvents events;
            OBDELIXProjectLang prjLang;
            string name;

            private PostponeSetupRefresh(OBDELIXSharePointWizard owner, Project deplProject, string setupFile, OBDELIXProjectLang prjLang, string name)
            {
                this.owner = owner;
                this.deplProject = deplProject;
                this.setupFile = setupFile;
                this.prjLang = prjLang;
                this.name = name;
                timer = new Timer();
                timer.Interval = 500;
                timer.Tick += new EventHandler(timer_Tick);
                events = owner.application.Events.BuildEvents;
                events.OnBuildProjConfigBegin += new _dispBuildEvents_OnBuildProjConfigBeginEventHandler(events_OnBuildProjConfigBegin);
            }
            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    events.OnBuildProjConfigBegin -= new _dispBuildEvents_OnBuildProjConfigBeginEventHandler(events_OnBuildProjConfigBegin);
                    timer.Enabled = false;
                    timer.Dispose();
                    if (instance == this) instance = null;
                }
            }

            private void events_OnBuildProjConfigBegin(string Project, string ProjectConfig, string Platform, string SolutionConfig)
            {
                // Only a build of the watched setup project is cancelled; the refresh then waits
                // for the build to finish.
                if (NativeMethods.CompareOBDELIXStrings(Project, deplProject.UniqueName))
                {
                    try
                    {
                        owner.application.ExecuteCommand("Build.Cancel", "");
                        timer.Enabled = true;
                    }
                    catch (Exception e)
                    {
                        NativeMethods.DoError(owner, e);
                    }
                }
            }
            private void timer_Tick(object sender, EventArgs e)
            {
                // The refresh waits until the solution build is done; until then the timer keeps
                // ticking.
                if (owner.application.Solution.SolutionBuild.BuildState == vsBuildState.vsBuildStateDone)
                {
                    timer.Enabled = false;
                    try
                    {
                        owner.RefreshDependencies(deplProject, setupFile, prjLang, name);
                    }
                    catch (Exception ex)
                    {
                        NativeMethods.DoError(owner, ex);
                    }
                    finally
                    {
                        // Disposed after one refresh, whether it succeeded or not, so the refresh
                        // runs only once per postponed build.
                        Dispose();
                    }
                }
            }

            public static PostponeSetupRefresh Run(OBDELIXSharePointWizard owner, Project deplProject, string setupFile, OBDELIXProjectLang prjLang, string name)
            {
                // Only the latest instance is kept in the static field, so a later Run replaces
                // the earlier reference.
                instance = new PostponeSetupRefresh(owner, deplProject, setupFile, prjLang, name);
                return instance;
            }
        }
        private void RefreshDependencies(Project theSetupProject, string setupFile, OBDELIXProjectLang prjLang, string name)
        {
            DeployPluginsLib80.IVsdFile xfile = null;
            DeployPluginsLib80.IVsdAssembly vtsoAssembly = null;
            DeployPluginsLib80.IVsdFile manifestFile = null;

            DeployPluginsLib80.IVsdDeployable setupDeploy = theSetupProject.Object as DeployPluginsLib80.IVsdDeployable;
            DeployPluginsLib80.IVsdProductPlugIn productPlugInSetup = setupDeploy.PlugIns.Item("Product") as DeployPluginsLib80.IVsdProductPlugIn;
            Uri rootUri = new Uri(this.GetType().Assembly.CodeBase);
            string root = Path.GetDirectoryName(rootUri.LocalPath);
            root = Path.GetFullPath(Path.Combine(root, @"..\..\"));
            string disableUAC = Path.Combine(root, @"DisableUAC.exe");
            productPlugInSetup.PostBuildEvent = "\"" + disableUAC + "\" \"$(BuiltOuputPath)\" /UAC=Off";

            DeployPluginsLib80.IVsdFilePlugIn filePlugInSetup = setupDeploy.PlugIns.Item("File") as DeployPluginsLib80.IVsdFilePlugIn;
            IEnumerator itemEnumerator = filePlugInSetup.Items.GetEnumerator();
            while (itemEnumerator.MoveNext())
            {
                if (itemEnumerator.Current is DeployPluginsLib80.IVsdAssembly)
                {
                    DeployPluginsLib80.IVsdAssembly assemblyInSetup = itemEnumerator.Current as DeployPluginsLib80.IVsdAssembly;
                    // The ObroVik.VSTO.dll assembly is kept aside only when it is not a
                    // dependency, and is removed from the setup after the loop.
                    if (NativeMethods.CompareOBDELIXStrings(assemblyInSetup.DisplayName, @"OBROVIK.VSTO.DLL"))
                    {
                        if (!assemblyInSetup.IsDependency)
                        {
                            vtsoAssembly = assemblyInSetup;
                        }
                    }
                    else if (!NativeMethods.CompareOBDELIXStrings(assemblyInSetup.DisplayName, @"Microsoft.Office.Tools.Common.v4.0.Utilities.dll"))
                    {
                        assemblyInSetup.Exclude = assemblyInSetup.IsDependency;
                    }
                }
                else if (itemEnumerator.Current is DeployPluginsLib80.IVsdFile)
                {
                    DeployPluginsLib80.IVsdFile fileInSetup = (itemEnumerator.Current as DeployPluginsLib80.IVsdFile);
                    // Dependency files are excluded and every plain file is set for COM
                    // registration.
                    fileInSetup.Exclude = fileInSetup.IsDependency;
                    fileInSetup.Register = DeployPluginsLib80.vsdRegisterFile.vsdrfCOM;
                    // The .vsto file and the "<name>.dll.manifest" file are only picked for
                    // removal when officeVersion is "11"; the manifest is never picked for Chrome
                    // projects.
                    if (this.officeVersion.Equals("11"))
                    {
                        if (NativeMethods.CompareOBDELIXStrings(Path.GetExtension(fileInSetup.Name), @".vsto"))
                        {
                            xfile = fileInSetup;
                        }
                        if (prjLang != OBDELIXProjectLang.Chrome)
                        {
                            if (NativeMethods.CompareOBDELIXStrings(fileInSetup.Name, name + ".dll.manifest"))
                            {
                                manifestFile = fileInSetup;
                            }
                        }
                    }
                }
            }
            // Removal happens after enumerating so the item collection is not changed while it is
            // being walked; each removal is followed by a save.
            if (xfile != null)
            {
                filePlugInSetup.Items.RemoveObject(xfile);
                SaveSolution();
            }
            if (vtsoAssembly != null)
            {
                filePlugInSetup.Items.RemoveObject(vtsoAssembly);
                SaveSolution();
            }
            if (manifestFile != null)
            {
                filePlugInSetup.Items.RemoveObject(manifestFile);
                SaveSolution();
            }
        }
        private void CreateSNKFile(string snPath, string projectLocation, string projectName)
        {
            System.Diagnostics.Process process = null;
            try
            {
                process = new System.Diagnostics.Process();
                process.StartInfo.FileName = snPath;
                // The key file is created as "<projectName>.snk" in the project folder; the call
                // waits for the process to finish.
                process.StartInfo.Arguments = "-k \"" + Path.Combine(projectLocation, projectName + ".snk") + "\"";
                process.StartInfo.UseShellExecute = true;

                process.StartInfo.RedirectStandardOutput = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
                process.WaitForExit();
            }
            catch (Exception e)
            {
                NativeMethods.DoError(this, e);
            }
            finally
            {
                if (process != null)
                {
                    process.Close();
                    process.Dispose();
                }
            }
        }
        /// <summary>
        /// Same rules as the private overload, but only for C# and VB project kinds.
        /// </summary>
        public string GetPrimaryOutput(Project project)
        {
            string primaryOutput = string.Empty;
            SolutionBuild solutionBuild = project.DTE.Solution.SolutionBuild;
            Property property;
            string activeProject = string.Empty;
            string outputFileName = string.Empty;
            int i;
            switch (NativeMethods.ToUpperOBDELIXString(project.Kind))
            {
                case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":
                case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":
                    for (i = 1; i <= project.Properties.Count; i++)
                    {
                        property = project.Properties.Item(i);
                        if (NativeMethods.CompareOBDELIXStrings(property.Name, "FULLPATH"))
                            activeProject = (string)property.Value;
                        else if (NativeMethods.CompareOBDELIXStrings(property.Name, "OUTPUTFILENAME"))
                            outputFileName = (string)property.Value;
                    }
                    Configuration config = project.ConfigurationManager.ActiveConfiguration;
                    string outputPath = Convert.ToString(config.Properties.Item("OutputPath").Value);
                    if (outputPath != string.Empty)
                    {
                        if (Path.IsPathRooted(outputPath))
                        {
                            primaryOutput = Path.Combine(outputPath, outputFileName);
                        }
                        else
                        {
                            primaryOutput = Path.GetFullPath(Path.Combine(activeProject, outputPath));
                            primaryOutput = Path.Combine(primaryOutput, outputFileName);
                        }
                    }
                    else
                        primaryOutput = Path.Combine(activeProject, outputFileName);
                    break;
                default:
                    throw new Exception("Unsupported project type.");
            }
            return primaryOutput;
        }

        #endregion

    }
}
