/*
 * Keeps every value in one internal class with no logic; callers read fields and combine them,
 * either by appending text to a key that ends in a backslash or by passing arguments into a format
 * string. The arrays line up by index: within a group, one index picks the same slot in every
 * table. Constant strings are copied into callers at compile time. Only the Guid fields at the end
 * are built at run time, when the class is first initialized.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Projects.Common
{
    #region OBDELIX project common constants
    /// <summary>
    /// OBDELIX constants
    /// </summary>
    [ComVisible(false)]
    internal class OBDELIXConstants
    {
        /// <summary>
        /// The trailing backslash lets a product name be appended by plain concatenation: adding
        /// "Ribbon Designer for SharePoint and Office 365\" gives exactly obdelixProductInstRegKey
        /// below. The path starts at SOFTWARE with no hive, so the caller picks the registry root
        /// it opens it under.
        /// </summary>
        public const string obdelixInstRegKey = @"SOFTWARE\ObroVik\InstalledProducts\";

        #region Automation Servers Constants

        /// <summary>
        /// These GUIDs, like the OBDELIXLibrary group below, carry no braces, unlike the ClassesID and
        /// ProjectKind groups. Code that builds a registry path or compares against a braced string
        /// must add the braces itself, while new Guid(...) accepts either form.
        /// </summary>
        public const string RTDUpdateEventID = "A43788C1-D91B-11D3-8F39-00C04F3651B8";
        public const string RtdServerID = "EC0E6191-DB51-11D3-8F3E-00C04F3651B8";

        #endregion

        #region OBDELIXLibrary Constants

        public const string OBDELIXLibraryID = "00000000-0000-0000-0000-000000000000";
        public const string CreateITypeLibID = "00020406-0000-0000-C000-000000000046";
        public const string AssemblyCacheID = "E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE";
        public const string AssemblyNameID = "CD193BC0-B4BC-11d2-9833-00C04FC31D2E";
        public const string InstallReferenceItemID = "582DAC66-E678-449F-ABA6-6FAAEC8A9394";
        public const string InstallReferenceEnumID = "56B1A988-7C0C-4AA2-8639-C3EB5A90226F";

        #endregion

        #region Microsoft product's ClassesIDs

        // Microsoft product's ClassesIDs

        public const string ExcelID = "{00020813-0000-0000-C000-000000000046}";
        /// <summary>
        /// ClassesIDs are kept as braced, upper-case strings. New entries should keep that form,
        /// because a plain string comparison would miss a value written in another case or without
        /// braces.
        /// </summary>
        public const string WordID = "{00020905-0000-0000-C000-000000000046}";
        public const string OutlookID = "{00062FFF-0000-0000-C000-000000000046}";
        public const string PowerPointID = "{91493440-5A91-11CF-8700-00AA0060263B}";
        public const string AccessID = "{4AFFC9A0-5F99-101B-AF4E-00AA003F0F07}";
        public const string ProjectID = "{A7107640-94DF-1068-855E-00DD01075445}";
        public const string FrontPageID = "{3824BCD5-7042-11CE-8E17-0020AF9F9648}";
        public const string MapPointID = "{15A40120-24D2-4FDB-8155-5F65FCE7017F}";
        public const string VisioID = "{00021A98-0000-0000-C000-000000000046}";
        public const string PublisherID = "{0002123C-0000-0000-C000-000000000046}";
        /// <summary>
        /// OfficeID, VBEID, DAOID, ADODBID and IEID have no matching event class name below and no
        /// slot in the obdelixOffice tables.
        /// </summary>
        public const string OfficeID = "{2DF8D04C-5BFA-101B-BDE5-00AA0044DE52}";
        public const string VBEID = "{0002E157-0000-0000-C000-000000000046}";
        /// <summary>
        /// InfoPathID and InfoPath64ID differ in a single digit and are separate values, so neither
        /// can stand in for the other.
        /// </summary>
        public const string InfoPathID = "{FD34A360-115F-43CA-8D6F-BBD45FD6F828}";
        public const string InfoPath64ID = "{FD34A370-115F-43CA-8D6F-BBD45FD6F828}";
        public const string DAOID = "{00025E01-0000-0000-C000-000000000046}";
        public const string ADODBID = "{EF53050B-882E-4776-B643-EDA472E8E3F2}";
        public const string IEID = "{EAB22AC0-30C1-11CF-A7EB-0000C05BAE0B}";

        #endregion

        #region ProjectKinds

        // Microsoft's ProjectKinds

        public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        /// <summary>
        /// Project kinds are braced, upper-case strings. A lookup that compares them as text must
        /// ignore case, or must parse both sides into Guid values, to match a kind written in
        /// another form.
        /// </summary>
        public const string VBProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
        public const string VCProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
        public const string JSharpProjectKind = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
        public const string ChromeProjectKind = "{656346D9-4656-40DA-A068-22D5425D4639}";
        public const string DeploymentProjectKind = "{54435603-DBB4-11D2-8724-00A0C9A8B90C}";

        #endregion

        #region obdelixRegAddIn & obdelixRegComAddIn

        // OBDELIX constants
        public const string obdelixAddInRegKey = @"Software\Microsoft\Office\{0}\AddIns\{1}";
        /// <summary>
        /// Unlike obdelixAddInRegKey, this path fixes the version segment at 12.0, so only {0} and {1}
        /// vary. String.Format needs at least two arguments here, and passing fewer throws a
        /// FormatException.
        /// </summary>
        public const string obdelixDocInspectorRegKey = @"Software\Microsoft\Office\12.0\{0}\Document Inspectors\{1}";
        /// <summary>
        /// Omits the Office segment, so it resolves directly under Software\Microsoft. For example,
        /// String.Format with "Visio" and "MyAddIn.Connect" gives
        /// Software\Microsoft\Visio\AddIns\MyAddIn.Connect.
        /// </summary>
        public const string obdelixMapPointAndVisioRegKey = @"Software\Microsoft\{0}\AddIns\{1}";
        /// <summary>
        /// The {0}.0 pattern expects only the major version number. Passing 12 gives
        /// Software\Microsoft\Office\12.0\Excel\Options, while passing "12.0" would give a 12.0.0
        /// segment, which is a different key.
        /// </summary>
        public const string obdelixExcelAutomationAddInRegKey = @"Software\Microsoft\Office\{0}.0\Excel\Options";
        public const string obdelixExcelAddInManagerRegKey = @"Software\Microsoft\Office\{0}.0\Excel\Add-in Manager";
        /// <summary>
        /// Shares the {0}.0 convention with the two Excel keys, and like them it takes a single
        /// format argument, unlike the two-placeholder keys above.
        /// </summary>
        public const string obdelixWordAutomationAddInRegKey = @"Software\Microsoft\Office\{0}.0\Word\Options";

        /// <summary>
        /// These names cover the same eleven applications as obdelixOfficeAppNames after its (None)
        /// entry, but in a different order. Matching a name to a table index therefore has to go by
        /// application, not by position.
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

        #endregion

        #region VSIX Ids

        /// <summary>
        /// The ids run consecutively from 2048 (0x800) to 2054, so a new command would take 2055.
        /// In the Visual Studio command model a command is identified by its command-set Guid
        /// together with its id, so ids must stay distinct within one set.
        /// </summary>
        public const int cmdidRegisterCTXCommand = 2048;
        public const int cmdidUnregisterCTXCommand = 2049;
        public const int cmdidCreateSetupCTXCommand = 2050;
        public const int cmdidRegisterBuildCommand = 2051;
        public const int cmdidUnregisterBuildCommand = 2052;
        public const int cmdidCreateSetupProjectCommand = 2053;
        public const int cmdidCleanProjectCommand = 2054;

        #endregion

        // For product this addin
        public const string obdelixProductName = @"Ribbon Designer for SharePoint and Office 365";
        /// <summary>
        /// This is the same text as obdelixProductName. The registry keys below write this name out as
        /// a literal instead of using the constant, so renaming the product means editing each of
        /// them too.
        /// </summary>
        public const string obdelixProductShortName = @"Ribbon Designer for SharePoint and Office 365";
        public const string obdelixProductResourcesName = @"Ribbon Designer for SharePoint and Office 365 Resources Library";
        /// <summary>
        /// The trailing backslash lets a subkey or value path be appended directly.
        /// </summary>
        public const string obdelixProductRegKey = @"SOFTWARE\ObroVik\Ribbon Designer for SharePoint and Office 365\";
        public const string obdelixProductInstRegKey = @"SOFTWARE\ObroVik\InstalledProducts\Ribbon Designer for SharePoint and Office 365\";
        public const string obdelixSettingsRegKey = @"SOFTWARE\ObroVik\User Settings\";
        /// <summary>
        /// This equals obdelixSettingsRegKey plus the product name. The VB.NET and C# keys below add a
        /// language suffix to the name, which gives a separate install key per language.
        /// </summary>
        public const string obdelixProductSettingsRegKey = @"SOFTWARE\ObroVik\User Settings\Ribbon Designer for SharePoint and Office 365\";
        public const string obdelixProductVBInstRegKey = @"SOFTWARE\ObroVik\InstalledProducts\Ribbon Designer for SharePoint and Office 365 and VB.NET\";
        public const string obdelixProductCSharpInstRegKey = @"SOFTWARE\ObroVik\InstalledProducts\Ribbon Designer for SharePoint and Office 365 and C#\";

        #region PIANames

        public static readonly string[] Office_PIANames = {
                                                              "Office, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
                                                              "Office, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                              "Office, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                              "Office, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                          };
        /// <summary>
        /// Public key tokens are lower case in slots 0 and 1 and upper case in slots 2 and 3.
        /// AssemblyName reads them as the same bytes, but a direct string comparison must ignore
        /// case.
        /// </summary>
        public static readonly string[] Excel_PIANames = {
                                                             "Microsoft.Office.Interop.Excel, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                             "Microsoft.Office.Interop.Excel, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                             "Microsoft.Office.Interop.Excel, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                             "Microsoft.Office.Interop.Excel, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                         };
        public static readonly string[] Word_PIANames = {
                                                            "Microsoft.Office.Interop.Word, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                            "Microsoft.Office.Interop.Word, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                            "Microsoft.Office.Interop.Word, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                            "Microsoft.Office.Interop.Word, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                        };
        public static readonly string[] Outlook_PIANames = {
                                                               "Microsoft.Office.Interop.Outlook, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                               "Microsoft.Office.Interop.Outlook, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                               "Microsoft.Office.Interop.Outlook, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                               "Microsoft.Office.Interop.Outlook, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                           };
        public static readonly string[] PowerPoint_PIANames = {
                                                                  "Microsoft.Office.Interop.PowerPoint, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                                  "Microsoft.Office.Interop.PowerPoint, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                                  "Microsoft.Office.Interop.PowerPoint, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                                  "Microsoft.Office.Interop.PowerPoint, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                              };
        public static readonly string[] Access_PIANames = {
                                                              "Microsoft.Office.Interop.Access, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                              "Microsoft.Office.Interop.Access, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                              "Microsoft.Office.Interop.Access, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                              "Microsoft.Office.Interop.Access, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                          };
        public static readonly string[] Project_PIANames = {
                                                               "Microsoft.Office.Interop.MSProject, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                               "Microsoft.Office.Interop.MSProject, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                               "Microsoft.Office.Interop.MSProject, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                               "Microsoft.Office.Interop.MSProject, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                           };
        /// <summary>
        /// FrontPage and FrontPageEditor have names only in slots 0 and 1. Reading slot 2 or 3
        /// returns an empty string instead of a name, so check for that before parsing the entry.
        /// </summary>
        public static readonly string[] FrontPage_PIANames = {
                                                                 "Microsoft.Office.Interop.FrontPage, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                                 "Microsoft.Office.Interop.FrontPage, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                                 "",
                                                                 ""
                                                             };
        public static readonly string[] FrontPageEditor_PIANames = {
                                                                       "Microsoft.Office.Interop.FrontPageEditor, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                                       "Microsoft.Office.Interop.FrontPageEditor, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                                       "",
                                                                       ""
                                                                   };
        public static readonly string[] Visio_PIANames = {
                                                             "Microsoft.Office.Interop.Visio, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                             "Microsoft.Office.Interop.Visio, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                             "Microsoft.Office.Interop.Visio, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                             "Microsoft.Office.Interop.Visio, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                         };
        public static readonly string[] Publisher_PIANames = {
                                                                 "Microsoft.Office.Interop.Publisher, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                                 "Microsoft.Office.Interop.Publisher, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                                 "Microsoft.Office.Interop.Publisher, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                                 "Microsoft.Office.Interop.Publisher, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                             };
        public static readonly string[] Vbe_PIANames = {
                                                           "Microsoft.Vbe.Interop, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                           "Microsoft.Vbe.Interop, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
                                                           "Microsoft.Vbe.Interop, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                           "Microsoft.Vbe.Interop, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                       };
        /// <summary>
        /// InfoPath is the reverse: its names start at slot 2, and InfoPathXml has only slot 2
        /// filled.
        /// </summary>
        public static readonly string[] InfoPath_PIANames = {
                                                                "",
                                                                "",
                                                                "Microsoft.Office.Interop.InfoPath, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                                "Microsoft.Office.Interop.InfoPath, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
                                                            };
        public static readonly string[] InfoPathXml_PIANames = {
                                                                   "",
                                                                   "",
                                                                   "Microsoft.Office.Interop.InfoPath.Xml, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
                                                                   ""
                                                               };
        /// <summary>
        /// Slots 0 to 2 repeat one 10.0.4504.0 name, and slot 3 changes the assembly name itself,
        /// not only the version. A slot's name therefore cannot be derived from another slot's by
        /// editing the version.
        /// </summary>
        public static readonly string[] DAO_PIANames = {
                                                           "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                           "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                           "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                           "Microsoft.Office.Interop.Access.Dao, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c"
                                                       };
        /// <summary>
        /// Every slot holds the same name, so each index resolves to one assembly.
        /// </summary>
        public static readonly string[] ADODB_PIANames = {
                                                             "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
                                                             "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
                                                             "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
                                                             "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"
                                                         };
        /// <summary>
        /// OWC and MSCOMCtl have a name only in slot 0.
        /// </summary>
        public static readonly string[] OWC_PIANames = {
                                                           "Microsoft.Office.Interop.Owc, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                           "",
                                                           "",
                                                           ""
                                                       };
        public static readonly string[] MSCOMCtl_PIANames = {
                                                                "mscomctl, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
                                                                "",
                                                                "",
                                                                ""
                                                            };
        #endregion

        /// <summary>
        /// Code that maps a start mode to text by index depends on this order of 0, 1 and 2.
        /// </summary>
        public static readonly string[] obdelixStartModeNames =
        {
			"FIRSTSTART", "NORMAL", "UNINSTALL"
		};

        /// <summary>
        /// obdelixOfficeAppNames, obdelixOfficeAppKeys, obdelixOfficeProgIDs and obdelixOfficeIIDs are parallel
        /// twelve-entry tables, and index 0 is (None) in each of them. Index 6, for example, gives
        /// "Microsoft Project", "MS Project", "MSProject.Application" and
        /// {00020AFF-0000-0000-C000-000000000046}. Adding or removing an application means changing
        /// all four tables at the same position.
        /// </summary>
        public static readonly string[] obdelixOfficeAppNames =
        {
            "(None)", "Excel", "Word", "Outlook", "PowerPoint", "Access", "Microsoft Project",
            "FrontPage", "Microsoft MapPoint", "Visio", "Microsoft Publisher", "Microsoft Office InfoPath"
        };

        /// <summary>
        /// Several keys are shorter than their display names (MS Project, MapPoint, Publisher,
        /// InfoPath), so going from a name to a key has to pass through the shared index.
        /// </summary>
        public static readonly string[] obdelixOfficeAppKeys =
        {
            "(None)", "Excel", "Word", "Outlook", "PowerPoint", "Access", "MS Project",
            "FrontPage", "MapPoint", "Visio", "Publisher", "InfoPath"
        };

        /// <summary>
        /// Read ProgIDs from this table rather than building them from the keys. Index 6 pairs the
        /// key "MS Project" with MSProject.Application, and index 9 holds Visio.InvisibleApp, not a
        /// *.Application name.
        /// </summary>
        public static readonly string[] obdelixOfficeProgIDs =
        {
            "(None)", "Excel.Application", "Word.Application", "Outlook.Application", "PowerPoint.Application", "Access.Application","MSProject.Application",
            "FrontPage.Application", "MapPoint.Application", "Visio.InvisibleApp", "Publisher.Application", "InfoPath.Application"
        };

        /// <summary>
        /// Index 0 holds "(None)" instead of a GUID, so parsing every entry into a Guid would throw
        /// a FormatException on the first element. Start at index 1.
        /// </summary>
        public static readonly string[] obdelixOfficeIIDs =
        {
            "(None)", "{000208D5-0000-0000-C000-000000000046}", "{00020970-0000-0000-C000-000000000046}", 
            "{00063001-0000-0000-C000-000000000046}", "{91493442-5A91-11CF-8700-00AA0060263B}", "{68CCE6C0-6129-101B-AF4E-00AA003F0F07}",
            "{00020AFF-0000-0000-C000-000000000046}", "{04DF1014-7007-11D1-83BC-006097ABE675}", "{D6D389CE-1781-47A0-8984-4349687F65D6}", 
            "{000D0700-0000-0000-C000-000000000046}", "{0002123E-0000-0000-C000-000000000046}", "{096CD72E-0786-11D1-95FA-0080C78EE3BB}"
        };

        /// <summary>
        /// The static initializer builds these fields, and new Guid accepts the braced, mixed-case
        /// text as written. A malformed string here would make the type initializer throw, and
        /// every later access to a static readonly member of OBDELIXConstants would then fail. The
        /// const fields above are inlined into callers and would keep working.
        /// </summary>
        public static readonly System.Guid guidProjectSubtypePkg = new System.Guid("{A7492E0E-8C46-4a89-BC57-7A427CC08358}");
        public static readonly System.Guid guidProjectSubtypeCmdSet = new System.Guid("{A748A1DD-833F-4b22-AB12-387255C94E47}");
        public static readonly System.Guid guidProjectFactory = new System.Guid("{A8B742B4-B0C1-4d18-B6AF-05C8D041A315}");
        /// <summary>
        /// guidProjectSubtypeCmdSet as a string. Use new Guid(...) where a Guid is required.
        /// </summary>
        public static readonly string guidProjectSubtypeCmdSet_s = "{A748A1DD-833F-4b22-AB12-387255C94E47}";

        /// <summary>
        /// This package and command-set pair holds values separate from the project-subtype pair
        /// above.
        /// </summary>
        public static readonly System.Guid guidOBDELIXPackagePkg = new System.Guid("{AB5650F5-43B0-45fb-A9E4-6183C3618939}");
        public static readonly System.Guid guidOBDELIXPackageCmdSet = new System.Guid("{A495A3C6-5EB9-45a6-922B-B4420D5AC04E}");
    }
    #endregion

}
