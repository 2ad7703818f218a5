// A stand-in for Visual Studio's setup-project automation interfaces (DeployPluginsLib80), not the
// real thing: only the members the wizard calls, written from those calls. A setup project's
// Project.Object hands out an IVsdDeployable; its plug-ins hold the files, folders and outputs.
using System.Collections;

namespace DeployPluginsLib80
{
    public enum vsdRegisterFile { vsdrfDoNotRegister = 0, vsdrfCOM = 1 }
    public enum vsdRegisterProjectOutputGroup { vsdrpoDoNotRegister = 0, vsdrpoCOM = 1 }

    public interface IVsdCollection : IEnumerable
    {
        void RemoveObject(object item);
    }
    public interface IVsdPlugInCollection
    {
        object Item(object index);
    }
    public interface IVsdDeployable
    {
        IVsdPlugInCollection PlugIns { get; }
    }
    public interface IVsdFilePlugIn
    {
        IVsdCollection Items { get; }
    }
    public interface IVsdFolderPlugIn
    {
        IVsdCollection Items { get; }
    }
    public interface IVsdProjectOutputPlugIn
    {
        IVsdCollection Items { get; }
    }
    public interface IVsdProductPlugIn
    {
        string PostBuildEvent { get; set; }
    }
    public interface IVsdFile
    {
        string Name { get; }
        bool IsDependency { get; }
        bool Exclude { get; set; }
        vsdRegisterFile Register { get; set; }
    }
    public interface IVsdAssembly
    {
        string Name { get; }
        string DisplayName { get; }
        bool IsDependency { get; }
        bool Exclude { get; set; }
    }
    public interface IVsdProjectOutputGroup
    {
        string SourcePath { get; }
        vsdRegisterProjectOutputGroup Register { get; set; }
    }
    public interface VsdFolder
    {
    }
    public interface IVsdTargetFolder : VsdFolder
    {
        string DefaultLocation { get; set; }
    }
}
