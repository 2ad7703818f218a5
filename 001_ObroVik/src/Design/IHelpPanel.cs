/*
 * Declares a help panel's contract: it supplies its verbs as a sorted list, runs one by integer
 * index, and reacts to visibility changes.
 */
#nullable disable

using System.ComponentModel.Design;

using System.Collections;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ObroVik.Design;

[ComVisible(false)]
internal interface IHelpPanel
{
	SortedList GetVerbs();
	void ExecuteVerb(int index);
	void VisibleChanged(bool visible);
}
