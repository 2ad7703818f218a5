/*
 * Draws a fixed-height, single-line caption in the designer view. The constructor sets a 20-pixel
 * DPI-scaled minimum height, a DPI-scaled 9-point font, and a format that is left-aligned,
 * vertically centred and never wraps. SetControlMinimumSize measures the caption to get the width,
 * and SetControlSize snaps the control to that minimum. OnPaint fills the background and draws the
 * caption in black.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
	/// <summary>
	/// Summary description for WellelinLabelControl.
	/// </summary>
	public class WellelinLabelControl : WellelinControl
	{
		public WellelinLabelControl(WellelinView ParentView)
		{
            this.ParentWellelinView = ParentView;
            // The width stays 0 until SetControlMinimumSize measures the caption.
            this.MinimumSize = new Size(0, this.GetSizeFromDpiInt(20));
            this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(9f));
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            this.CurrFormat.Trimming = StringTrimming.None;
            this.CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            this.ExpandAllowed = true;
            this.Expand = ExpandEnum.Neither;
		}
		internal override void SetControlMinimumSize()
		{
			Graphics currGr = this.CreateGraphics();
			SizeF currSize = currGr.MeasureString(this.Caption, this.ControlFont);

			// Convert.ToInt32 rounds the measured width to the nearest integer and one pixel is
			// added, so a caption measuring 57.5 gives 58 + 1 = 59.
			this.MinimumSize = new Size(Convert.ToInt32(currSize.Width) + 1, this.GetSizeFromDpiInt(20));
			currGr.Dispose();

			this.SetControlSize();
		}
		internal override void SetControlSize()
		{
			// The control never grows past its minimum, so a new caption changes the size only
			// after SetControlMinimumSize runs again.
			this.Size = this.MinimumSize;
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			SolidBrush colText = new SolidBrush(this.GetBackgroundColor());
			e.Graphics.FillRectangle(colText, this.DisplayRectangle);
			colText.Dispose();
			
			colText = new SolidBrush(Color.Black);
			e.Graphics.DrawString(this.Caption, this.ControlFont, colText, this.DisplayRectangle, this.CurrFormat);
			
			if (colText != null) colText.Dispose();

			base.OnPaint (e);
		}
	}
}
