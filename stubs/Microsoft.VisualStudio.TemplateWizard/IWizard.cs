// A stand-in for Visual Studio's template wizard interface (Microsoft.VisualStudio.TemplateWizard), not the real thing.
// The template engine (a host) calls a wizard through IWizard while it generates a project or an item.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    /// <summary>What the template engine is generating when it calls the wizard.</summary>
    public enum WizardRunKind
    {
        AsNewProject,
        AsMultiProject,
        AsNewItem
    }

    /// <summary>Called by the template engine around the generation of a project or an item.</summary>
    public interface IWizard
    {
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
        void ProjectFinishedGenerating(Project project);
        void ProjectItemFinishedGenerating(ProjectItem projectItem);
        bool ShouldAddProjectItem(string filePath);
        void BeforeOpeningFile(ProjectItem projectItem);
        void RunFinished();
    }

    /// <summary>Thrown by a wizard to make the template engine stop and generate nothing more.</summary>
    public class WizardCancelledException : Exception
    {
        public WizardCancelledException() : base("The wizard was cancelled.") { }
        public WizardCancelledException(string message) : base(message) { }
    }
}
