// A stand-in for Visual Studio's automation model (EnvDTE), not the real thing: the text editor part that the
// ribbon designer calls on a project's files (a .js file's document, its text, edit points and the caret) and the
// events it listens to. A file opened through ProjectItem.Open gets a document whose text is held in memory until
// the document is saved; an edit point counts a line break as one character, as Visual Studio's does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using EnvDTE;

namespace WizardHost
{
    public partial class DteStandIn
    {
        private readonly EventsStandIn events = new EventsStandIn();
        public Events Events { get { return events; } }
        internal EventsStandIn EventSource { get { return events; } }
    }

    public partial class ProjectItemStandIn
    {
        private DocumentStandIn document;

        /// <summary>The open document of the file, or null while it is not open.</summary>
        public Document Document { get { return document; } }

        /// <summary>Opens the file's document (once), which raises DocumentOpened.</summary>
        internal void OpenDocument()
        {
            if (document != null)
                return;
            document = new DocumentStandIn(this, project.Dte);
            project.Dte.EventSource.RaiseDocumentOpened(document);
        }
    }

    public partial class WindowStandIn
    {
        public Document Document { get { return ProjectItem == null ? null : ProjectItem.Document; } }
    }

    /// <summary>An open file: its text and whether it may be edited.</summary>
    public partial class DocumentStandIn : Document
    {
        private readonly ProjectItemStandIn item;
        private readonly DteStandIn dte;
        private readonly TextDocumentStandIn text;

        internal DocumentStandIn(ProjectItemStandIn item, DteStandIn dte)
        {
            this.item = item;
            this.dte = dte;
            FullName = item.get_FileNames(1);
            text = new TextDocumentStandIn(this, File.Exists(FullName) ? File.ReadAllText(FullName) : string.Empty);
        }

        public DTE DTE { get { return dte; } }
        public string FullName { get; private set; }
        public string Name { get { return System.IO.Path.GetFileName(FullName); } }
        public bool ReadOnly { get; set; }
        public ProjectItem ProjectItem { get { return item; } }
        public TextDocumentStandIn TextDocument { get { return text; } }

        /// <summary>The text model of the document ("TextDocument"); null for any other model.</summary>
        public object Object(string ModelKind) { return ModelKind == "TextDocument" ? text : null; }

        /// <summary>Brings the document's window to the front: it is shown and WindowActivated is raised.</summary>
        public void Activate()
        {
            dte.OpenedFiles.Add(FullName);
            dte.EventSource.RaiseWindowActivated(new WindowStandIn(dte, IntPtr.Zero, Name, item), null);
        }

        /// <summary>Writes the text to the file (or to the given name).</summary>
        public vsSaveStatus Save(string FileName)
        {
            File.WriteAllText(string.IsNullOrEmpty(FileName) ? FullName : FileName, text.Text);
            return vsSaveStatus.vsSaveSucceeded;
        }
    }

    /// <summary>The text of a document, with the caret (Selection). The text keeps "\n" line breaks and gives "\r\n".</summary>
    public partial class TextDocumentStandIn : TextDocument
    {
        private readonly DocumentStandIn document;
        internal readonly StringBuilder Buffer;
        private readonly TextSelectionStandIn selection;

        internal TextDocumentStandIn(DocumentStandIn document, string text)
        {
            this.document = document;
            Buffer = new StringBuilder(text.Replace("\r\n", "\n"));
            selection = new TextSelectionStandIn(this);
        }

        /// <summary>The whole text, with "\r\n" line breaks.</summary>
        public string Text { get { return Buffer.ToString().Replace("\n", "\r\n"); } }

        public DTE DTE { get { return document.DTE; } }
        public Document Parent { get { return document; } }
        public TextSelection Selection { get { return selection; } }
        public TextSelectionStandIn Caret { get { return selection; } }
        public TextPoint StartPoint { get { return new EditPointStandIn(this, 0); } }
        public TextPoint EndPoint { get { return new EditPointStandIn(this, Buffer.Length); } }

        public EditPoint CreateEditPoint(TextPoint TextPoint)
        {
            return new EditPointStandIn(this, TextPoint == null ? 0 : TextPoint.AbsoluteCharOffset - 1);
        }

        /// <summary>The position of the start of a line (1-based).</summary>
        internal int LineStart(int line)
        {
            int position = 0;
            for (int i = 1; i < line; i++)
            {
                int next = Buffer.ToString().IndexOf('\n', position);
                if (next < 0)
                    return Buffer.Length;
                position = next + 1;
            }
            return position;
        }

        internal int LineOf(int position)
        {
            int line = 1;
            for (int i = 0; i < position && i < Buffer.Length; i++)
                if (Buffer[i] == '\n')
                    line++;
            return line;
        }

        internal int LineEnd(int position)
        {
            int end = Buffer.ToString().IndexOf('\n', position);
            return end < 0 ? Buffer.Length : end;
        }
    }

    /// <summary>A position in a document's text that moves, finds, reads, inserts and deletes.</summary>
    public partial class EditPointStandIn : EditPoint
    {
        private readonly TextDocumentStandIn text;
        private int position;

        internal EditPointStandIn(TextDocumentStandIn text, int position)
        {
            this.text = text;
            this.position = Math.Max(0, Math.Min(position, text.Buffer.Length));
        }

        private string All { get { return text.Buffer.ToString(); } }
        private static bool IsWordChar(char c) { return char.IsLetterOrDigit(c) || c == '_'; }

        public DTE DTE { get { return text.DTE; } }
        public TextDocument Parent { get { return text; } }
        public int Line { get { return text.LineOf(position); } }
        public int LineCharOffset { get { return position - text.LineStart(Line) + 1; } }
        public int AbsoluteCharOffset { get { return position + 1; } }
        public bool AtEndOfDocument { get { return position >= text.Buffer.Length; } }
        public bool AtStartOfDocument { get { return position == 0; } }
        public int LineLength { get { return text.LineEnd(position) - text.LineStart(Line); } }

        public EditPoint CreateEditPoint() { return new EditPointStandIn(text, position); }
        public void StartOfDocument() { position = 0; }
        public void EndOfDocument() { position = text.Buffer.Length; }
        public void MoveToAbsoluteOffset(int Offset) { position = Math.Max(0, Math.Min(Offset - 1, text.Buffer.Length)); }

        public void MoveToLineAndOffset(int Line, int Offset)
        {
            int start = text.LineStart(Line);
            position = Math.Min(start + Offset - 1, text.LineEnd(start));
        }

        /// <summary>Down a line, keeping the column where the line is long enough; on the last line, to its end.</summary>
        public void LineDown(int Count)
        {
            for (int i = 0; i < Count; i++)
            {
                int column = position - text.LineStart(Line);
                int end = text.LineEnd(position);
                if (end >= text.Buffer.Length)
                {
                    position = end;
                    return;
                }
                position = Math.Min(end + 1 + column, text.LineEnd(end + 1));
            }
        }

        /// <summary>To the start of the next word: past the word (or the one punctuation mark) here, then past blanks.</summary>
        public void WordRight(int Count)
        {
            string all = All;
            for (int i = 0; i < Count && position < all.Length; i++)
            {
                if (IsWordChar(all[position]))
                    while (position < all.Length && IsWordChar(all[position]))
                        position++;
                else
                    position++;
                while (position < all.Length && (all[position] == ' ' || all[position] == '\t'))
                    position++;
            }
        }

        /// <summary>Lines Start to ExclusiveEnd - 1, joined by "\r\n".</summary>
        public string GetLines(int Start, int ExclusiveEnd)
        {
            List<string> lines = new List<string>();
            for (int line = Start; line < ExclusiveEnd; line++)
            {
                int start = text.LineStart(line);
                lines.Add(All.Substring(start, text.LineEnd(start) - start));
            }
            return string.Join("\r\n", lines.ToArray());
        }

        /// <summary>The text from here to a point, or of a number of characters.</summary>
        public string GetText(object PointOrCount)
        {
            int end = PointOrCount is TextPoint ? ((TextPoint)PointOrCount).AbsoluteCharOffset - 1 : position + Convert.ToInt32(PointOrCount);
            end = Math.Max(0, Math.Min(end, text.Buffer.Length));
            return All.Substring(Math.Min(position, end), Math.Abs(end - position)).Replace("\n", "\r\n");
        }

        /// <summary>Inserts the text here; the point moves past it.</summary>
        public void Insert(string Text)
        {
            string inserted = Text.Replace("\r\n", "\n");
            text.Buffer.Insert(position, inserted);
            position += inserted.Length;
        }

        /// <summary>Deletes the text from here to a point, or a number of characters (backwards when negative).</summary>
        public void Delete(object PointOrCount)
        {
            int end = PointOrCount is TextPoint ? ((TextPoint)PointOrCount).AbsoluteCharOffset - 1 : position + Convert.ToInt32(PointOrCount);
            end = Math.Max(0, Math.Min(end, text.Buffer.Length));
            int start = Math.Min(position, end);
            text.Buffer.Remove(start, Math.Abs(end - position));
            position = start;
        }

        /// <summary>
        /// Finds the pattern from here on (a regular expression with vsFindOptionsRegularExpression, else the text;
        /// case-sensitive with vsFindOptionsMatchCase; whole words with vsFindOptionsMatchWholeWord). When found, the
        /// point moves to the match and EndPoint is set to its end; otherwise nothing moves.
        /// </summary>
        public bool FindPattern(string Pattern, int vsFindOptionsValue, ref EditPoint EndPoint, ref TextRanges Tags)
        {
            vsFindOptions options = (vsFindOptions)vsFindOptionsValue;
            string expression = (options & vsFindOptions.vsFindOptionsRegularExpression) != 0 ? Pattern : Regex.Escape(Pattern);
            if ((options & vsFindOptions.vsFindOptionsMatchWholeWord) != 0)
                expression = @"(?<![\w])" + expression + @"(?![\w])";
            RegexOptions regexOptions = (options & vsFindOptions.vsFindOptionsMatchCase) != 0 ? RegexOptions.None : RegexOptions.IgnoreCase;
            Match match = new Regex(expression, regexOptions).Match(All, position);
            if (!match.Success)
                return false;
            position = match.Index;
            EndPoint = new EditPointStandIn(text, match.Index + match.Length);
            return true;
        }

        /// <summary>Re-indents the lines from here to the point as an editor would: nothing to change in a stand-in's plain text.</summary>
        public void SmartFormat(TextPoint Point) { }
    }

    /// <summary>The caret of a document.</summary>
    public partial class TextSelectionStandIn : TextSelection
    {
        private readonly TextDocumentStandIn text;
        internal TextSelectionStandIn(TextDocumentStandIn text) { this.text = text; CurrentLine = 1; CurrentColumn = 1; }

        public DTE DTE { get { return text.DTE; } }
        public TextDocument Parent { get { return text; } }
        public int CurrentLine { get; private set; }
        public int CurrentColumn { get; private set; }

        public void MoveToLineAndOffset(int Line, int Offset, bool Extend)
        {
            CurrentLine = Line;
            CurrentColumn = Offset;
        }
    }

    /// <summary>The environment's events: one source for documents and windows, one per command.</summary>
    public partial class EventsStandIn : Events
    {
        private readonly DocumentEventsStandIn documentEvents = new DocumentEventsStandIn();
        private readonly WindowEventsStandIn windowEvents = new WindowEventsStandIn();
        private readonly Dictionary<string, CommandEventsStandIn> commandEvents = new Dictionary<string, CommandEventsStandIn>();

        public DocumentEvents get_DocumentEvents(Document Document) { return documentEvents; }
        public WindowEvents get_WindowEvents(Window WindowFilter) { return windowEvents; }

        public CommandEvents get_CommandEvents(string Guid, int ID)
        {
            CommandEventsStandIn events;
            if (!commandEvents.TryGetValue(Guid + ":" + ID, out events))
                commandEvents[Guid + ":" + ID] = events = new CommandEventsStandIn();
            return events;
        }

        internal void RaiseDocumentOpened(Document document) { documentEvents.RaiseOpened(document); }
        internal void RaiseWindowActivated(Window gotFocus, Window lostFocus) { windowEvents.RaiseActivated(gotFocus, lostFocus); }
    }

    public class DocumentEventsStandIn : DocumentEvents
    {
        public event _dispDocumentEvents_DocumentSavedEventHandler DocumentSaved;
        public event _dispDocumentEvents_DocumentClosingEventHandler DocumentClosing;
        public event _dispDocumentEvents_DocumentOpeningEventHandler DocumentOpening;
        public event _dispDocumentEvents_DocumentOpenedEventHandler DocumentOpened;

        internal void RaiseOpened(Document document)
        {
            if (DocumentOpened != null)
                DocumentOpened(document);
        }
    }

    public class WindowEventsStandIn : WindowEvents
    {
        public event _dispWindowEvents_WindowClosingEventHandler WindowClosing;
        public event _dispWindowEvents_WindowMovedEventHandler WindowMoved;
        public event _dispWindowEvents_WindowActivatedEventHandler WindowActivated;
        public event _dispWindowEvents_WindowCreatedEventHandler WindowCreated;

        internal void RaiseActivated(Window gotFocus, Window lostFocus)
        {
            if (WindowActivated != null)
                WindowActivated(gotFocus, lostFocus);
        }
    }

    public class CommandEventsStandIn : CommandEvents
    {
        public event _dispCommandEvents_BeforeExecuteEventHandler BeforeExecute;
        public event _dispCommandEvents_AfterExecuteEventHandler AfterExecute;
    }

    /// <summary>The code model of a file: with the item, each class also lists its methods (void methods, as event handlers are).</summary>
    public partial class FileCodeModelStandIn
    {
        internal FileCodeModelStandIn(string text, ProjectItemStandIn item) : this(text)
        {
            string code = text.Replace("\r\n", "\n");
            int index = 0;
            foreach (Match match in Regex.Matches(code, @"class\s+(\w+)"))
            {
                CodeClassStandIn codeClass = (CodeClassStandIn)classes[index++];
                int open = code.IndexOf('{', match.Index);
                int close = CodeFunctionStandIn.ClosingBrace(code, open);
                foreach (Match method in Regex.Matches(code.Substring(open, close - open), @"void\s+(\w+)\s*\([^)]*\)\s*\{"))
                {
                    int body = open + method.Index + method.Length - 1;
                    codeClass.Methods.Add(new CodeFunctionStandIn(item, method.Groups[1].Value, code, body, CodeFunctionStandIn.ClosingBrace(code, body)));
                }
            }
        }
    }

    public partial class CodeClassStandIn
    {
        internal readonly List<CodeElement> Methods = new List<CodeElement>();
        public CodeElements Members { get { return new CodeElementsStandIn(Methods); } }
    }

    /// <summary>A method of a class: its name and where its body starts and ends in the file's open document.</summary>
    public partial class CodeFunctionStandIn : CodeFunction, CodeElement
    {
        private readonly ProjectItemStandIn item;
        private readonly int bodyLine;
        private readonly int endLine;

        internal CodeFunctionStandIn(ProjectItemStandIn item, string name, string code, int openBrace, int closeBrace)
        {
            this.item = item;
            Name = name;
            bodyLine = LineOf(code, openBrace) + 1;
            endLine = LineOf(code, closeBrace);
        }

        private static int LineOf(string code, int position) { return code.Substring(0, position).Split('\n').Length; }

        internal static int ClosingBrace(string code, int open)
        {
            int depth = 0;
            for (int i = open; i < code.Length; i++)
            {
                if (code[i] == '{')
                    depth++;
                else if (code[i] == '}' && --depth == 0)
                    return i;
            }
            return code.Length;
        }

        private TextDocumentStandIn Text { get { return ((DocumentStandIn)item.Document).TextDocument; } }

        public string Name { get; set; }
        public string FullName { get { return Name; } }
        public vsCMElement Kind { get { return vsCMElement.vsCMElementFunction; } }

        /// <summary>The body starts on the line after its opening brace.</summary>
        public TextPoint GetStartPoint(vsCMPart Part) { return new EditPointStandIn(Text, Text.LineStart(bodyLine)); }
        public TextPoint EndPoint { get { return new EditPointStandIn(Text, Text.LineStart(endLine)); } }
    }

	// The members of the text classes that no host here calls. Each throws, so a caller that needs one shows at once.
	public partial class DocumentStandIn
	{
		public object get_Extender(string ExtenderName) { throw new NotImplementedException(); }
		public string Kind { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Documents Collection { get { throw new NotImplementedException(); } }
		public global::EnvDTE.Window ActiveWindow { get { throw new NotImplementedException(); } }
		public string Path { get { throw new NotImplementedException(); } }
		public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.Windows Windows { get { throw new NotImplementedException(); } }
		public object Selection { get { throw new NotImplementedException(); } }
		public object ExtenderNames { get { throw new NotImplementedException(); } }
		public string ExtenderCATID { get { throw new NotImplementedException(); } }
		public int IndentSize { get { throw new NotImplementedException(); } }
		public string Language { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public int TabSize { get { throw new NotImplementedException(); } }
		public string Type { get { throw new NotImplementedException(); } }
		public void Close(global::EnvDTE.vsSaveChanges Save) { throw new NotImplementedException(); }
		public global::EnvDTE.Window NewWindow() { throw new NotImplementedException(); }
		public bool Redo() { throw new NotImplementedException(); }
		public bool Undo() { throw new NotImplementedException(); }
		public void PrintOut() { throw new NotImplementedException(); }
		public void ClearBookmarks() { throw new NotImplementedException(); }
		public bool MarkText(string Pattern, int Flags) { throw new NotImplementedException(); }
		public bool ReplaceText(string FindText, string ReplaceText, int Flags) { throw new NotImplementedException(); }
	}

	public partial class TextDocumentStandIn
	{
		public string Language { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string Type { get { throw new NotImplementedException(); } }
		public int IndentSize { get { throw new NotImplementedException(); } }
		public int TabSize { get { throw new NotImplementedException(); } }
		public void ClearBookmarks() { throw new NotImplementedException(); }
		public bool MarkText(string Pattern, int vsFindOptionsValue) { throw new NotImplementedException(); }
		public bool ReplacePattern(string Pattern, string Replace, int vsFindOptionsValue, ref global::EnvDTE.TextRanges Tags) { throw new NotImplementedException(); }
		public bool ReplaceText(string FindText, string ReplaceText, int vsFindOptionsValue) { throw new NotImplementedException(); }
		public void PrintOut() { throw new NotImplementedException(); }
	}

	public partial class EditPointStandIn
	{
		public int DisplayColumn { get { throw new NotImplementedException(); } }
		public bool AtEndOfLine { get { throw new NotImplementedException(); } }
		public bool AtStartOfLine { get { throw new NotImplementedException(); } }
		public bool EqualTo(global::EnvDTE.TextPoint Point) { throw new NotImplementedException(); }
		public bool LessThan(global::EnvDTE.TextPoint Point) { throw new NotImplementedException(); }
		public bool GreaterThan(global::EnvDTE.TextPoint Point) { throw new NotImplementedException(); }
		public bool TryToShow(global::EnvDTE.vsPaneShowHow How, object PointOrCount) { throw new NotImplementedException(); }
		public void CharLeft(int Count) { throw new NotImplementedException(); }
		public void CharRight(int Count) { throw new NotImplementedException(); }
		public void EndOfLine() { throw new NotImplementedException(); }
		public void StartOfLine() { throw new NotImplementedException(); }
		public void WordLeft(int Count) { throw new NotImplementedException(); }
		public void LineUp(int Count) { throw new NotImplementedException(); }
		public void MoveToPoint(global::EnvDTE.TextPoint Point) { throw new NotImplementedException(); }
		public void SetBookmark() { throw new NotImplementedException(); }
		public void ClearBookmark() { throw new NotImplementedException(); }
		public bool NextBookmark() { throw new NotImplementedException(); }
		public bool PreviousBookmark() { throw new NotImplementedException(); }
		public void PadToColumn(int Column) { throw new NotImplementedException(); }
		public void InsertFromFile(string File) { throw new NotImplementedException(); }
		public void Copy(object PointOrCount, bool Append) { throw new NotImplementedException(); }
		public void Cut(object PointOrCount, bool Append) { throw new NotImplementedException(); }
		public void Paste() { throw new NotImplementedException(); }
		public bool ReadOnly(object PointOrCount) { throw new NotImplementedException(); }
		public bool ReplacePattern(global::EnvDTE.TextPoint Point, string Pattern, string Replace, int vsFindOptionsValue, ref global::EnvDTE.TextRanges Tags) { throw new NotImplementedException(); }
		public void Indent(global::EnvDTE.TextPoint Point, int Count) { throw new NotImplementedException(); }
		public void Unindent(global::EnvDTE.TextPoint Point, int Count) { throw new NotImplementedException(); }
		public void OutlineSection(object PointOrCount) { throw new NotImplementedException(); }
		public void ReplaceText(object PointOrCount, string Text, int Flags) { throw new NotImplementedException(); }
		public void ChangeCase(object PointOrCount, global::EnvDTE.vsCaseOptions How) { throw new NotImplementedException(); }
		public void DeleteWhitespace(global::EnvDTE.vsWhitespaceOptions Direction) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeElement get_CodeElement(global::EnvDTE.vsCMElement Scope) { throw new NotImplementedException(); }
	}

	public partial class TextSelectionStandIn
	{
		public global::EnvDTE.VirtualPoint AnchorPoint { get { throw new NotImplementedException(); } }
		public global::EnvDTE.VirtualPoint ActivePoint { get { throw new NotImplementedException(); } }
		public int AnchorColumn { get { throw new NotImplementedException(); } }
		public int BottomLine { get { throw new NotImplementedException(); } }
		public global::EnvDTE.VirtualPoint BottomPoint { get { throw new NotImplementedException(); } }
		public bool IsEmpty { get { throw new NotImplementedException(); } }
		public bool IsActiveEndGreater { get { throw new NotImplementedException(); } }
		public string Text { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public int TopLine { get { throw new NotImplementedException(); } }
		public global::EnvDTE.VirtualPoint TopPoint { get { throw new NotImplementedException(); } }
		public global::EnvDTE.TextPane TextPane { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsSelectionMode Mode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.TextRanges TextRanges { get { throw new NotImplementedException(); } }
		public void ChangeCase(global::EnvDTE.vsCaseOptions How) { throw new NotImplementedException(); }
		public void CharLeft(bool Extend, int Count) { throw new NotImplementedException(); }
		public void CharRight(bool Extend, int Count) { throw new NotImplementedException(); }
		public void ClearBookmark() { throw new NotImplementedException(); }
		public void Collapse() { throw new NotImplementedException(); }
		public void OutlineSection() { throw new NotImplementedException(); }
		public void Copy() { throw new NotImplementedException(); }
		public void Cut() { throw new NotImplementedException(); }
		public void Paste() { throw new NotImplementedException(); }
		public void Delete(int Count) { throw new NotImplementedException(); }
		public void DeleteLeft(int Count) { throw new NotImplementedException(); }
		public void DeleteWhitespace(global::EnvDTE.vsWhitespaceOptions Direction) { throw new NotImplementedException(); }
		public void EndOfLine(bool Extend) { throw new NotImplementedException(); }
		public void StartOfLine(global::EnvDTE.vsStartOfLineOptions Where, bool Extend) { throw new NotImplementedException(); }
		public void EndOfDocument(bool Extend) { throw new NotImplementedException(); }
		public void StartOfDocument(bool Extend) { throw new NotImplementedException(); }
		public bool FindPattern(string Pattern, int vsFindOptionsValue, ref global::EnvDTE.TextRanges Tags) { throw new NotImplementedException(); }
		public bool ReplacePattern(string Pattern, string Replace, int vsFindOptionsValue, ref global::EnvDTE.TextRanges Tags) { throw new NotImplementedException(); }
		public bool FindText(string Pattern, int vsFindOptionsValue) { throw new NotImplementedException(); }
		public bool ReplaceText(string Pattern, string Replace, int vsFindOptionsValue) { throw new NotImplementedException(); }
		public void GotoLine(int Line, bool Select) { throw new NotImplementedException(); }
		public void Indent(int Count) { throw new NotImplementedException(); }
		public void Unindent(int Count) { throw new NotImplementedException(); }
		public void Insert(string Text, int vsInsertFlagsCollapseToEndValue) { throw new NotImplementedException(); }
		public void InsertFromFile(string File) { throw new NotImplementedException(); }
		public void LineDown(bool Extend, int Count) { throw new NotImplementedException(); }
		public void LineUp(bool Extend, int Count) { throw new NotImplementedException(); }
		public void MoveToPoint(global::EnvDTE.TextPoint Point, bool Extend) { throw new NotImplementedException(); }
		public void MoveToAbsoluteOffset(int Offset, bool Extend) { throw new NotImplementedException(); }
		public void NewLine(int Count) { throw new NotImplementedException(); }
		public void SetBookmark() { throw new NotImplementedException(); }
		public bool NextBookmark() { throw new NotImplementedException(); }
		public bool PreviousBookmark() { throw new NotImplementedException(); }
		public void PadToColumn(int Column) { throw new NotImplementedException(); }
		public void SmartFormat() { throw new NotImplementedException(); }
		public void SelectAll() { throw new NotImplementedException(); }
		public void SelectLine() { throw new NotImplementedException(); }
		public void SwapAnchor() { throw new NotImplementedException(); }
		public void Tabify() { throw new NotImplementedException(); }
		public void Untabify() { throw new NotImplementedException(); }
		public void WordLeft(bool Extend, int Count) { throw new NotImplementedException(); }
		public void WordRight(bool Extend, int Count) { throw new NotImplementedException(); }
		public void Backspace(int Count) { throw new NotImplementedException(); }
		public void Cancel() { throw new NotImplementedException(); }
		public void DestructiveInsert(string Text) { throw new NotImplementedException(); }
		public void MoveTo(int Line, int Column, bool Extend) { throw new NotImplementedException(); }
		public void MoveToDisplayColumn(int Line, int Column, bool Extend) { throw new NotImplementedException(); }
		public void PageUp(bool Extend, int Count) { throw new NotImplementedException(); }
		public void PageDown(bool Extend, int Count) { throw new NotImplementedException(); }
	}

	public partial class EventsStandIn
	{
		public global::EnvDTE.CommandBarEvents get_CommandBarEvents(object CommandBarControl) { throw new NotImplementedException(); }
		public global::EnvDTE.OutputWindowEvents get_OutputWindowEvents(string Pane) { throw new NotImplementedException(); }
		public global::EnvDTE.TaskListEvents get_TaskListEvents(string Filter) { throw new NotImplementedException(); }
		public global::EnvDTE.TextEditorEvents get_TextEditorEvents(global::EnvDTE.TextDocument TextDocumentFilter) { throw new NotImplementedException(); }
		public global::EnvDTE.SelectionEvents SelectionEvents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.SolutionEvents SolutionEvents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.BuildEvents BuildEvents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.FindEvents FindEvents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DTEEvents DTEEvents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ProjectItemsEvents SolutionItemsEvents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ProjectItemsEvents MiscFilesEvents { get { throw new NotImplementedException(); } }
		public global::EnvDTE.DebuggerEvents DebuggerEvents { get { throw new NotImplementedException(); } }
		public object GetObject(string Name) { throw new NotImplementedException(); }
	}

	public partial class CodeFunctionStandIn
	{
		public global::EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Collection { get { throw new NotImplementedException(); } }
		public global::EnvDTE.ProjectItem ProjectItem { get { throw new NotImplementedException(); } }
		public bool IsCodeType { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsCMInfoLocation InfoLocation { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Children { get { throw new NotImplementedException(); } }
		public string Language { get { throw new NotImplementedException(); } }
		public global::EnvDTE.TextPoint StartPoint { get { throw new NotImplementedException(); } }
		public object ExtenderNames { get { throw new NotImplementedException(); } }
		public object get_Extender(string ExtenderName) { throw new NotImplementedException(); }
		public string ExtenderCATID { get { throw new NotImplementedException(); } }
		public object Parent { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsCMFunction FunctionKind { get { throw new NotImplementedException(); } }
		public string get_Prototype(int Flags) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeTypeRef Type { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Parameters { get { throw new NotImplementedException(); } }
		public global::EnvDTE.vsCMAccess Access { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool IsOverloaded { get { throw new NotImplementedException(); } }
		public bool IsShared { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool MustImplement { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Overloads { get { throw new NotImplementedException(); } }
		public global::EnvDTE.CodeElements Attributes { get { throw new NotImplementedException(); } }
		public string DocComment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string Comment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool CanOverride { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public global::EnvDTE.TextPoint GetEndPoint(global::EnvDTE.vsCMPart Part) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeParameter AddParameter(string Name, object Type, object Position) { throw new NotImplementedException(); }
		public global::EnvDTE.CodeAttribute AddAttribute(string Name, string Value, object Position) { throw new NotImplementedException(); }
		public void RemoveParameter(object Element) { throw new NotImplementedException(); }
	}
}
