/*
 * Declares a COM editor factory interface whose methods return HRESULT ints. CreateEditorInstance
 * takes document, view and hierarchy inputs and hands back the view and document data as raw
 * interface pointers, along with a caption, a command UI GUID and flags.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace ObroVik.SharePoint.Wizard
{
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  Guid("40FB079B-B62C-486f-9823-C9A2EAE8DBFD"), ComImport]
  public interface IadxVsEditorFactory
  {
    /// <summary>
    /// The runtime does not wrap the raw IntPtr outputs, so under COM rules the receiver owns each
    /// returned pointer.
    /// </summary>
    [PreserveSig]
    int CreateEditorInstance([In] uint grfCreateDoc,
      [In, MarshalAs(UnmanagedType.LPWStr)] string pszMkDocument,
      [In, MarshalAs(UnmanagedType.LPWStr)] string pszPhysicalView,
      [In, MarshalAs(UnmanagedType.Interface)] IVsHierarchy pvHier,
      [In] uint itemid, 
      [In] IntPtr punkDocDataExisting,
      out IntPtr ppunkDocView,
      out IntPtr ppunkDocData,
      [MarshalAs(UnmanagedType.BStr), Out] out string pbstrEditorCaption,
      out Guid pguidCmdUI,
      out int pgrfCDW);

    [PreserveSig]
    int SetSite([In, MarshalAs(UnmanagedType.Interface)] IOleServiceProvider psp);

    [PreserveSig]
    int Close();

    [PreserveSig]
    int MapLogicalView([In] ref Guid rguidLogicalView,
      [MarshalAs(UnmanagedType.BStr), Out] out string pbstrPhysicalView);
  }

}
