/*
 * Hosts a ribbon designer surface with three parts: a toolbar whose buttons call commands on the
 * root designer by reflection, a help strip built from the root designer's verbs, and a bottom
 * layout that holds an in-place pane manager resized by a splitter. The layout is saved per window
 * as one comma-separated registry value: width, height, left, top, pane state, large-icon flag and
 * help flag. The first nonzero client size restores that value. After that, size changes only hide
 * or show the toolbar and the bottom area so the host designer keeps its minimum height. Splitter
 * moves, help toggles, window messages and BeforeDestroy write the value back.
 * AddBottomInplaceManager must run before any sizing, because most sizing paths read the pane
 * manager.
 */
using System;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ObroVik.Projects.Common;

namespace ObroVik.Design
{
  internal class DesignerSurface : System.Windows.Forms.UserControl
  {
    [DllImport("user32", CharSet = CharSet.Auto)]
    static extern int PostMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Private window messages handled in WndProc. Each one is this base, an offset of 100 above
    /// WM_USER, plus one of the offsets below.
    /// </summary>
    private const int WM_OBDELIX_BASE = 0x0400 + 100;
    private const int WM_OBDELIX_REFRESH = 0;
    private const int WM_OBDELIX_UPDATESIZE = 10;
    private const int WM_OBDELIX_UPDATESTATE = 20;
    private const int WM_OBDELIX_REBUILD = 30;
    private const int WM_OBDELIX_ACTIVATECLIENT = 40;
    private const int WM_OBDELIX_CLOSEDESIGNER = 50;
    private const int WM_OBDELIX_UPDATECAPTION = 60;

    /// <summary>
    /// Command identifiers passed unchanged to the root designer's SPVerbCommandExecute method by
    /// ExecuteCommand.
    /// </summary>
    private const uint AddRibbonTab = 776;
    private const uint AddRibbonQuickAccessToolbar = 777;
    private const uint AddRibbonContextualGroup = 778;

    /// <summary>
    /// Reentrancy guard. While it is true, RefreshClientSize does nothing and ClientSizeChanged
    /// will not start the first restore. RestoreSize and RefreshClientSize set it and clear it in
    /// finally blocks.
    /// </summary>
    public bool LockUpdates = false;
    int minBottomDesignerHeight = 50; // min height for the inplace Designer
    /// <summary>
    /// Threshold for the host designer control. Below it, the toolbar and bottom layout are hidden.
    /// They come back only when the host still has at least this height after giving back their own
    /// height.
    /// </summary>
    int minVSDesignerHeight = 80; // min height for Visual Studio Designer while designing
    private bool bottomDesignerEnabled = true;
    private bool topPanelEnabled = true;
    private string dteVersion = string.Empty;
    /// <summary>
    /// Name of the registry value that stores this window's layout, so each window keeps its own
    /// sizes.
    /// </summary>
    private string windowName = "DesignerSurface";
    /// <summary>
    /// Set once, on the first nonzero client size. Before that, splitter moves and BeforeDestroy
    /// skip saving, so the startup layout cannot overwrite the stored one.
    /// </summary>
    private bool clienSizeRestored = false;

    private Size defaultToolStripButtonSize = new Size(23, 22);
    private Size largeToolStripButtonSize = new Size(36, 36);
    private Size largeToolStripDropDownSize = new Size(45, 36);

    private System.ComponentModel.IContainer components;
    private DesignerPaneManager bottomPaneManager;
    private System.Windows.Forms.Control vsDesigner;
    private System.Windows.Forms.ToolStrip mainToolBar;
    private System.Windows.Forms.ToolStripButton addRibbonTabButton;
    private System.Windows.Forms.ToolStripButton addRibbonQATButton;
    private System.Windows.Forms.ToolStripButton addRibbonContextualGroupButton;
    private System.Windows.Forms.ToolStripButton helpButton;

    private System.Windows.Forms.ImageList imageListLarge;
    private Splitter splitter1;
    private ContextMenuStrip iconsCTX;
    private ToolStripMenuItem showLargeIconsMenuItem;
    private Splitter splitter2;
    private ToolStripSeparator toolBarButton23;
    private ToolStripSeparator toolBarButton25;
    private object rootDesigner;
    private IOleServiceProvider services;
    private ImageList imageListSmall;
    public BottomLayout BottomLayout;
    public BottomUISplitter BottomUISplitter;
    private IDesignerHost designerHost;
    private VisualDesigner visualDesigner;

    public DesignerSurface()
    {
      this.InitializeComponent();
    }
    /// <summary>
    /// visualDesigner must not be null, because its RootDesigner is read at once. rootDesigner is
    /// later probed for IHelpPanel and for the SPVerbCommandExecute method.
    /// </summary>
    public DesignerSurface(VisualDesigner visualDesigner, IOleServiceProvider services, IDesignerHost designerHost, System.Windows.Forms.Control vsDesigner, string windowName, string dteVersion)
    {
      this.InitializeComponent();
      this.visualDesigner = visualDesigner;
      this.rootDesigner = this.visualDesigner.RootDesigner;
      this.services = services;
      this.vsDesigner = vsDesigner;
      this.designerHost = designerHost;
      this.windowName = windowName;
      this.dteVersion = dteVersion;
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignerSurface));
      this.mainToolBar = new System.Windows.Forms.ToolStrip();
      this.iconsCTX = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.showLargeIconsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
      this.toolBarButton23 = new System.Windows.Forms.ToolStripSeparator();
      this.addRibbonTabButton = new System.Windows.Forms.ToolStripButton();
      this.addRibbonQATButton = new System.Windows.Forms.ToolStripButton();
      this.addRibbonContextualGroupButton = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton25 = new System.Windows.Forms.ToolStripSeparator();
      this.helpButton = new System.Windows.Forms.ToolStripButton();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.splitter2 = new System.Windows.Forms.Splitter();
      this.imageListLarge = new System.Windows.Forms.ImageList(this.components);
      this.BottomLayout = new ObroVik.Design.BottomLayout();
      this.BottomUISplitter = new ObroVik.Design.BottomUISplitter();
      this.mainToolBar.SuspendLayout();
      this.iconsCTX.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainToolBar
      // 
      this.mainToolBar.ContextMenuStrip = this.iconsCTX;
      this.mainToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.mainToolBar.ImageList = this.imageListSmall;
      this.mainToolBar.Items.AddRange(new ToolStripItem[] {
            this.toolBarButton23,
            this.addRibbonTabButton,
            this.addRibbonQATButton,
            this.addRibbonContextualGroupButton,
            this.toolBarButton25,
            this.helpButton});
      this.mainToolBar.Location = new System.Drawing.Point(0, 2);
      this.mainToolBar.Name = "mainToolBar";
      this.mainToolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.mainToolBar.Size = new System.Drawing.Size(913, 25);
      this.mainToolBar.TabIndex = 0;
      this.mainToolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mainToolBar_ItemClicked);
      // 
      // iconsCTX
      // 
      this.iconsCTX.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showLargeIconsMenuItem});
      this.iconsCTX.Name = "iconsCTX";
      this.iconsCTX.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
      this.iconsCTX.Size = new System.Drawing.Size(164, 26);
      this.iconsCTX.Text = "Show large icons";
      // 
      // showLargeIconsMenuItem
      // 
      this.showLargeIconsMenuItem.Name = "showLargeIconsMenuItem";
      this.showLargeIconsMenuItem.Size = new System.Drawing.Size(163, 22);
      this.showLargeIconsMenuItem.Text = "Show large icons";
      this.showLargeIconsMenuItem.Click += new System.EventHandler(this.showLargeIconsMenuItem_Click);
      // 
      // imageListSmall
      // 
      this.imageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
      this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
      this.imageListSmall.Images.SetKeyName(0, "OBDELIX-SP-tab-16.png");
      this.imageListSmall.Images.SetKeyName(1, "OBDELIX-SP-ctab-16.png");
      this.imageListSmall.Images.SetKeyName(2, "help_panel_16.ico");
      // 
      // toolBarButton23
      // 
      this.toolBarButton23.Name = "toolBarButton23";
      this.toolBarButton23.Size = new System.Drawing.Size(6, 25);
      // 
      // addRibbonTabButton
      // 
      this.addRibbonTabButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.addRibbonTabButton.ImageIndex = 0;
      this.addRibbonTabButton.Name = "addRibbonTabButton";
      this.addRibbonTabButton.Size = new System.Drawing.Size(23, 22);
      this.addRibbonTabButton.Tag = "";
      this.addRibbonTabButton.ToolTipText = "ALLEDEXRibbonTab\nAllows adding custom Ribbon controls to a custom or built-in Ribbon" +
          " tab.";
      // 
      // addRibbonQATButton
      // 
      this.addRibbonQATButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.addRibbonQATButton.ImageIndex = 1;
      this.addRibbonQATButton.Name = "addRibbonQATButton";
      this.addRibbonQATButton.Size = new System.Drawing.Size(23, 22);
      this.addRibbonQATButton.Tag = "";
      this.addRibbonQATButton.ToolTipText = "ALLEDEXRibbonQuickAccessToolbar\nAllows adding custom Ribbon controls onto the Quick A" +
          "ccess Toolbar (QAT).";
      this.addRibbonQATButton.Visible = false;
      // 
      // addRibbonContextualGroupButton
      // 
      this.addRibbonContextualGroupButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.addRibbonContextualGroupButton.ImageIndex = 1;
      this.addRibbonContextualGroupButton.Name = "addRibbonContextualGroupButton";
      this.addRibbonContextualGroupButton.Size = new System.Drawing.Size(23, 22);
      this.addRibbonContextualGroupButton.Tag = "";
      this.addRibbonContextualGroupButton.ToolTipText = "ALLEDEXRibbonContextualGroup\nAllows adding custom Ribbon tabs to a custom or built-in" +
          " Ribbon contextual group.";
      // 
      // toolBarButton25
      // 
      this.toolBarButton25.Name = "toolBarButton25";
      this.toolBarButton25.Size = new System.Drawing.Size(6, 25);
      // 
      // helpButton
      // 
      this.helpButton.Checked = true;
      this.helpButton.CheckOnClick = true;
      this.helpButton.CheckState = System.Windows.Forms.CheckState.Checked;
      this.helpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.helpButton.ImageIndex = 2;
      this.helpButton.Name = "helpButton";
      this.helpButton.Size = new System.Drawing.Size(23, 22);
      this.helpButton.ToolTipText = "Help panel";
      this.helpButton.CheckedChanged += new System.EventHandler(this.helpButton_CheckedChanged);
      // 
      // splitter1
      // 
      this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
      this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
      this.splitter1.Enabled = false;
      this.splitter1.Location = new System.Drawing.Point(0, 27);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(913, 1);
      this.splitter1.TabIndex = 1;
      this.splitter1.TabStop = false;
      // 
      // splitter2
      // 
      this.splitter2.BackColor = System.Drawing.SystemColors.ControlDark;
      this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
      this.splitter2.Enabled = false;
      this.splitter2.Location = new System.Drawing.Point(0, 1);
      this.splitter2.Name = "splitter2";
      this.splitter2.Size = new System.Drawing.Size(913, 1);
      this.splitter2.TabIndex = 1;
      this.splitter2.TabStop = false;
      // 
      // imageListLarge
      // 
      this.imageListLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLarge.ImageStream")));
      this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
      this.imageListLarge.Images.SetKeyName(0, "OBDELIX-SP-tab-32.png");
      this.imageListLarge.Images.SetKeyName(1, "OBDELIX-SP-ctab-32.png");
      this.imageListLarge.Images.SetKeyName(2, "help_panel_32.ico");
      // 
      // BottomLayout
      // 
      this.BottomLayout.Dock = DockStyle.Bottom;
      this.BottomLayout.Location = new System.Drawing.Point(0, 101);
      this.BottomLayout.Margin = new Padding(4);
      this.BottomLayout.Name = "BottomLayout";
      this.BottomLayout.Size = new System.Drawing.Size(913, 50);
      this.BottomLayout.TabIndex = 2;
      // 
      // BottomUISplitter
      // 
      this.BottomUISplitter.BackColor = System.Drawing.SystemColors.ControlDark;
      this.BottomUISplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.BottomUISplitter.Location = new System.Drawing.Point(0, 96);
      this.BottomUISplitter.Name = "BottomUISplitter";
      this.BottomUISplitter.Size = new System.Drawing.Size(913, 5);
      this.BottomUISplitter.TabIndex = 3;
      this.BottomUISplitter.TabStop = false;
      // 
      // DesignerSurface
      // 
      this.Controls.Add(this.BottomUISplitter);
      this.Controls.Add(this.BottomLayout);
      this.Controls.Add(this.splitter1);
      this.Controls.Add(this.mainToolBar);
      this.Controls.Add(this.splitter2);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "DesignerSurface";
      this.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
      this.Size = new System.Drawing.Size(913, 151);
      this.Load += new System.EventHandler(this.DesignerSurface_Load);
      this.ClientSizeChanged += new System.EventHandler(this.DesignerSurface_ClientSizeChanged);
      this.VisibleChanged += new System.EventHandler(this.DesignerSurface_VisibleChanged);
      this.mainToolBar.ResumeLayout(false);
      this.mainToolBar.PerformLayout();
      this.iconsCTX.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    public string DTEVersion
    {
        get { return this.dteVersion; }
    }

    public int MinBottomDesignerHeight
    {
      get { return this.minBottomDesignerHeight; }
    }

    /// <summary>
    /// Setting this changes helpButton.Checked. When the value actually changes,
    /// helpButton_CheckedChanged resizes the bottom area and saves the layout.
    /// </summary>
    public bool IsHelpPanelVisible
    {
      get { return this.helpButton == null ? false : this.helpButton.Checked; }
      set 
      {
        if (this.helpButton != null)
        {
          this.helpButton.Checked = value;
        }
      }
    }
    /// <summary>
    /// Requires a parent control, because its top margin is read. Also wires the splitter, help
    /// strip and help panel handlers, applies host colors and builds the verb links.
    /// </summary>
    private void DesignerSurface_Load(object sender, EventArgs e)
    {
      splitter2.Visible = false;
      this.BottomUISplitter.MinSize = MinBottomDesignerHeight;
      this.BottomUISplitter.SplitterMoved += new SplitterEventHandler(DesignerSurface_BottomUISplitterMoved);
      if (this.topPanelEnabled)
      {
        // MinExtra keeps room above the splitter for the toolbar, top padding, the one-pixel line
        // and the minimum pane height. For example, with a 25-pixel toolbar and a zero parent
        // margin, this is 50 + 25 + 1 + 1 = 77.
        this.BottomUISplitter.MinExtra = MinBottomDesignerHeight + mainToolBar.Height + this.Padding.Top + this.splitter1.Height + this.Parent.Margin.Top;
      }
      else
      {
        this.BottomUISplitter.MinExtra = MinBottomDesignerHeight + this.Padding.Top + this.Parent.Margin.Top;
      }
      this.BottomLayout.HelpToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(HelpToolStrip_ItemClicked);
      this.BottomLayout.VersionLabel.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

      this.BottomLayout.HelpPanel.VisibleChanged += new EventHandler(HelpPanel_VisibleChanged);

      if (this.services != null)
      {
        using (ServiceProvider sp = new ServiceProvider(services))
        {
          IUIService uiService = sp.GetService(typeof(IUIService)) as IUIService;
          if (uiService != null)
          {
            // Uses the host's IUIService styles. Each strip gets its own renderer instance, built
            // from the host tool-window color table and border color.
            Color backColor = (Color)uiService.Styles["VsColorToolWindowBorder"];
            ToolStripProfessionalRenderer renderer = uiService.Styles["VsToolWindowRenderer"] as ToolStripProfessionalRenderer;
            if (renderer != null)
            {
              iconsCTX.Renderer = new ToolStripProfessionalRenderer(
                  new VSColorTable(renderer.ColorTable, backColor));
              ToolStripProfessionalRenderer mainMenu 
                = new ToolStripProfessionalRenderer(
                  new VSColorTable(renderer.ColorTable, backColor));
              mainMenu.RoundedEdges = false;
              this.BottomLayout.HelpToolStrip.Renderer = mainMenu;
              mainMenu = new ToolStripProfessionalRenderer(
                  new VSColorTable(renderer.ColorTable, backColor));
              mainMenu.RoundedEdges = false;
              this.mainToolBar.Renderer = mainMenu;
            }
          }
        }
      }

      if (this.rootDesigner != null)
      {
        MethodInfo mVerbStatus = this.rootDesigner.GetType().GetMethod("SPQueryCommandStatus");
        IHelpPanel hp = this.rootDesigner as IHelpPanel;
        if (hp != null)
        {
          // Each verb adds two items: a disabled, half-width image button used as a spacer, then a
          // link label. The label's Tag holds the verb's index, which HelpToolStrip_ItemClicked
          // passes back to ExecuteVerb. A verb with empty text is still added, so later indexes
          // keep their positions, but it is hidden.
          SortedList verbs = hp.GetVerbs();
          if (verbs != null)
          {
            for (int i = 0; i < verbs.Count; i++)
            {
              ToolStripButton b1 = new ToolStripButton();
              b1.AutoSize = false;
              b1.DisplayStyle = ToolStripItemDisplayStyle.Image;
              b1.Enabled = false;
              b1.Width = b1.Width / 2;
              this.BottomLayout.HelpToolStrip.Items.Add(b1);
              ToolStripLabel b2 = new ToolStripLabel();
              b2.Text = (string)verbs[i];
              b2.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
              b2.IsLink = true;
              b2.LinkBehavior = LinkBehavior.HoverUnderline;
              b2.Tag = i;
              b2.ImageIndex = i + 2;
              if (string.IsNullOrEmpty(b2.Text))
              {
                b2.Visible =  false;
              }
              this.BottomLayout.HelpToolStrip.Items.Add(b2);
            }
          }
        }
      }
    }

    /// <summary>
    /// Reports every show or hide of the help panel to the root designer when it implements
    /// IHelpPanel.
    /// </summary>
    private void HelpPanel_VisibleChanged(object sender, EventArgs e)
    {
      IHelpPanel hp = this.rootDesigner as IHelpPanel;
      if (hp != null)
        hp.VisibleChanged(this.BottomLayout.HelpPanel.Visible);
    }

    private void t_Tick(object sender, EventArgs e)
    {
      this.RestoreSize(false);
    }

    /// <summary>
    /// Saves the new splitter position only after the first restore, so moves made during startup
    /// layout are not stored.
    /// </summary>
    private void DesignerSurface_BottomUISplitterMoved(object sender, SplitterEventArgs e)
    {
      if (this.clienSizeRestored)
        this.SaveSize();
    }

    private void DesignerSurface_VisibleChanged(object sender, EventArgs e)
    {
      if (this.Visible)
      {
        if (this.topPanelEnabled)
        {
          this.BottomUISplitter.MinExtra = MinBottomDesignerHeight + mainToolBar.Height + this.Padding.Top + this.splitter1.Height + this.Parent.Margin.Top;
        }
        else
        {
          this.BottomUISplitter.MinExtra = MinBottomDesignerHeight + this.Padding.Top + this.Parent.Margin.Top;
        }
      }
    }

    /// <summary>
    /// Called before teardown to save the final layout, but only if a restore has already happened.
    /// </summary>
    internal void BeforeDestroy()
    {
      if (this.clienSizeRestored)
        this.SaveSize();
    }

    /// <summary>
    /// The first nonzero, unlocked size marks the restore done before calling RestoreSize. Later
    /// size events, including those that RestoreSize causes, then go to RefreshClientSize.
    /// </summary>
    private void DesignerSurface_ClientSizeChanged(object sender, EventArgs e)
    {
      if (!this.clienSizeRestored)
      {
        if (this.Height > 0)
        {
          if (!this.LockUpdates)
          {
            this.clienSizeRestored = true;
            this.RestoreSize(false);
          }
        }
      }
      else
        this.RefreshClientSize();
    }

    /// <summary>
    /// Keeps the host designer at its minimum height. First it shrinks the bottom layout, then it
    /// hides the bottom area and the toolbar if still short, and it reshows them only when they
    /// fit. The lock makes the resizes made here leave this method alone.
    /// </summary>
    private void RefreshClientSize()
    {
      if (!this.LockUpdates)
      {
        this.LockUpdates = true;
        try
        {
          if (this.bottomDesignerEnabled)
          {
            if (this.vsDesigner.Height < this.minVSDesignerHeight)
            {
              if (this.bottomPaneManager.CurrentState == DesignerPaneManager.DPState.Normal)
              {
                if (this.vsDesigner.Height == 0)
                {
                  this.UpdateBottomDesignerSize(MinBottomDesignerHeight);
                }
                else
                {
                  // For example, with the host at 60, dif is 20. A 100-pixel pane drops to 80 and
                  // the layout shrinks by 20. A 60-pixel pane can only drop to 50, so the layout
                  // shrinks by 10.
                  int dif = this.minVSDesignerHeight - this.vsDesigner.Height;
                  if ((bottomPaneManager.Height - dif) >= MinBottomDesignerHeight)
                  {
                    this.BottomLayout.Height = this.BottomLayout.Height - dif;
                  }
                  else
                  {
                    this.BottomLayout.Height = this.BottomLayout.Height - (bottomPaneManager.Height - MinBottomDesignerHeight);
                  }
                }
              }
            }
          }
          if (this.bottomDesignerEnabled || this.helpButton.Checked)
          {
            if (this.vsDesigner.Height < minVSDesignerHeight)
            {
              if (this.BottomLayout.Visible) 
              {
                this.BottomLayout.Visible = false;
                if (this.bottomDesignerEnabled)
                {
                  this.BottomUISplitter.Visible = false;
                }
              }
            }
            else
            {
              // Reshows only if the host would keep 80 pixels after the layout and splitter come
              // back. For example, a 200-pixel host with a 100-pixel layout and a 5-pixel splitter
              // leaves 95, so the area is shown.
              if (!this.BottomLayout.Visible && (this.vsDesigner.Height - (this.BottomLayout.Height + this.BottomUISplitter.Height)) >= this.minVSDesignerHeight)
              {
                if (this.bottomDesignerEnabled)
                {
                  this.BottomUISplitter.Visible = true;
                }
                this.BottomLayout.Visible = true;
              }
            }
          }
          if (this.vsDesigner.Height < minVSDesignerHeight)
          {
            if (this.topPanelEnabled)
            {
              if (this.mainToolBar.Visible) 
              {
                this.mainToolBar.Visible = false;
                this.splitter1.Visible = false;
              }
            }
          }
          else
          {
            if (this.topPanelEnabled)
            {
              // Same rule for the toolbar and its one-pixel line. With a 25-pixel toolbar, the
              // host must be at least 106 pixels tall.
              if (!this.mainToolBar.Visible && (this.vsDesigner.Height - (this.mainToolBar.Height + this.splitter1.Height)) >= this.minVSDesignerHeight) 
              {
                this.mainToolBar.Visible = true;
                this.splitter1.Visible = true;               
              }
            }
          }
        }
        finally
        {
          this.LockUpdates = false;
        }
      }
    }
    /// <summary>
    /// Applies the stored layout. At least four fields are required, and the pane state, icon and
    /// help flags are applied only when their fields exist. When forceExpand is true, the stored
    /// pane state is ignored and the pane stays Normal. With no stored value, the pane is minimized
    /// to its header and a fresh value is saved.
    /// </summary>
    private void RestoreSize(bool forceExpand)
    {
      using (OBDELIXRegistry regKey = OBDELIXRegistry.CurrentUser.CreateKey(@"SOFTWARE\ObroVik\User Settings\Ribbon Designer for SharePoint and Office 365\"))
      {
        if (regKey.CurrentKey != null)
        {
          string s = (string)regKey.CurrentKey.GetValue(this.windowName, string.Empty);
          if (s != string.Empty)
          {
            string[] sa = s.Split(',');
            if (sa.Length >= 4)
            {
              try
              {
                this.LockUpdates = true;
                if (bottomDesignerEnabled)
                  bottomPaneManager.CurrentState = DesignerPaneManager.DPState.Normal;
                if (sa.Length >= 6)
                {
                  int i = Convert.ToInt32(sa[5].Trim());
                  // The sixth field is 1 for large icons. ChangeIconsSize also updates the menu
                  // check, which SaveSize writes back.
                  this.ChangeIconsSize(i == 1);
                }
                if (bottomDesignerEnabled)
                {
                  if (!forceExpand)
                  {                    
                    if (sa.Length >= 5)
                      bottomPaneManager.CurrentState = (DesignerPaneManager.DPState)Convert.ToInt32(sa[4].Trim());
                  }
                }
                if (sa.Length >= 7)
                {
                  int i = Convert.ToInt32(sa[6].Trim());
                  // Changing the check here fires helpButton_CheckedChanged. While LockUpdates is
                  // set, its RefreshClientSize does nothing, but it still saves the layout.
                  this.helpButton.Checked = (i == 1);
                }
                if (bottomDesignerEnabled)
                {
                  if (bottomPaneManager.CurrentState == DesignerPaneManager.DPState.Normal)
                  {
                    this.BottomUISplitter.Enabled = true;
                    // The stored height is clamped to the minimum. For example, 0 becomes half the
                    // host height (300 gives 150, 60 gives 30 and then 50), and 20 becomes 50.
                    int n = Convert.ToInt32(sa[1].Trim());
                    if (n < MinBottomDesignerHeight)
                    {
                      if (n == 0)
                      {
                        n = this.vsDesigner.Height / 2;
                        if (n < MinBottomDesignerHeight)
                        {
                          n = MinBottomDesignerHeight;
                        }
                      }
                      else
                      {
                        n = MinBottomDesignerHeight; 
                      }
                    }
                    this.UpdateBottomDesignerSize(n);
                  }
                  else
                  {
                    this.BottomUISplitter.Enabled = false;
                    // A pane that is not Normal shows only its header, and the splitter is
                    // disabled so the header cannot be dragged open.
                    this.UpdateBottomDesignerSize(this.bottomPaneManager.HeaderPanel.Height);
                  }
                }
                else
                  this.UpdateBottomDesignerSize(0);
              }
              finally
              {
                this.LockUpdates = false;
                // Layout is refreshed only after unlocking, because RefreshClientSize does nothing
                // while LockUpdates is true.
                this.RefreshClientSize();
              }
            }
          }
          else
          {
            this.LockUpdates = true;
            try
            {
              if (this.bottomDesignerEnabled)
              {
                bottomPaneManager.CurrentState = DesignerPaneManager.DPState.Minimized;
                this.UpdateBottomDesignerSize(this.bottomPaneManager.HeaderPanel.Height);
                this.BottomUISplitter.Enabled = false;
              }
              else
              {
                this.UpdateBottomDesignerSize(0);
              }    
            }
            finally
            {
              this.LockUpdates = false;
              this.RefreshClientSize();
              this.SaveSize();
            }
          }
        }
      }
    }
    /// <summary>
    /// Writes seven fields: width, height, left, top, state, large-icon flag and help flag. A
    /// Normal pane stores its current bounds. Any other state keeps the bounds already stored, so a
    /// collapsed pane does not replace the remembered height. It writes zeros when nothing is
    /// stored, and writes nothing when the stored value has fewer than five fields.
    /// </summary>
    private void SaveSize()
    {
      bool removeKey = false;
      using (OBDELIXRegistry regKey = OBDELIXRegistry.CurrentUser.CreateKey(@"SOFTWARE\ObroVik\User Settings\Ribbon Designer for SharePoint and Office 365\"))
      {
        if (regKey.CurrentKey != null)
        {
          if (removeKey)
          {
            regKey.CurrentKey.DeleteValue(this.windowName, false);
          }
          else
          {
            int l = 0;
            int t = 0;
            // default values
            int w = 0;
            int h = 0;
            DesignerPaneManager.DPState dps = DesignerPaneManager.DPState.Minimized;
            if (bottomDesignerEnabled)
            {
              w = this.bottomPaneManager.Width;
              h = this.bottomPaneManager.Height;
              l = this.bottomPaneManager.Left;
              t = this.bottomPaneManager.Top;
              dps = this.bottomPaneManager.CurrentState;
            }
            if (dps == DesignerPaneManager.DPState.Normal)
            {
              regKey.CurrentKey.SetValue(this.windowName, w.ToString() + "," + h.ToString() + "," + l.ToString() + "," + t.ToString() + "," + ((int)DesignerPaneManager.DPState.Normal).ToString() + "," + (this.showLargeIconsMenuItem.Checked ? "1" : "0") + "," + (this.helpButton.Checked ? "1" : "0"));
            }
            else
            {
              string s = (string)regKey.CurrentKey.GetValue(this.windowName, string.Empty);
              if (s != string.Empty)
              {
                string[] sa = s.Split(',');
                if (sa.Length >= 5)
                {
                  l = Convert.ToInt32(sa[2].Trim());
                  t = Convert.ToInt32(sa[3].Trim());
                  w = Convert.ToInt32(sa[0].Trim());
                  h = Convert.ToInt32(sa[1].Trim());
                  regKey.CurrentKey.SetValue(this.windowName, w.ToString() + "," + h.ToString() + "," + l.ToString() + "," + t.ToString() + "," + ((int)DesignerPaneManager.DPState.Minimized).ToString() + "," + (this.showLargeIconsMenuItem.Checked ? "1" : "0") + "," + (this.helpButton.Checked ? "1" : "0"));
                }
              }
              else
              {
                regKey.CurrentKey.SetValue(this.windowName, "0,0,0,0," + ((int)DesignerPaneManager.DPState.Minimized).ToString() + "," + (this.showLargeIconsMenuItem.Checked ? "1" : "0") + "," + (this.helpButton.Checked ? "1" : "0"));
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// UPDATESIZE restores with the pane forced open and then saves. REFRESH collapses the bottom
    /// area to the header height. REBUILD and CLOSEDESIGNER go to the visual designer.
    /// ACTIVATECLIENT and UPDATECAPTION are consumed and never reach the base handler.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == (WM_OBDELIX_UPDATESIZE + WM_OBDELIX_BASE))
      {
        this.RestoreSize(true);
        this.SaveSize();
      }
      else if (m.Msg == (WM_OBDELIX_REFRESH + WM_OBDELIX_BASE))
      {
        if (this.bottomDesignerEnabled)
        {
          this.UpdateBottomDesignerSize(this.bottomPaneManager.HeaderPanel.Height);
        }
        else
        {
          this.UpdateBottomDesignerSize(0);
        }
        this.SaveSize();
      }
      else if (m.Msg == (WM_OBDELIX_ACTIVATECLIENT + WM_OBDELIX_BASE))
      {
      }
      else if (m.Msg == (WM_OBDELIX_UPDATESTATE + WM_OBDELIX_BASE))
      {
        this.RestoreSize(false);
      }
      else if (m.Msg == (WM_OBDELIX_REBUILD + WM_OBDELIX_BASE))
      {
        this.visualDesigner.RefreshActiveDesigner();
      }
      else if (m.Msg == (WM_OBDELIX_CLOSEDESIGNER + WM_OBDELIX_BASE))
      {
        this.visualDesigner.CloseDesigner(true, true);
      }
      else if (m.Msg == (WM_OBDELIX_UPDATECAPTION + WM_OBDELIX_BASE))
      {
      }
      else
      {
        base.WndProc(ref m);
      }
    }

    private void showLargeIconsMenuItem_Click(object sender, EventArgs e)
    {
      this.ChangeIconsSize(!this.showLargeIconsMenuItem.Checked);
    }
    /// <summary>
    /// ImageScalingSize is set to the chosen list's image size so the toolbar draws icons at their
    /// own size. The menu check is the flag that SaveSize stores.
    /// </summary>
    private void ChangeIconsSize(bool large)
    {
      this.showLargeIconsMenuItem.Checked = large;
      if (this.showLargeIconsMenuItem.Checked)
      {
        this.mainToolBar.ImageScalingSize = new Size(imageListLarge.ImageSize.Width, imageListLarge.ImageSize.Height);
        this.mainToolBar.ImageList = this.imageListLarge;
      }
      else
      {
        this.mainToolBar.ImageScalingSize = new Size(imageListSmall.ImageSize.Width, imageListSmall.ImageSize.Height);
        this.mainToolBar.ImageList = this.imageListSmall;
      }
    }

    /// <summary>
    /// Finds a public SPVerbCommandExecute method on the root designer and calls it with the
    /// command id. The root component is selected first. If the method is not found, nothing
    /// happens.
    /// </summary>
    private void ExecuteCommand(uint commandId)
    {
      if (this.rootDesigner != null)
      {
        MethodInfo mVerbExec = this.rootDesigner.GetType().GetMethod("SPVerbCommandExecute");
        if (mVerbExec != null)
        {
          if (this.visualDesigner != null && this.designerHost != null)
            this.visualDesigner.SelectComponent(this.designerHost.RootComponent);
          mVerbExec.Invoke(this.rootDesigner, new object[] { commandId });
        }
      }
    }

    /// <summary>
    /// Must be called before any sizing, because RestoreSize, SaveSize and the help toggle all read
    /// the pane manager. The pane fills BottomLayout. BottomLayout is sent to the back so it docks
    /// to the bottom first and the splitter sits above it.
    /// </summary>
    public void AddBottomInplaceManager(DesignerPaneManager paneManager)
    {
      this.bottomPaneManager = paneManager;
      this.BottomLayout.Controls.Add(this.bottomPaneManager);
      this.bottomPaneManager.BringToFront();
      this.bottomPaneManager.SetParentContainer(this);
      this.bottomPaneManager.Dock = DockStyle.Fill;
      this.BottomLayout.SendToBack();
    }

    public bool BottomDesignerVisibility
    {
      // True only when a pane manager is attached and the bottom designer is enabled.
      get { return (this.bottomPaneManager != null) && this.bottomDesignerEnabled; }
      set 
      {
        this.bottomDesignerEnabled = value;
        if (this.bottomPaneManager != null)
        {
          this.bottomPaneManager.Visible = value;
        }
        this.BottomUISplitter.Visible = value;
      }
    }

    public bool TopPanelVisibility
    {
      get { return this.topPanelEnabled; }
      set
      {
        this.topPanelEnabled = value; 
        this.mainToolBar.Visible = value;
        this.splitter1.Visible = value;
      }
    }

    /// <summary>
    /// The bottom layout's height is the help panel height, when the panel is visible, plus the
    /// given size, when the bottom designer is enabled. For example, a 40-pixel help panel and a
    /// 100-pixel pane give 140.
    /// </summary>
    public void UpdateBottomDesignerSize(int inplaceDesignerSize)
    {
      int i = 0;
      if (this.BottomLayout.HelpPanel.Visible)
      {
        i += this.BottomLayout.HelpPanel.Height;
      }
      if (this.bottomDesignerEnabled)
      {
        i += inplaceDesignerSize;
      }
      this.BottomLayout.Size = new System.Drawing.Size(this.BottomLayout.Width, i);
    }

    /// <summary>
    /// The help button needs no action here. CheckOnClick toggles it, and helpButton_CheckedChanged
    /// handles the result.
    /// </summary>
    private void mainToolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (e.ClickedItem.Equals(this.addRibbonTabButton)) {
        this.ExecuteCommand(AddRibbonTab);
      } else if (e.ClickedItem.Equals(this.addRibbonQATButton)) {
        this.ExecuteCommand(AddRibbonQuickAccessToolbar);
      } else if (e.ClickedItem.Equals(this.addRibbonContextualGroupButton)) {
        this.ExecuteCommand(AddRibbonContextualGroup);
      } else if (e.ClickedItem.Equals(this.helpButton)) {
      }
    }

    /// <summary>
    /// Resizes the bottom area around the current pane height, raises or lowers the splitter
    /// minimum by the help panel height, then refreshes visibility and saves.
    /// </summary>
    private void helpButton_CheckedChanged(object sender, EventArgs e)
    {
      int h = 0;
      if (this.bottomDesignerEnabled)
      {
        h = this.bottomPaneManager.Height; 
      }
      if (this.helpButton.Checked)
      {
        this.BottomUISplitter.MinSize = MinBottomDesignerHeight + this.BottomLayout.HelpPanel.Height;
        if (this.bottomDesignerEnabled)
        {
          // The height is set while the help panel is still hidden, so its height, added here, is
          // counted once. If the panel were shown first, UpdateBottomDesignerSize would add it a
          // second time.
          this.UpdateBottomDesignerSize(h + this.BottomLayout.HelpPanel.Height);
          this.BottomLayout.HelpPanel.Visible = this.helpButton.Checked;
        }
        else
        {
          this.BottomLayout.HelpPanel.Visible = this.helpButton.Checked;
          this.UpdateBottomDesignerSize(0);
        }
      }
      else
      {
        this.BottomUISplitter.MinSize = MinBottomDesignerHeight;
        this.BottomLayout.HelpPanel.Visible = this.helpButton.Checked;
        this.UpdateBottomDesignerSize(h);
      }
      this.RefreshClientSize();
      this.SaveSize();
    }

    /// <summary>
    /// The close button unchecks the help button, which hides the panel through
    /// helpButton_CheckedChanged. A verb link passes its Tag index to the root designer's
    /// ExecuteVerb.
    /// </summary>
    private void HelpToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (e.ClickedItem.Equals(this.BottomLayout.HelpCloseButton))
      {
        this.helpButton.Checked = false;
      }
      else
      {
        if (e.ClickedItem.Tag is int && this.rootDesigner is IHelpPanel)
        {
          (this.rootDesigner as IHelpPanel).ExecuteVerb((int)e.ClickedItem.Tag);
        }
      }
    }
  }
}
