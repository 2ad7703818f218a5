/*
 * Declares a COM interface that registers an editor factory under a GUID. The returned cookie is
 * the only argument UnregisterEditor takes to remove it.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace ObroVik.SharePoint.Wizard 
{
  [Guid("78036A8D-A04C-43e4-8BC0-846E63AFA9A2")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
  internal interface IVsRegisterEditors
  {
    [PreserveSig]
    int RegisterEditor([ In ] ref System.Guid rguidEditor, [In, MarshalAs(UnmanagedType.Interface)] IadxVsEditorFactory pVsPF, out uint pdwCookie);

    [PreserveSig]
    int UnregisterEditor([In] uint dwCookie);
  } 

}
