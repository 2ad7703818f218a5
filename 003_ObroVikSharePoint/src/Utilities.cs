/*
 * Static helpers for ribbon and registration code: a case-insensitive comparison that uses a
 * shared culture field, a mapping from control display mode to ribbon size name, classification of
 * an item-type string into a registration type, and translation of known list and content type
 * names into id strings. GetIdFromItemType returns a numeric string, a "0x"-prefixed string or its
 * input unchanged, and GetRegistrationTypeFromItemType tells those shapes apart, so the output of
 * the first can be passed to the second. ALLEDEXContextNamesCollection.IndexOfString uses the
 * comparison helper for its lookups.
 */
using System;
using System.Data;
using System.Linq;
using ObroVik.SharePoint;

namespace ObroVik.SharePoint {
    internal class Utilities {
        /// <summary>
        /// Returns true when the strings are equal ignoring case under OBDELIXCultureInfo; two
        /// nulls compare equal, while null and an empty string do not.
        /// </summary>
        public static bool CompareOBDELIXStrings(string str1, string str2) {
            if (string.Compare(str1, str2, true, OBDELIXCultureInfo) == 0) return true;
            else return false;
        }

        /// <summary>
        /// Classifies an item-type string by its shape, checking the tests in a fixed order; a
        /// string that passes none of them, or is null or empty, yields None.
        /// </summary>
        public static ALLEDEXRegistrationTypes GetRegistrationTypeFromItemType(string itemType) {
            if (!string.IsNullOrEmpty(itemType)) {
                // A "0x" prefix marks a content type id; the prefix test comes first, and such a
                // string would never pass the integer parse below anyway.
                if (itemType.StartsWith("0x")) {
                    return ALLEDEXRegistrationTypes.ContentType;
                }
                // A leading dot marks a file extension such as .docx.
                if (itemType.StartsWith(".")) {
                    return ALLEDEXRegistrationTypes.FileType;
                }
                // A braced value of exactly 38 characters, the length of a GUID in braces, yields
                // ProgId; only the braces and the length are checked, not the characters in
                // between.
                if (itemType.StartsWith("{") && itemType.EndsWith("}") && itemType.Length == 38) {
                    return ALLEDEXRegistrationTypes.ProgId;
                }
                int list;
                // Any value int.TryParse accepts counts as a list id, so "101", "-5" and " 101 "
                // with spaces around it all yield List, while "101a" or a number too large for int
                // yields None.
                if (int.TryParse(itemType, out list)) return ALLEDEXRegistrationTypes.List;
            }
            return ALLEDEXRegistrationTypes.None;
        }

        /// <summary>
        /// Maps a display mode to the ribbon size word: 16-pixel image only gives Small, 16-pixel
        /// image with caption gives Medium, 32-pixel image with caption gives Large, and caption
        /// only gives Menu.
        /// </summary>
        public static string GetRibbonDisplayMode(ALLEDEXControlDisplayMode controlMode) {
            switch (controlMode) {
                case ALLEDEXControlDisplayMode.Image16Only:
                    return "Small";
                case ALLEDEXControlDisplayMode.Image16AndCaption:
                    return "Medium";
                case ALLEDEXControlDisplayMode.Image32AndCaption:
                    return "Large";
                case ALLEDEXControlDisplayMode.CaptionOnly:
                    return "Menu";
                default:
                    // Any other mode yields an empty string, which callers have to handle.
                    return string.Empty;
            }
        }

        /// <summary>
        /// This field is public and static and not readonly, so reassigning it changes how
        /// CompareOBDELIXStrings behaves everywhere.
        /// </summary>
        public static System.Globalization.CultureInfo OBDELIXCultureInfo = System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>
        /// Translates a known list template name into its numeric id string, or a known content
        /// type name into its "0x" id. Matching is exact and case-sensitive, so genericlist is not
        /// found, and Events and Event, or WorkflowHistory and Workflow History, are different keys
        /// with different results.
        /// </summary>
        public static string GetIdFromItemType(string itemType) {
            switch (itemType) {
                //http://msdn.microsoft.com/en-us/library/modcollab.ilistcontenttypehandler.list.list_members(v=office.12).aspx
                //List type
                case "GenericList":
                    // Each list template name maps to a decimal string, which
                    // GetRegistrationTypeFromItemType classifies as List.
                    return "100";
                case "GenericLibrary":
                    return "101";
                case "SurveysList":
                    return "102";
                case "LinksList":
                    return "103";
                case "AnnouncementsList":
                    return "104";
                case "ContactsList":
                    return "105";
                case "Events":
                    return "106";
                case "TasksList":
                    return "107";
                case "DiscussionsList":
                    return "108";
                case "PictureLibrary":
                    return "109";
                case "DataSourceLibrary":
                    return "110";
                case "SiteTemplateGallery":
                    return "111";
                case "UserInformationList":
                    return "112";
                case "WebPartGallery":
                    return "113";
                case "ListTemplateGallery":
                    return "114";
                case "XmlFormLibrary":
                    return "115";
                case "MasterPagesGallery":
                    return "116";
                case "NoCodeWorkflowLibrary":
                    return "117";
                case "WorkflowProcessLibrary":
                    return "118";
                case "WikiPageLibrary":
                    return "119";
                case "GridList":
                    return "120";
                case "DataConnectionLibrary":
                    return "130";
                case "WorkflowHistory":
                    return "140";
                case "GanttTasks":
                    return "150";
                case "MeetingSeries":
                    return "200";
                case "MeetingAgenda":
                    return "201";
                case "MeetingAttendees":
                    return "202";
                case "MeetingDecisions":
                    return "204";
                case "MeetingObjectives":
                    return "207";
                case "MeetingTextBox":
                    return "210";
                case "MeetingThingsToBring":
                    return "211";
                case "MeetingWorkspacePages":
                    return "212";
                case "PortalSites":
                    return "300";
                case "BlogPosts":
                    return "301";
                case "BlogComments":
                    return "302";
                case "BlogCategories":
                    return "303";
                case "IssuesList":
                    return "1100";
                case "AdministratorTasks":
                    return "1200";
                case "PersonalDocumentLibrary":
                    return "2002";
                case "PrivateDocumentLibrary":
                    return "2003";
                //Content type from http://msdn.microsoft.com/en-us/library/microsoft.sharepoint.spbuiltincontenttypeid(v=office.12).aspx
                case "System":
                    // "0x" alone is the shortest id here and still starts with "0x", so it
                    // classifies as ContentType.
                    return "0x";
                case "Health Analyzer Rule Definition":
                    return "0x01003A8AA7A4F53046158C5ABD98036A01D5";
                case "Health Analyzer Report":
                    return "0x0100F95DB3A97E8046B58C6A54FB31F2BD46";
                case "Office Data Connection File":
                    return "0x010100629D00608F814DD6AC8A86903AEE72AA";
                case "Universal Data Connection File":
                    return "0x010100B4CBD48E029A4AD8B62CB0E41868F2B0";
                case "User Workflow Document":
                    return "0x010107";
                case "Workflow Task":
                    return "0x010801";
                case "Administrative Task":
                    return "0x010802";
                case "Workflow History":
                    return "0x0109";
                case "Person":
                    return "0x010A";
                case "SharePointGroup":
                    return "0x010B";
                case "DomainGroup":
                    return "0x010C";
                case "RootOfList":
                    return "0x012001";
                case "Document Collection Folder":
                    return "0x0120D5";
                case "Document":
                    return "0x0101";
                case "List View Style":
                    return "0x010100734778F2B7DF462491FC91844AE431CF";
                case "Form":
                    return "0x010101";
                case "Picture":
                    return "0x010102";
                case "Master Page":
                    return "0x010105";
                case "Wiki Page":
                    return "0x010108";
                case "Basic Page":
                    return "0x010109";
                case "Web Part Page":
                    return "0x01010901";
                case "Link to a Document":
                    return "0x01010A";
                case "Dublin Core Columns":
                    return "0x01010B";
                case "Folder":
                    return "0x0120";
                case "Discussion":
                    return "0x012002";
                case "Summary Task":
                    return "0x012004";
                case "Circulation":
                    return "0x01000F389E14C9CE4CE486270B9D4713A5D6";
                case "New Word":
                    return "0x010018F21907ED4E401CB4F14422ABC65304";
                case "Resource":
                    return "0x01004C9F4486FBF54864A7B0A33D02AD19B1";
                case "Official Notice":
                    return "0x01007CE30DD1206047728BAFD1C39A850120";
                case "Phone Call Memo":
                    return "0x0100807FBAC5EB8A4653B8D24775195B5463";
                case "Holiday":
                    return "0x01009BE2AB5291BF4C1A986910BD278E4F18";
                case "What's New Notification":
                    return "0x0100A2CA87FF01B442AD93F37CD7DD0943EB";
                case "Timecard":
                    return "0x0100C30DDA8EDB2E434EA22D793D9EE42058";
                case "Resource Group":
                    return "0x0100CA13F2F8D61541B180952DFB25E3E8E4";
                case "Users":
                    return "0x0100FBEEE6F0C500489B99CDA6BB16C398F7";
                case "Item":
                    // Most other content type ids start with this value, followed by more hex
                    // digits, for example Document.
                    return "0x01";
                case "Event":
                    return "0x0102";
                case "Issue":
                    return "0x0103";
                case "Announcement":
                    return "0x0104";
                case "Link":
                    return "0x0105";
                case "Contact":
                    return "0x0106";
                case "Message":
                    return "0x0107";
                case "Task":
                    return "0x0108";
                case "Post":
                    return "0x0110";
                case "Comment":
                    return "0x0111";
                case "East Asia Contact":
                    return "0x0116";
                case "Reservations":
                    return "0x0102004F51EFDEA49C49668EF9C6744C8CF87D";
                case "Schedule and Reservations":
                    return "0x01020072BB2A38F0DB49C3A96CF4FA85529956";
                case "Schedule":
                    return "0x0102007DBDC1392EAF4EBBBF99E41D8922B264";
                case "Unknown Document Type":
                    return "0x010104";
                default:
                    // Unknown names, and null, are returned as given, so a value that is already
                    // an id, such as 101 or 0x0101, passes through unchanged.
                    return itemType;
            }
        }
    }
}
