/*
 * Declares a managed, late-bound view of a COM automation object that holds a C++ project's linker
 * settings, so managed code can read and write those settings as ordinary properties. The runtime
 * turns each property access, and the one method call, into an IDispatch Invoke call that carries
 * the member's DispId. That number, not the member's name or its position in the interface,
 * decides which setting is reached. Strings are marshaled as BSTRs, and most settings have a
 * getter and a setter, while a few are read-only. An instance exists only by casting a COM object
 * to this interface, which makes the runtime query that object for the GUID below; if the object
 * doesn't answer, the cast throws InvalidCastException.
 */
using System.Reflection;
using Microsoft.VisualStudio.VCProjectEngine;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Wizard {
    /// <summary>
    /// ComImport means the runtime never supplies an implementation; the type only describes an
    /// existing COM interface. Because the interface is IDispatch-only, every call is late-bound by
    /// DispId, so adding or reordering members here doesn't shift any other member, as it would in
    /// a vtable interface. The GUID must stay exactly as the COM object publishes it.
    /// </summary>
    [ComImport]
    [DefaultMember("toolName")]
    [Guid("52FCB857-2429-11D7-8BF6-00B0D03DAA06")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface IVCLinkerTool {
        /// <summary>
        /// The get and set of one setting share a DispId, and each is sent as a property-get or
        /// property-put on that same dispatch member. Both accessors must therefore keep the same
        /// number as the property.
        /// </summary>
        [DispId(1)]
        string AdditionalOptions {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// DispId 0 is the dispatch default member, and the DefaultMember attribute above mirrors
        /// it, so a late-bound caller that asks for the object's default value receives this name.
        /// No setter is declared, so assigning to it won't compile.
        /// </summary>
        [DispId(0)]
        string toolName {
            [DispId(0)]
            [TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// The path string is passed through exactly as given; nothing in this declaration checks
        /// its form or whether the file exists.
        /// </summary>
        [DispId(2)]
        string OutputFile {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(3)]
        linkProgressOption ShowProgress {
            // Accessors without a MarshalAs attribute use the runtime's default COM marshaling for
            // their declared type.
            [DispId(3)]
            get;
            [DispId(3)]
            [param: In]
            set;
        }
        [DispId(4)]
        string Version {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(4)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(5)]
        linkIncrementalType LinkIncremental {
            [DispId(5)]
            get;
            [DispId(5)]
            [param: In]
            set;
        }
        /// <summary>
        /// A bool crosses a COM interface as VARIANT_BOOL by default, so true and false reach the
        /// object in the form COM expects without extra attributes.
        /// </summary>
        [DispId(6)]
        bool SuppressStartupBanner {
            [DispId(6)]
            get;
            [DispId(6)]
            [param: In]
            set;
        }
        [DispId(7)]
        bool IgnoreImportLibrary {
            [DispId(7)]
            get;
            [DispId(7)]
            [param: In]
            set;
        }
        [DispId(8)]
        bool RegisterOutput {
            [DispId(8)]
            get;
            [DispId(8)]
            [param: In]
            set;
        }
        /// <summary>
        /// String settings move as whole BSTR values, and any list inside one is never parsed here.
        /// To append a directory, read the current value, edit the text and write the whole value
        /// back.
        /// </summary>
        [DispId(9)]
        string AdditionalLibraryDirectories {
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(9)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// DispIds here are not in sequence: 28 sits between 9 and 20, and later members drop back
        /// to 10, 11 and 57. Since calls go by number, moving these declarations is harmless.
        /// Changing a number, however, makes that accessor reach a different setting or fail with a
        /// dispatch error.
        /// </summary>
        [DispId(28)]
        bool LinkDLL {
            [DispId(28)]
            get;
            [DispId(28)]
            [param: In]
            set;
        }
        /// <summary>
        /// Marshaling sends null as a null BSTR and "" as an empty BSTR; this declaration passes
        /// both through unchanged, and the object decides what each one means.
        /// </summary>
        [DispId(20)]
        string AdditionalDependencies {
            [DispId(20)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(20)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(21)]
        bool IgnoreAllDefaultLibraries {
            [DispId(21)]
            get;
            [DispId(21)]
            [param: In]
            set;
        }
        [DispId(22)]
        string IgnoreDefaultLibraryNames {
            [DispId(22)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(22)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(23)]
        string ModuleDefinitionFile {
            [DispId(23)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(23)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(24)]
        string AddModuleNamesToAssembly {
            [DispId(24)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(24)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(25)]
        string EmbedManagedResourceFile {
            [DispId(25)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(25)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(26)]
        string ForceSymbolReferences {
            [DispId(26)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(26)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(27)]
        string DelayLoadDLLs {
            [DispId(27)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(27)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// DispIds 40 to 44 form one block of related members. A new member must use a number the
        /// COM object itself defines, not just the next free slot.
        /// </summary>
        [DispId(40)]
        string MidlCommandFile {
            [DispId(40)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(40)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(41)]
        bool IgnoreEmbeddedIDL {
            [DispId(41)]
            get;
            [DispId(41)]
            [param: In]
            set;
        }
        [DispId(42)]
        string MergedIDLBaseFileName {
            [DispId(42)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(42)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(43)]
        string TypeLibraryFile {
            [DispId(43)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(43)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// This value is a 32-bit signed int, sent as is, with no range check on this side.
        /// </summary>
        [DispId(44)]
        int TypeLibraryResourceID {
            [DispId(44)]
            get;
            [DispId(44)]
            [param: In]
            set;
        }
        [DispId(50)]
        bool GenerateDebugInformation {
            [DispId(50)]
            get;
            [DispId(50)]
            [param: In]
            set;
        }
        [DispId(51)]
        string ProgramDatabaseFile {
            [DispId(51)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(51)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(52)]
        string StripPrivateSymbols {
            [DispId(52)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(52)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(53)]
        bool GenerateMapFile {
            [DispId(53)]
            get;
            [DispId(53)]
            [param: In]
            set;
        }
        [DispId(54)]
        string MapFileName {
            [DispId(54)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(54)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(55)]
        bool MapExports {
            [DispId(55)]
            get;
            [DispId(55)]
            [param: In]
            set;
        }
        [DispId(65)]
        subSystemOption SubSystem {
            [DispId(65)]
            get;
            [DispId(65)]
            [param: In]
            set;
        }
        /// <summary>
        /// The heap and stack sizes are all 32-bit signed ints, so nothing above int.MaxValue
        /// (2147483647) can be expressed. A negative value is sent unchanged, because this
        /// declaration performs no validation.
        /// </summary>
        [DispId(66)]
        int HeapReserveSize {
            [DispId(66)]
            get;
            [DispId(66)]
            [param: In]
            set;
        }
        [DispId(67)]
        int HeapCommitSize {
            [DispId(67)]
            get;
            [DispId(67)]
            [param: In]
            set;
        }
        [DispId(68)]
        int StackReserveSize {
            [DispId(68)]
            get;
            [DispId(68)]
            [param: In]
            set;
        }
        [DispId(69)]
        int StackCommitSize {
            [DispId(69)]
            get;
            [DispId(69)]
            [param: In]
            set;
        }
        [DispId(70)]
        addressAwarenessType LargeAddressAware {
            [DispId(70)]
            get;
            [DispId(70)]
            [param: In]
            set;
        }
        [DispId(71)]
        termSvrAwarenessType TerminalServerAware {
            [DispId(71)]
            get;
            [DispId(71)]
            [param: In]
            set;
        }
        [DispId(72)]
        bool SwapRunFromCD {
            [DispId(72)]
            get;
            [DispId(72)]
            [param: In]
            set;
        }
        [DispId(73)]
        bool SwapRunFromNet {
            [DispId(73)]
            get;
            [DispId(73)]
            [param: In]
            set;
        }
        /// <summary>
        /// The lowercase name is the member name as declared. Dispatch ignores it and uses only
        /// DispId 74.
        /// </summary>
        [DispId(74)]
        driverOption driver {
            [DispId(74)]
            get;
            [DispId(74)]
            [param: In]
            set;
        }
        [DispId(80)]
        optRefType OptimizeReferences {
            [DispId(80)]
            get;
            [DispId(80)]
            [param: In]
            set;
        }
        [DispId(81)]
        optFoldingType EnableCOMDATFolding {
            [DispId(81)]
            get;
            [DispId(81)]
            [param: In]
            set;
        }
        [DispId(82)]
        optWin98Type OptimizeForWindows98 {
            [DispId(82)]
            get;
            [DispId(82)]
            [param: In]
            set;
        }
        [DispId(83)]
        string FunctionOrder {
            [DispId(83)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(83)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(84)]
        LinkTimeCodeGenerationOption LinkTimeCodeGeneration {
            [DispId(84)]
            get;
            [DispId(84)]
            [param: In]
            set;
        }
        [DispId(100)]
        string EntryPointSymbol {
            [DispId(100)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(100)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(101)]
        bool ResourceOnlyDLL {
            [DispId(101)]
            get;
            [DispId(101)]
            [param: In]
            set;
        }
        [DispId(102)]
        bool SetChecksum {
            [DispId(102)]
            get;
            [DispId(102)]
            [param: In]
            set;
        }
        /// <summary>
        /// The base address is kept as text rather than a number, so whatever format the caller
        /// writes is sent unconverted.
        /// </summary>
        [DispId(103)]
        string BaseAddress {
            [DispId(103)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(103)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(104)]
        bool TurnOffAssemblyGeneration {
            [DispId(104)]
            get;
            [DispId(104)]
            [param: In]
            set;
        }
        [DispId(105)]
        bool SupportUnloadOfDelayLoadedDLL {
            [DispId(105)]
            get;
            [DispId(105)]
            [param: In]
            set;
        }
        [DispId(106)]
        string ImportLibrary {
            [DispId(106)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(106)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(107)]
        string MergeSections {
            [DispId(107)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(107)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Like the other typed settings, this value is handed to the object as given, and any
        /// rejection comes back from the COM side as an exception.
        /// </summary>
        [DispId(108)]
        machineTypeOption TargetMachine {
            [DispId(108)]
            get;
            [DispId(108)]
            [param: In]
            set;
        }
        [DispId(113)]
        bool Profile {
            [DispId(113)]
            get;
            [DispId(113)]
            [param: In]
            set;
        }
        [DispId(114)]
        eCLRThreadAttribute CLRThreadAttribute {
            [DispId(114)]
            get;
            [DispId(114)]
            [param: In]
            set;
        }
        [DispId(115)]
        eCLRImageType CLRImageType {
            [DispId(115)]
            get;
            [DispId(115)]
            [param: In]
            set;
        }
        /// <summary>
        /// FNonBrowsable only hides the member from property browsers. Reading it through this
        /// interface works like any other getter, and because there is no setter, it is read-only
        /// here.
        /// </summary>
        [DispId(120)]
        string ToolPath {
            [DispId(120)]
            [TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// This is declared as a method because a named property that takes two arguments can't be
        /// written in C#. The get_ prefix is simply part of the declared name, while DispId 121 is
        /// what the call actually uses. PropName is sent as an in-only BSTR, PropID as an in-only
        /// int, and the result comes back as a BSTR.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(121)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_PropertyOption([In, MarshalAs(UnmanagedType.BStr)] string PropName, [In] int PropID);
        /// <summary>
        /// The value is marshaled as a raw IDispatch and surfaces as a plain object. To use it,
        /// cast it to a matching COM interface or go through late binding.
        /// </summary>
        [DispId(122)]
        object VCProjectEngine {
            [DispId(122)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        /// <summary>
        /// This is read-only, like toolName and ToolPath. Its DispId of 10 is far from its
        /// neighbours, which again shows that numbers, not positions, route the call.
        /// </summary>
        [DispId(10)]
        string ToolKind {
            [DispId(10)]
            [TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(109)]
        linkFixedBaseAddress FixedBaseAddress {
            [DispId(109)]
            get;
            [DispId(109)]
            [param: In]
            set;
        }
        [DispId(57)]
        linkAssemblyDebug AssemblyDebug {
            [DispId(57)]
            get;
            [DispId(57)]
            [param: In]
            set;
        }
        [DispId(30)]
        string AssemblyLinkResource {
            [DispId(30)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(30)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// DispId 11 fills the gap between ToolKind's 10 and UseUnicodeResponseFiles' 12. The low
        /// range 10 to 17 is spread across the interface, so check the whole list before reusing
        /// any number.
        /// </summary>
        [DispId(11)]
        bool LinkLibraryDependencies {
            [DispId(11)]
            get;
            [DispId(11)]
            [param: In]
            set;
        }
        /// <summary>
        /// The FHidden and FNonBrowsable flags only affect how type-library tools show this member.
        /// Both accessors stay callable through this interface like any other.
        /// </summary>
        [DispId(129)]
        int ExecutionBucket {
            [TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FNonBrowsable)]
            [DispId(129)]
            get;
            [DispId(129)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FNonBrowsable)]
            [param: In]
            set;
        }
        [DispId(110)]
        string KeyFile {
            [DispId(110)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(110)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(111)]
        string KeyContainer {
            [DispId(111)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(111)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Each signing setting is its own dispatch member, so setting several of them means
        /// several separate Invoke calls. If one call throws, the settings written before it have
        /// already been applied.
        /// </summary>
        [DispId(112)]
        bool DelaySign {
            [DispId(112)]
            get;
            [DispId(112)]
            [param: In]
            set;
        }
        [DispId(12)]
        bool UseUnicodeResponseFiles {
            [DispId(12)]
            get;
            [DispId(12)]
            [param: In]
            set;
        }
        [DispId(85)]
        string ProfileGuidedDatabase {
            [DispId(85)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(85)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Each manifest setting is a separate property with its own DispId, and nothing on this
        /// side ties GenerateManifest, ManifestFile and the dependency list together. A caller that
        /// wants all of them set must write each one.
        /// </summary>
        [DispId(13)]
        bool GenerateManifest {
            [DispId(13)]
            get;
            [DispId(13)]
            [param: In]
            set;
        }
        [DispId(14)]
        string ManifestFile {
            [DispId(14)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(14)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(15)]
        string AdditionalManifestDependencies {
            [DispId(15)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(15)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(16)]
        bool AllowIsolation {
            [DispId(16)]
            get;
            [DispId(16)]
            [param: In]
            set;
        }
        [DispId(116)]
        linkerErrorReportingType ErrorReporting {
            [DispId(116)]
            get;
            [DispId(116)]
            [param: In]
            set;
        }
        [DispId(17)]
        bool UseLibraryDependencyInputs {
            [DispId(17)]
            get;
            [DispId(17)]
            [param: In]
            set;
        }
        /// <summary>
        /// No member declares PreserveSig, so a failure the object reports on any get or set
        /// surfaces as an exception from that accessor rather than as a return code the caller must
        /// check.
        /// </summary>
        [DispId(117)]
        bool CLRUnmanagedCodeCheck {
            [DispId(117)]
            get;
            [DispId(117)]
            [param: In]
            set;
        }
    }
}
