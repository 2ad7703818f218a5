namespace ObroVik.SharePoint
{
	using System;
	using System.Web;
	using Microsoft.SharePoint;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Web.UI;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Resources;
	using System.Security.Permissions;
	using System.Linq;

	/// <summary>
	/// SharePoint Ribbon DropDown
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false), DefaultProperty("Controls")]
	[DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[ComVisible(false)]
	public sealed class ALLEDEXRibbonDropDown : ALLEDEXRibbonCustomControl
	{
		private bool disposed = false;
		/// <summary>
		/// Upper limit on the number of child controls, handed to the collection and also reported
		/// through GetControlsRestricted.
		/// </summary>
		private int collectionRestricted = 1000;
		private ALLEDEXRibbonControlCollection controls = null;
		private System.ComponentModel.Container components = null;

		#region Fields
		private string @onClick = String.Empty;
		private string @onStateQuery = String.Empty;
		private string @onMenuOpen = String.Empty;
		private string @onMenuClose = String.Empty;
		private string @onMenuCreate = String.Empty;
		private string @onPreviewOpen = String.Empty;
		private string @onPreviewClose = String.Empty;

		private ALLEDEXDropDownDescriptor descriptor = null;

		private string onBeforeSaveState = String.Empty;
		private bool autoSaveState = true;
		#endregion

		#region Constructor
		/// <summary>
		/// Adds the drop-down to the given container before the child collection exists, so the
		/// container owns the component for designer composition.
		/// </summary>
		public ALLEDEXRibbonDropDown(System.ComponentModel.IContainer container)
		{
			/// <summary> 
			/// Required for Windows.Forms Class Composition Designer support
			/// </summary>
			container.Add(this);
			InitializeComponent();
		}

		public ALLEDEXRibbonDropDown()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs from both constructors and creates the child collection with its item limit of
		/// collectionRestricted, so Controls is not null once construction finishes.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

			controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted, "Controls");
			AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
		}
		/// <summary>
		/// The flag makes repeated Dispose calls release the child collection only once; base
		/// disposal still runs on every call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
				controls.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion 

		#region Properties

		#region Parameters

		/// <summary>
		/// A string value representing the drop-down's Id.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(""), Description("A string value representing the drop-down's Id.")]
		public string Id
		{
			get { return AsRibbon.Id; }
			set { AsRibbon.Id = value; }
		}

		/// <summary>
		/// Gets or sets a string that matches the value of the TemplateAlias attribute
		/// for a ControlRef element, an OverflowArea element, 
		/// or an OverflowSection element in a GroupTemplate element.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(""), Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.")]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design")]
		public string DisplayModeMsp
		{
			get { return AsRibbon.DisplayModeMsp; }
			set { AsRibbon.DisplayModeMsp = value; }
		}

		/// <summary>
		/// Ribbon locations for which the Ribbon DropDown will be shown.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(ALLEDEXRibbons.ListView), Description("Ribbon locations for which the Ribbon DropDown will be shown.")]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
		[System.ComponentModel.EditorAttribute("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public ALLEDEXRibbons Ribbons
		{
			get { return AsRibbon.Ribbons; }
			set { AsRibbon.Ribbons = value; }
		}

		/// <summary>
		/// A string value representing the Id of a built-in Ribbon DropDown.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(""), Description("A string value representing the Id of a built-in Ribbon DropDown.")]
		[System.ComponentModel.EditorAttribute("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string IdMsp
		{
			get { return AsRibbon.IdMsp; }
			set { AsRibbon.IdMsp = value; }
		}

		/// <summary>
		/// Gets or sets an integer that specifies the order of placement among other controls.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true)]
		[DefaultValue(0), Description("Gets or sets an integer that specifies the order of placement among other controls.")]
		public int Sequence
		{
			get { return AsRibbon.Sequence; }
			set { AsRibbon.Sequence = value; }
		}

		/// <summary>
		/// Gets or sets an enumeration value that determines how the drop-down is rendered.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption), Description("Gets or sets an enumeration value that determines how the drop-down is rendered.")]
		[Localizable(true)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
		public ALLEDEXControlDisplayMode DisplayMode
		{
			get { return AsRibbon.DisplayMode; }
			set { AsRibbon.DisplayMode = value; }
		}

		/// <summary>
		/// Child controls of the ribbon drop-down.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(false)]
		[Description("Child controls of the ribbon drop-down.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]
		public ALLEDEXRibbonControlCollection Controls
		{
			get { return controls; }
			set { controls = value; }
		}

		/// <summary>
		/// Gets or sets an alternative text for the drop-down.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true)]
		[DefaultValue(""), Description("Gets or sets an alternative text for the drop-down.")]
		[Localizable(true)]
		public string Alt
		{
			get { return AsRibbon.Alt; }
			set { AsRibbon.Alt = value; }
		}

		/// <summary>
		/// Gets or sets the tooltip of the drop-down.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Gets or sets the tooltip of the drop-down.")]
		[NotifyParentProperty(true)]
		public ALLEDEXToolTip ToolTip
		{
			get { return AsRibbon.ToolTip; }
		}

		/// <summary>
		/// True to store previously constructed versions of a dynamic menu.
		/// </summary>
		[Browsable(true), DefaultValue(false), Description("True to store previously constructed versions of a dynamic menu.")]
		internal bool CacheMenuVersions
		{
			get { return AsRibbon.CacheMenuVersions; }
			set { AsRibbon.CacheMenuVersions = value; }
		}

		/// <summary>
		/// True to create the menu dynamically.
		/// </summary>
		[Browsable(true), DefaultValue(false), Description("True to create the menu dynamically.")]
		internal bool PopulateDynamically
		{
			get { return AsRibbon.PopulateDynamically; }
			set { AsRibbon.PopulateDynamically = value; }
		}

		/// <summary>
		/// True to populate a dynamic menu only the first time that it is accessed.
		/// </summary>
		[Browsable(true), DefaultValue(false), Description("True to populate a dynamic menu only the first time that it is accessed.")]
		internal bool PopulateOnlyOnce
		{
			get { return AsRibbon.PopulateOnlyOnce; }
			set { AsRibbon.PopulateOnlyOnce = value; }
		}

		/// <summary>
		/// Gets or sets the maximum width of the menu in pixels.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue(-1), Description("Gets or sets the maximum width of the menu in pixels.")]
		public int MenuMaxWidth
		{
			get { return AsRibbon.MenuMaxWidth; }
			set { AsRibbon.MenuMaxWidth = value; }
		}

		/// <summary>
		/// The menu item to display in the drop-down when it is rendered.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue(null), Description("The menu item to display in the drop-down when it is rendered.")]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXSelectedItemConverter, ObroVik.SharePoint.Design")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public ALLEDEXRibbonCustomControl SelectedItem
		{
			get { return AsRibbon.SelectedItem; }
			set
			{
				// Only buttons and toggle buttons, or null, are accepted; any other control type
				// is silently ignored and the previous selection is kept.
				if ((value == null) || ((value is ALLEDEXRibbonButton || value is ALLEDEXRibbonToggleButton)))
					AsRibbon.SelectedItem = value;
			}
		}

		/// <summary>
		/// Gets or sets an alternative text that is used for the drop-down arrow.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue("")]
		[Localizable(true), Description("Gets or sets an alternative text that is used for the drop-down arrow.")]
		public string AltArrow
		{
			get { return AsRibbon.AltArrow; }
			set { AsRibbon.AltArrow = value; }
		}

		/// <summary>
		/// Gets or sets the width in pixels of the list that is part of this drop-down list.
		/// </summary>
		[Description("Gets or sets the width in pixels of the list that is part of this drop-down list.")]
		[Browsable(true), DefaultValue(100)]
		[SupportedInVisualDesigner]
		public int Width
		{
			get { return AsRibbon.Width; }
			set { AsRibbon.Width = value; }
		}
		#endregion

		#region Events

		/// <summary>
		/// The handler setters pass names through CheckEventName before storing them.
		/// </summary>
		[DefaultValue(""), Browsable(false), Description("Occurs when the drop-down is clicked."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		private string OnClick
		{
			get { return @onClick; }
			set { @onClick = CheckEventName(value); }
		}

		/// <summary>
		/// Occurs when the Ribbon is refreshed.
		/// </summary>
		[DefaultValue(""), Browsable(false), Description("Occurs when the Ribbon is refreshed."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		public string OnStateQuery
		{
			get { return @onStateQuery; }
			set { @onStateQuery = CheckEventName(value); }
		}
		
		/// <summary>
		/// Occurs when the drop-down menu is opened.
		/// </summary>		
		[DefaultValue(""), Browsable(false), Description("Occurs when the drop-down menu is opened."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		public string OnMenuOpen
		{
			get { return @onMenuOpen; }
			set { @onMenuOpen = CheckEventName(value); }
		}		

		/// <summary>
		/// Occurs when the drop-down menu is closed.
		/// </summary>
		[DefaultValue(""), Browsable(false), Description("Occurs when the drop-down menu is closed."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		public string OnMenuClose
		{
			get { return @onMenuClose; }
			set { @onMenuClose = CheckEventName(value); }
		}

		/// <summary>
		/// Occurs when the dynamic menu is created.
		/// </summary>
		[DefaultValue(""), Browsable(false), Description("Occurs when the dynamic menu is created."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		internal string OnMenuCreate
		{
			get { return @onMenuCreate; }
			set { @onMenuCreate = CheckEventName(value); }
		}

		/// <summary>
		/// Occurs when the drop-down gains the selection.
		/// </summary>
		[DefaultValue(""), Browsable(false), Description("Occurs when the drop-down gains the selection."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		private string OnPreviewOpen
		{
			get { return @onPreviewOpen; }
			set { @onPreviewOpen = CheckEventName(value); }
		}

		/// <summary>
		/// Occurs when the drop-down losses the selection.
		/// </summary>
		[DefaultValue(""), Browsable(false), Description("Occurs when the drop-down losses the selection."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		private string OnPreviewClose
		{
			get { return @onPreviewClose; }
			set { @onPreviewClose = CheckEventName(value); }
		}

		#endregion 

		#region Save/load state
		/// <summary>
		/// Occurs when the designer requests the UI state.
		/// </summary>		
		[DefaultValue(""), Browsable(false), Description("Occurs when the designer requests the UI state."),
		Category("JavaScript Events"), JavaScriptEvent(true)]
		public string OnBeforeSaveState
		{
			get { return onBeforeSaveState; }
			set { onBeforeSaveState = this.CheckEventName(value); }
		}
		/// <summary>
		/// Gets or sets an boolean that specifies if the state of control is saved at the runtime.
		/// </summary>
		[Browsable(true), DefaultValue(true), Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
		public bool AutoSaveState
		{
			get { return autoSaveState; }
			set { autoSaveState = value; }
		}
		#endregion

		#region Base members
		/// <summary>
		/// True, if the drop-down is enabled.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("True, if the drop-down is enabled.")]
		[SupportedInVisualDesigner]
		public bool Enabled
		{
			get { return AsRibbon.Enabled; }
			set { AsRibbon.Enabled = value; }
		}
		/// <summary>
		/// True, if the drop-down is visible.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("True, if the drop-down is visible.")]
		[SupportedInVisualDesigner]
		public bool Visible
		{
			get { return AsRibbon.Visible; }
			set { AsRibbon.Visible = value; }
		}
		#endregion

		#endregion 

		#region Ribbon related members
		internal override ALLEDEXRibbonDescriptor Descriptor
		{
			get
			{
				return this.descriptor;
			}
		}

		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
		{
			// Returns null when the control fails validation, so an invalid drop-down and its
			// children are left out of the ribbon description entirely.
			if (AsRibbon.IsValid)
			{
				descriptor = new ALLEDEXDropDownDescriptor
				{
					Id = Id,
					Alt = Alt,
					AltArrow = AltArrow,
					TemplateAlias = DisplayModeMsp,
					CacheMenuVersions = CacheMenuVersions,
					InitialItem = SelectedItem,
					PopulateDynamically = PopulateDynamically,
					PopulateOnlyOnce = PopulateOnlyOnce,
					Sequence = Sequence,
					ToolTip = new ALLEDEXToolTipDescriptor()
					{
						Image = new ALLEDEXImageDescriptor(),
						Title = ToolTip.Title,
						Description = ToolTip.Description,
						HelpKeyWord = ToolTip.HelpKeyWord,
						ShortcutKey = ToolTip.ShortcutKey
					},
					MenuMaxWidth = MenuMaxWidth,
					Width = (this.Width >= 0) ? this.Width : 100,
					Controls = new List<ALLEDEXControlDescriptor>(),
					CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
					EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
					MenuOpenCommandJavaScript = AsRibbon.RibbonDesigner.MenuOpenCommandJavaScript,
					MenuCloseCommandJavaScript = AsRibbon.RibbonDesigner.MenuCloseCommandJavaScript,
					PopulateQueryCommandJavaScript = AsRibbon.RibbonDesigner.PopulateQueryCommandJavaScript,
					PreviewCommandJavaScript = AsRibbon.RibbonDesigner.PreviewCommandJavaScript,
					PreviewRevertCommandJavaScript = AsRibbon.RibbonDesigner.PreviewRevertCommandJavaScript,
					QueryCommandJavaScript = AsRibbon.RibbonDesigner.QueryCommandJavaScript,

					Instance = this
				};

				// The tooltip image is only referenced when the index falls inside the image list,
				// e.g. index 2 with 3 images passes while index 3 does not; otherwise the tooltip
				// keeps an empty image descriptor.
				if ((this.ToolTip.ImageList != null) && (this.ToolTip.Image >= 0)
					&& (this.ToolTip.Image < this.ToolTip.ImageList.Images.Count))
				{
					// The URL is built from the resources root and the Id, so the image must be
					// published under "<Id>.tooltip.png" for the link to resolve.
					descriptor.ToolTip.Image.Url32 = AsRibbon.RibbonDesigner.ResourcesRootUrl + Id + ".tooltip.png";
					descriptor.ToolTip.Image.X = descriptor.ToolTip.Image.Y = 0;
				}
				ALLEDEXControlDescriptor c;
				// With dynamic population the menu is built on the client, so no child descriptors
				// are collected and the descriptor is returned even with an empty Controls list.
				if (!PopulateDynamically)
				{
					foreach (ALLEDEXRibbonCustomControl item in this.controls)
					{
						// A child is included when its ribbon flags share any bit with the
						// requested ribbons; a child set to None is included only when None itself
						// is requested, since None has no bits for the mask test to match.
						if (((item.AsRibbon.Ribbons & ribbons) > 0) || ((item.AsRibbon.Ribbons == ALLEDEXRibbons.None) && (ribbons == ALLEDEXRibbons.None)))
						{
							// The "as" cast turns any child descriptor that is not a control
							// descriptor into null, and the next line skips it.
							c = item.CreateDescriptor(ribbons) as ALLEDEXControlDescriptor;
							if (c != null) descriptor.Controls.Add(c);
						}
					}
					// A static drop-down whose children all fall outside the requested ribbons, or
					// all produce no descriptor, is dropped rather than emitted as an empty menu.
					if (descriptor.Controls.Count == 0) 
						descriptor = null;
				}

				return descriptor;
			}
			else
				return null;
		}

		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}

		/// <summary>
		/// Image16AndCaption is the only display mode offered, matching the value set in
		/// InitializeComponent.
		/// </summary>
		internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
		{
			return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.Image16AndCaption };
		}
		

		/// <summary>
		/// Only menu sections may be added directly; buttons and other items go inside those
		/// sections.
		/// </summary>
		private Type[] allowedTypes = new Type[]{
			typeof(ALLEDEXRibbonMenuSection)
		};

		internal override System.Type[] GetAllowedTypes(string collectionName)
		{
			return allowedTypes;
		}

		protected override bool GetMovable()
		{
			return true;
		}

		/// <summary>
		/// Only controls that pass this check are described; CreateDescriptor reads the result
		/// through AsRibbon.IsValid.
		/// </summary>
		protected override bool Validate()
		{
			// An Id is required in every case, including when a built-in drop-down is referenced
			// through IdMsp.
			if (string.IsNullOrEmpty(Id)) return false;

			// The visibility, children and selected-item checks apply only to custom drop-downs; a
			// drop-down that references a built-in one by IdMsp passes with just an Id.
			if (string.IsNullOrEmpty(IdMsp))
			{
				if (!Visible) return false;

				if (!PopulateDynamically)
				{
					// A static custom menu needs at least one child and an initial item to show,
					// because the descriptor passes SelectedItem on as InitialItem.
					if (Controls.Count == 0 || SelectedItem == null) 
						return false;
				}
			}

			return true;
		}
		protected override ALLEDEXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		protected override string GetXmlType()
		{
			return "DropDown";
		}

		protected override ALLEDEXRibbonCustomControl GetRoot()
		{
            // Resolves the root through the owner of the collection that holds this control, so it
            // expects the drop-down to already be part of a collection.
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		#endregion
	}
}
