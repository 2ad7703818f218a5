/*
 * Declares the shared enums, constant sets and COM interop interfaces the wizard uses to describe
 * registry roots, message box choices, target Office hosts, project kinds and modes, and to call
 * into the development environment. Nothing here holds state or runs logic. The values matter
 * because they cross process or COM boundaries, so enum numbers and interface member order must
 * stay as declared. The IUnknown-based interfaces are bound by vtable order, while the
 * IDispatch-based build tool interface is bound by DispId. Connection points and service calls
 * hand out cookies or raw pointers that callers must pair with the matching revoke or release
 * call.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using LARGE_INTEGER = Microsoft.VisualStudio.OLE.Interop.LARGE_INTEGER;
using ULARGE_INTEGER = Microsoft.VisualStudio.OLE.Interop.ULARGE_INTEGER;
using OLECMD = Microsoft.VisualStudio.OLE.Interop.OLECMD;
using ObroVik.SharePoint.Wizard;
using UIDLGLOGFONT = Microsoft.VisualStudio.Shell.Interop.UIDLGLOGFONT;

namespace ObroVik.Projects.Common
{
    /// <summary>
    /// Each value is a predefined registry root handle written as a signed 32-bit int. For example,
    /// rrkClassesRoot at -2147483648 is 0x80000000, and the others follow one apart. The number,
    /// not the declaration position, is what counts: rrkPerformanceData is listed last but sits
    /// between rrkUsers and rrkCurrentConfig. ComVisible(false) keeps the type out of COM exports.
    /// </summary>
    [ComVisible(false)]
    internal enum OBDELIXRegistryRootKeys : int
    {
        rrkClassesRoot = -2147483648,
        rrkCurrentUser = -2147483647,
        rrkLocalMachine = -2147483646,
        rrkUsers = -2147483645,
        rrkCurrentConfig = -2147483643,
        rrkDynData = -2147483642,
        rrkPerformanceData = -2147483644
    }
    /// <summary>
    /// trh32Bits is 0, so an unset field of this type means the 32-bit hive.
    /// </summary>
    internal enum OBDELIXTargetRegistryHive
    {
        trh32Bits = 0,
        trh64Bits = 1
    }

    /// <summary>
    /// These are plain ordinals from 0 to 8, not bit flags, so one value names exactly one icon.
    /// </summary>
    internal enum MessageBoxExIcon
    {
        None = 0, Asterisk = 1, Error = 2, Exclamation = 3, Hand = 4, Information = 5,
        Question = 6, Stop = 7, Warning = 8,
    }

    /// <summary>
    /// Single buttons take distinct bits, and the combined members are ORs of them.
    /// AbortRetryIgnore 0x38 is Abort 0x08 | Retry 0x10 | Ignore 0x20, and YesNoCancel 0x07 is Yes
    /// 0x02 | No 0x04 | Cancel 0x01. Ok is zero and adds no bit, so OkCancel equals Cancel at 0x01;
    /// compare by number, since a 1 may format as either name. There is no Flags attribute, so an
    /// unnamed mix such as 0x12 formats as the number 18.
    /// </summary>
    internal enum MessageBoxExButtons
    {
        Ok = 0x00, Cancel = 0x01, Yes = 0x02, No = 0x04, Abort = 0x08, Retry = 0x10, Ignore = 0x20, AbortRetryIgnore = 0x38,
        OkCancel = 0x01, RetryCancel = 0x11, YesNo = 0x06, YesNoCancel = 0x07,
    }

    /// <summary>
    /// Results are strings rather than enum values, so callers compare them with string equality.
    /// Timeout has no matching member in MessageBoxExButtons.
    /// </summary>
    internal struct MessageBoxExResult
    {
        public const string Ok = "OK";
        public const string Cancel = "Cancel";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string Abort = "Abort";
        public const string Retry = "Retry";
        public const string Ignore = "Ignore";
        public const string Timeout = "Timeout";
    }

    /// <summary>
    /// Default is 0, so an uninitialized TimeoutResult reads as Default.
    /// </summary>
    internal enum TimeoutResult { Default, Cancel, Timeout }
}

namespace ObroVik.SharePoint.Wizard
{
    /// <summary>
    /// Each host owns one bit, so several targets combine with OR. For example, ohaExcel | ohaWord
    /// gives 0x3, and (value &amp; ohaOutlook) != 0 tests for Outlook. ohaUnknown is zero, meaning
    /// no host, and HasFlag(ohaUnknown) is true for every value.
    /// </summary>
    [Flags]
    internal enum OBDELIXOfficeHostApp
    {
        ohaUnknown = 0, ohaExcel = 0x1, ohaWord = 0x2, ohaOutlook = 0x4, ohaPowerPoint = 0x8, ohaAccess = 0x10, ohaProject = 0x20, ohaFrontPage = 0x40,
        ohaMapPoint = 0x80, ohaVisio = 0x100, ohaPublisher = 0x200, ohaInfoPath = 0x400,
    }

    /// <summary>
    /// Implicit values run from 0 to 4 in declared order, so inserting a member renumbers every
    /// later one.
    /// </summary>
    internal enum OBDELIXProjectLang
    {
        CSharp, VB, CPP, JSharp, Chrome
    }

    internal enum OBDELIXNewProjectType
    {
        Addin,
        RTDServer,
        SmartTags,
        VisualStudio
    }

    /// <summary>
    /// Unknown is explicitly zero, so a default-initialized mode is Unknown; Register, Unregister
    /// and Clean follow as 1, 2 and 3.
    /// </summary>
    internal enum OBDELIXMode
    {
        Unknown = 0,
        Register,
        Unregister,
        Clean
    }

    /// <summary>
    /// Two uint fields make an 8-byte block matching the Win32 FILETIME layout. The full 64-bit
    /// value is ((ulong)dwHighDateTime &lt;&lt; 32) | dwLowDateTime.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct FILETIME
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;
    }

    /// <summary>
    /// Because these are enum members, each must be cast to int or uint before it goes into a COM
    /// call. Enums allow duplicate values, so MSOCMD and OLECMD members share numbers; both
    /// CANCELED members are -2147221245. The error codes sit just above E_FIRST: DISABLED is FIRST
    /// + 1, NOHELP + 2, CANCELED + 3 and UNKNOWNGROUP + 4.
    /// </summary>
    internal enum Constants
    {
        CCH_MAX_PROPSTG_NAME = 31,
        MSOCMDERR_E_CANCELED = -2147221245,
        MSOCMDERR_E_DISABLED = -2147221247,
        MSOCMDERR_E_FIRST = -2147221248,
        MSOCMDERR_E_NOHELP = -2147221246,
        /// <summary>
        /// This refers to the OLE counterpart, so both NOTSUPPORTED members equal E_FIRST,
        /// -2147221248. The compiler resolves such cross references regardless of declaration
        /// order.
        /// </summary>
        MSOCMDERR_E_NOTSUPPORTED = OLECMDERR_E_FIRST,
        MSOCMDERR_E_UNKNOWNGROUP = -2147221244,
        MSOCMDEXECOPT_DODEFAULT = 0,
        MSOCMDEXECOPT_DONTPROMPTUSER = 2,
        MSOCMDEXECOPT_PROMPTUSER = 1,
        MSOCMDEXECOPT_SHOWHELP = 3,
        /// <summary>
        /// MSOCMDF values are the single bits 1, 2, 4 and 8, so a command state combines them;
        /// supported and enabled together is 3.
        /// </summary>
        MSOCMDF_ENABLED = 2,
        MSOCMDF_LATCHED = 4,
        MSOCMDF_NINCHED = 8,
        MSOCMDF_SUPPORTED = 1,
        MSOCMDID_CLEARSELECTION = 18,
        MSOCMDID_COPY = 12,
        MSOCMDID_CUT = 11,
        MSOCMDID_GETZOOMRANGE = 20,
        MSOCMDID_NEW = 2,
        MSOCMDID_OPEN = 1,
        MSOCMDID_PAGESETUP = 8,
        MSOCMDID_PASTE = 13,
        MSOCMDID_PASTESPECIAL = 14,
        MSOCMDID_PRINT = 6,
        MSOCMDID_PRINTPREVIEW = 7,
        MSOCMDID_PROPERTIES = 10,
        MSOCMDID_REDO = 16,
        MSOCMDID_SAVE = 3,
        MSOCMDID_SAVEAS = 4,
        MSOCMDID_SAVECOPYAS = 5,
        MSOCMDID_SELECTALL = 17,
        MSOCMDID_SPELL = 9,
        MSOCMDID_UNDO = 15,
        MSOCMDID_ZOOM = 19,
        MSOCMDSTATE_DISABLED = 1,
        MSOCMDSTATE_DOWN = 7,
        MSOCMDSTATE_INVISIBLE = 17,
        MSOCMDSTATE_NINCHED = 11,
        MSOCMDSTATE_UP = 3,
        MSOCMDTEXTF_NAME = 1,
        MSOCMDTEXTF_NONE = 0,
        MSOCMDTEXTF_STATUS = 2,
        OLECMDERR_E_CANCELED = -2147221245,
        OLECMDERR_E_DISABLED = -2147221247,
        OLECMDERR_E_FIRST = -2147221248,
        OLECMDERR_E_NOHELP = -2147221246,
        OLECMDERR_E_NOTSUPPORTED = MSOCMDERR_E_FIRST,
        OLECMDERR_E_UNKNOWNGROUP = -2147221244,
        OLECMDSTATE_DISABLED = 1,
        OLECMDSTATE_DOWN = 7,
        OLECMDSTATE_INVISIBLE = 17,
        OLECMDSTATE_NINCHED = 11,
        OLECMDSTATE_UP = 3,
        OLECONTEXT_NULLMENU = -1,
        PROPSETHDR_OSVERSION_UNKNOWN = -1
    }

    /// <summary>
    /// compileAsDefault is declared last but is 0, so it is the value of an unset field.
    /// </summary>
    internal enum CompileAsOptions
    {
        compileAsC = 1, compileAsCPlusPlus = 2, compileAsDefault = 0
    }

    /// <summary>
    /// The runtime calls IUnknown-based methods by vtable slot in declaration order, so members
    /// must not be reordered or removed. Methods without PreserveSig turn a failing HRESULT into a
    /// COMException. The cookie from Advise must later go to Unadvise on the same connection point
    /// to detach the sink.
    /// </summary>
    [ComImport(), Guid("B196B286-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IConnectionPoint
    {
        void GetConnectionInterface(out Guid pIID);
        void GetConnectionPointContainer([MarshalAs(UnmanagedType.Interface)] out IConnectionPointContainer ppCPC);
        void Advise([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkSink, out uint pdwCookie);
        void Unadvise([In] uint dwCookie);
        void EnumConnections([MarshalAs(UnmanagedType.Interface)] out IEnumConnections ppEnum);
    }

    /// <summary>
    /// FindConnectionPoint takes the outgoing interface IID by ref. Without PreserveSig, a
    /// container that lacks that interface raises a COMException instead of returning an error
    /// code.
    /// </summary>
    [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B196B284-BAB4-101A-B69C-00AA00341D07")]
    internal interface IConnectionPointContainer
    {
        void EnumConnectionPoints([MarshalAs(UnmanagedType.Interface)] out IEnumConnectionPoints ppEnum);
        void FindConnectionPoint([In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out IConnectionPoint ppCP);
    }

    /// <summary>
    /// PreserveSig methods return the raw HRESULT. Next returns 0 when it fills every requested
    /// slot and a nonzero success code when it fetches fewer, with pcFetched holding the count.
    /// SizeParamIndex = 0 takes the array length from cConnections, so the array must hold at least
    /// that many elements. Clone throws on failure.
    /// </summary>
    [ComImport, Guid("B196B285-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEnumConnectionPoints
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Next([In] uint cConnections, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0), Out] IConnectionPoint[] ppCP, out uint pcFetched);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Skip([In] uint cConnections);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset();
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumConnectionPoints ppEnum);
    }

    /// <summary>
    /// This follows the same enumeration pattern as the connection point enumerator. Each returned
    /// CONNECTDATA record pairs a sink with its cookie.
    /// </summary>
    [ComImport(), Guid("B196B287-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEnumConnections
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Next([In] uint cConnections, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0), Out] System.Runtime.InteropServices.ComTypes.CONNECTDATA[] rgcd, out uint pcFetched);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Skip([In] uint cConnections);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset();
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumConnections ppEnum);
    }

    /// <summary>
    /// Unlike the other enumerators, Clone here also preserves its signature, so its failure shows
    /// only in the returned HRESULT.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9673A35F-C03A-438D-BD7E-27D9E28AC184")]
    internal interface IEnumPackages
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Next([In] uint celt, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0), Out] IVsPackage[] rgelt, out uint pceltFetched);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Skip([In] uint celt);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone([MarshalAs(UnmanagedType.Interface)] out IEnumPackages ppenum);
    }

    /// <summary>
    /// GetSite hands back a raw interface pointer for the requested IID. Under COM rules the caller
    /// owns that reference and must release it, for example with Marshal.Release.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352"), ComConversionLoss]
    internal interface IObjectWithSite
    {
        void SetSite([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkSite);
        void GetSite([In] ref Guid riid, out IntPtr ppvSite);
    }

    /// <summary>
    /// QueryStatus reads and writes the OLECMD array, whose length comes from cCmds, so the callee
    /// sets each command's flags in place. Exec passes VARIANT pointers raw, so the caller
    /// allocates and frees them.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
    internal interface IOleCommandTarget
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int QueryStatus([In] ref Guid pguidCmdGroup, [In] uint cCmds, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] OLECMD[] prgCmds, [In, Out] IntPtr pCmdText);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Exec([In] ref Guid pguidCmdGroup, [In] uint nCmdID, [In] uint nCmdexecopt, [In] IntPtr pvaIn, [In] IntPtr pvaOut);
    }

    /// <summary>
    /// QueryService also returns an owned raw pointer that the caller must release. This interface
    /// is public, while the other declarations here are internal.
    /// </summary>
    [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleServiceProvider
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int QueryService([In] ref Guid guidService, [In] ref Guid riid, out IntPtr ppvObject);
    }

    /// <summary>
    /// ProfferService returns a cookie, and passing that cookie to RevokeService withdraws the
    /// service.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CB728B20-F786-11CE-92AD-00AA00A74CD0")]
    internal interface IProfferService
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ProfferService([In] ref Guid rguidService, [In, MarshalAs(UnmanagedType.Interface)] IServiceProvider psp, out uint pdwCookie);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int RevokeService([In] uint dwCookie);
    }

    /// <summary>
    /// The calls run in order: CountObjects gives the count, then GetObjects fills an array of that
    /// length, read from cObjects via SizeParamIndex = 1.
    /// </summary>
    [ComImport, Guid("6D5140C6-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISelectionContainer
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CountObjects([In] uint dwFlags, out uint pc);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetObjects([In] uint dwFlags, [In] uint cObjects, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 1), Out] object[] apUnkObjects);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SelectObjects([In] uint cSelect, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 0), In] object[] apUnkSelect, [In] uint dwFlags);
    }

    /// <summary>
    /// Both methods take the byte count from cb, and pcbRead or pcbWritten reports how many bytes
    /// actually moved, which can be fewer than cb.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
    internal interface ISequentialStream
    {
        void Read([Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pv, [In] uint cb, out uint pcbRead);
        void Write([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pv, [In] uint cb, out uint pcbWritten);
    }

    /// <summary>
    /// Seek, CopyTo and Stat return results through caller-supplied arrays instead of out values,
    /// so the caller passes an array and reads element 0.
    /// </summary>
    [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000C-0000-0000-C000-000000000046")]
    internal interface IStream : ISequentialStream
    {
        new void Read([Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pv, [In] uint cb, out uint pcbRead);
        new void Write([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pv, [In] uint cb, out uint pcbWritten);
        void Seek([In] LARGE_INTEGER dlibMove, [In] uint dwOrigin, [Out, MarshalAs(UnmanagedType.LPArray)] ULARGE_INTEGER[] plibNewPosition);
        void SetSize([In] ULARGE_INTEGER libNewSize);
        void CopyTo([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In] ULARGE_INTEGER cb, [Out, MarshalAs(UnmanagedType.LPArray)] ULARGE_INTEGER[] pcbRead, [Out, MarshalAs(UnmanagedType.LPArray)] ULARGE_INTEGER[] pcbWritten);
        void Commit([In] uint grfCommitFlags);
        void Revert();
        void LockRegion([In] ULARGE_INTEGER libOffset, [In] ULARGE_INTEGER cb, [In] uint dwLockType);
        void UnlockRegion([In] ULARGE_INTEGER libOffset, [In] ULARGE_INTEGER cb, [In] uint dwLockType);
        void Stat([Out, MarshalAs(UnmanagedType.LPArray)] STATSTG[] pstatstg, [In] uint grfStatFlag);
        void Clone([MarshalAs(UnmanagedType.Interface)] out IStream ppstm);
    }

    /// <summary>
    /// GetUILocale returns the LCID through plcid. GetDialogFont fills the first element of the
    /// array the caller passes.
    /// </summary>
    [ComImport, Guid("2C2EA031-02BE-11D1-8C85-00C04FC2AA89"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUIHostLocale
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetUILocale(out uint plcid);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDialogFont([Out, MarshalAs(UnmanagedType.LPArray)] UIDLGLOGFONT[] pLOGFONT);
    }

    /// <summary>
    /// This interface is IDispatch-based, so calls bind by DispId rather than by vtable slot, and
    /// each DispId must match the tool's type library. DefaultMember marks toolName, DispId 0, as
    /// the default property.
    /// </summary>
    [ComImport]
    [Guid("52FCB867-2429-11D7-8BF6-00B0D03DAA06")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("toolName")]
    internal interface IVCBscMakeTool
    {
        [DispId(0)]
        string toolName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0)]
            [TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)]
            get;
        }

        [DispId(1)]
        string AdditionalOptions
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(2)]
        bool SuppressStartupBanner
        {
            [DispId(2)]
            get;
            [DispId(2)]
            [param: In]
            set;
        }

        [DispId(3)]
        string OutputFile
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(3)]
            get;
            [DispId(3)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(4)]
        bool DEPRECATED1
        {
            // FHidden and FNonBrowsable keep this property out of browsers, but it stays callable
            // through DispId 4.
            [TypeLibFunc((short)(TypeLibFuncFlags.FNonBrowsable | TypeLibFuncFlags.FHidden))]
            [DispId(4)]
            get;
            [TypeLibFunc((short)(TypeLibFuncFlags.FNonBrowsable | TypeLibFuncFlags.FHidden))]
            [DispId(4)]
            [param: In]
            set;
        }

        [DispId(5)]
        string ToolKind
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(5)]
            [TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)]
            get;
        }

        [DispId(6)]
        string ToolPath
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)]
            [DispId(6)]
            get;
        }

        /// <summary>
        /// This is a method rather than a property because it takes arguments: a property name and
        /// that property's DispId.
        /// </summary>
        [TypeLibFunc((short)(TypeLibFuncFlags.FHidden))]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(7)]
        string get_PropertyOption([In, MarshalAs(UnmanagedType.BStr)] string Prop, [In] int dispidProp);

        /// <summary>
        /// The engine comes back as an IDispatch object, so its members are reached through late
        /// binding.
        /// </summary>
        [DispId(8)]
        object VCProjectEngine
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(8)]
            get;
        }

        [DispId(11)]
        int ExecutionBucket
        {
            [TypeLibFunc((short)(TypeLibFuncFlags.FNonBrowsable | TypeLibFuncFlags.FHidden))]
            [DispId(11)]
            get;
            [TypeLibFunc((short)(TypeLibFuncFlags.FNonBrowsable | TypeLibFuncFlags.FHidden))]
            [param: In]
            [DispId(11)]
            set;
        }
    }

}
