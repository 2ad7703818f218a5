/*
 * Declares COM interop views of the Visual C++ project engine's manifest, MIDL, pre-build event
 * and post-build event tool objects, so managed code can read and set their settings. Each
 * interface is bound to a COM interface by its Guid through ComImport, so a tool object obtained
 * from the engine is cast to it rather than created. The three interfaces marked
 * InterfaceIsIDispatch are called late-bound through IDispatch, using each member's DispId. The
 * manifest interface has no InterfaceType, so it defaults to dual and its calls go through the
 * vtable in declaration order. No state is kept here; every get and set goes straight to the COM
 * object.
 */
using System;
using System.Reflection;
using Microsoft.VisualStudio.VCProjectEngine;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Wizard
{
    /// <summary>
    /// With no InterfaceType attribute this interface is dual, so the order of its members defines
    /// its vtable slots. Reordering, removing or inserting a member would shift every call declared
    /// after the change, unlike the dispatch-only interfaces below.
    /// </summary>
    [ComImport, Guid("52FCB876-2429-11D7-8BF6-00B0D03DAA06"), DefaultMember("toolName")]
    public interface IVCManifestTool
    {
        /// <summary>
        /// DispId 0 is the COM default member, matching DefaultMember("toolName"). TypeLibFunc
        /// 0x400 is the FNonBrowsable flag, and only a getter is declared, so the property is
        /// read-only.
        /// </summary>
        [DispId(0)]
        string toolName { [TypeLibFunc((short)0x400), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(1)]
        string ToolKind { [DispId(1), TypeLibFunc((short)0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// String properties are marshalled as BSTR in both directions, so a string returned from
        /// the engine is allocated on the COM side and freed by the interop marshaller after
        /// conversion.
        /// </summary>
        [DispId(2)]
        string AdditionalOptions { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(2)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(3)]
        bool SuppressStartupBanner { [DispId(3)] get; [DispId(3)] [param: In] set; }
        [DispId(4)]
        bool VerboseOutput { [DispId(4)] get; [DispId(4)] [param: In] set; }
        [DispId(5)]
        bool GenerateCatalogFiles { [DispId(5)] get; [DispId(5)] [param: In] set; }
        [DispId(6)]
        string OutputManifestFile { [DispId(6)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(6)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(8)]
        bool UpdateFileHashes { [DispId(8)] get; [DispId(8)] [param: In] set; }
        [DispId(9)]
        string UpdateFileHashesSearchPath { [DispId(9)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(9)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(10)]
        string AssemblyIdentity { [DispId(10)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(10)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(11)]
        string ReplacementsFile { [DispId(11)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(11)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(12)]
        string TypeLibraryFile { [DispId(12)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(12)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(13)]
        string RegistrarScriptFile { [DispId(13)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(13)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(14)]
        string AdditionalManifestFiles { [DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(14)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(15)]
        string InputResourceManifests { [DispId(15)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(15)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x10)]
        bool EmbedManifest { [DispId(0x10)] get; [DispId(0x10)] [param: In] set; }
        [DispId(0x11)]
        string DependencyInformationFile { [DispId(0x11)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x11)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x12)]
        string ComponentFileName { [DispId(0x12)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x12)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x13)]
        string ManifestResourceFile { [DispId(0x13)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x13)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(20)]
        bool UseUnicodeResponseFiles { [DispId(20)] get; [DispId(20)] [param: In] set; }
        [DispId(0x15)]
        bool UseFAT32Workaround { [DispId(0x15)] get; [DispId(0x15)] [param: In] set; }
        [DispId(0x16)]
        string ToolPath { [DispId(0x16), TypeLibFunc((short)0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Declared as a method rather than a property because it takes two arguments, a property
        /// name and that property's DispId, and returns a BSTR. TypeLibFunc 0x40 is the FHidden
        /// flag.
        /// </summary>
        [DispId(0x17), TypeLibFunc(0x40)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_PropertyOption([In, MarshalAs(UnmanagedType.BStr)] string Prop, [In] int dispidProp);

        /// <summary>
        /// Returned as a raw IDispatch object, so callers must cast it or use late binding to reach
        /// the engine behind the tool.
        /// </summary>
        [DispId(0x18)]
        object VCProjectEngine { [DispId(0x18)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// 0x440 combines FHidden and FNonBrowsable. Both accessors carry the flags, and the
        /// property is read-write as an int.
        /// </summary>
        [DispId(30)]
        int ExecutionBucket { [DispId(30), TypeLibFunc((short)0x440)] get; 
            [DispId(30), TypeLibFunc((short)0x440)] [param: In] set; }
    }

    /// <summary>
    /// Dispatch-only: each call is looked up by DispId through IDispatch, so member order here does
    /// not affect binding, but every DispId must match the engine's.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("52FCB860-2429-11D7-8BF6-00B0D03DAA06"), DefaultMember("toolName")]
    internal interface IVCMidlTool
    {
        [DispId(0)]
        string toolName { [TypeLibFunc((short)0x400), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(1)]
        string AdditionalOptions { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(2)]
        string PreprocessorDefinitions { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(2)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(3)]
        string AdditionalIncludeDirectories { [DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(3)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(4)]
        bool IgnoreStandardIncludePath { [DispId(4)] get; [DispId(4)] [param: In] set; }
        [DispId(5)]
        bool MkTypLibCompatible { [DispId(5)] get; [DispId(5)] [param: In] set; }
        /// <summary>
        /// Enum-typed properties use the enums from Microsoft.VisualStudio.VCProjectEngine and
        /// cross the COM boundary as their underlying integer values.
        /// </summary>
        [DispId(6)]
        midlWarningLevelOption WarningLevel { [DispId(6)] get; [DispId(6)] [param: In] set; }
        [DispId(7)]
        bool WarnAsError { [DispId(7)] get; [DispId(7)] [param: In] set; }
        [DispId(8)]
        bool SuppressStartupBanner { [DispId(8)] get; [DispId(8)] [param: In] set; }
        [DispId(9)]
        midlCharOption DefaultCharType { [DispId(9)] get; [DispId(9)] [param: In] set; }
        [DispId(10)]
        midlTargetEnvironment TargetEnvironment { [DispId(10)] get; [DispId(10)] [param: In] set; }
        [DispId(11)]
        bool GenerateStublessProxies { [DispId(11)] get; [DispId(11)] [param: In] set; }
        [DispId(30)]
        string OutputDirectory { [DispId(30)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(30)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x1f)]
        string HeaderFileName { [DispId(0x1f)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x1f)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x20)]
        string DLLDataFileName { [DispId(0x20)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x20)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x21)]
        string InterfaceIdentifierFileName { [DispId(0x21)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x21)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x22)]
        string ProxyFileName { [DispId(0x22)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x22)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x23)]
        bool GenerateTypeLibrary { [DispId(0x23)] get; [DispId(0x23)] [param: In] set; }
        [DispId(0x24)]
        string TypeLibraryName { [DispId(0x24)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x24)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// The setter is declared before the getter here. For a dispatch interface this has no
        /// effect, because both accessors bind by DispId 50.
        /// </summary>
        [DispId(50)]
        midlErrorCheckOption EnableErrorChecks { [DispId(50)] [param: In] set; [DispId(50)] get; }
        [DispId(0x33)]
        bool ErrorCheckAllocations { [DispId(0x33)] get; [DispId(0x33)] [param: In] set; }
        [DispId(0x34)]
        bool ErrorCheckBounds { [DispId(0x34)] get; [DispId(0x34)] [param: In] set; }
        [DispId(0x35)]
        bool ErrorCheckEnumRange { [DispId(0x35)] get; [DispId(0x35)] [param: In] set; }
        [DispId(0x36)]
        bool ErrorCheckRefPointers { [DispId(0x36)] get; [DispId(0x36)] [param: In] set; }
        [DispId(0x37)]
        bool ErrorCheckStubData { [DispId(0x37)] get; [DispId(0x37)] [param: In] set; }
        [DispId(0x38)]
        bool ValidateParameters { [DispId(0x38)] get; [DispId(0x38)] [param: In] set; }
        /// <summary>
        /// DispIds 0x3a and 0x39 appear out of numeric order, which does not matter for late
        /// binding since each member is found by its own DispId.
        /// </summary>
        [DispId(0x3a)]
        string RedirectOutputAndErrors { [DispId(0x3a)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3a)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x39)]
        midlStructMemberAlignOption StructMemberAlignment { [DispId(0x39)] get; [DispId(0x39)] [param: In] set; }
        [DispId(0x3b)]
        string CPreprocessOptions { [DispId(0x3b)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3b)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(60)]
        string UndefinePreprocessorDefinitions { [DispId(60)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(60)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(70)]
        string ToolPath { [DispId(70), TypeLibFunc((short)0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// This is the same two-argument lookup as on the manifest interface, but under DispId
        /// 0x47. DispIds are per interface, so values from one of these declarations cannot be
        /// reused in another.
        /// </summary>
        [DispId(0x47), TypeLibFunc(0x40)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_PropertyOption([In, MarshalAs(UnmanagedType.BStr)] string Prop, [In] int dispidProp);

        /// <summary>
        /// Read-only: only a getter is declared, so code that assigns it does not compile.
        /// </summary>
        [DispId(0x48)]
        string FullIncludePath { [DispId(0x48)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x49)]
        object VCProjectEngine { [DispId(0x49)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(12)]
        string ToolKind { [DispId(12), TypeLibFunc((short)0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// ExecutionBucket here uses DispId 0x4c, not 30 as on the manifest interface. A member
        /// copied between interfaces must take the DispId of the interface it is copied into.
        /// </summary>
        [DispId(0x4c)]
        int ExecutionBucket { [DispId(0x4c), TypeLibFunc((short)0x440)] get; 
            [DispId(0x4c), TypeLibFunc((short)0x440)] [param: In] set; }
    }

    /// <summary>
    /// Apart from ExecutionBucket, only the command line, its description and the exclusion flag
    /// are writable on the pre-build event tool. The path, the kind, the engine and the tool name
    /// are getters only.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("52FCB864-2429-11D7-8BF6-00B0D03DAA06"), DefaultMember("toolName")]
    internal interface IVCPreBuildEventTool
    {
        [DispId(0)]
        string toolName { [TypeLibFunc((short)0x400), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// CommandLine and Description are read and set as BSTR through DispIds 1 and 2.
        /// </summary>
        [DispId(1)]
        string CommandLine { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(2)]
        string Description { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(2)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(3)]
        bool ExcludedFromBuild { [DispId(3)] get; [DispId(3)] [param: In] set; }
        [DispId(5)]
        string ToolPath { [TypeLibFunc((short)0x400), DispId(5)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(6)]
        object VCProjectEngine { [DispId(6)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(7)]
        string ToolKind { [TypeLibFunc((short)0x400), DispId(7)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// DispId 4 is declared after 5, 6 and 7. That causes no harm because the interface is
        /// dispatch-only and binds by DispId.
        /// </summary>
        [DispId(4)]
        int ExecutionBucket { [TypeLibFunc((short)0x440), DispId(4)] get; [TypeLibFunc((short)0x440), DispId(4)] [param: In] set; }
    }

    /// <summary>
    /// Has the same members and DispIds as the pre-build interface but a separate Guid, so a
    /// post-build tool object has to be cast to this interface rather than to the pre-build one.
    /// </summary>
    [ComImport, Guid("52FCB866-2429-11D7-8BF6-00B0D03DAA06"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), DefaultMember("toolName")]
    internal interface IVCPostBuildEventTool
    {
        [DispId(0)]
        string toolName { [DispId(0), TypeLibFunc((short)0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(1)]
        string CommandLine { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(2)]
        string Description { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(2)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(3)]
        bool ExcludedFromBuild { [DispId(3)] get; [DispId(3)] [param: In] set; }
        [DispId(5)]
        string ToolPath { [DispId(5), TypeLibFunc((short)0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(6)]
        object VCProjectEngine { [DispId(6)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(7)]
        string ToolKind { [DispId(7), TypeLibFunc((short)0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// The accessor attributes are listed in a different order from the pre-build declaration,
        /// which has no effect. Only the DispId and the flags matter.
        /// </summary>
        [DispId(4)]
        int ExecutionBucket { [TypeLibFunc((short)0x440), DispId(4)] get; [DispId(4), TypeLibFunc((short)0x440)] [param: In] set; }
    }  
}
