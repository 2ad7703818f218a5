/*
 * Declares the vtable-based COM interface of the host shell and its property-change sink. The
 * shell reads and writes its properties as VARIANT objects by int id, loads or queries packages by
 * GUID, and loads package strings and UI libraries. Broadcast and property-change sinks are
 * attached with Advise calls that return a cookie, and the matching Unadvise call takes that same
 * cookie. Results come back as HRESULT ints rather than as exceptions.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
namespace ObroVik.SharePoint.Wizard
{
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FD9DC8E3-2FFC-446d-8C50-99CA4A3D2D1C"),
  ComImport]
  internal interface IVsShell
  {
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetPackageEnum([MarshalAs(UnmanagedType.Interface), Out] out IEnumPackages ppenum);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetProperty([In] int propid, [MarshalAs(UnmanagedType.Struct), Out] out object pvar);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int SetProperty([In] int propid, [In, MarshalAs(UnmanagedType.Struct)] object var);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int AdviseBroadcastMessages([In, MarshalAs(UnmanagedType.Interface)] IVsBroadcastMessageEvents pSink, out uint pdwCookie);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int UnadviseBroadcastMessages([In] uint dwCookie);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int AdviseShellPropertyChanges([In, MarshalAs(UnmanagedType.Interface)] IVsShellPropertyEvents pSink, out uint pdwCookie);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int UnadviseShellPropertyChanges([In] uint dwCookie);

    /// <summary>
    /// guidPackage is passed by reference because the native signature takes a GUID pointer. Marked
    /// In, it is only sent to the callee and is not copied back.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int LoadPackage([In] ref Guid guidPackage, [MarshalAs(UnmanagedType.Interface), Out] out IVsPackage ppPackage);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int LoadPackageString([In] ref Guid guidPackage, [In] uint resid, [MarshalAs(UnmanagedType.BStr), Out] out string pbstrOut);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int LoadUILibrary([In] ref Guid guidPackage, [In] uint dwExFlags, out uint phinstOut);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int IsPackageInstalled([In] ref Guid guidPackage, out int pfInstalled);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int IsPackageLoaded([In] ref Guid guidPackage, [MarshalAs(UnmanagedType.Interface), Out] out IVsPackage ppPackage);
  }

  [Guid("7A54FEA1-E786-4a30-8F38-45B3703E50DD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComImport]
  internal interface IVsShellPropertyEvents
  {
    /// <summary>
    /// The sink receives the changed property id together with its new value as a VARIANT object.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int OnShellPropertyChange([In] int propid, [In, MarshalAs(UnmanagedType.Struct)] object var);
  }

}
