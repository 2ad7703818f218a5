/*
 * The part of SPModuleDesigner that hooks Visual Studio's events: the Cut, Copy, Paste and Delete
 * commands (passed to the visual designer while this module is the active document) and the
 * document/window events that wait for the module's code document to open.
 */
using System;
using EnvDTE;

namespace ObroVik.SharePoint.Design
{
    public partial class SPModuleDesigner
    {
        /// <summary>
        /// The standard command set (VSStd97) and the ids of its Cut, Copy, Paste and Delete
        /// commands.
        /// </summary>
        private const string StandardCommandSet97 = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}";
        private const int cmdidCut = 16;
        private const int cmdidCopy = 15;
        private const int cmdidPaste = 26;
        private const int cmdidDelete = 17;

        private DocumentEvents documentEvents;
        private WindowEvents windowEvents;

        private void ConnectToEditCommands()
        {
            this.GetDTE();
            EnvDTE.DTE dte = this.dteObj as EnvDTE.DTE;
            if (dte == null)
                return;

            this.cutEvent = dte.Events.get_CommandEvents(StandardCommandSet97, cmdidCut);
            this.cutEvent.BeforeExecute += new _dispCommandEvents_BeforeExecuteEventHandler(this.CutBeforeExecute);
            this.copyEvent = dte.Events.get_CommandEvents(StandardCommandSet97, cmdidCopy);
            this.copyEvent.BeforeExecute += new _dispCommandEvents_BeforeExecuteEventHandler(this.CopyBeforeExecute);
            this.pasteEvent = dte.Events.get_CommandEvents(StandardCommandSet97, cmdidPaste);
            this.pasteEvent.BeforeExecute += new _dispCommandEvents_BeforeExecuteEventHandler(this.PasteBeforeExecute);
            this.deleteEvent = dte.Events.get_CommandEvents(StandardCommandSet97, cmdidDelete);
            this.deleteEvent.BeforeExecute += new _dispCommandEvents_BeforeExecuteEventHandler(this.DeleteBeforeExecute);
        }

        private void DisconnectEditCommands()
        {
            if (this.cutEvent != null)
                this.cutEvent.BeforeExecute -= new _dispCommandEvents_BeforeExecuteEventHandler(this.CutBeforeExecute);
            if (this.copyEvent != null)
                this.copyEvent.BeforeExecute -= new _dispCommandEvents_BeforeExecuteEventHandler(this.CopyBeforeExecute);
            if (this.pasteEvent != null)
                this.pasteEvent.BeforeExecute -= new _dispCommandEvents_BeforeExecuteEventHandler(this.PasteBeforeExecute);
            if (this.deleteEvent != null)
                this.deleteEvent.BeforeExecute -= new _dispCommandEvents_BeforeExecuteEventHandler(this.DeleteBeforeExecute);
            this.cutEvent = null;
            this.copyEvent = null;
            this.pasteEvent = null;
            this.deleteEvent = null;
            this.UninstallDocumentEvents();
        }

        /// <summary>
        /// Waits for the item's document to open (or its window to be activated); the handlers then
        /// add the sandbox comment for newValue and call UninstallDocumentEvents.
        /// </summary>
        private void InstallDocumentEvents(ProjectItem item)
        {
            this.UninstallDocumentEvents();
            this.selectedItem = item;
            EnvDTE.DTE dte = item.DTE;
            if (dte == null)
                return;
            this.documentEvents = dte.Events.get_DocumentEvents(null);
            this.documentEvents.DocumentOpened += new _dispDocumentEvents_DocumentOpenedEventHandler(this.SPModuleDesigner_DocumentOpened);
            this.windowEvents = dte.Events.get_WindowEvents(null);
            this.windowEvents.WindowActivated += new _dispWindowEvents_WindowActivatedEventHandler(this.SPModuleDesigner_WindowActivated);
        }

        private void UninstallDocumentEvents()
        {
            if (this.documentEvents != null)
                this.documentEvents.DocumentOpened -= new _dispDocumentEvents_DocumentOpenedEventHandler(this.SPModuleDesigner_DocumentOpened);
            if (this.windowEvents != null)
                this.windowEvents.WindowActivated -= new _dispWindowEvents_WindowActivatedEventHandler(this.SPModuleDesigner_WindowActivated);
            this.documentEvents = null;
            this.windowEvents = null;
        }
    }
}
