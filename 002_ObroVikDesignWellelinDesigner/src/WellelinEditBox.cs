/*
 * Draws a labelled, read-only edit box: the caption sits on the left and a framed white field
 * fills the rest of the width. The field shows Text and takes a hover look while the mouse is
 * inside it. SetControlMinimumSize sets the width from the caption, a fixed field width and an
 * optional SizeString. SetControlSize then either keeps that minimum or stretches it to the
 * parent. OnPaint stores the field's rectangle, and OnMouseMove later uses it for hit testing, so
 * hover detection follows the most recently painted geometry.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace ObroVik.Design.WellelinDesigner
{
	public class WellelinEditBox : WellelinControl
	{
		/// <summary>
		/// Set on each paint from the caption width and read by OnMouseMove. Until the first paint
		/// it is empty, so no hover is detected.
		/// </summary>
		private Rectangle EditBoxRectangle;
		private bool isMouseOverEditBox;
        private String text;

		/// <summary>
		/// While the control is disabled, the setter ignores changes. It repaints only when the
		/// value really changes, so ordinary mouse moves inside or outside the field cause no extra
		/// paints.
		/// </summary>
		private bool IsMouseOverEditBox
		{
			get { return isMouseOverEditBox; }
			set
			{
				if (!EnabledState)
					return; // do nothing
				if (value != isMouseOverEditBox)
				{
					isMouseOverEditBox = value;
					Invalidate();
				}
			}
		}

		public override String Text
		{
			get { return text; }
			set
			{
				if (text == value)
					return;

				text = value;
				this.Invalidate();
			}
		}

        private String sizeString = "";
		/// <summary>
		/// This sample string is measured to reserve field width. Setting it recomputes the minimum
		/// size, while Text only repaints.
		/// </summary>
		public String SizeString
		{
			get { return sizeString; }
			set
			{
				if (value == sizeString)
					return;
				sizeString = value;
				SetControlMinimumSize();
			}
		}

		
		public WellelinEditBox(WellelinView ParentView)
			: base()
		{
			ParentWellelinView = ParentView;
			this.MinimumSize = new Size(0, GetSizeFromDpiInt(25));
			// The field already holds "", so this setter returns at once and no measuring happens
			// during construction.
			SizeString = "";
			ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Near;
			CurrFormat.LineAlignment = StringAlignment.Center;
			CurrFormat.Trimming = StringTrimming.None;
			CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
			EnabledStateAllowed = true;
			ExpandAllowed = true;
			Expand = ExpandEnum.Neither;
		}

		/// <summary>
		/// The width is caption width plus the larger of the scaled 140-pixel field and the
		/// SizeString width, plus 1. For example, with caption 60 and SizeString 200 at 100%
		/// scaling, the first value is 60+140+1=201 and the second is 60+200+1=261, so the result
		/// is 261. A null SizeString measures as width 0. The Graphics is created only for
		/// measuring and disposed before MinimumSize is set.
		/// </summary>
		internal override void SetControlMinimumSize()
		{
			int EditBoxLength = GetSizeFromDpiInt(140);
			Graphics gr = this.CreateGraphics();
			SizeF MeasureStringLength = gr.MeasureString(Caption, ControlFont);
			SizeF SizeStringLength = new SizeF();
			if (SizeString != null)
			{
				SizeStringLength = gr.MeasureString(SizeString, ControlFont);
			}
			gr.Dispose();
			int clMinWidth = Convert.ToInt32(MeasureStringLength.Width) + EditBoxLength + 1;
			clMinWidth = Math.Max(clMinWidth, Convert.ToInt32(MeasureStringLength.Width) + Convert.ToInt32(SizeStringLength.Width) + 1);
			MinimumSize = new Size(clMinWidth, GetSizeFromDpiInt(25));
		}

		/// <summary>
		/// Only a Horizontal or Both expand mode grows the control. In a horizontally laid-out
		/// container it stays at minimum. Under a non-expanding group box or container it reaches
		/// to 3 pixels short of the parent's right edge, never below minimum: parent width 300 and
		/// X 10 give 287. Under an expanding parent, or any other parent, it takes the parent's
		/// MinimumChildControlsWidth minus 2.
		/// </summary>
		internal override void SetControlSize()
		{
			if (Expand == ExpandEnum.Both || Expand == ExpandEnum.Horizontal)
			{
				if (Parent != null && Parent is WellelinLayoutContainer && (Parent as WellelinLayoutContainer).ChildrenLayout == ChildrenLayoutEnum.Horizontal)
					Size = MinimumSize;
				else if (Parent != null &&
					(Parent is WellelinGroupBox || Parent is WellelinLayoutContainer))
				{
					if ((Parent as WellelinControl).Expand != ExpandEnum.Both && (Parent as WellelinControl).Expand != ExpandEnum.Horizontal)
					{
						Size = new Size(Math.Max(MinimumSize.Width, Parent.Width -
                            Location.X - 3), MinimumSize.Height);
					}
					else
					{
						Size = new Size((Parent as WellelinControl).MinimumChildControlsWidth - 2, MinimumSize.Height);
					}
				}
				else if (Parent != null)
				{
					Size = new Size((Parent as WellelinControl).MinimumChildControlsWidth - 2, MinimumSize.Height);
				}
				else
					Size = MinimumSize;
			}
			else
				Size = MinimumSize;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush bgBrush = new SolidBrush(GetBackgroundColor());
			// clear window
			e.Graphics.FillRectangle(bgBrush, DisplayRectangle);
			bgBrush.Dispose();

			if (EnabledState)
				bgBrush = new SolidBrush(Color.Black);
			else
				bgBrush = new SolidBrush(WellelinService.NotEnabledColor);
			e.Graphics.DrawString(Caption, ControlFont, bgBrush, DisplayRectangle, CurrFormat);

			// The field starts 8 pixels after the caption, plus 1. A caption of 60.4 gives
			// Convert.ToInt32(68.4)=68, then 69. The field runs from there to the right edge, 2
			// pixels down, with a scaled height of 22.
			SizeF MeasureStringLength = e.Graphics.MeasureString(Caption, ControlFont);
			int caption_length = Convert.ToInt32(MeasureStringLength.Width + 8) + 1;
			EditBoxRectangle = new Rectangle(caption_length, 2, DisplayRectangle.Width - caption_length,
                                    GetSizeFromDpiInt(22));

			Color colLeftBorder;
			Color colRightBorder;
			string grBorderImageLeft = "ObroVik.Design.resources.WellelinEditBox.LeftBorder";
			string grBorderImageRight = "ObroVik.Design.resources.WellelinEditBox.RightBorder";

			// Hovering changes both border line colours and switches the bitmap resource suffix
			// between -mouseover.bmp and -normal.bmp.
			if (IsMouseOverEditBox)
			{
				colLeftBorder = Color.FromArgb(207, 175, 90);
				colRightBorder = Color.FromArgb(239, 218, 113);
				grBorderImageLeft += "-mouseover.bmp";
				grBorderImageRight += "-mouseover.bmp";
			}
			else
			{
				colLeftBorder = Color.FromArgb(171, 175, 178);
				colRightBorder = Color.FromArgb(225, 230, 236);
				grBorderImageLeft += "-normal.bmp";
				grBorderImageRight += "-normal.bmp";
			}

			// The border cap bitmaps are loaded from the executing assembly's embedded resources
			// on every paint. Magenta pixels are made transparent so the background shows through
			// the rounded ends.
			Assembly assemb = Assembly.GetExecutingAssembly();
			Stream imgStream = assemb.GetManifestResourceStream(grBorderImageLeft);
			Bitmap imgLeftBorder = new Bitmap(imgStream);
			// imgStream is reused for the right bitmap below, so the left stream is kept here to
			// be disposed separately.
			Stream leftStream = imgStream;
			imgStream = assemb.GetManifestResourceStream(grBorderImageRight);
			Bitmap imgRightBorder = new Bitmap(imgStream);
			imgLeftBorder.MakeTransparent(Color.Magenta);
			imgRightBorder.MakeTransparent(Color.Magenta);
			Rectangle LeftBorder = new Rectangle(EditBoxRectangle.Left, EditBoxRectangle.Top, 3, EditBoxRectangle.Height);
			e.Graphics.DrawImage(imgLeftBorder, LeftBorder);
			Rectangle RightBorder = new Rectangle(EditBoxRectangle.Right - 3, EditBoxRectangle.Top, 3, EditBoxRectangle.Height);
			e.Graphics.DrawImage(imgRightBorder, RightBorder);

			Pen topBorderLine = new Pen(colLeftBorder);
			e.Graphics.DrawLine(topBorderLine, LeftBorder.Right, LeftBorder.Top, RightBorder.Left, RightBorder.Top);
			topBorderLine.Dispose();

			Pen bottomBorderLine = new Pen(colRightBorder);
			e.Graphics.DrawLine(bottomBorderLine, LeftBorder.Right, LeftBorder.Bottom - 1, RightBorder.Left, RightBorder.Bottom - 1);

			// The white interior sits inside the 3-pixel caps and the top and bottom lines.
			Rectangle EditRectangle = new Rectangle(EditBoxRectangle.Left + 3, EditBoxRectangle.Top + 1,
												EditBoxRectangle.Width - 6, EditBoxRectangle.Height - 2);
			SolidBrush whiteBrush = new SolidBrush(Color.White);
			e.Graphics.FillRectangle(whiteBrush, EditRectangle);
			whiteBrush.Dispose();
			imgLeftBorder.Dispose();
			leftStream.Dispose();
			imgRightBorder.Dispose();
			if (Text != null)
			{
				// Text is inset 5 pixels on each side of the field. It uses the caption brush,
				// which is black when enabled or NotEnabledColor when disabled.
				Rectangle TextRectangle = new Rectangle(EditBoxRectangle.Left + 5, EditBoxRectangle.Top,
														EditBoxRectangle.Width - 10, EditBoxRectangle.Height);
				e.Graphics.DrawString(Text, ControlFont, bgBrush, TextRectangle, CurrFormat);
			}

			// imgStream now refers to the right-border stream. The left stream was already
			// released through leftStream.
			if (imgStream != null)
			{
				imgStream.Dispose();
			}
			if (bgBrush != null)
			{
				bgBrush.Dispose();
			}
			if (bottomBorderLine != null)
			{
				bottomBorderLine.Dispose();
			}

			base.OnPaint(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// The hit test uses the rectangle from the last OnPaint. The property setter ignores
			// it while disabled.
			if (EditBoxRectangle.Contains(e.Location))
				IsMouseOverEditBox = true;
			else
				IsMouseOverEditBox = false;

			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			IsMouseOverEditBox = false;
			base.OnMouseLeave(e);
		}
	}
}
