/*
 * Docks a one-pixel separator and a tool strip along the control's bottom edge. The strip holds a
 * right-aligned, icon-only hide button and a version label, and both are public so the hosting
 * code can handle the button and fill in the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design {
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BottomLayout : UserControl {
		private System.ComponentModel.IContainer components;
		public Panel HelpPanel;
		public ToolStrip HelpToolStrip;
		private Splitter splitter3;
		private ImageList imageList1;
		public ToolStripButton HelpCloseButton;
		public ToolStripLabel VersionLabel;
		public BottomLayout() {
			InitializeComponent();
		}

		private void BottomLayout_Load(object sender, EventArgs e) {
			HelpToolStrip.ImageList = imageList1;
			// Index 1 is the image keyed closeButton2.ico in InitializeComponent, so reordering
			// the image list changes this button's icon.
			HelpCloseButton.ImageIndex = 1;
			HelpToolStrip.ShowItemToolTips = false;
		}

		private void BottomLayout_ClientSizeChanged(object sender, EventArgs e) {
		}

		protected override void Dispose(bool disposing) {
			if( disposing ) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent(){
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BottomLayout));
			this.HelpPanel = new System.Windows.Forms.Panel();
			this.HelpToolStrip = new System.Windows.Forms.ToolStrip();
			this.HelpCloseButton = new System.Windows.Forms.ToolStripButton();
			this.VersionLabel = new System.Windows.Forms.ToolStripLabel();
			this.splitter3 = new System.Windows.Forms.Splitter();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.HelpPanel.SuspendLayout();
			this.HelpToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// HelpPanel
			// 
			this.HelpPanel.AutoSize = true;
			this.HelpPanel.Controls.Add(this.HelpToolStrip);
			this.HelpPanel.Controls.Add(this.splitter3);
			this.HelpPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.HelpPanel.Location = new System.Drawing.Point(0, 44);
			this.HelpPanel.Name = "HelpPanel";
			this.HelpPanel.Size = new System.Drawing.Size(637, 26);
			this.HelpPanel.TabIndex = 3;
			// 
			// HelpToolStrip
			// 
			this.HelpToolStrip.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.HelpToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.HelpToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HelpCloseButton,
            this.VersionLabel});
			this.HelpToolStrip.Location = new System.Drawing.Point(0, 1);
			this.HelpToolStrip.Name = "HelpToolStrip";
			this.HelpToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.HelpToolStrip.Size = new System.Drawing.Size(637, 25);
			this.HelpToolStrip.TabIndex = 1;
			this.HelpToolStrip.Text = "toolStrip1";
			// 
			// HelpCloseButton
			// 
			this.HelpCloseButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.HelpCloseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.HelpCloseButton.Name = "HelpCloseButton";
			this.HelpCloseButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.HelpCloseButton.Size = new System.Drawing.Size(23, 22);
			this.HelpCloseButton.Text = "Hide";
			this.HelpCloseButton.ToolTipText = "Hide";
			// 
			// VersionLabel
			// 
			this.VersionLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.VersionLabel.Name = "VersionLabel";
			this.VersionLabel.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.VersionLabel.Size = new System.Drawing.Size(0, 22);
			// 
			// splitter3
			// 
			this.splitter3.BackColor = System.Drawing.SystemColors.ControlDark;
			this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter3.Enabled = false;
			this.splitter3.Location = new System.Drawing.Point(0, 0);
			this.splitter3.Name = "splitter3";
			this.splitter3.Size = new System.Drawing.Size(637, 1);
			this.splitter3.TabIndex = 2;
			this.splitter3.TabStop = false;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "s");
			this.imageList1.Images.SetKeyName(1, "closeButton2.ico");
			this.imageList1.Images.SetKeyName(2, "gs_link_2.ico");
			this.imageList1.Images.SetKeyName(3, "dep_link.ico");
			this.imageList1.Images.SetKeyName(4, "lc_link.ico");
			this.imageList1.Images.SetKeyName(5, "forum_link_2.ico");
			// 
			// BottomLayout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.HelpPanel);
			this.DoubleBuffered = true;
			this.Name = "BottomLayout";
			this.Size = new System.Drawing.Size(637, 70);
			this.Load += new System.EventHandler(this.BottomLayout_Load);
			this.ClientSizeChanged += new System.EventHandler(this.BottomLayout_ClientSizeChanged);
			this.HelpPanel.ResumeLayout(false);
			this.HelpPanel.PerformLayout();
			this.HelpToolStrip.ResumeLayout(false);
			this.HelpToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
