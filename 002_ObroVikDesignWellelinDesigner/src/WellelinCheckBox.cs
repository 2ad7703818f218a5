/*
 * Draws a check box on the designer surface. The box is a square bitmap glyph, 13 units after DPI
 * scaling, loaded from an embedded resource chosen by hover, checked and enabled state, with the
 * caption drawn to its right. SetControlMinimumSize measures the caption to get the minimum width,
 * and SetControlSize then makes that minimum the actual size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace ObroVik.Design.WellelinDesigner
{
	public class WellelinCheckBox : WellelinControl
	{
		public WellelinCheckBox(WellelinView ParentView)
		{
			ParentWellelinView = ParentView;
            MinimumSize = new Size(0, GetSizeFromDpiInt(25));
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Near;
			CurrFormat.LineAlignment = StringAlignment.Center;
			CurrFormat.Trimming = StringTrimming.None;
			CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
			HelperTextAllowed = false;
			CheckedStateAllowed = true;
			IsMouseOverInvalidate = true;
			ExpandAllowed = true;
			EnabledStateAllowed = true;
			Expand = ExpandEnum.Neither;
		}

		internal override void SetControlMinimumSize()
		{
			Graphics g = CreateGraphics();
            int iCheckBoxSize = GetSizeFromDpiInt(26);
			SizeF sf = g.MeasureString(Caption, ControlFont);
            // The width is the rounded caption width plus the scaled glyph allowance plus 1. For
            // example, a caption measuring 40.4 with an allowance of 26 gives 40 + 26 + 1 = 67.
            MinimumSize = new Size(Convert.ToInt32(sf.Width) + iCheckBoxSize + 1, GetSizeFromDpiInt(25));
			g.Dispose();
		}

		internal override void SetControlSize()
		{
			this.Size = MinimumSize;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush drawBrush = new SolidBrush(GetBackgroundColor());
			Pen tmpPen = null;
			LinearGradientBrush lBrush = null;

			e.Graphics.FillRectangle(drawBrush, this.DisplayRectangle);

            // Centres the glyph vertically with integer division. A height of 25 and a glyph of 13
            // put its top at (25 - 13) / 2 = 6.
            Rectangle controlRect = new Rectangle(0, Convert.ToInt32((this.Height - GetSizeFromDpiInt(13)) / 2), GetSizeFromDpiInt(13), GetSizeFromDpiInt(13));
            Rectangle HelperRect = new Rectangle(this.Width - GetSizeFromDpiInt(11), 7, GetSizeFromDpiInt(11), GetSizeFromDpiInt(11));
			// The resource name is built in a fixed order: state prefix, then "-checked", then
			// "-enabled" when EnabledState is false, then ".bmp". Every combination must exist as
			// an embedded resource under exactly that name, or the Bitmap cannot be built from the
			// stream.
			string ImgStringName = "";
			if (IsMouseOver)
				ImgStringName = "ObroVik.Design.resources.WellelinCheckBox.mouseover";
			else
				ImgStringName = "ObroVik.Design.resources.WellelinCheckBox.normal";
			if (Checked)
				ImgStringName += "-checked";
			if (!EnabledState)
				ImgStringName += "-enabled";
			ImgStringName += ".bmp";
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			Stream myStream = myAssembly.GetManifestResourceStream(ImgStringName);
			Bitmap newBmp = new Bitmap(myStream);
			Stream myStreamI = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinCheckBox.I.bmp");
			Bitmap newBmpI = new Bitmap(myStreamI);
			newBmpI.MakeTransparent(Color.Magenta);

			e.Graphics.DrawImage(newBmp, controlRect);
			newBmp.Dispose();
			newBmpI.Dispose();
			if (myStreamI != null) myStreamI.Dispose();

			Rectangle tmpRect;
            tmpRect = new Rectangle();
            // The caption area starts at 17 scaled units, just right of the glyph, and spans the
            // full height so the centred line alignment puts the text level with the box.
            tmpRect = new Rectangle(GetSizeFromDpiInt(17), 0, this.DisplayRectangle.Width - GetSizeFromDpiInt(15), this.DisplayRectangle.Height);
			drawBrush.Dispose();
			// The caption colour follows EnabledState: black when enabled, the service's
			// NotEnabledColor otherwise.
			if (EnabledState)
			{
				drawBrush = new SolidBrush(Color.Black);
			}
			else
			{
				drawBrush = new SolidBrush(WellelinService.NotEnabledColor);
			}
			e.Graphics.DrawString(Caption, ControlFont, drawBrush, tmpRect, CurrFormat);

			if (myStream != null) myStream.Dispose();
			if (drawBrush != null) drawBrush.Dispose();
			if (tmpPen != null) tmpPen.Dispose();
			if (lBrush != null) lBrush.Dispose();
			base.OnPaint(e);
		}
	}
}
