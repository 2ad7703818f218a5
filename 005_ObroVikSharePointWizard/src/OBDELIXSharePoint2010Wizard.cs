/*
 * Runs a Visual Studio template wizard that sets up SharePoint projects and items and builds one
 * SharePoint feature with generated event-receiver code. Visual Studio calls RunStarted first. For
 * a new item, RunStarted reads the single active project's default namespace, language and sandbox
 * flag and adds missing references. For a new project, it checks for a SharePoint install and
 * collects the sandbox flag and site URL from a dialog. ProjectFinishedGenerating then signs the
 * project, applies those settings and passes the template's .spdata items to
 * ProjectItemFinishedGenerating, which calls CreateFeature to write receiver code, safe-control
 * entries and a script file. The fields at the end carry this state between callbacks, and
 * RunFinished opens the receiver file that CreateFeature added.
 */
using EnvDTE;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualStudio.SharePoint;
using Microsoft.VisualStudio.TemplateWizard;
using ObroVik.Projects.Common;

namespace ObroVik.SharePoint.Wizard
{
    /// <summary>
    /// Implements IWizard for the template engine and IWin32Window, so the wizard itself can be
    /// passed as the owner of its message boxes, dialogs and error reports.
    /// </summary>
    [ComVisible(false)]
    public class OBDELIXSharePoint2010Wizard : IWizard, System.Windows.Forms.IWin32Window
    {

        public IntPtr Handle
        {
            get
            {
                // Returns the IDE main window handle so dialogs shown with this object as owner
                // sit on the IDE. It depends on application, which is only assigned in RunStarted.
                return ((EnvDTE._DTE)this.application).MainWindow.HWnd;
            }
        }

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary,
                               WizardRunKind runKind, object[] customParams)
        {
            // Stored before anything else because Handle and every SharePoint service lookup in
            // the later callbacks go through this DTE instance.
            this.application = (DTE)automationObject;
            try
            {
                string dteVersion = ((_DTE)this.application).RegistryRoot;
                dteVersion = Path.GetFileName(dteVersion);
                if (Utilities.CompareOBDELIXStrings(dteVersion, "9.0") ||
                    Utilities.CompareOBDELIXStrings(dteVersion, "10.0"))
                {
                    using (OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Windows", false))
                    {
                        if (regKey.CurrentKey != null)
                        {
                            string val1 = (string)regKey.CurrentKey.GetValue("CurrentInstallFolder", string.Empty);
                        }
                    }
                }
                else
                {
                    using (OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\.NETFramework", false))
                    {
                        if (regKey.CurrentKey != null)
                        {
                            string val2 = (string)regKey.CurrentKey.GetValue("sdkInstallRootv2.0", string.Empty);
                        }
                    }                   
                }
            }
            catch { }

            this.wizardKind = runKind;
            if (runKind == WizardRunKind.AsNewItem)
            {
                // Any failure in the new-item setup is shown through DoError and then becomes
                // WizardCancelledException, which stops the wizard. This includes an unsupported
                // project kind or a null active-project array.
                try
                {
                    Array activeProjects = ((_DTE)this.application).ActiveSolutionProjects as Array;
                    // Work happens only when exactly one project is selected. With zero or
                    // several, the fields keep their defaults and the wizard goes on without
                    // error.
                    if (activeProjects.Length == 1)
                    {
                        this.currentProject = activeProjects.GetValue(0) as Project;
                        string projectName = this.currentProject.Name;
                        int num = 1;
                        // EnvDTE property collections are 1-based, so the scan runs from 1 to
                        // Count inclusive and stops at the first property named DefaultNamespace.
                        // If none matches, defaultNamespace stays empty, which later turns off the
                        // .spdata handling in ProjectItemFinishedGenerating.
                        while (num <= this.currentProject.Properties.Count)
                        {
                            if (Utilities.CompareOBDELIXStrings(this.currentProject.Properties.Item(num).Name, "DefaultNamespace"))
                            {
                                this.defaultNamespace = (string)this.currentProject.Properties.Item(num).Value;
                                break;
                            }
                            num++;
                        }
                        // The project's automation object is reached through late-bound
                        // reflection, so References, Find and Add are resolved by name at run
                        // time. A non-null Find result counts as an existing reference.
                        object vsProject = this.currentProject.Object;
                        object references = vsProject.GetType().InvokeMember("References",
                            BindingFlags.GetProperty, null, vsProject, null);                       
                        bool hasRibbon = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                            null, references, new object[] { "ObroVik.SharePoint.Ribbon" }) != null;
                        if (!hasRibbon)
                        {
                            // The ribbon assembly is added by file name, then CopyLocal and
                            // SpecificVersion are switched off on the returned reference object.
                            object referenceRibbon = references.GetType().InvokeMember("Add", BindingFlags.InvokeMethod,
                                null, references, new object[] { "ObroVik.SharePoint.Ribbon.dll" });
                            referenceRibbon.GetType().InvokeMember("CopyLocal", BindingFlags.SetProperty,
                                null, referenceRibbon, new object[] { false });
                            referenceRibbon.GetType().InvokeMember("SpecificVersion", BindingFlags.SetProperty,
                                null, referenceRibbon, new object[] { false });
                        }
                        // System.Web and System.Drawing are each added only when Find returns null
                        // for them.
                        bool hasSystemWeb = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                            null, references, new object[] { "System.Web" }) != null;
                        if (!hasSystemWeb)
                        {
                            references.GetType().InvokeMember("Add", BindingFlags.InvokeMethod,
                                null, references, new object[] { "System.Web.dll" });
                        }
                        bool hasSystemDrawing = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                            null, references, new object[] { "System.Drawing" }) != null;
                        if (!hasSystemDrawing)
                        {
                            references.GetType().InvokeMember("Add", BindingFlags.InvokeMethod,
                                null, references, new object[] { "System.Drawing.dll" });
                        }
                        // Kind is upper-cased before comparison, so a lower-case GUID string still
                        // matches. The first GUID maps to C#, the second to VB, and any other kind
                        // throws, which the catch below turns into a cancelled wizard.
                        string text = Utilities.ToUpperOBDELIXString(this.currentProject.Kind);
                        if (text == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")
                        {
                            this.projectLanguage = OBDELIXProjectLang.CSharp;
                        }
                        else if (text == "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}")
                        {
                            this.projectLanguage = OBDELIXProjectLang.VB;
                        }
                        else
                        {
                            throw new Exception("Unsupported project type.");
                        }

                        // The SharePoint project service comes from the DTE's OLE service
                        // provider. If the provider, the service or the project conversion yields
                        // nothing, sandboxed keeps its false default.
                        IOleServiceProvider oleServices = this.application as IOleServiceProvider;
                        if (oleServices != null)
                        {
                            using (ServiceProvider provider = new ServiceProvider(oleServices))
                            {
                                ISharePointProjectService projectService = provider.GetService(
                                    typeof(ISharePointProjectService)) as ISharePointProjectService;
                                if (projectService != null)
                                {
                                    ISharePointProject spProject = projectService.Convert
                                    <Project, ISharePointProject>(this.currentProject);
                                    if (spProject != null)
                                    {
                                        this.sandboxed = spProject.IsSandboxedSolution;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    OBDELIXSharePoint2010Wizard.DoError(this, ex);
                    throw new WizardCancelledException();
                }
            }
            else if (runKind == WizardRunKind.AsNewProject || runKind == WizardRunKind.AsMultiProject)
            {
                // For new projects this check runs before the dialog. Without a SharePoint install
                // path, the user gets a message box owned by the IDE window and the run is
                // cancelled.
                if (!IsSharePointInstalled(this.application))
                {
                    MessageBox.Show(this, "A SharePoint server is not installed on this computer. A SharePoint server must be installed to work with SharePoint projects.", "Ribbon Designer for SharePoint and Office 365", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    throw new WizardCancelledException();
                }
                // dlg is declared outside the try so the finally can dispose it whether the user
                // confirms, cancels (which throws) or the dialog fails.
                ALLEDEXNewProjectForm dlg = null;
                try
                {
                    dlg = new ALLEDEXNewProjectForm();
                    if (dlg.ShowDialog(this) == DialogResult.Cancel)
                    {
                        throw new WizardCancelledException();
                    }
                    // Settings are saved and the sandbox flag and site text are captured only
                    // after the user confirms. serverUrl must later parse as an absolute URI in
                    // ProjectFinishedGenerating.
                    dlg.SaveSettings();
                    this.sandboxed = dlg.sandbox.Checked;
                    this.serverUrl = dlg.textSite.Text;
                }
                finally
                {
                    if (dlg != null)
                    {
                        dlg.Dispose();
                    }
                }
            }
        }

        public void RunFinished()
        {
            // moduleItem is set only when CreateFeature added the receiver file. The first view
            // GUID is tried, then the second, and nothing is activated if neither opens a window.
            if (this.moduleItem != null)
            {
                Window window = this.moduleItem.Open("{7651A702-06E5-11D1-8EBD-00A0C90F26EA}");
                if (window == null)
                {
                    window = this.moduleItem.Open("{7651A701-06E5-11D1-8EBD-00A0C90F26EA}");
                }
                if (window != null)
                {
                    window.Activate();
                }
            }
        }

        /// <summary>
        /// Sets up references and a strong-name key, applies the dialog's sandbox flag and site,
        /// then finds the template's feature items and runs item generation on them in a fixed
        /// order. The catch reports a failure in the first part, and the SharePoint setup still
        /// runs.
        /// </summary>
        public void ProjectFinishedGenerating(Project project)
        {
            // The generated project replaces any project picked in RunStarted, so every later step
            // works on it.
            this.currentProject = project;

            try
            {
                string projectName = this.currentProject.Name;
                int num = 1;
                while (num <= this.currentProject.Properties.Count)
                {
                    if (Utilities.CompareOBDELIXStrings(this.currentProject.Properties.Item(num).Name, "DefaultNamespace"))
                    {
                        this.defaultNamespace = (string)this.currentProject.Properties.Item(num).Value;
                        break;
                    }
                    num++;
                }
                // The reference step has its own try, so a failed lookup is reported but language
                // detection and key signing still run.
                try
                {
                object vsProject = this.currentProject.Object;
                object references = vsProject.GetType().InvokeMember("References",
                    BindingFlags.GetProperty, null, vsProject, null);
                bool hasRibbon = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                    null, references, new object[] { "ObroVik.SharePoint.Ribbon" }) != null;
                if (!hasRibbon)
                {
                    object referenceRibbon = references.GetType().InvokeMember("Add", BindingFlags.InvokeMethod,
                        null, references, new object[] { "ObroVik.SharePoint.Ribbon.dll" });
                    referenceRibbon.GetType().InvokeMember("CopyLocal", BindingFlags.SetProperty,
                        null, referenceRibbon, new object[] { false });
                    referenceRibbon.GetType().InvokeMember("SpecificVersion", BindingFlags.SetProperty,
                        null, referenceRibbon, new object[] { false });
                }
                bool hasSystemWeb = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                    null, references, new object[] { "System.Web" }) != null;
                if (!hasSystemWeb)
                {
                    references.GetType().InvokeMember("Add", BindingFlags.InvokeMethod,
                        null, references, new object[] { "System.Web.dll" });
                }
                bool hasSystemDrawing = references.GetType().InvokeMember("Find", BindingFlags.InvokeMethod,
                    null, references, new object[] { "System.Drawing" }) != null;
                if (!hasSystemDrawing)
                {
                    references.GetType().InvokeMember("Add", BindingFlags.InvokeMethod,
                        null, references, new object[] { "System.Drawing.dll" });
                }
                }
                catch (Exception ex)
                {
                    OBDELIXSharePoint2010Wizard.DoError(this, ex);
                }
                // Unlike RunStarted, an unknown project kind does not throw here; projectLanguage
                // then keeps its current value.
                string text = Utilities.ToUpperOBDELIXString(this.currentProject.Kind);
                if (text == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")
                {
                    this.projectLanguage = OBDELIXProjectLang.CSharp;
                }
                else if (text == "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}")
                {
                    this.projectLanguage = OBDELIXProjectLang.VB;
                }

                Type projectType = this.currentProject.Object.GetType();
                // The key file is named after the project and placed beside the project file; for
                // example, Demo.csproj in folder X gives X\Demo.snk. GenerateKeyPairFiles is
                // invoked late-bound with that path and false.
                string snkPath = Path.Combine(Path.GetDirectoryName(currentProject.FullName), this.currentProject.Name + ".snk");
                projectType.InvokeMember("GenerateKeyPairFiles", BindingFlags.InvokeMethod,
                null, this.currentProject.Object, new object[] { snkPath, false });
                // Signing is switched on only if the key file exists after generation, so a failed
                // generation leaves the project unsigned rather than pointing at a missing file.
                if (File.Exists(snkPath))
                {
                    this.currentProject.Properties.Item("SignAssembly").Value = true;
                    this.currentProject.Properties.Item("AssemblyOriginatorKeyFile").Value = snkPath;
                }
            }
            catch (Exception ex)
            {
                OBDELIXSharePoint2010Wizard.DoError(this, ex);
            }

            // This SharePoint part runs even when the signing part failed. It is skipped silently
            // when the provider, the project service or the SharePoint project conversion is
            // unavailable.
            IOleServiceProvider oleServices = this.application as IOleServiceProvider;
            if (oleServices != null)
            {
                using (ServiceProvider provider = new ServiceProvider(oleServices))
                {
                    ISharePointProjectService projectService = provider.GetService(
                        typeof(ISharePointProjectService)) as ISharePointProjectService;
                    if (projectService != null)
                    {
                        ISharePointProject spProject = projectService.Convert
                            <Project, ISharePointProject>(project);
                        if (spProject != null)
                        {
                            // The sandbox flag is written before any item generation because
                            // CreateFeature reads spProject.IsSandboxedSolution to decide on
                            // safe-control entries. The Uri constructor throws UriFormatException
                            // unless serverUrl is absolute, and this code is outside the try
                            // above.
                            spProject.IsSandboxedSolution = this.sandboxed;
                            spProject.SiteUrl = new Uri(serverUrl, UriKind.Absolute);

                            // These hold the .xml and .spdata children of the first generic
                            // element and the first module found. They also hold the feature and
                            // member reference that point at that module.
                            ProjectItem elements = null;
                            ProjectItem data = null;
                            ProjectItem moduleElements = null;
                            ProjectItem moduleData = null;
                            Microsoft.VisualStudio.SharePoint.ISharePointProjectFeature ribbonFeature = null;
                            Microsoft.VisualStudio.SharePoint.ISharePointProjectMemberReference moduleRef = null;

                            foreach (Microsoft.VisualStudio.SharePoint.ISharePointProjectFeature item in spProject.Features)
                            {
                                foreach (Microsoft.VisualStudio.SharePoint.ISharePointProjectMemberReference reference in item.Model.ProjectItems)
                                {
                                    Microsoft.VisualStudio.SharePoint.ISharePointProjectItem spItem = spProject.ProjectItems.Find(reference.ItemId);
                                    if (spItem != null)
                                    {
                                        // The null guards keep the first item of each type. Within
                                        // an item, the last child ending in .xml or .spdata wins.
                                        if (spItem.ProjectItemType.Id == "Microsoft.VisualStudio.SharePoint.GenericElement" && elements == null)
                                        {
                                            ProjectItem dteItem = projectService.Convert<Microsoft.VisualStudio.SharePoint.ISharePointProjectItem, EnvDTE.ProjectItem>(spItem);
                                            if (dteItem != null)
                                            {
                                                foreach (ProjectItem projectItem in dteItem.ProjectItems)
                                                {
                                                    if (Utilities.CompareOBDELIXStrings(Path.GetExtension(projectItem.Name), ".xml"))
                                                    {
                                                        elements = projectItem;
                                                    }
                                                    else if (Utilities.CompareOBDELIXStrings(Path.GetExtension(projectItem.Name), ".spdata"))
                                                    {
                                                        data = projectItem;
                                                    }
                                                }
                                            }
                                        }
                                        else if (spItem.ProjectItemType.Id == "Microsoft.VisualStudio.SharePoint.Module" && moduleElements == null)
                                        {
                                            ProjectItem dteItem = projectService.Convert<Microsoft.VisualStudio.SharePoint.ISharePointProjectItem, EnvDTE.ProjectItem>(spItem);
                                            if (dteItem != null)
                                            {
                                                foreach (ProjectItem projectItem in dteItem.ProjectItems)
                                                {
                                                    if (Utilities.CompareOBDELIXStrings(Path.GetExtension(projectItem.Name), ".xml"))
                                                    {
                                                        moduleElements = projectItem;
                                                    }
                                                    else if (Utilities.CompareOBDELIXStrings(Path.GetExtension(projectItem.Name), ".spdata"))
                                                    {
                                                        moduleData = projectItem;
                                                    }
                                                }
                                                // The feature and reference are recorded only when
                                                // the module converts to a DTE item, so the remove
                                                // and re-add branch below needs a convertible
                                                // module.
                                                ribbonFeature = item;
                                                moduleRef = reference;
                                            }
                                        }
                                    }
                                }
                                // Leaves after the first feature, so only that feature's items are
                                // examined.
                                break;
                            }
                            // Order matters here. The module reference is removed before the
                            // generic element's .spdata is processed, so if the element is then
                            // the feature's only item, CreateFeature sees Count == 1 for a feature
                            // absent from featureList and adopts it as moduleFeature. featureList
                            // is empty unless an .xml item was processed earlier. The module is
                            // added back afterwards; its .spdata then finds moduleFeature set,
                            // skips CreateFeature and only gets the script file.
                            if (ribbonFeature != null && moduleRef != null)
                            {
                                ribbonFeature.Model.ProjectItems.Remove(moduleRef);
                                if (data != null)
                                {
                                    this.ProjectItemFinishedGenerating(data);
                                }

                                ribbonFeature.Model.ProjectItems.Add(moduleRef);
                                if (moduleData != null)
                                {
                                    this.ProjectItemFinishedGenerating(moduleData);
                                }
                            }
                            else
                            {
                                // Without a feature and module reference from the scan, the item
                                // named SPRibbon is deleted. The SharePointProjectItem.spdata
                                // inside SPRibbonFiles is then sent through
                                // ProjectItemFinishedGenerating on its own.
                                ProjectItem spRibbonFeature = project.ProjectItems.Item("SPRibbon");
                                if (spRibbonFeature != null)
                                {
                                    spRibbonFeature.Delete();
                                }
 
                                ProjectItem spribbonItemsPI = project.ProjectItems.Item("SPRibbonFiles");
                                if (spribbonItemsPI != null)
                                {
                                    data = spribbonItemsPI.ProjectItems.Item("SharePointProjectItem.spdata");
                                    if (data != null)
                                    {
                                        this.ProjectItemFinishedGenerating(data);
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Points moduleFeature at a feature that holds spItem, then writes receiver code,
        /// safe-control entries and the package assembly for it. Callers invoke it only while
        /// moduleFeature is null, and it sets moduleFeature on every path that completes, so later
        /// items reuse that feature.
        /// </summary>
        private void CreateFeature(ISharePointProjectService projectService, ISharePointProject spProject, ProjectItem projectItem, Microsoft.VisualStudio.SharePoint.ISharePointProjectItem spItem)
        {
            string featureName = spItem.Name;
            // Module items whose names end in Files lose those five characters; for example,
            // SPRibbonFiles becomes SPRibbon. Other names are used unchanged.
            if (spItem.ProjectItemType.Id == "Microsoft.VisualStudio.SharePoint.Module" && featureName.EndsWith("Files"))
                featureName = featureName.Substring(0, featureName.Length - 5);

            // Looks for a feature that already references spItem. A feature missing from
            // featureList that holds only this item is taken over; otherwise the item is removed
            // from that feature. Only the first matching reference in each feature is handled
            // before the inner break.
            foreach (Microsoft.VisualStudio.SharePoint.ISharePointProjectFeature feature in spProject.Features)
            {
                if (feature.Model.ProjectItems.Count > 0)
                {
                    foreach (Microsoft.VisualStudio.SharePoint.ISharePointProjectMemberReference modelItem in feature.Model.ProjectItems)
                    {
                        Microsoft.VisualStudio.SharePoint.ISharePointProjectItem mItem = spProject.ProjectItems.Find(modelItem.ItemId);
                        if (mItem != null && mItem.Id == spItem.Id)
                        {
                            if (!this.featureList.Contains(feature.Id) && feature.Model.ProjectItems.Count == 1) 
                            {
                                this.moduleFeature = feature;
                            }
                            else
                            {
                                feature.Model.ProjectItems.Remove(modelItem);
                            }
                            break;
                        }
                    }
                }
            }
            // If no feature was taken over, a new one named featureName is created and spItem is
            // placed in it.
            if (this.moduleFeature == null)
            {
                this.moduleFeature = spProject.Features.Add(featureName);
                this.moduleFeature.ProjectItems.Add(spItem);
            }
            // The steps below need the feature as a DTE item. If the conversion returns null, no
            // files, safe controls or package entries are made, but moduleFeature is already set,
            // so no second feature is attempted.
            ProjectItem featureProjectItem = projectService.Convert<
                Microsoft.VisualStudio.SharePoint.ISharePointProjectFeature, ProjectItem>(this.moduleFeature);
            if (featureProjectItem != null)
            {
                string receiverPath = string.Empty;
                string designerPath = string.Empty;
                string ns = string.Empty;
                featureProjectItem.Name = featureName;
                // Scope is forced to Web, and the title joins the project and feature names; for
                // example, project Demo and feature SPRibbon give "Demo SPRibbon".
                this.moduleFeature.Model.Scope = Microsoft.VisualStudio.SharePoint.Features.FeatureScope.Web;
                this.moduleFeature.Model.Title = projectItem.ContainingProject.Name + " " + featureProjectItem.Name;
                // classGuid goes both into the designer template as $ReceiverGuid$ and into the
                // ReceiverClass token below, so the two share one GUID. The module and delegate
                // GUIDs are fresh each time.
                Guid classGuid = Guid.NewGuid();
                // C# uses the namespace DefaultNamespace.Features.FeatureName (for example
                // Demo.Features.SPRibbon) for safe controls, while VB uses the default namespace
                // alone. Both languages write .EventReceiver and .EventReceiver.Designer files
                // into the feature folder.
                switch (this.projectLanguage)
                {
                    case OBDELIXProjectLang.CSharp:
                        moduleTemplate = Resources.OBDELIXModule_cs.Replace("$ModuleName$", featureName);
                        this.moduleTemplate = this.moduleTemplate.Replace("$Namespace$", this.defaultNamespace);
                        this.moduleDesignerTemplate = Resources.OBDELIXModuleDesigner_cs.Replace("$ModuleName$", featureName);
                        this.moduleDesignerTemplate = this.moduleDesignerTemplate.Replace("$Namespace$", this.defaultNamespace);
                        this.moduleDesignerTemplate = this.moduleDesignerTemplate.Replace("$ModuleGuid$", Guid.NewGuid().ToString("D"));
                        this.moduleDesignerTemplate = this.moduleDesignerTemplate.Replace("$ReceiverGuid$", classGuid.ToString("D"));
                        this.moduleDesignerTemplate = this.moduleDesignerTemplate.Replace("$DelegateGuid$", Guid.NewGuid().ToString("D"));
                        receiverPath = Path.Combine(this.moduleFeature.FullPath, featureName + ".EventReceiver.cs");
                        designerPath = Path.Combine(this.moduleFeature.FullPath, featureName + ".EventReceiver.Designer.cs");
                        ns = this.defaultNamespace + ".Features." + featureName;
                        break;
                    case OBDELIXProjectLang.VB:
                        string tpl = Resources.OBDELIXModule_vb.Replace("$ModuleName$", featureName);
                        tpl = tpl.Replace("$Namespace$", this.defaultNamespace);
                        this.moduleTemplate = tpl;
                        tpl = Resources.OBDELIXModuleDesigner_vb.Replace("$ModuleName$", featureName);
                        tpl = tpl.Replace("$Namespace$", this.defaultNamespace);
                        tpl = tpl.Replace("$ModuleGuid$", Guid.NewGuid().ToString("D"));
                        tpl = tpl.Replace("$ReceiverGuid$", classGuid.ToString("D"));
                        tpl = tpl.Replace("$DelegateGuid$", Guid.NewGuid().ToString("D"));
                        this.moduleDesignerTemplate = tpl;
                        receiverPath = Path.Combine(this.moduleFeature.FullPath, featureName + ".EventReceiver.vb");
                        designerPath = Path.Combine(this.moduleFeature.FullPath, featureName + ".EventReceiver.Designer.vb");
                        ns = this.defaultNamespace;
                        break;
                    default:
                        break;
                }
                // Both files are written first, replacing any existing ones, because AddFromFile
                // adds a file that already exists on disk.
                this.SaveToFile(receiverPath, this.moduleTemplate);
                this.SaveToFile(designerPath, this.moduleDesignerTemplate);
                // The files go under the feature item's first child. The receiver item is kept in
                // moduleItem so RunFinished can open it.
                this.moduleItem = featureProjectItem.ProjectItems.Item(1).ProjectItems.AddFromFile(receiverPath);
                featureProjectItem.ProjectItems.Item(1).ProjectItems.AddFromFile(designerPath);

                // These are SharePoint tools replacement tokens stored literally; the type token
                // names classGuid, matching the $ReceiverGuid$ written into the designer file.
                this.moduleFeature.Model.ReceiverAssembly = "$SharePoint.Project.AssemblyFullName$";
                this.moduleFeature.Model.ReceiverClass = "$SharePoint.Type." + classGuid.ToString("D") + ".FullName$";
                // Non-sandboxed projects get three safe-control entries in namespace ns:
                // featureName, featureName + Feature and featureName + Delegate. They are named
                // with suffixes Entry1 to Entry3 and are not marked safe against script. Sandboxed
                // projects get none.
                if (!spProject.IsSandboxedSolution)
                {
                    Microsoft.VisualStudio.SharePoint.ISafeControlEntry safeEntry = spItem.SafeControlEntries.Add(
                    ns, featureName, "$SharePoint.Project.AssemblyFullName$", true);
                    safeEntry.IsSafeAgainstScript = false;
                    safeEntry.Name = featureName + "Entry1";

                    safeEntry = spItem.SafeControlEntries.Add(
                        ns, featureName + "Feature", "$SharePoint.Project.AssemblyFullName$", true);
                    safeEntry.IsSafeAgainstScript = false;
                    safeEntry.Name = featureName + "Entry2";

                    safeEntry = spItem.SafeControlEntries.Add(
                        ns, featureName + "Delegate", "$SharePoint.Project.AssemblyFullName$", true);
                    safeEntry.IsSafeAgainstScript = false;
                    safeEntry.Name = featureName + "Entry3";
                }
                // The ribbon assembly is added to the package only when no existing assembly has
                // that Location. It is then sourced from the product bin directory and deployed to
                // the global assembly cache.
                bool bFound = false;
                foreach (Microsoft.VisualStudio.SharePoint.Packages.IAssembly assembly in spProject.Package.Model.Assemblies)
                {
                    if (Utilities.CompareOBDELIXStrings(assembly.Location, "ObroVik.SharePoint.Ribbon.dll"))
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    Microsoft.VisualStudio.SharePoint.Packages.ICustomAssembly customAssembly = spProject.Package.Model.Assemblies.AddCustomAssembly();
                    customAssembly.SourcePath = Path.Combine(
                        Utilities.GetOBDELIXProductBinDirectory(), 
                        "ObroVik.SharePoint.Ribbon.dll");
                    customAssembly.Location = "ObroVik.SharePoint.Ribbon.dll";
                    customAssembly.DeploymentTarget = Microsoft.VisualStudio.SharePoint.Packages.DeploymentTarget.GlobalAssemblyCache;
                }
            }
        }

        /// <summary>
        /// Acts on a generated item by its name ending: an xml ending refreshes featureList, and an
        /// spdata ending builds the feature or adds to it. ProjectFinishedGenerating also calls
        /// this directly with .spdata items.
        /// </summary>
        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
            IOleServiceProvider oleServices = this.application as IOleServiceProvider;
            if (oleServices != null)
            {
                using (ServiceProvider provider = new ServiceProvider(oleServices))
                {
                    ISharePointProjectService projectService = provider.GetService(
                        typeof(ISharePointProjectService)) as ISharePointProjectService;
                    if (projectService != null)
                    {
                        ISharePointProject spProject = projectService.Convert
                            <Project, ISharePointProject>(projectItem.ContainingProject);
                        // Items without a collection and parent are ignored because the .spdata
                        // branch needs Collection.Parent as the owning item.
                        if (spProject != null && projectItem.Collection != null && projectItem.Collection.Parent != null)
                        {
                            // Synchronize runs before Features is read so the SharePoint project
                            // model is brought in step with the DTE project.
                            spProject.Synchronize();
                            if (projectItem.Name.EndsWith("xml"))
                            {
                                // The snapshot records which features exist when an .xml item
                                // finishes. CreateFeature treats features missing from it as ones
                                // it may take over.
                                featureList.Clear();
                                foreach (Microsoft.VisualStudio.SharePoint.ISharePointProjectFeature feature in spProject.Features)
                                {
                                    featureList.Add(feature.Id);
                                }
                            }
                            else if (projectItem.Name.EndsWith("spdata") && !string.IsNullOrEmpty(this.defaultNamespace))
                            {
                                // Reached only when defaultNamespace is non-empty. The .spdata
                                // file's parent is converted back to its SharePoint item, and that
                                // item's type chooses the branch.
                                ProjectItem itemXml = projectItem.Collection.Parent as ProjectItem;
                                if (itemXml != null)
                                {
                                    Microsoft.VisualStudio.SharePoint.ISharePointProjectItem spItem = projectService.Convert
                                        <EnvDTE.ProjectItem, Microsoft.VisualStudio.SharePoint.ISharePointProjectItem>(itemXml);

                                    if (spItem != null)
                                    {
                                        if (spItem.ProjectItemType.Id == "Microsoft.VisualStudio.SharePoint.GenericElement")
                                        {
                                            // Generic elements only trigger feature creation and
                                            // get no script file.
                                            if (moduleFeature == null)
                                            {
                                                this.CreateFeature(projectService, spProject, projectItem, spItem);
                                            }
                                        }
                                        else if (spItem.ProjectItemType.Id == "Microsoft.VisualStudio.SharePoint.Module")
                                        {
                                            if (this.moduleFeature == null)
                                            {
                                                this.CreateFeature(projectService, spProject, projectItem, spItem);
                                            }
                                            // Checked again because CreateFeature may have just
                                            // set moduleFeature, or an earlier item set it. The
                                            // module then gets a script named after the feature,
                                            // such as SPRibbon.js in the module folder.
                                            if (this.moduleFeature != null)
                                            {
                                                string scriptPath = Path.Combine(spItem.FullPath, moduleFeature.Name + ".js");
                                                // C# scripts get
                                                // DefaultNamespace.Features.FeatureName as
                                                // $Namespace$ and VB scripts the default namespace
                                                // alone, matching the receiver namespaces from
                                                // CreateFeature. $ClassName$ becomes the feature
                                                // name.
                                                switch (this.projectLanguage)
                                                {
                                                    case OBDELIXProjectLang.CSharp:
                                                        this.scriptTemplate = Resources.OBDELIXModule_js.Replace("$Namespace$", this.defaultNamespace + ".Features." + this.moduleFeature.Name);
                                                        break;
                                                    case OBDELIXProjectLang.VB:
                                                        this.scriptTemplate = Resources.OBDELIXModule_js.Replace("$Namespace$", this.defaultNamespace);
                                                        break;
                                                    default:
                                                        break;
                                                }
                                                this.scriptTemplate = this.scriptTemplate.Replace("$ClassName$", this.moduleFeature.Name);
                                                this.SaveToFile(scriptPath, this.scriptTemplate);
                                                // The script is registered on the module as an
                                                // element file.
                                                Microsoft.VisualStudio.SharePoint.ISharePointProjectItemFile file = spItem.Files.AddFromFile(scriptPath);
                                                file.DeploymentType = Microsoft.VisualStudio.SharePoint.DeploymentType.ElementFile;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CreateEmptyFile(string fullPath)
        {
            using (FileStream fs = new FileStream(fullPath, FileMode.Create))
            {
                fs.WriteByte(0x00);
            }
        }

        /// <summary>
        /// Creates or truncates the file and writes data with Encoding.Default. The writer and the
        /// stream are disposed even when writing fails.
        /// </summary>
        private void SaveToFile(string fullPath, string data)
        {
            using (FileStream fs = new FileStream(fullPath, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                {
                    sw.Write(data);
                }
            }
        }

        /// <summary>
        /// Shows an exception dialog whose caption depends on whether the sender is this wizard
        /// class. The sender becomes the owner window only if it implements IWin32Window, and its
        /// full type name begins the message. sender must be non-null because its type is read.
        /// </summary>
        internal static void DoError(object sender, Exception e)
        {
            string caption;
            if (sender is OBDELIXSharePoint2010Wizard)
            {
                caption = "Error occured in the code of Ribbon Designer for SharePoint and Office 365 Wizard library. See 'Details' section to get more detailed information about the error.";
            }
            else
            {
                caption = "Error occured in the code of Ribbon Designer for SharePoint and Office 365 Package library. See 'Details' section to get more detailed information about the error.";
            }
            IWin32Window owner = (sender is IWin32Window) ? (IWin32Window)sender : null;
            OBDELIXExceptionManager.ShowDialog(owner, string.Format("{0} error: the wizard has fired an exception. ", sender.GetType().FullName),
                caption, e, MessageBoxButtons.OK, MessageBoxIcon.Hand, OBDELIXExceptionManager.UserErrorDefaultButton.Default);
        }

        public void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        /// <summary>
        /// In sandboxed mode, the template's Elements.xml and OBDELIXRibbonDesignerItem.spdata are left
        /// out. Every other file follows shouldAddProjectItem.
        /// </summary>
        public bool ShouldAddProjectItem(string filePath)
        {
            if (this.sandboxed)
            {
                if (Utilities.CompareOBDELIXStrings(filePath, "Elements.xml") || 
                    Utilities.CompareOBDELIXStrings(filePath, "OBDELIXRibbonDesignerItem.spdata"))
                {
                    return false;
                }
            }
            return this.shouldAddProjectItem;
        }

        /// <summary>
        /// A null or empty SharePointInstallPath from the project service counts as not installed;
        /// any other value counts as installed.
        /// </summary>
        private static bool IsSharePointInstalled(DTE dte)
        {
            bool retVal = true;
            if (string.IsNullOrEmpty(OBDELIXSharePointServices.GetProjectService(dte).SharePointInstallPath))
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Set in RunStarted; the owner handle and every service lookup go through it.
        /// </summary>
        private DTE application;
        private Project currentProject;
        private string moduleTemplate;
        private string moduleDesignerTemplate;
        private string scriptTemplate;
        /// <summary>
        /// Set from the project Kind and chooses the templates and namespaces used in CreateFeature
        /// and ProjectItemFinishedGenerating.
        /// </summary>
        private OBDELIXProjectLang projectLanguage;
        private bool shouldAddProjectItem = true;
        private CultureInfo wizardLocalization = CultureInfo.InvariantCulture;
        /// <summary>
        /// Stays empty if no DefaultNamespace property is found, which turns off .spdata
        /// processing.
        /// </summary>
        private string defaultNamespace = string.Empty;
        /// <summary>
        /// Receiver file added by CreateFeature; RunFinished opens it when it is set.
        /// </summary>
        private ProjectItem moduleItem;
        /// <summary>
        /// Null until CreateFeature picks or creates a feature. Both item branches skip
        /// CreateFeature once it is set, so later items share this feature.
        /// </summary>
        private Microsoft.VisualStudio.SharePoint.ISharePointProjectFeature moduleFeature;
        /// <summary>
        /// Comes from the dialog in project runs and from the SharePoint project in item runs. It
        /// drives ShouldAddProjectItem and is copied to IsSandboxedSolution in
        /// ProjectFinishedGenerating.
        /// </summary>
        private bool sandboxed;
        /// <summary>
        /// Feature ids snapshotted when an .xml item finishes and read by CreateFeature to tell
        /// existing features from new ones.
        /// </summary>
        private List<Guid> featureList = new List<Guid>();
        private WizardRunKind wizardKind = WizardRunKind.AsNewItem;
        /// <summary>
        /// Site text from the new-project dialog; it stays empty in item runs.
        /// </summary>
        private string serverUrl = string.Empty;
    }
}
