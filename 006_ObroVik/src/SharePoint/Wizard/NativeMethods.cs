using System;
using System.Globalization;
using System.Windows.Forms;

namespace ObroVik.SharePoint.Wizard
{
    /// <summary>
    /// String and error helpers of the wizard: comparisons ignore case under the invariant
    /// culture, and errors are shown to the user in a message box.
    /// </summary>
    internal class NativeMethods
    {
        public static bool CompareOBDELIXStrings(string str1, string str2)
        {
            return ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(str1, str2);
        }

        public static int IndexOfOBDELIXString(string source, string value)
        {
            return IndexOfOBDELIXString(source, 0, value);
        }

        public static int IndexOfOBDELIXString(string source, int startIndex, string value)
        {
            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(source, value, startIndex, CompareOptions.IgnoreCase);
        }

        public static string ToUpperOBDELIXString(string str)
        {
            return str.ToUpper(CultureInfo.InvariantCulture);
        }

        public static void DoError(IWin32Window owner, Exception e)
        {
            MessageBox.Show(owner, e.Message, "Ribbon Designer for SharePoint", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
