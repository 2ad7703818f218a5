/*
 * Declares the vtable-based COM interfaces for a project hierarchy and its event sink. Items are
 * addressed by uint item ids and properties by int property ids, and property values are read and
 * written as GUIDs or VARIANT objects. AdviseHierarchyEvents attaches a sink and hands back a
 * cookie, and that cookie must later be passed to UnadviseHierarchyEvents to detach it. Every
 * method keeps PreserveSig, so failures come back as HRESULT ints rather than as exceptions.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
namespace ObroVik.SharePoint.Wizard
{
  #region IVsHierarchy

  /// <summary>
  /// Because the interface is IUnknown-based, each method binds to a vtable slot by declaration
  /// order. Every entry, including those named Unused, must therefore stay in place.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComConversionLoss,
  Guid("59B2D1D0-5DB0-4f9f-9609-13F0168516D6"), ComImport]
  public interface IVsHierarchy
  {
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int SetSite([In, MarshalAs(UnmanagedType.Interface)] IServiceProvider psp);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetSite([MarshalAs(UnmanagedType.Interface), Out] out IServiceProvider ppSP);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int QueryClose(out int pfCanClose);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Close();

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetGuidProperty([In] uint itemid, [In] int propid, out Guid pguid);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int SetGuidProperty([In] uint itemid, [In] int propid, [In] ref Guid rguid);

    /// <summary>
    /// MarshalAs Struct passes the value as a VARIANT, so the object can hold whatever type the
    /// variant carries.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetProperty([In] uint itemid, [In] int propid, [MarshalAs(UnmanagedType.Struct), Out] out object pvar);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int SetProperty([In] uint itemid, [In] int propid, [In, MarshalAs(UnmanagedType.Struct)] object var);

    /// <summary>
    /// The nested hierarchy comes back as a raw interface pointer rather than a managed object.
    /// Under COM rules the caller owns that reference and must release it.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetNestedHierarchy([In] uint itemid, [In] ref Guid iidHierarchyNested, out System.IntPtr ppHierarchyNested, out uint pitemidNested);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetCanonicalName([In] uint itemid, [Out, MarshalAs(UnmanagedType.BStr)] out string pbstrName);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int ParseCanonicalName([In, MarshalAs(UnmanagedType.LPWStr)] string pszName, out uint pitemid);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Unused0();

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int AdviseHierarchyEvents([In, MarshalAs(UnmanagedType.Interface)] IVsHierarchyEvents pEventSink, out uint pdwCookie);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int UnadviseHierarchyEvents([In] uint dwCookie);

    [PreserveSig, MethodImpl(MethodImplOptions.PreserveSig)]
    int Unused1();

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Unused2();

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Unused3();

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Unused4();
  }

  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6DDD8DC3-32B2-4BF1-A1E1-B6DA40526D1E"),
  ComConversionLoss, ComImport]
  public interface IVsHierarchyEvents
  {
    [PreserveSig, MethodImpl(MethodImplOptions.PreserveSig)]
    int OnItemAdded([In] uint itemidParent, [In] uint itemidSiblingPrev, [In] uint itemidAdded);
    
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int OnItemsAppended([In] uint itemidParent);
    
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int OnItemDeleted([In] uint itemid);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int OnPropertyChanged([In] uint itemid, [In] int propid, [In] uint flags);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int OnInvalidateItems([In] uint itemidParent);

    /// <summary>
    /// The icon arrives as a raw handle in an IntPtr.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int OnInvalidateIcon([In] IntPtr hicon);
  }

  #endregion
}
