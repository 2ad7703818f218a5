/*
 * Holds the settings of a tooltip that the Windows Forms property grid edits as one expandable
 * node, because of ExpandableObjectConverter. NotifyParentProperty on each member makes a change
 * to any sub-property count as a change to the property that owns the tooltip. Values are kept in
 * private fields, which the public properties or the internal constructor fill. Image is an index
 * into ImageList, and clearing ImageList resets Image to -1.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.UI.WebControls;

namespace ObroVik.SharePoint
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(false)]
	public class ALLEDEXToolTip
	{
		private string title;
		private string description;
		private string helpKeyWord;
		private string shortcutKey;
		/// <summary>
		/// The value -1 is what Empty uses and what the ImageList setter writes when the list is
		/// cleared, matching DefaultValue(-1).
		/// </summary>
		private int image;
		private ImageList imageList;

		[Description("The text that appears as the title of the tooltip.")]
		[SupportedInVisualDesigner]
		[Browsable(true)]
		[Localizable(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		[SupportedInVisualDesigner]
		[Browsable(true)]
		[Description("The text that appears in the body of the tooltip.")]
		[Localizable(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		[Browsable(true)]
		[Description("The keyword that is used by context-sensitive Help.")]
		[Localizable(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SupportedInVisualDesigner]
		public string HelpKeyWord
		{
			get { return this.helpKeyWord; }
			set { this.helpKeyWord = value; }
		}

		[Browsable(true)]
		[Description("The text to display for the shortcut key in the tooltip. For example, if the shortcut key for the control is ALT + J, the value for this attribute is “ALT + J”. The tooltip will display the text for the shortcut key in parentheses after the tooltip title: “(ALT + J)”.")]
		[Localizable(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SupportedInVisualDesigner]
		public string ShortcutKey
		{
			get { return this.shortcutKey; }
			set { this.shortcutKey = value; }
		}

		/// <summary>
		/// The converter and editor are named by assembly-qualified strings, so their design
		/// assembly is resolved only when a designer asks for them.
		/// </summary>
		[Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
		[Browsable(true)]
		[DefaultValue(-1)]
		[SupportedInVisualDesigner]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter, ObroVik.SharePoint.Design")]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public int Image
		{
			get { return this.image; }
			set { this.image = value; }
		}

		[SupportedInVisualDesigner]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Description("The ImageList component providing images for the tooltip.")]
		[DefaultValue(null)]
		public ImageList ImageList
		{
			get { return this.imageList; }
			set
			{
				this.imageList = value;
				// Only a null list forces the index to -1. Assigning a non-null list leaves Image
				// unchanged.
				if (this.imageList == null) this.Image = -1;
			}
		}

		/// <summary>
		/// A new instance is built on every read, so a caller that changes it affects no other
		/// caller. Its strings are empty rather than null.
		/// </summary>
		internal static ALLEDEXToolTip Empty
		{
			get { return new ALLEDEXToolTip(string.Empty, string.Empty, string.Empty, string.Empty, -1, null); }
		}

		internal ALLEDEXToolTip(string title, string description, string helpKeyWord, string shortcutKey, int image, ImageList imageList)
		{
			this.title = title;
			this.description = description;
			this.helpKeyWord = helpKeyWord;
			this.shortcutKey = shortcutKey;
			this.image = image;
			this.imageList = imageList;
		}

		/// <summary>
		/// The grid shows this fixed text in the collapsed row in place of the type name.
		/// </summary>
		public override string ToString()
		{
			return "(ToolTip)";
		}
	}
}
