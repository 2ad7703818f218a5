/*
 * Supplies a fixed drop-down of registration ids for the property grid. It holds list entries
 * written as "Name = number", bare file extensions, and content type entries written as "Name =
 * 0x…", with a dashed line between the groups. The list does not depend on the context argument.
 * Because the list is non-exclusive, ConvertFrom takes any non-empty string: a picked "Name = id"
 * entry gives its id, other text (a typed id, a file type, or the dashed text if a separator is
 * chosen) is returned whole. A private helper sorts a raw id string into list, file type or content
 * type by its form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Design
{
    /// <summary>
    /// Provides the standard registration ids for list types, file types and content types.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXRegistrationIdConverter : TypeConverter
    {
        /// <summary>
        /// The checks run in order. "*" or a "0x" prefix means content type, a leading "." means
        /// file type, and text that parses as a 32-bit integer means list. Anything else, or null
        /// or empty, gives None. Examples: "0x0101" gives ContentType, ".docx" gives FileType,
        /// "101" gives List and "abc" gives None.
        /// </summary>
        private ALLEDEXRegistrationTypes GetRegistrationTypeFromItemType(String itemType)
        {
            if (!String.IsNullOrEmpty(itemType))
            {
                if (itemType == "*" || itemType.StartsWith("0x"))
                    return ALLEDEXRegistrationTypes.ContentType;
                else if (itemType.StartsWith("."))
                    return ALLEDEXRegistrationTypes.FileType;
                int res;
                // Int32.TryParse with no style argument allows surrounding whitespace and a
                // leading sign, so " -5 " is classed as a list. A number beyond the Int32 range
                // fails to parse and falls through to None.
                if (Int32.TryParse(itemType, out res))
                    return ALLEDEXRegistrationTypes.List;
            }
            return ALLEDEXRegistrationTypes.None;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Gets a collection that contains the set of standard values for the data type.
        /// </summary>
        /// <param name="context">context.</param>
        /// <returns>table of standard values.</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A new list is built on every call, so no caller shares or changes another caller's
            // collection. The order of the Add calls is the order of the values in the collection.
            List<string> values = new List<string>();

            // Each list entry is a display name, " = ", then a decimal id; ConvertFrom keeps the id.
            values.Add("GenericList = 100");
            values.Add("GenericLibrary = 101");
            values.Add("SurveysList = 102");
            values.Add("LinksList = 103");
            values.Add("AnnouncementsList = 104");
            values.Add("ContactsList = 105");
            values.Add("Events = 106");
            values.Add("TasksList = 107");
            values.Add("DiscussionsList = 108");
            values.Add("PictureLibrary = 109");
            values.Add("DataSourceLibrary = 110");
            values.Add("SiteTemplateGallery = 111");
            values.Add("UserInformationList = 112");
            values.Add("WebPartGallery = 113");
            values.Add("ListTemplateGallery = 114");
            values.Add("XmlFormLibrary = 115");
            values.Add("MasterPagesGallery = 116");
            values.Add("NoCodeWorkflowLibrary = 117");
            values.Add("WorkflowProcessLibrary = 118");
            values.Add("WikiPageLibrary = 119");
            values.Add("GridList = 120");
            values.Add("DataConnectionLibrary = 130");
            values.Add("WorkflowHistory = 140");
            values.Add("GanttTasks = 150");
            values.Add("MeetingSeries = 200");
            values.Add("MeetingAgenda = 201");
            values.Add("MeetingAttendees = 202");
            values.Add("MeetingDecisions = 204");
            values.Add("MeetingObjectives = 207");
            values.Add("MeetingTextBox = 210");
            values.Add("MeetingThingsToBring = 211");
            values.Add("MeetingWorkspacePages = 212");
            values.Add("PortalSites = 300");
            values.Add("BlogPosts = 301");
            values.Add("BlogComments = 302");
            values.Add("BlogCategories = 303");
            values.Add("IssuesList = 1100");
            values.Add("AdministratorTasks = 1200");
            values.Add("PersonalDocumentLibrary = 2002");
            values.Add("PrivateDocumentLibrary = 2003");
            // The separator is an ordinary value, not a disabled row. Nothing in ConvertFrom
            // rejects it.
            values.Add("------------");
            // File type entries are bare extensions with no leading dot or name part.
            values.Add("docx");
            values.Add("xlsx");
            values.Add("pptx");
            values.Add("------------");
            // Each content type entry is a display name, " = ", then a hexadecimal id starting
            // with "0x". Several ids begin with the id of an earlier entry; for example, Form's
            // 0x010101 starts with Document's 0x0101.
            values.Add("Item = 0x01");
            values.Add("Document = 0x0101");
            values.Add("Event = 0x0102");
            values.Add("Issue = 0x0103");
            values.Add("Announcement = 0x0104");
            values.Add("Link = 0x0105");
            values.Add("Contact = 0x0106");
            values.Add("Message = 0x0107");
            values.Add("Task = 0x0108");
            values.Add("Workflow History = 0x0109");
            values.Add("Post = 0x0110");
            values.Add("Comment = 0x0111");
            values.Add("East Asia Contact = 0x0116");
            values.Add("Folder = 0x0120");
            values.Add("List View Style = 0x010100734778F2B7DF462491FC91844AE431CF");
            values.Add("Form = 0x010101");
            values.Add("Picture = 0x010102");
            values.Add("Master Page = 0x010105");
            values.Add("Wiki Page = 0x010108");
            values.Add("Basic Page = 0x010109");
            values.Add("Web Part Page = 0x01010901");
            values.Add("Link to a Document = 0x01010A");
            values.Add("Dublin Core Columns = 0x01010B");
            values.Add("Discussion = 0x012002");
            values.Add("Summary Task = 0x012004");
            values.Add("Circulation = 0x01000F389E14C9CE4CE486270B9D4713A5D6");
            values.Add("New Word = 0x010018F21907ED4E401CB4F14422ABC65304");
            values.Add("Resource = 0x01004C9F4486FBF54864A7B0A33D02AD19B1");
            values.Add("Official Notice = 0x01007CE30DD1206047728BAFD1C39A850120");
            values.Add("Phone Call Memo = 0x0100807FBAC5EB8A4653B8D24775195B5463");
            values.Add("Holiday = 0x01009BE2AB5291BF4C1A986910BD278E4F18");
            values.Add("What's New Notification = 0x0100A2CA87FF01B442AD93F37CD7DD0943EB");
            values.Add("Timecard = 0x0100C30DDA8EDB2E434EA22D793D9EE42058");
            values.Add("Resource Group = 0x0100CA13F2F8D61541B180952DFB25E3E8E4");
            values.Add("Users = 0x0100FBEEE6F0C500489B99CDA6BB16C398F7");
            values.Add("Event = 0x0102");
            values.Add("Reservations = 0x0102004F51EFDEA49C49668EF9C6744C8CF87D");
            values.Add("Schedule and Reservations = 0x01020072BB2A38F0DB49C3A96CF4FA85529956");
            values.Add("Schedule = 0x0102007DBDC1392EAF4EBBBF99E41D8922B264");
            values.Add("Issue = 0x0103");
            values.Add("Announcement = 0x0104");
            values.Add("Link = 0x0105");
            values.Add("Contact = 0x0106");
            values.Add("Message = 0x0107");
            values.Add("Task = 0x0108");
            values.Add("Post = 0x0110");
            values.Add("Comment = 0x0111");
            values.Add("East Asia Contact = 0x0116");
            values.Add("Unknown Document Type = 0x010104");

            // The collection wraps the list as built, separators included.
            return new StandardValuesCollection(values);
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if this converter can convert an object from a certain status.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="sourceType">source Type.</param>
        /// <returns>can convert or not.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Allowing String as a source lets the grid send typed or picked text to ConvertFrom.
            return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if this converter can convert an object from a certain status.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="destinationType">target Type.</param>
        /// <returns>can convert or not.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(String)) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Converts an object (from string).
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="culture">Culture info.</param>
        /// <param name="value">object.</param>
        /// <returns>converted object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Non-string input is handed to the base TypeConverter. An empty string becomes null.
            // A picked "Name = id" entry gives its id; any other string, including one not in the
            // list, comes back unchanged.
            if (value != null)
            {
                String strValue = value as String;

                if (strValue == null)
                {
                    return base.ConvertFrom(context, culture, value);
                }
                else if (strValue.Length == 0)
                {
                    return null;
                }
                else if (strValue.Contains(" = "))
                {
                    return strValue.Substring(strValue.LastIndexOf(" = ") + 3);
                }
            }
            return value;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Converts an object.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="culture">Culture info.</param>
        /// <param name="value">object.</param>
        /// <param name="destinationType">target Type.</param>
        /// <returns>converted object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(String))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            // A null value is shown as an empty string. Any other value is returned as it is
            // rather than converted with ToString.
            return value == null ? String.Empty : value;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if the <see cref="StandardValuesCollection">standard values</see> returned from <see cref="GetStandardValues"/>.
        /// Is an exclusive list or not.
        /// </summary>
        /// <param name="context">context.</param>
        /// <returns>Does the <see cref="StandardValuesCollection"/> returned from <see cref="GetStandardValues"/>
        /// constitute an exclusive list of values?</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning false lets the user type an id that is not in the list, such as a custom
            // content type id.
            return false;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if this converter supports a standard set of values that can be picked from a choice list using context.
        /// </summary>
        /// <param name="context">context.</param>
        /// <returns>Does this converter support a standard set of values that can be picked from a choice list?</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true asks the grid to show the drop-down built by GetStandardValues.
            return true;
        }
    }

}
