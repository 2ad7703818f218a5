/*
 * Declares a COM editor interface whose methods lack PreserveSig, so a failing HRESULT surfaces as
 * an exception instead of a return value.
 */
using System.Runtime.InteropServices;
namespace ObroVik.SharePoint.Wizard
{
  [ComImport,
  Guid("361ABC73-1EB3-4a36-B48F-BC5A45911284"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IVsdBaseEditor
  {
    void ShowObject([MarshalAs(UnmanagedType.IDispatch), In] object pObj);
    void ForceClose();
  }

}
