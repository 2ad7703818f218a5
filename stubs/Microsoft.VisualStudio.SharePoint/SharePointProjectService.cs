// A stand-in for Visual Studio's SharePoint project system (Microsoft.VisualStudio.SharePoint), not the real thing.
// It keeps the SharePoint view of each Visual Studio project in memory and builds it from the project's files:
// a folder holding a *.spdata file is a SharePoint item (its type is the spdata's Type attribute), a folder
// holding a *.feature file is a feature. New features are added to the project as a Features\<name> folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using EnvDTE;
using Microsoft.VisualStudio.SharePoint.Features;
using Microsoft.VisualStudio.SharePoint.Packages;

namespace Microsoft.VisualStudio.SharePoint
{
    public class SharePointProjectService : ISharePointProjectService
    {
        private readonly Dictionary<Project, SharePointProject> projects = new Dictionary<Project, SharePointProject>();

        /// <param name="sharePointInstallPath">Where SharePoint is installed; empty when it is not.</param>
        public SharePointProjectService(string sharePointInstallPath)
        {
            SharePointInstallPath = sharePointInstallPath;
        }

        public string SharePointInstallPath { get; private set; }

        public TResult Convert<TSource, TResult>(TSource source)
        {
            object result = null;
            if (source is Project)
                result = GetProject((Project)(object)source);
            else if (source is ProjectItem)
            {
                SharePointProject project = GetProject(((ProjectItem)(object)source).ContainingProject);
                result = project.ProjectItems.FirstOrDefault(i => ((SharePointProjectItem)i).DteItem == (object)source);
                if (result == null)
                    result = project.Features.FirstOrDefault(f => ((SharePointProjectFeature)f).DteItem == (object)source);
            }
            else if (source is SharePointProject)
                result = ((SharePointProject)(object)source).DteProject;
            else if (source is SharePointProjectItem)
                result = ((SharePointProjectItem)(object)source).DteItem;
            else if (source is SharePointProjectFeature)
                result = ((SharePointProjectFeature)(object)source).DteItem;
            return result is TResult ? (TResult)result : default(TResult);
        }

        private SharePointProject GetProject(Project dteProject)
        {
            SharePointProject project;
            if (dteProject == null)
                return null;
            if (!projects.TryGetValue(dteProject, out project))
            {
                project = new SharePointProject(dteProject);
                projects.Add(dteProject, project);
                project.Synchronize();
            }
            return project;
        }
    }

    public class SharePointProject : ISharePointProject
    {
        internal readonly Project DteProject;
        private readonly FeatureCollection features;
        private readonly ItemCollection items = new ItemCollection();
        private readonly PackageModel package = new PackageModel();

        internal SharePointProject(Project dteProject)
        {
            DteProject = dteProject;
            features = new FeatureCollection(this);
        }

        public string Name { get { return DteProject.Name; } }
        public bool IsSandboxedSolution { get; set; }
        public Uri SiteUrl { get; set; }
        public ISharePointProjectFeatureCollection Features { get { return features; } }
        public ISharePointProjectItemCollection ProjectItems { get { return items; } }
        public ISharePointProjectPackage Package { get { return package; } }

        /// <summary>
        /// Reads the project's folders again: items and features whose folder is gone are dropped,
        /// new ones are added. A new item goes into the first feature, or into a new one when the
        /// project has none, as the SharePoint tools do when an item is added.
        /// </summary>
        public void Synchronize()
        {
            var folders = new List<ProjectItem>();
            Walk(DteProject.ProjectItems, folders);
            items.List.RemoveAll(i => !folders.Contains(i.DteItem));
            features.List.RemoveAll(f => !folders.Contains(f.DteItem));
            var added = new List<SharePointProjectItem>();
            foreach (ProjectItem folder in folders)
            {
                if (items.List.Any(i => i.DteItem == folder) || features.List.Any(f => f.DteItem == folder))
                    continue;
                foreach (ProjectItem child in folder.ProjectItems)
                {
                    if (child.Name.EndsWith(".feature", StringComparison.OrdinalIgnoreCase))
                    {
                        features.List.Add(new SharePointProjectFeature(folder));
                        break;
                    }
                    if (child.Name.EndsWith(".spdata", StringComparison.OrdinalIgnoreCase))
                    {
                        var doc = new XmlDocument();
                        doc.Load(child.get_FileNames(1));
                        var item = new SharePointProjectItem(folder, doc.DocumentElement.GetAttribute("Type"));
                        items.List.Add(item);
                        added.Add(item);
                        break;
                    }
                }
            }
            foreach (SharePointProjectItem item in added)
            {
                ISharePointProjectFeature feature = features.List.FirstOrDefault() ?? features.Add("Feature" + (features.Count + 1));
                feature.ProjectItems.Add(item);
            }
        }

        private static void Walk(ProjectItems projectItems, List<ProjectItem> folders)
        {
            foreach (ProjectItem item in projectItems)
            {
                if (item.ProjectItems != null && item.ProjectItems.Count > 0)
                {
                    folders.Add(item);
                    Walk(item.ProjectItems, folders);
                }
            }
        }

        private class ItemCollection : ISharePointProjectItemCollection
        {
            internal readonly List<SharePointProjectItem> List = new List<SharePointProjectItem>();
            public int Count { get { return List.Count; } }
            public ISharePointProjectItem Find(Guid id) { return List.FirstOrDefault(i => i.Id == id); }
            public IEnumerator<ISharePointProjectItem> GetEnumerator() { return List.Cast<ISharePointProjectItem>().GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        private class FeatureCollection : ISharePointProjectFeatureCollection
        {
            internal readonly List<SharePointProjectFeature> List = new List<SharePointProjectFeature>();
            private readonly SharePointProject project;
            internal FeatureCollection(SharePointProject project) { this.project = project; }
            public int Count { get { return List.Count; } }

            /// <summary>Adds Features\&lt;name&gt;\&lt;name&gt;.feature to the project and returns the new feature.</summary>
            public ISharePointProjectFeature Add(string name)
            {
                ProjectItems top = project.DteProject.ProjectItems;
                ProjectItem featuresFolder = top.Cast<ProjectItem>().FirstOrDefault(i => i.Name == "Features") ?? top.AddFolder("Features", Constants.vsProjectItemKindPhysicalFolder);
                ProjectItem folder = featuresFolder.ProjectItems.AddFolder(name, Constants.vsProjectItemKindPhysicalFolder);
                string file = Path.Combine(folder.get_FileNames(1), name + ".feature");
                File.WriteAllText(file, "<feature xmlns=\"http://schemas.microsoft.com/VisualStudio/2008/SharePointTools/FeatureModel\" />");
                folder.ProjectItems.AddFromFile(file);
                var feature = new SharePointProjectFeature(folder);
                List.Add(feature);
                return feature;
            }

            public IEnumerator<ISharePointProjectFeature> GetEnumerator() { return List.Cast<ISharePointProjectFeature>().ToList().GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        private class PackageModel : ISharePointProjectPackage, IPackage, IAssemblyCollection
        {
            private readonly List<IAssembly> assemblies = new List<IAssembly>();
            public IPackage Model { get { return this; } }
            public IAssemblyCollection Assemblies { get { return this; } }
            public int Count { get { return assemblies.Count; } }
            public ICustomAssembly AddCustomAssembly()
            {
                var assembly = new CustomAssembly();
                assemblies.Add(assembly);
                return assembly;
            }
            public IEnumerator<IAssembly> GetEnumerator() { return assemblies.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        private class CustomAssembly : ICustomAssembly
        {
            public string Location { get; set; }
            public string SourcePath { get; set; }
            public DeploymentTarget DeploymentTarget { get; set; }
        }
    }

    public class SharePointProjectFeature : ISharePointProjectFeature, IFeature, ISharePointProjectFeatureItemCollection
    {
        internal readonly ProjectItem DteItem;
        private readonly List<ISharePointProjectMemberReference> references = new List<ISharePointProjectMemberReference>();

        internal SharePointProjectFeature(ProjectItem dteItem)
        {
            DteItem = dteItem;
            Id = Guid.NewGuid();
            Scope = FeatureScope.Web;
        }

        public Guid Id { get; private set; }
        public string Name { get { return DteItem.Name; } }
        public string FullPath { get { return DteItem.get_FileNames(1); } }
        public IFeature Model { get { return this; } }
        public ISharePointProjectFeatureItemCollection ProjectItems { get { return this; } }

        public string Title { get; set; }
        public FeatureScope Scope { get; set; }
        public string ReceiverAssembly { get; set; }
        public string ReceiverClass { get; set; }
        ICollection<ISharePointProjectMemberReference> IFeature.ProjectItems { get { return references; } }

        int ISharePointProjectFeatureItemCollection.Count { get { return references.Count; } }
        void ISharePointProjectFeatureItemCollection.Add(ISharePointProjectItem item) { references.Add(new MemberReference(item.Id)); }

        private class MemberReference : ISharePointProjectMemberReference
        {
            public MemberReference(Guid itemId) { ItemId = itemId; }
            public Guid ItemId { get; private set; }
        }
    }

    public class SharePointProjectItem : ISharePointProjectItem, ISharePointProjectItemType, ISharePointProjectItemFileCollection, ISafeControlEntryCollection
    {
        internal readonly ProjectItem DteItem;
        private readonly string typeId;
        private readonly List<ISharePointProjectItemFile> files = new List<ISharePointProjectItemFile>();
        private readonly List<ISafeControlEntry> safeControls = new List<ISafeControlEntry>();

        internal SharePointProjectItem(ProjectItem dteItem, string typeId)
        {
            DteItem = dteItem;
            this.typeId = typeId;
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }
        public string Name { get { return DteItem.Name; } }
        public string FullPath { get { return DteItem.get_FileNames(1); } }
        public ISharePointProjectItemType ProjectItemType { get { return this; } }
        string ISharePointProjectItemType.Id { get { return typeId; } }
        public ISharePointProjectItemFileCollection Files { get { return this; } }
        public ISafeControlEntryCollection SafeControlEntries { get { return this; } }

        int ISharePointProjectItemFileCollection.Count { get { return files.Count; } }
        int ISafeControlEntryCollection.Count { get { return safeControls.Count; } }

        /// <summary>Adds the file to the item's folder in the project and to its SharePoint files.</summary>
        public ISharePointProjectItemFile AddFromFile(string path)
        {
            ProjectItem dteFile = DteItem.ProjectItems.AddFromFile(path);
            var file = new ItemFile(dteFile.Name, dteFile.get_FileNames(1));
            files.Add(file);
            return file;
        }

        public ISafeControlEntry Add(string namespaceName, string typeName, string assembly, bool isSafe)
        {
            var entry = new SafeControlEntry(namespaceName, typeName, assembly) { IsSafe = isSafe, IsSafeAgainstScript = true };
            safeControls.Add(entry);
            return entry;
        }

        IEnumerator<ISharePointProjectItemFile> IEnumerable<ISharePointProjectItemFile>.GetEnumerator() { return files.GetEnumerator(); }
        IEnumerator<ISafeControlEntry> IEnumerable<ISafeControlEntry>.GetEnumerator() { return safeControls.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return files.GetEnumerator(); }

        private class ItemFile : ISharePointProjectItemFile
        {
            public ItemFile(string name, string fullPath) { Name = name; FullPath = fullPath; DeploymentType = DeploymentType.NoDeployment; }
            public string Name { get; private set; }
            public string FullPath { get; private set; }
            public DeploymentType DeploymentType { get; set; }
        }

        private class SafeControlEntry : ISafeControlEntry
        {
            public SafeControlEntry(string ns, string typeName, string assembly) { Namespace = ns; TypeName = typeName; Assembly = assembly; }
            public string Name { get; set; }
            public string Namespace { get; private set; }
            public string TypeName { get; private set; }
            public string Assembly { get; private set; }
            public bool IsSafe { get; set; }
            public bool IsSafeAgainstScript { get; set; }
        }
    }
}
