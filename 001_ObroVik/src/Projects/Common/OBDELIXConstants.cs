/*
 * Gathers product-wide constants in one holder of only const and static members: interop assembly
 * display names, COM type and interface IDs, project kind IDs, registry key paths and format
 * strings, event class names and command IDs. Several arrays are parallel and share one index, so
 * an index chosen in one (a version slot or a host application) reads the matching entry in the
 * others. Nothing here changes at run time, but readonly only fixes which array a field refers to,
 * so its elements can still be assigned and callers must not write into them.
 */
#nullable disable
namespace ObroVik.Projects.Common;

using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;

/// <summary>
/// ComVisible(false) keeps this class out of COM even if the assembly is exposed to COM. Every
/// member is const or static, so nothing needs an instance.
/// </summary>
[ComVisible(false)]
  internal class OBDELIXConstants
  {
    /// <summary>
    /// Ends with a backslash, so appending a product name and another backslash gives that
    /// product's install key; obdelixProductInstRegKey is exactly that for this product. No hive is
    /// named, so the caller picks the root key.
    /// </summary>
    public const string obdelixInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\";
    /// <summary>
    /// These IDs have no braces, unlike the braced IDs further down. The Guid constructor accepts
    /// both forms, but a plain string comparison between the two groups would never match.
    /// </summary>
    public const string RTDUpdateEventID = "A43788C1-D91B-11D3-8F39-00C04F3651B8";
    public const string RtdServerID = "EC0E6191-DB51-11D3-8F3E-00C04F3651B8";
    public const string OBDELIXLibraryID = "00000000-0000-0000-0000-000000000000";
    public const string CreateITypeLibID = "00020406-0000-0000-C000-000000000046";
    public const string AssemblyCacheID = "E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE";
    public const string AssemblyNameID = "CD193BC0-B4BC-11d2-9833-00C04FC31D2E";
    public const string InstallReferenceItemID = "582DAC66-E678-449F-ABA6-6FAAEC8A9394";
    public const string InstallReferenceEnumID = "56B1A988-7C0C-4AA2-8639-C3EB5A90226F";
    public static readonly string[] Office_PIANames = new string[4]
    {
      "Office, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
      "Office, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Office, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Office, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] Excel_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.Excel, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.Excel, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.Excel, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.Excel, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] Word_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.Word, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.Word, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.Word, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.Word, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] Outlook_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.Outlook, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.Outlook, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.Outlook, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.Outlook, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] PowerPoint_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.PowerPoint, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.PowerPoint, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.PowerPoint, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.PowerPoint, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] Access_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.Access, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.Access, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.Access, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.Access, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] Project_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.MSProject, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.MSProject, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.MSProject, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.MSProject, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    /// <summary>
    /// FrontPage and FrontPageEditor have names only in slots 0 and 1, and their later slots are
    /// empty strings. Code that loads an assembly by slot has to check for an empty entry before
    /// using it.
    /// </summary>
    public static readonly string[] FrontPage_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.FrontPage, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.FrontPage, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "",
      ""
    };
    public static readonly string[] FrontPageEditor_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.FrontPageEditor, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.FrontPageEditor, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "",
      ""
    };
    public static readonly string[] Visio_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.Visio, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.Visio, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.Visio, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.Visio, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] Publisher_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.Publisher, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.Publisher, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Office.Interop.Publisher, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.Publisher, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] Vbe_PIANames = new string[4]
    {
      "Microsoft.Vbe.Interop, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Vbe.Interop, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
      "Microsoft.Vbe.Interop, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Vbe.Interop, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    /// <summary>
    /// InfoPath is filled only in slots 2 and 3, and InfoPathXml below only in slot 2. A lookup for
    /// an earlier version, or for slot 3 of InfoPathXml, finds an empty string.
    /// </summary>
    public static readonly string[] InfoPath_PIANames = new string[4]
    {
      "",
      "",
      "Microsoft.Office.Interop.InfoPath, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      "Microsoft.Office.Interop.InfoPath, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
    };
    public static readonly string[] InfoPathXml_PIANames = new string[4]
    {
      "",
      "",
      "Microsoft.Office.Interop.InfoPath.Xml, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
      ""
    };
    /// <summary>
    /// DAO repeats the same 10.0.4504.0 name in slots 0 to 2 and switches to a differently named
    /// assembly only in slot 3, so the first three versions all resolve to one reference.
    /// </summary>
    public static readonly string[] DAO_PIANames = new string[4]
    {
      "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "Microsoft.Office.Interop.Access.Dao, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c"
    };
    /// <summary>
    /// ADODB has the same name in every slot, so the version index makes no difference for it.
    /// </summary>
    public static readonly string[] ADODB_PIANames = new string[4]
    {
      "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
      "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
      "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
      "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"
    };
    /// <summary>
    /// OWC here and mscomctl below are filled only in slot 0, so every later version slot yields an
    /// empty string.
    /// </summary>
    public static readonly string[] OWC_PIANames = new string[4]
    {
      "Microsoft.Office.Interop.Owc, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "",
      "",
      ""
    };
    public static readonly string[] MSCOMCtl_PIANames = new string[4]
    {
      "mscomctl, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
      "",
      "",
      ""
    };
    /// <summary>
    /// Order is significant to anyone indexing the array: 0 is FIRSTSTART, 1 is NORMAL and 2 is
    /// UNINSTALL.
    /// </summary>
    public static readonly string[] obdelixStartModeNames = new string[3]
    {
      "FIRSTSTART",
      "NORMAL",
      "UNINSTALL"
    };
    /// <summary>
    /// obdelixOfficeAppNames, obdelixOfficeAppKeys, obdelixOfficeProgIDs and obdelixOfficeIIDs are parallel
    /// 12-entry arrays that share one index, with slot 0 holding "(None)" in each. For example,
    /// index 6 gives the display name "Microsoft Project", the key "MS Project" and the ProgID
    /// "MSProject.Application". Adding or reordering a host needs the same change in all four
    /// arrays.
    /// </summary>
    public static readonly string[] obdelixOfficeAppNames = new string[12]
    {
      "(None)",
      "Excel",
      "Word",
      "Outlook",
      "PowerPoint",
      "Access",
      "Microsoft Project",
      "FrontPage",
      "Microsoft MapPoint",
      "Visio",
      "Microsoft Publisher",
      "Microsoft Office InfoPath"
    };
    /// <summary>
    /// For some hosts the key differs from the display name: index 6 is "MS Project" and index 8 is
    /// "MapPoint". Use this array, not the names, wherever the text must match a stored key
    /// exactly.
    /// </summary>
    public static readonly string[] obdelixOfficeAppKeys = new string[12]
    {
      "(None)",
      "Excel",
      "Word",
      "Outlook",
      "PowerPoint",
      "Access",
      "MS Project",
      "FrontPage",
      "MapPoint",
      "Visio",
      "Publisher",
      "InfoPath"
    };
    /// <summary>
    /// Visio at index 9 is the only host whose ProgID is "Visio.InvisibleApp" rather than one
    /// ending in ".Application".
    /// </summary>
    public static readonly string[] obdelixOfficeProgIDs = new string[12]
    {
      "(None)",
      "Excel.Application",
      "Word.Application",
      "Outlook.Application",
      "PowerPoint.Application",
      "Access.Application",
      "MSProject.Application",
      "FrontPage.Application",
      "MapPoint.Application",
      "Visio.InvisibleApp",
      "Publisher.Application",
      "InfoPath.Application"
    };
    /// <summary>
    /// Slot 0 holds the text "(None)" instead of a GUID. Passing every entry to the Guid
    /// constructor throws FormatException at index 0 unless that slot is skipped.
    /// </summary>
    public static readonly string[] obdelixOfficeIIDs = new string[12]
    {
      "(None)",
      "{000208D5-0000-0000-C000-000000000046}",
      "{00020970-0000-0000-C000-000000000046}",
      "{00063001-0000-0000-C000-000000000046}",
      "{91493442-5A91-11CF-8700-00AA0060263B}",
      "{68CCE6C0-6129-101B-AF4E-00AA003F0F07}",
      "{00020AFF-0000-0000-C000-000000000046}",
      "{04DF1014-7007-11D1-83BC-006097ABE675}",
      "{D6D389CE-1781-47A0-8984-4349687F65D6}",
      "{000D0700-0000-0000-C000-000000000046}",
      "{0002123E-0000-0000-C000-000000000046}",
      "{096CD72E-0786-11D1-95FA-0080C78EE3BB}"
    };
    /// <summary>
    /// Braced, mostly upper-case IDs for each host and for the shared libraries. String equality in
    /// .NET is case-sensitive by default, so compare these as Guid values or ignore case when
    /// matching them against text from elsewhere.
    /// </summary>
    public const string ExcelID = "{00020813-0000-0000-C000-000000000046}";
    public const string WordID = "{00020905-0000-0000-C000-000000000046}";
    public const string OutlookID = "{00062FFF-0000-0000-C000-000000000046}";
    public const string PowerPointID = "{91493440-5A91-11CF-8700-00AA0060263B}";
    public const string AccessID = "{4AFFC9A0-5F99-101B-AF4E-00AA003F0F07}";
    public const string ProjectID = "{A7107640-94DF-1068-855E-00DD01075445}";
    public const string FrontPageID = "{3824BCD5-7042-11CE-8E17-0020AF9F9648}";
    public const string MapPointID = "{15A40120-24D2-4FDB-8155-5F65FCE7017F}";
    public const string VisioID = "{00021A98-0000-0000-C000-000000000046}";
    public const string PublisherID = "{0002123C-0000-0000-C000-000000000046}";
    public const string OfficeID = "{2DF8D04C-5BFA-101B-BDE5-00AA0044DE52}";
    public const string VBEID = "{0002E157-0000-0000-C000-000000000046}";
    public const string InfoPathID = "{FD34A360-115F-43CA-8D6F-BBD45FD6F828}";
    /// <summary>
    /// InfoPath64ID differs from InfoPathID in a single hex digit, so swapping them would be easy
    /// to miss.
    /// </summary>
    public const string InfoPath64ID = "{FD34A370-115F-43CA-8D6F-BBD45FD6F828}";
    public const string DAOID = "{00025E01-0000-0000-C000-000000000046}";
    public const string ADODBID = "{EF53050B-882E-4776-B643-EDA472E8E3F2}";
    public const string IEID = "{EAB22AC0-30C1-11CF-A7EB-0000C05BAE0B}";
    /// <summary>
    /// These project kind IDs are braced text. Matching them against a project's kind string must
    /// allow for braces and letter case, or an equal ID can fail to compare equal.
    /// </summary>
    public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
    public const string VBProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
    public const string VCProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
    public const string JSharpProjectKind = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
    public const string ChromeProjectKind = "{656346D9-4656-40DA-A068-22D5425D4639}";
    public const string DeploymentProjectKind = "{54435603-DBB4-11D2-8724-00A0C9A8B90C}";
    /// <summary>
    /// Format string with two placeholders. For example, string.Format with "Excel" and
    /// "MyAddIn.Connect" yields Software\Microsoft\Office\Excel\AddIns\MyAddIn.Connect. Supplying
    /// fewer than two arguments throws FormatException.
    /// </summary>
    public const string obdelixAddInRegKey = "Software\\Microsoft\\Office\\{0}\\AddIns\\{1}";
    /// <summary>
    /// The 12.0 segment is fixed in the path, so only the application name and the inspector name
    /// vary.
    /// </summary>
    public const string obdelixDocInspectorRegKey = "Software\\Microsoft\\Office\\12.0\\{0}\\Document Inspectors\\{1}";
    /// <summary>
    /// Unlike obdelixAddInRegKey, this path has no Office segment, so {0} sits directly under
    /// Software\Microsoft.
    /// </summary>
    public const string obdelixMapPointAndVisioRegKey = "Software\\Microsoft\\{0}\\AddIns\\{1}";
    /// <summary>
    /// This key and the two after it expect a bare major number, because ".0" already follows the
    /// placeholder. Passing 14 gives Software\Microsoft\Office\14.0\Excel\Options, while passing
    /// "14.0" would give 14.0.0.
    /// </summary>
    public const string obdelixExcelAutomationAddInRegKey = "Software\\Microsoft\\Office\\{0}.0\\Excel\\Options";
    public const string obdelixExcelAddInManagerRegKey = "Software\\Microsoft\\Office\\{0}.0\\Excel\\Add-in Manager";
    public const string obdelixWordAutomationAddInRegKey = "Software\\Microsoft\\Office\\{0}.0\\Word\\Options";
    /// <summary>
    /// These Guid fields are parsed once, during static initialization of the class. A malformed
    /// literal would raise TypeInitializationException the first time a static field is used.
    /// </summary>
    public static readonly Guid guidProjectSubtypePkg = new Guid("{A7492E0E-8C46-4a89-BC57-7A427CC08358}");
    public static readonly Guid guidProjectSubtypeCmdSet = new Guid("{A748A1DD-833F-4b22-AB12-387255C94E47}");
    public static readonly Guid guidProjectFactory = new Guid("{A8B742B4-B0C1-4d18-B6AF-05C8D041A315}");
    /// <summary>
    /// Held as text and as static readonly rather than const, so it cannot be used as an attribute
    /// argument, which must be a compile-time constant.
    /// </summary>
    public static readonly string guidProjectSubtypeCmdSet_s = "{A748A1DD-833F-4b22-AB12-387255C94E47}";
    public static readonly Guid guidOBDELIXPackagePkg = new Guid("{AB5650F5-43B0-45fb-A9E4-6183C3618939}");
    public static readonly Guid guidOBDELIXPackageCmdSet = new Guid("{A495A3C6-5EB9-45a6-922B-B4420D5AC04E}");
    /// <summary>
    /// One event class name per host application, written out in full and matched exactly as
    /// spelled.
    /// </summary>
    public const string obdelixOutlookApplicationEventsClassName = "Microsoft Outlook Events";
    public const string obdelixWordApplicationEventsClassName = "Microsoft Word Events";
    public const string obdelixExcelApplicationEventsClassName = "Microsoft Excel Events";
    public const string obdelixProjectApplicationEventsClassName = "Microsoft Project Events";
    public const string obdelixPowerPointApplicationEventsClassName = "Microsoft PowerPoint Events";
    public const string obdelixVisioApplicationEventsClassName = "Microsoft Visio Events";
    public const string obdelixMapPointApplicationEventsClassName = "Microsoft MapPoint Events";
    public const string obdelixPublisherApplicationEventsClassName = "Microsoft Publisher Events";
    public const string obdelixFrontPageApplicationEventsClassName = "Microsoft FrontPage Events";
    public const string obdelixAccessApplicationEventsClassName = "Microsoft Access Events";
    public const string obdelixInfoPathApplicationEventsClassName = "Microsoft InfoPath Events";
    /// <summary>
    /// The command IDs run consecutively from 2048 to 2054. A new command should take a number not
    /// already in this block so that it does not collide with an existing ID.
    /// </summary>
    public const int cmdidRegisterCTXCommand = 2048;
    public const int cmdidUnregisterCTXCommand = 2049;
    public const int cmdidCreateSetupCTXCommand = 2050;
    public const int cmdidRegisterBuildCommand = 2051;
    public const int cmdidUnregisterBuildCommand = 2052;
    public const int cmdidCreateSetupProjectCommand = 2053;
    public const int cmdidCleanProjectCommand = 2054;
    /// <summary>
    /// The name and the short name are identical, and the registry keys below embed the same text,
    /// so renaming the product means changing those keys as well.
    /// </summary>
    public const string obdelixProductName = "Ribbon Designer for SharePoint and Office 365";
    public const string obdelixProductShortName = "Ribbon Designer for SharePoint and Office 365";
    public const string obdelixProductResourcesName = "Ribbon Designer for SharePoint and Office 365 Resources Library";
    /// <summary>
    /// The trailing backslash lets a value or subkey name be appended directly.
    /// obdelixProductSettingsRegKey below is obdelixSettingsRegKey plus the product name and a backslash,
    /// following the same pattern as the install key.
    /// </summary>
    public const string obdelixProductRegKey = "SOFTWARE\\ObroVik\\Ribbon Designer for SharePoint and Office 365\\";
    public const string obdelixProductInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\Ribbon Designer for SharePoint and Office 365\\";
    public const string obdelixSettingsRegKey = "SOFTWARE\\ObroVik\\User Settings\\";
    public const string obdelixProductSettingsRegKey = "SOFTWARE\\ObroVik\\User Settings\\Ribbon Designer for SharePoint and Office 365\\";
    /// <summary>
    /// The VB.NET and C# install keys add " and VB.NET" or " and C#" to the product name under the
    /// InstalledProducts key.
    /// </summary>
    public const string obdelixProductVBInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\Ribbon Designer for SharePoint and Office 365 and VB.NET\\";
    public const string obdelixProductCSharpInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\Ribbon Designer for SharePoint and Office 365 and C#\\";
  }
