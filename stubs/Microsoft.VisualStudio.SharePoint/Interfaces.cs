// A stand-in for Visual Studio's SharePoint project system (Microsoft.VisualStudio.SharePoint), not the real thing.
// The members a wizard calls: the project service, the SharePoint view of a project (items, features, package).
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.SharePoint
{
    /// <summary>The SharePoint project service: converts between Visual Studio objects and their SharePoint view.</summary>
    public interface ISharePointProjectService
    {
        string SharePointInstallPath { get; }
        TResult Convert<TSource, TResult>(TSource source);
    }

    public interface ISharePointProject
    {
        string Name { get; }
        bool IsSandboxedSolution { get; set; }
        Uri SiteUrl { get; set; }
        ISharePointProjectFeatureCollection Features { get; }
        ISharePointProjectItemCollection ProjectItems { get; }
        ISharePointProjectPackage Package { get; }
        void Synchronize();
    }

    public interface ISharePointProjectFeatureCollection : IEnumerable<ISharePointProjectFeature>
    {
        int Count { get; }
        ISharePointProjectFeature Add(string name);
    }

    public interface ISharePointProjectItemCollection : IEnumerable<ISharePointProjectItem>
    {
        int Count { get; }
        ISharePointProjectItem Find(Guid id);
    }

    public interface ISharePointProjectFeature
    {
        Guid Id { get; }
        string Name { get; }
        string FullPath { get; }
        Features.IFeature Model { get; }
        ISharePointProjectFeatureItemCollection ProjectItems { get; }
    }

    /// <summary>The items of a feature; adding one adds its reference to the feature model.</summary>
    public interface ISharePointProjectFeatureItemCollection
    {
        int Count { get; }
        void Add(ISharePointProjectItem item);
    }

    public interface ISharePointProjectMemberReference
    {
        Guid ItemId { get; }
    }

    public interface ISharePointProjectItemType
    {
        string Id { get; }
    }

    public interface ISharePointProjectItem
    {
        Guid Id { get; }
        string Name { get; }
        string FullPath { get; }
        ISharePointProjectItemType ProjectItemType { get; }
        ISharePointProjectItemFileCollection Files { get; }
        ISafeControlEntryCollection SafeControlEntries { get; }
    }

    public enum DeploymentType
    {
        NoDeployment,
        ElementManifest,
        ElementFile,
        TemplateFile,
        RootFile,
        ClassResource,
        Resource,
        AppGlobalResource
    }

    public interface ISharePointProjectItemFile
    {
        string Name { get; }
        string FullPath { get; }
        DeploymentType DeploymentType { get; set; }
    }

    public interface ISharePointProjectItemFileCollection : IEnumerable<ISharePointProjectItemFile>
    {
        int Count { get; }
        ISharePointProjectItemFile AddFromFile(string path);
    }

    public interface ISafeControlEntry
    {
        string Name { get; set; }
        string Namespace { get; }
        string TypeName { get; }
        string Assembly { get; }
        bool IsSafe { get; set; }
        bool IsSafeAgainstScript { get; set; }
    }

    public interface ISafeControlEntryCollection : IEnumerable<ISafeControlEntry>
    {
        int Count { get; }
        ISafeControlEntry Add(string namespaceName, string typeName, string assembly, bool isSafe);
    }

    public interface ISharePointProjectPackage
    {
        Packages.IPackage Model { get; }
    }
}

namespace Microsoft.VisualStudio.SharePoint.Features
{
    public enum FeatureScope
    {
        Farm,
        WebApplication,
        Site,
        Web
    }

    /// <summary>The feature's manifest model.</summary>
    public interface IFeature
    {
        string Title { get; set; }
        FeatureScope Scope { get; set; }
        string ReceiverAssembly { get; set; }
        string ReceiverClass { get; set; }
        ICollection<ISharePointProjectMemberReference> ProjectItems { get; }
    }
}

namespace Microsoft.VisualStudio.SharePoint.Packages
{
    public enum DeploymentTarget
    {
        GlobalAssemblyCache,
        WebApplication
    }

    public interface IAssembly
    {
        string Location { get; set; }
        DeploymentTarget DeploymentTarget { get; set; }
    }

    public interface ICustomAssembly : IAssembly
    {
        string SourcePath { get; set; }
    }

    public interface IAssemblyCollection : IEnumerable<IAssembly>
    {
        int Count { get; }
        ICustomAssembly AddCustomAssembly();
    }

    /// <summary>The package's manifest model.</summary>
    public interface IPackage
    {
        IAssemblyCollection Assemblies { get; }
    }
}
