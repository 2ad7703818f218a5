/*
 * Collects fixed values for the product: registry paths, COM and project-kind GUID strings, Office
 * application names, event class names, command ids and strong names of Office interop assemblies.
 * Members marked const are compile-time values copied into each caller. The string arrays and Guid
 * fields are static readonly and get their values once in the static constructor, which the
 * runtime runs before the first use of any of them; reading a const does not run it. Several
 * registry paths are composite format strings: in obdelixExcelAutomationAddInRegKey the text
 * "{0}.0" takes only a major number, so 14 gives Software\Microsoft\Office\14.0\Excel\Options. The
 * product key constants are built by concatenating obdelixProductName at compile time, and
 * obdelixProductShortName holds the same text as obdelixProductName.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.Projects.Common 
{
    // constants used internally

    /// <exclude/>
	[ComVisible(false)]internal class OBDELIXConstants
	{
		/// <exclude/>
		public const string obdelixInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\";

		/// <exclude/>
		public const string RTDUpdateEventID = "A43788C1-D91B-11D3-8F39-00C04F3651B8";

		/// <exclude/>
		public const string RtdServerID = "EC0E6191-DB51-11D3-8F3E-00C04F3651B8";
		/// <exclude/>
		public const string OBDELIXLibraryID = "00000000-0000-0000-0000-000000000000";
		
		/// <exclude/>
		public const string CreateITypeLibID = "00020406-0000-0000-C000-000000000046";
		
		/// <exclude/>
		public const string AssemblyCacheID = "E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE";
		
		/// <exclude/>
		public const string AssemblyNameID = "CD193BC0-B4BC-11d2-9833-00C04FC31D2E";

		/// <exclude/>
		public const string InstallReferenceItemID = "582DAC66-E678-449F-ABA6-6FAAEC8A9394";
		/// <exclude/>
		public const string InstallReferenceEnumID = "56B1A988-7C0C-4AA2-8639-C3EB5A90226F";
		
		/// <exclude/>
		static public readonly string[] Office_PIANames;			
		/// <exclude/>
		static public readonly string[] Excel_PIANames;			
		/// <exclude/>
		static public readonly string[] Word_PIANames;			
		/// <exclude/>
		static public readonly string[] Outlook_PIANames;			
		/// <exclude/>
		static public readonly string[] PowerPoint_PIANames;			
		/// <exclude/>
		static public readonly string[] Access_PIANames;			
		/// <exclude/>
		static public readonly string[] Project_PIANames;			
		/// <exclude/>
		static public readonly string[] FrontPage_PIANames;			
		/// <exclude/>
		static public readonly string[] FrontPageEditor_PIANames;			
		/// <exclude/>
		static public readonly string[] Visio_PIANames;			
		/// <exclude/>
		static public readonly string[] Publisher_PIANames;			
		/// <exclude/>
		static public readonly string[] Vbe_PIANames;			
		/// <exclude/>
		static public readonly string[] InfoPath_PIANames;			
		/// <exclude/>
		static public readonly string[] InfoPathXml_PIANames;			
		/// <exclude/>
		static public readonly string[] DAO_PIANames;			
		/// <exclude/>
		static public readonly string[] ADODB_PIANames;			
		/// <exclude/>
		static public readonly string[] OWC_PIANames;			
		/// <exclude/>
		static public readonly string[] MSCOMCtl_PIANames;						
        /// <exclude/>
		public const string ExcelID = "{00020813-0000-0000-C000-000000000046}";
		/// <exclude/>
		public const string WordID = "{00020905-0000-0000-C000-000000000046}";
		/// <exclude/>
		public const string OutlookID = "{00062FFF-0000-0000-C000-000000000046}";
		/// <exclude/>
		public const string PowerPointID = "{91493440-5A91-11CF-8700-00AA0060263B}";
		/// <exclude/>
		public const string AccessID = "{4AFFC9A0-5F99-101B-AF4E-00AA003F0F07}";
		/// <exclude/>
		public const string ProjectID = "{A7107640-94DF-1068-855E-00DD01075445}";
		/// <exclude/>
		public const string FrontPageID = "{3824BCD5-7042-11CE-8E17-0020AF9F9648}";
		/// <exclude/>
		public const string MapPointID = "{15A40120-24D2-4FDB-8155-5F65FCE7017F}";
		/// <exclude/>
		public const string VisioID = "{00021A98-0000-0000-C000-000000000046}";
		/// <exclude/>
		public const string PublisherID = "{0002123C-0000-0000-C000-000000000046}";
		/// <exclude/>
		public const string OfficeID = "{2DF8D04C-5BFA-101B-BDE5-00AA0044DE52}";
		/// <exclude/>
		public const string VBEID = "{0002E157-0000-0000-C000-000000000046}";
		/// <exclude/>
		public const string InfoPathID = "{FD34A360-115F-43CA-8D6F-BBD45FD6F828}";
		/// <exclude/>
		public const string InfoPath64ID = "{FD34A370-115F-43CA-8D6F-BBD45FD6F828}";
		/// <exclude/>
		public const string DAOID = "{00025E01-0000-0000-C000-000000000046}";
		/// <exclude/>
		public const string ADODBID = "{EF53050B-882E-4776-B643-EDA472E8E3F2}";
		/// <exclude/>
		public const string IEID = "{EAB22AC0-30C1-11CF-A7EB-0000C05BAE0B}";

		// project type kinds
		/// <exclude/>
		public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		/// <exclude/>
		public const string VBProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
		/// <exclude/>
		public const string VCProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
		/// <exclude/>
		public const string JSharpProjectKind = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
		/// <exclude/>
		public const string ChromeProjectKind = "{656346D9-4656-40DA-A068-22D5425D4639}";
		/// <exclude/>
		public const string DeploymentProjectKind = "{54435603-DBB4-11D2-8724-00A0C9A8B90C}"; 
	
		/// <exclude/>
		public const string obdelixAddInRegKey = "Software\\Microsoft\\Office\\{0}\\AddIns\\{1}";
		
		/// <exclude/>
		public const string obdelixDocInspectorRegKey = "Software\\Microsoft\\Office\\12.0\\{0}\\Document Inspectors\\{1}";

		/// <exclude/>
		public const string obdelixMapPointAndVisioRegKey = "Software\\Microsoft\\{0}\\AddIns\\{1}";
		
		/// <exclude/>
		public const string obdelixExcelAutomationAddInRegKey = "Software\\Microsoft\\Office\\{0}.0\\Excel\\Options";
		
		/// <exclude/>
		public const string obdelixExcelAddInManagerRegKey = "Software\\Microsoft\\Office\\{0}.0\\Excel\\Add-in Manager";
		
		/// <exclude/>
		public const string obdelixWordAutomationAddInRegKey = "Software\\Microsoft\\Office\\{0}.0\\Word\\Options";
		
		/// <exclude/>
		public const string obdelixOutlookApplicationEventsClassName = "Microsoft Outlook Events";
		
		/// <exclude/>
		public const string obdelixWordApplicationEventsClassName = "Microsoft Word Events";
		
		/// <exclude/>
		public const string obdelixExcelApplicationEventsClassName = "Microsoft Excel Events";
		
		/// <exclude/>
		public const string obdelixProjectApplicationEventsClassName = "Microsoft Project Events";
		
		/// <exclude/>
		public const string obdelixPowerPointApplicationEventsClassName = "Microsoft PowerPoint Events";
		
		/// <exclude/>
		public const string obdelixVisioApplicationEventsClassName = "Microsoft Visio Events";
		
		/// <exclude/>
		public const string obdelixMapPointApplicationEventsClassName = "Microsoft MapPoint Events";
		
		/// <exclude/>
		public const string obdelixPublisherApplicationEventsClassName = "Microsoft Publisher Events";
		
		/// <exclude/>
		public const string obdelixFrontPageApplicationEventsClassName = "Microsoft FrontPage Events";
		
		/// <exclude/>
		public const string obdelixAccessApplicationEventsClassName = "Microsoft Access Events";
		
		/// <exclude/>
		public const string obdelixInfoPathApplicationEventsClassName = "Microsoft InfoPath Events";

		/// <exclude/>
		public const Int32 cmdidRegisterCTXCommand = 0x800;
		/// <exclude/>
		public const Int32 cmdidUnregisterCTXCommand = 0x801;
		/// <exclude/>
		public const Int32 cmdidCreateSetupCTXCommand = 0x802;
		/// <exclude/>
		public const Int32 cmdidRegisterBuildCommand = 0x803;
		/// <exclude/>
		public const Int32 cmdidUnregisterBuildCommand = 0x804;
		/// <exclude/>
		public const Int32 cmdidCreateSetupProjectCommand = 0x805;
        /// <exclude/>
        public const Int32 cmdidCleanProjectCommand = 0x806;
	
	
		/// <exclude/>
		public const string obdelixProductName = "Ribbon Designer for SharePoint and Office 365";
		/// <exclude/>
		public const string obdelixProductShortName = "Ribbon Designer for SharePoint and Office 365";
		/// <exclude/>
		public const string obdelixProductResourcesName = "Ribbon Designer for SharePoint and Office 365 Resources Library";
		/// <exclude/>
		public const string obdelixProductRegKey = "SOFTWARE\\ObroVik\\Ribbon Designer for SharePoint and Office 365\\";
		/// <exclude/>
		public const string obdelixProductInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\Ribbon Designer for SharePoint and Office 365\\";
		/// <exclude/>
        public const string obdelixSettingsRegKey = "SOFTWARE\\ObroVik\\User Settings\\";
		/// <exclude/>
        public const string obdelixProductSettingsRegKey = "SOFTWARE\\ObroVik\\User Settings\\" + obdelixProductName + "\\";
		/// <exclude/>
		public const string obdelixProductVBInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\" + obdelixProductName + " and VB.NET\\";
		/// <exclude/>
		public const string obdelixProductCSharpInstRegKey = "SOFTWARE\\ObroVik\\InstalledProducts\\" + obdelixProductName + " and C#\\";
		
		/// <exclude/>
		public readonly static string[] obdelixStartModeNames;

		/// <exclude/>
		public readonly static string[] obdelixOfficeAppNames;
		/// <exclude/>
		public readonly static string[] obdelixOfficeAppKeys;
		/// <exclude/>
		public readonly static string[] obdelixOfficeProgIDs;
		/// <exclude/>
		public readonly static string[] obdelixOfficeIIDs;
		
		/// <exclude/>
		public static readonly Guid guidProjectSubtypePkg;
		/// <exclude/>
		public static readonly Guid guidProjectSubtypeCmdSet;
        /// <exclude/>
        public static readonly Guid guidProjectFactory;
		/// <exclude/>
		public static readonly String guidProjectSubtypeCmdSet_s;
		
		/// <exclude/>
        public static readonly Guid guidOBDELIXPackagePkg;
		/// <exclude/>
        public static readonly Guid guidOBDELIXPackageCmdSet;
		
        // helper arrays
		static OBDELIXConstants()
		{
			Office_PIANames		 = new string[] 
			{
								  "Office, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
								  "Office, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Office, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Office, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };

			//++ Excel
			Excel_PIANames		 = new string[]
			{
								  "Microsoft.Office.Interop.Excel, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.Excel, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.Excel, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.Excel, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- Excel
			
			//++ Word
			Word_PIANames		 = new string[] 
			{
								  "Microsoft.Office.Interop.Word, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.Word, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.Word, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.Word, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- Word

			//++ Outlook
			Outlook_PIANames	  = new string[] 
			{
								  "Microsoft.Office.Interop.Outlook, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.Outlook, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.Outlook, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.Outlook, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- Outlook

			//++ PowerPoint
			PowerPoint_PIANames	  = new string[] 
			{
								  "Microsoft.Office.Interop.PowerPoint, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.PowerPoint, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.PowerPoint, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.PowerPoint, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- PowerPoint

			//++ Access
			Access_PIANames		 = new string[] 
			{
								  "Microsoft.Office.Interop.Access, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.Access, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.Access, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.Access, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- Access

			//++ MSProject
			Project_PIANames	 = new string[] 
			{
								  "Microsoft.Office.Interop.MSProject, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.MSProject, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.MSProject, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.MSProject, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- MSProject

			//++ FrontPage
			FrontPage_PIANames	 = new string[] 
			{
								  "Microsoft.Office.Interop.FrontPage, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.FrontPage, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "",
								  ""
								  };
			//-- FrontPage

			//++ FrontPageEditor
			FrontPageEditor_PIANames = new string[] 
			{
								  "Microsoft.Office.Interop.FrontPageEditor, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.FrontPageEditor, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "",
								  ""
								  };
			//-- FrontPageEditor

			//++ Visio
			Visio_PIANames		 = new string[] 
			{
								  "Microsoft.Office.Interop.Visio, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.Visio, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.Visio, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.Visio, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- Visio

			//++ Publisher
			Publisher_PIANames	 = new string[] 
			{
								  "Microsoft.Office.Interop.Publisher, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.Publisher, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Office.Interop.Publisher, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.Publisher, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- Publisher

			//++ Vbe
			Vbe_PIANames		 = new string[] 
			{
								  "Microsoft.Vbe.Interop, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Vbe.Interop, Version=11.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c",
								  "Microsoft.Vbe.Interop, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Vbe.Interop, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- Vbe

			//++ InfoPath
			InfoPath_PIANames	 = new string[] 
			{
								  "",
								  "",
								  "Microsoft.Office.Interop.InfoPath, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  "Microsoft.Office.Interop.InfoPath, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C"
								  };
			//-- InfoPath

			//++ InfoPathXml
			InfoPathXml_PIANames = new string[] 
			{
								  "",
								  "",
								  "Microsoft.Office.Interop.InfoPath.Xml, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71E9BCE111E9429C",
								  ""
								  };
			//-- InfoPathXml

			DAO_PIANames		 = new string[] 
			{
								  "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "dao, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "Microsoft.Office.Interop.Access.Dao, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c"
								  };
			
			// DAO_PIANames above and this array do not follow that version row. DAO repeats one
			// 10.0.4504.0 name in slots 0 to 2, and only slot 3 names a different assembly,
			// Microsoft.Office.Interop.Access.Dao. ADODB repeats one 7.0.3300.0 name in all four
			// slots. Every slot of both arrays is non-empty, and for them the slot index does not
			// tell which version the name carries.
			ADODB_PIANames		 = new string[] 
			{
								  "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
								  "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
								  "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
								  "ADODB, Version=7.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"
								  };
			
			// Only slot 0 is named, with Version=10.0.4504.0, and slots 1 to 3 are empty strings.
			// The array still keeps four entries, so any slot index valid for the other interop
			// arrays is also in range here.
			OWC_PIANames		 = new string[] 
			{
								  "Microsoft.Office.Interop.Owc, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "",
								  "",
								  ""
								  };
			
			// Same shape as OWC_PIANames: one named slot at index 0 and three empty ones. All
			// eighteen interop name arrays built in this constructor have exactly four entries.
			MSCOMCtl_PIANames	 = new string[] 
			{
								  "mscomctl, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
								  "",
								  "",
								  ""
								  };
			

			// Three names at indexes 0 to 2, written in upper case. This array stands apart from
			// the twelve-entry application arrays below, so its indexes do not line up with
			// theirs. A lookup by text has to match the case as written unless the comparison
			// ignores case.
			obdelixStartModeNames		 = new string[]
			{
								   "FIRSTSTART",
								   "NORMAL",
								   "UNINSTALL"
								   };

			// This array is parallel to obdelixOfficeAppKeys, obdelixOfficeProgIDs and obdelixOfficeIIDs. All
			// four have twelve entries, and index 0 is the "(None)" placeholder, so index 1 means
			// Excel in each. An entry added or moved in one must be added or moved in all.
			obdelixOfficeAppNames	 = new string[] 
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

			// Shorter forms of the display names at the same index. Index 6 is "MS Project"
			// against "Microsoft Project", and indexes 8 "MapPoint", 10 "Publisher" and 11
			// "InfoPath" drop the longer prefixes. Indexes 1 to 5, 7 and 9 are the same text in
			// both arrays, so a name from one array maps to the other only through its index, not
			// by equal text.
			obdelixOfficeAppKeys		 = new string[] 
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

			// Most entries follow the pattern of an application name plus ".Application". Index 6
			// is "MSProject.Application" with no space, unlike its key "MS Project", and index 9
			// is "Visio.InvisibleApp". Index 0 repeats the "(None)" text here and in
			// obdelixOfficeIIDs, so it is neither a ProgID nor a GUID string.
			obdelixOfficeProgIDs		 = new string[] 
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

			// Braced GUID strings, like ExcelID and the other application IDs. RTDUpdateEventID,
			// RtdServerID and the other IDs at the top of the class have no braces, and
			// AssemblyNameID mixes in lower-case hex. Parsed with new Guid, braced and bare forms
			// in either case give equal values; compared as plain strings, braces and case must
			// match.
			obdelixOfficeIIDs		 = new string[] 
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

			//++ GUIDs of the OBDELIX Project package subtype
			guidProjectSubtypePkg	  = new Guid("{A7492E0E-8C46-4a89-BC57-7A427CC08358}");
			// Each new Guid(string) runs during type initialization. A literal that fails to parse
			// throws FormatException, which surfaces as TypeInitializationException on first use
			// of a static field and leaves every static readonly member of the class unusable for
			// that application domain.
			guidProjectSubtypeCmdSet  = new Guid("{A748A1DD-833F-4b22-AB12-387255C94E47}");
            // Unlike the subtype command set, this Guid has no string twin, so only its Guid form
            // exists in this class.
            guidProjectFactory		  = new Guid("{A8B742B4-B0C1-4d18-B6AF-05C8D041A315}");
			// Same GUID text as guidProjectSubtypeCmdSet two lines up, kept as a string, so the
			// two have to be changed together. Guid.ToString() with no format gives lower case
			// without braces, so its result does not equal this braced mixed-case text under an
			// ordinal comparison.
			guidProjectSubtypeCmdSet_s = "{A748A1DD-833F-4b22-AB12-387255C94E47}";
            
			//++ GUIDs of the OBDELIX VSPackage and its CommandSet
            guidOBDELIXPackagePkg	  = new Guid("{AB5650F5-43B0-45fb-A9E4-6183C3618939}");
            // This pair is separate from the project subtype pair above. The seven cmdid constants
            // run from 0x800 (2048) to 0x806 (2054) with no gap, and no field in this class ties
            // them to either command-set Guid.
            guidOBDELIXPackageCmdSet  = new Guid("{A495A3C6-5EB9-45a6-922B-B4420D5AC04E}");
		}
	}
}
