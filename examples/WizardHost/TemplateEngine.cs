// Plays Visual Studio's template engine, and no more: it calls a template wizard (IWizard) around the
// generation of a SharePoint ribbon project or a ribbon item, writing the template's files into the
// project as the engine does, and a user who fills in and accepts the wizard's form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;

namespace WizardHost
{
    public static class TemplateEngine
    {
        private const string SpdataFormat = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ProjectItem Type=\"Microsoft.VisualStudio.SharePoint.{0}\" DefaultFile=\"Elements.xml\" SupportedTrustLevels=\"All\" SupportedDeploymentScopes=\"Web, Site\" xmlns=\"http://schemas.microsoft.com/VisualStudio/2010/SharePointTools/SharePointProjectItemModel\" />\r\n";
        private const string ElementsXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Elements xmlns=\"http://schemas.microsoft.com/sharepoint/\" />\r\n";

        /// <summary>
        /// The project template: a feature, the ribbon's element item "SPRibbon" and its module "SPRibbonFiles".
        /// Returns null when the wizard cancels.
        /// </summary>
        public static ProjectStandIn NewProject(IWizard wizard, DteStandIn dte, string folder, string name)
        {
            try
            {
                wizard.RunStarted(dte, Replacements(name, name), WizardRunKind.AsNewProject, new object[0]);
            }
            catch (WizardCancelledException)
            {
                return null;
            }
            var project = new ProjectStandIn(dte, folder, name, ProjectStandIn.CSharpKind);
            var files = new List<KeyValuePair<string, string>>
            {
                Pair("Properties/AssemblyInfo.cs", "[assembly: System.Reflection.AssemblyTitle(\"" + name + "\")]\r\n"),
                Pair("Features/Feature1/Feature1.feature", "<feature xmlns=\"http://schemas.microsoft.com/VisualStudio/2008/SharePointTools/FeatureModel\" />\r\n"),
                Pair("SPRibbon/Elements.xml", ElementsXml),
                Pair("SPRibbon/SharePointProjectItem.spdata", string.Format(SpdataFormat, "GenericElement")),
                Pair("SPRibbonFiles/Elements.xml", ElementsXml),
                Pair("SPRibbonFiles/SharePointProjectItem.spdata", string.Format(SpdataFormat, "Module")),
            };
            foreach (var file in files)
                if (wizard.ShouldAddProjectItem(Path.GetFileName(file.Key)))
                    AddFile(project, file);
            wizard.ProjectFinishedGenerating(project);
            wizard.RunFinished();
            return project;
        }

        /// <summary>
        /// The item template on the selected project: the designer item "&lt;name&gt;" (Elements.xml and
        /// OBDELIXRibbonDesignerItem.spdata) and its module "&lt;name&gt;Files" (Elements.xml and
        /// SharePointProjectItem.spdata). Returns false when the wizard cancels.
        /// </summary>
        public static bool NewItem(IWizard wizard, DteStandIn dte, ProjectStandIn project, string name)
        {
            dte.SelectedProjects.Clear();
            dte.SelectedProjects.Add(project);
            try
            {
                wizard.RunStarted(dte, Replacements(project.Name, name), WizardRunKind.AsNewItem, new object[0]);
            }
            catch (WizardCancelledException)
            {
                return false;
            }
            var files = new[]
            {
                Pair(name + "/Elements.xml", ElementsXml),
                Pair(name + "/OBDELIXRibbonDesignerItem.spdata", string.Format(SpdataFormat, "GenericElement")),
                Pair(name + "Files/Elements.xml", ElementsXml),
                Pair(name + "Files/SharePointProjectItem.spdata", string.Format(SpdataFormat, "Module")),
            };
            foreach (var file in files)
                if (wizard.ShouldAddProjectItem(Path.GetFileName(file.Key)))
                    wizard.ProjectItemFinishedGenerating(AddFile(project, file));
            wizard.RunFinished();
            return true;
        }

        /// <summary>Writes a template file into the project, adding its folders as they are needed.</summary>
        private static EnvDTE.ProjectItem AddFile(ProjectStandIn project, KeyValuePair<string, string> file)
        {
            ProjectItemsStandIn items = project.ProjectItems;
            string[] parts = file.Key.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
                items = ((ProjectItemStandIn)(items.Item(parts[i]) ?? items.AddFolder(parts[i], EnvDTE.Constants.vsProjectItemKindPhysicalFolder))).ProjectItems;
            string path = Path.Combine(Path.GetDirectoryName(project.FullName), file.Key.Replace('/', Path.DirectorySeparatorChar));
            File.WriteAllText(path, file.Value);
            return items.AddFromFile(path);
        }

        /// <summary>
        /// The user: when the wizard's form shows, types the site address, sets the sandbox box and
        /// clicks OK (or Cancel when siteUrl is null).
        /// </summary>
        public static Timer UserAnswers(string formName, string siteUrl, bool sandboxed)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == formName && f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                if (siteUrl == null)
                {
                    ((Button)form.Controls["buttonCancel"]).PerformClick();
                    return;
                }
                form.Controls["textSite"].Text = siteUrl;
                ((CheckBox)form.Controls["sandbox"]).Checked = sandboxed;
                ((Button)form.Controls["buttonOK"]).PerformClick();
            };
            timer.Start();
            return timer;
        }

        private static Dictionary<string, string> Replacements(string projectName, string itemName)
        {
            return new Dictionary<string, string>
            {
                { "$projectname$", projectName },
                { "$safeprojectname$", projectName },
                { "$rootname$", itemName },
                { "$safeitemname$", itemName },
            };
        }

        private static KeyValuePair<string, string> Pair(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }
    }
}
