/*
 * Paints a quick-command button on a WellelinView, taking colours from the parent view's current
 * office style, and sizes its width to fit its caption. The constructor fixes the font, the
 * height, and the caption and image interspaces. SetControlMinimumSize then measures the caption
 * in that font to get the minimum width, keeping the current height. OnPaint draws the fill, a
 * right-edge shadow and divider, an optional hover frame, the image (greyed when disabled) and the
 * caption, and disposes its GDI objects at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{
	[ToolboxItem(false)]
	[ComVisible(false)]
	public class WellelinFastCommandButton : WellelinControl
	{
        public WellelinFastCommandButton(WellelinView ParentView)
		{
			this.ParentWellelinView = ParentView;
			this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5F));

			this.IsMouseOverInvalidate = true;
            this.EnabledStateAllowed = true;

			// Room for a scaled 16-pixel icon with 5 pixels above and below; OnPaint places the
			// image at y = 5.
			this.Height = GetSizeFromDpiInt(16) + 10;
            this.CaptionLeftInterspace = 50;
            this.imageInterspace = 40;
		}

        protected override void FillDragAndDropDefaultsLists()
        {
            // Can be reordered among tabs and other quick command buttons, and dropped only
            // directly onto a WellelinView.
            DragAndDropShuffles.Add(typeof(WellelinTab));
            DragAndDropShuffles.Add(typeof(WellelinFastCommandButton));
            DragAndDropParents.Add(typeof(WellelinView));
        }

		internal override void SetControlMinimumSize()
		{
			Graphics g = this.CreateGraphics();
			SizeF strWidth = g.MeasureString(Caption, ControlFont);
			// Worked example: with the default interspace of 50 and an unscaled 12, a caption
			// measuring 60 pixels gives 60 + 42 + 12 = 114. The height is left as set in the
			// constructor.
			this.MinimumSize = new Size(Convert.ToInt32(strWidth.Width) + (this.CaptionLeftInterspace - 8) + GetSizeFromDpiInt(12), this.Height);
			g.Dispose();
		}

        protected override void OnPaint(PaintEventArgs e)
        {
			Graphics g = e.Graphics;
			//fill
			SolidBrush sbr = new SolidBrush(this.ParentWellelinView.GetMainColorFromCurrentOfficeStyle());
			g.FillRectangle(sbr, this.DisplayRectangle);
			//shadow
			Rectangle shadowRec = new Rectangle(this.ClientRectangle.Right - 10, this.ClientRectangle.Top, 10, this.ClientRectangle.Height);
			LinearGradientBrush lgb = new LinearGradientBrush(shadowRec, Color.FromArgb(0, 255, 255, 255), Color.FromArgb(15, 0, 0, 0), LinearGradientMode.Horizontal);
			g.FillRectangle(lgb, shadowRec);
			//border
			Pen p = new Pen(this.ParentWellelinView.GetBorderColorFromCurrentOfficeStyle(), 1);
			g.DrawLine(p, this.ClientRectangle.Right - 1, 0, this.ClientRectangle.Right - 1, this.ClientRectangle.Bottom);
			
			// The caption brush is chosen by enabled state here but only used when the caption is
			// drawn at the end.
			Brush brush = null;
			
			if (!this.EnabledState)
			{
                brush = new SolidBrush(WellelinService.NotEnabledColor);
			}
			else
			{
				brush = new SolidBrush(this.ParentWellelinView.GetFontColorFromCurrentOfficeStyle());
			}
			
			//mouseover
			if (this.IsMouseOver)
			{
				//fill
				if (ParentWellelinView.OfficeStyle != WellelinOfficeThemeStyleEnum.Themed || ParentWellelinView.OfficeApplication != WellelinOfficeApplicationStyleEnum.None)
				{
					sbr.Dispose();
					sbr = new SolidBrush(Color.FromArgb(this.ParentWellelinView.GetApacityValueForMouseOver(), this.ParentWellelinView.GetMouseOverBorederColorFromCurrentOfficeStyle()));
					// The fill spans x = 7 to Width - 6, inside the frame whose vertical lines sit
					// at x = 6 and x = Width - 6.
					Rectangle frect = new Rectangle(7, 0, this.Width - 13, this.Height);
					g.FillRectangle(sbr, frect);
				}
				
				//border  
				p.Dispose();
				p = new Pen(ParentWellelinView.GetMouseOverBorederColorFromCurrentOfficeStyle());
				g.DrawLine(p, 7, 0, this.Width - 7, 0);
				g.DrawLine(p, 7, this.Height - 1, this.Width - 7, this.Height - 1);
				g.DrawLine(p, 6, 1, 6, this.Height - 2);
				g.DrawLine(p, this.Width - 6, 1, this.Width - 6, this.Height - 2);
				
				// A 95-alpha white inner highlight is added for every style except Black.
				if (ParentWellelinView.OfficeStyle != WellelinOfficeThemeStyleEnum.Black)
				{
					//light border
					p.Dispose();
					p = new Pen(Color.FromArgb(95, 255, 255, 255));
					g.DrawLine(p, 7, 1, this.Width - 7, 1);
					g.DrawLine(p, 7, this.Height - 2, this.Width - 7, this.Height - 2);
					g.DrawLine(p, 7, 1, 7, this.Height - 2);
					g.DrawLine(p, this.Width - 7, 1, this.Width - 7, this.Height - 2);
				}

				//angle
				SolidBrush bg_brush = new SolidBrush(Color.FromArgb(146, 174, 234));
				// Half-pixel dots tint the four inner corners of the frame.
				g.FillRectangle(bg_brush, new RectangleF(7f, 1f, 0.5f, 0.5f));
				g.FillRectangle(bg_brush, new RectangleF(this.Width - 7, 1f, 0.5f, 0.5f));
				g.FillRectangle(bg_brush, new RectangleF(7f, this.Height - 2, 0.5f, 0.5f));
				g.FillRectangle(bg_brush, new RectangleF(this.Width - 7, this.Height - 2, 0.5f, 0.5f));
				bg_brush.Dispose();
				p.Dispose();
			}
			
			//Image
			if (this.image != null)
			{
				if (EnabledState)
				{
					// The image box starts at x = 18; the caption box starts at 22 plus the scaled
					// icon width, leaving a 4-pixel gap after the icon.
					g.DrawImage(this.image, new Rectangle(18, 5, GetSizeFromDpiInt(16), GetSizeFromDpiInt(16)));
				}
				else
				{
					// A disabled image is drawn from a greyscale copy, which the using block
					// disposes right after drawing.
					using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
					{
						g.DrawImage(grayImage, new Rectangle(18, 5, GetSizeFromDpiInt(16), GetSizeFromDpiInt(16)));
					}
				}
			}
			
			//Caption
			g.DrawString(Caption, this.ControlFont, brush, new Rectangle(22 + GetSizeFromDpiInt(16), 0, this.Width - 22 - GetSizeFromDpiInt(16), this.Height - 1), this.CurrFormat);
			
			//dispose
			if (brush != null) brush.Dispose();
			if (p != null) p.Dispose();
			if (lgb != null) lgb.Dispose();
			if (sbr != null) sbr.Dispose();
			
			base.OnPaint(e);
        }
	}
}
