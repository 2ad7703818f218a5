/*
 * Keeps the named message boxes and the responses users chose to save for them (for the life of
 * the process).
 */
using System.Collections.Generic;

namespace ObroVik.Design
{
    internal static class MessageBoxExManager
    {
        private static Dictionary<string, MessageBoxEx> messageBoxes = new Dictionary<string, MessageBoxEx>();
        private static Dictionary<string, string> savedResponses = new Dictionary<string, string>();

        /// <summary>
        /// A new box under the name; a box already there under it is replaced.
        /// </summary>
        public static MessageBoxEx CreateMessageBox(string name)
        {
            MessageBoxEx messageBox = new MessageBoxEx(name);
            if (name != null)
            {
                DeleteMessageBox(name);
                messageBoxes[name] = messageBox;
            }
            return messageBox;
        }

        public static void DeleteMessageBox(string name)
        {
            MessageBoxEx messageBox;
            if (name != null && messageBoxes.TryGetValue(name, out messageBox))
            {
                messageBoxes.Remove(name);
                messageBox.Dispose();
            }
        }

        internal static bool TryGetSavedResponse(string name, out string response)
        {
            return savedResponses.TryGetValue(name, out response);
        }

        internal static void SetSavedResponse(string name, string response)
        {
            savedResponses[name] = response;
        }
    }
}
