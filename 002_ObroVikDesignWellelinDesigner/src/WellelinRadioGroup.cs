/*
 * Hosts a vertical list of radio items under a caption drawn in a 20-pixel title band.
 * AddWellelinItem appends an item and lays the items out. WellelinRecalcControls places visible
 * items top to bottom and then asks the parent to lay out again. SetControlMinimumSize resizes
 * every item first, then derives the group's width from the widest item and its height from the
 * last item's bottom edge, so items should already be positioned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace ObroVik.Design.WellelinDesigner
{
	public class WellelinRadioGroup : WellelinControl
	{
		public WellelinRadioGroup(WellelinView ParentView)
			: base()
		{
			ParentWellelinView = ParentView;

			this.MinimumSize = new Size(0, GetSizeFromDpiInt(25));
			ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Near;
			CurrFormat.LineAlignment = StringAlignment.Center;
			CurrFormat.Trimming = StringTrimming.None;
			CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
			EnabledStateAllowed = true;
			HelperTextAllowed = false;
			CheckedStateAllowed = true;
			ExpandAllowed = true;
			Expand = ExpandEnum.Neither;
			// This leaves room for the title band that OnPaint draws in the top scaled 20 pixels.
			// Items start below it.
			TopControlsInterspace = 20;
		}

		internal override void SetControlMinimumSize()
		{
			Graphics gr = this.CreateGraphics();
			SizeF MeasureStringLength = gr.MeasureString(Caption, ControlFont);
			int clMinWidth = Convert.ToInt32(MeasureStringLength.Width) + 1;
			// The foreach casts each entry to WellelinRadioGroupItem, so any other control type in
			// LeftControls throws InvalidCastException. Each item is sized before its Width is
			// read.
			foreach (WellelinRadioGroupItem ctrl in LeftControls)
			{
				ctrl.SetControlMinimumSize();
				ctrl.SetControlSize();
				clMinWidth = Math.Max((ctrl.Width + 1), clMinWidth);
			}
			{
				int h = GetSizeFromDpiInt(25);
				if (LeftControls.Count != 0)
				{
					// The last item's Bottom is used even if that item is hidden, plus a 3-pixel
					// margin. With no items, the height falls back to a scaled 25.
					h = LeftControls[LeftControls.Count - 1].Bottom + 3;
				}
				this.MinimumSize = new Size(clMinWidth, h);
				gr.Dispose();
				SetControlSize();
			}
		}

		internal override void SetControlSize()
		{
			this.Size = this.MinimumSize;
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush bgBrush = new SolidBrush(GetBackgroundColor());
			// clear window
			e.Graphics.FillRectangle(bgBrush, DisplayRectangle);
			bgBrush.Dispose();
			Rectangle titleRect = new Rectangle(0, 0, DisplayRectangle.Width, GetSizeFromDpiInt(20));
			if (EnabledState)
				bgBrush = new SolidBrush(Color.Black);
			else
				bgBrush = new SolidBrush(WellelinService.NotEnabledColor);
			e.Graphics.DrawString(Caption, ControlFont, bgBrush, titleRect, CurrFormat);
			if (bgBrush != null)
			{
				bgBrush.Dispose();
			}

			base.OnPaint(e);
		}

		internal override void WellelinRecalcControls()
		{
			int iPosY;

			// Unlike the width settings, the start offset is DPI-scaled here. Items sit at x=1,
			// and hidden items take no vertical space.
			iPosY = GetSizeFromDpiInt(TopControlsInterspace);

			foreach (WellelinControl ctrl in this.LeftControls)
			{
				if (ctrl.Visible)
				{
					ctrl.Location = new Point(1, iPosY);
					iPosY += ctrl.Size.Height;
				}
			}

			// The change is passed upward so that enclosing Wellelin controls reposition around
			// this group's new extent.
			if (this.Parent is WellelinControl)
				(this.Parent as WellelinControl).WellelinRecalcControls();
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
            if (Parent != null)
            {
                // Parent might not be a WellelinControl, so any failure from the cast or the layout is
                // ignored.
                try
                {
                    ((WellelinControl)Parent).WellelinRecalcControls();
                }
                catch
                {
                }
            }

			Invalidate();
		}

		public WellelinControl AddWellelinItem(string newCaption)
		{
			WellelinRadioGroupItem ctrl = new WellelinRadioGroupItem(this.ParentWellelinView);
			ctrl.Caption = newCaption;
			Controls.Add(ctrl);
			// The order in LeftControls fixes the vertical order. The minimum size is not
			// recomputed here.
			LeftControls.Add(ctrl);
			WellelinRecalcControls();
			return ctrl;
		}

	}
}
