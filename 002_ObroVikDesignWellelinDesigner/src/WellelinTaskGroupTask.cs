/*
 * Draws one task entry inside a task group category. The entry has state-dependent rounded frames
 * and gradients, a size-dependent icon, a caption and, in the tallest size, helper text.
 * SetControlSize caps the width by the parent's child width and by the task group's maximum item
 * width. OnPaint picks colours from the hover and Checked states, and an entry that is neither
 * hovered nor checked, or is disabled, is drawn as plain white. The caption indent and icon size
 * are fixed by matching the current height against three DPI-scaled heights.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObroVik.Design.WellelinDesigner
{
	[ComVisible(false)]
	[ToolboxItem(false)]
	public class WellelinTaskGroupTask : WellelinControl
	{
		/// <summary>
		/// Set by the constructor from the category passed in; SetControlSize reads
		/// ParentWellelinTaskGroup whenever Parent is set.
		/// </summary>
		internal WellelinTaskGroupCategory ParentWellelinGroupCategory = null;
		internal WellelinTaskGroup ParentWellelinTaskGroup = null;

		protected override void FillDragAndDropDefaultsLists()
		{
			// Entries can be reordered among other tasks and dropped into a category, but not into
			// the task-form control container type.
			this.DragAndDropShuffles.Add(typeof(WellelinTaskGroupTask));
			this.DragAndDropParents.Add(typeof(WellelinTaskGroupCategory));
			this.DragAndDropForbiddenParents.Add(typeof(WellelinTaskFormGroupTaskControls));
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public WellelinTaskGroupTask(WellelinView ParentView, WellelinTaskGroupCategory ParentControl)
		{
			this.ParentWellelinView = ParentView;
            this.ParentWellelinGroupCategory = ParentControl;
			// With a null category, ParentWellelinTaskGroup stays null.
			if (ParentControl != null)
			{
				this.ParentWellelinTaskGroup = ParentControl.ParentWellelinTaskGroup; // reference to the WellelinTaskGroup to which the GroupCategory belongs
			}
			this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
			this.HelperTextAllowed = true;
			this.CurrFormat.LineAlignment = StringAlignment.Near;
			this.IsMouseOverInvalidate = true;
			this.EnabledStateAllowed = true;
		}

		// sets the width of the control
		internal override void SetControlSize()
		{
			// The width is the smaller of the parent's child width minus 4 and the task group's
			// maximum item width. The height is never changed here.
			if (this.Parent != null) // it is a GroupCategory Control
			{
				// f.b1tex.nativeui.taskpane.group.item
				MinimumChildControlsWidth =
									Math.Min((this.Parent as WellelinControl).MinimumChildControlsWidth - 4,
									ParentWellelinTaskGroup.GetMaxItemWidthFromCurrentTaskSizes());
			}
			else
			{
				MinimumChildControlsWidth = this.MinimumSize.Width;
			}
			this.Size = new Size(MinimumChildControlsWidth, this.Height);
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			// Repainting is needed because every frame, gradient and icon position is derived from
			// DisplayRectangle.
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush brush = new SolidBrush(Color.White);
			StringFormat format = new StringFormat
			{
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Near,
				FormatFlags = StringFormatFlags.NoWrap
			};
			Pen borderLinePen = null;
			LinearGradientBrush gradient = null;
			Point[] borderPoints;

			// f.b1tex.nativeui.taskpane.group.item.body
			Color gradientColor1 = Color.White;
			Color gradientColor2 = Color.White;
			Color borderColor = Color.White;

			bool bOK = true;

			// Only three states get colours. When the entry is neither hovered nor checked, bOK is
			// false and only a white fill is drawn.
			if (!IsMouseOver)
				if (Checked)
				{
					// f.b1tex.nativeui.taskpane.group.item.body.activated
					gradientColor1 = Color.FromArgb(255, 216, 108);
					borderColor = Color.FromArgb(194, 138, 48);
					gradientColor2 = Color.FromArgb(255, 244, 128);
				}
				else
					bOK = false;
			else if (Checked)
			{
				// f.b1tex.nativeui.taskpane.group.item.body.mouseover.activated
				gradientColor1 = Color.FromArgb(255, 225, 105);
				borderColor = Color.FromArgb(194, 138, 48);
				gradientColor2 = Color.FromArgb(255, 252, 218);
			}
			else
			{
				// f.b1tex.nativeui.taskpane.group.item.body.mouseover
				gradientColor1 = Color.FromArgb(253, 227, 138);
				borderColor = Color.FromArgb(241, 202, 88);
				gradientColor2 = Color.FromArgb(255, 252, 219);
			}

			if (bOK && EnabledState)
			{
				// White goes under the corners first. The interior is then filled inset by 2
				// pixels.
				e.Graphics.FillRectangle(brush, DisplayRectangle);
				brush.Dispose();
				brush = new SolidBrush(gradientColor1);
				Rectangle rectFill =
					new Rectangle(DisplayRectangle.X + 2, DisplayRectangle.Y + 2,
					DisplayRectangle.Width - 4, DisplayRectangle.Height - 4);
				e.Graphics.FillRectangle(brush, rectFill);
				// The brush spans 11 rows but fills only the bottom 10, blending down from
				// gradientColor1 to gradientColor2. The top 3 rows below blend the other way.
				Rectangle RectGradient = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Bottom - 11,
										DisplayRectangle.Width, 11);
				gradient = new LinearGradientBrush(RectGradient, gradientColor1, gradientColor2,
										LinearGradientMode.Vertical);
				Rectangle RectFillGradient = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Bottom - 10,
													DisplayRectangle.Width, 10);
				e.Graphics.FillRectangle(gradient, RectFillGradient);
				RectGradient = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Top,
												DisplayRectangle.Width, 4);
				gradient.Dispose();
				gradient = new LinearGradientBrush(RectGradient, gradientColor2, gradientColor1,
														LinearGradientMode.Vertical);
				RectFillGradient = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Top,
													DisplayRectangle.Width, 3);
				e.Graphics.FillRectangle(gradient, RectFillGradient);
				borderLinePen = new Pen(borderColor, 1.0f);
				// Nine points trace the outer outline with 2-pixel cut corners, and the last point
				// repeats the first to close it. A second outline one pixel inside uses
				// gradientColor2.
				borderPoints = new Point[9];
				borderPoints[0] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Y);
				borderPoints[1] = new Point(DisplayRectangle.Right - 3, DisplayRectangle.Y);
				borderPoints[2] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Y + 2);
				borderPoints[3] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Bottom - 3);
				borderPoints[4] = new Point(DisplayRectangle.Right - 3, DisplayRectangle.Bottom - 1);
				borderPoints[5] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Bottom - 1);
				borderPoints[6] = new Point(DisplayRectangle.X, DisplayRectangle.Bottom - 3);
				borderPoints[7] = new Point(DisplayRectangle.X, DisplayRectangle.Y + 2);
				borderPoints[8] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Y);
				e.Graphics.DrawLines(borderLinePen, borderPoints);
				borderLinePen.Dispose();
				borderLinePen = new Pen(gradientColor2, 1.0f);
				borderPoints = new Point[9];
				borderPoints[0] = new Point(DisplayRectangle.X + 3, DisplayRectangle.Y + 1);
				borderPoints[1] = new Point(DisplayRectangle.Right - 4, DisplayRectangle.Y + 1);
				borderPoints[2] = new Point(DisplayRectangle.Right - 2, DisplayRectangle.Y + 3);
				borderPoints[3] = new Point(DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 4);
				borderPoints[4] = new Point(DisplayRectangle.Right - 4, DisplayRectangle.Bottom - 2);
				borderPoints[5] = new Point(DisplayRectangle.X + 3, DisplayRectangle.Bottom - 2);
				borderPoints[6] = new Point(DisplayRectangle.X + 1, DisplayRectangle.Bottom - 4);
				borderPoints[7] = new Point(DisplayRectangle.X + 1, DisplayRectangle.Y + 3);
				borderPoints[8] = new Point(DisplayRectangle.X + 3, DisplayRectangle.Y + 1);
				e.Graphics.DrawLines(borderLinePen, borderPoints);

				if (Checked == true)
				{
					// A checked entry gets a white notch on its right edge pointing left, with a
					// dark outline. At height 44, iPosY is 22, so the notch spans y 17 to 27 and
					// its tip is 5 pixels in.
					int iPosY = DisplayRectangle.Height / 2;
					borderPoints = new Point[3];
					borderPoints[0] = new Point(DisplayRectangle.Right, iPosY - 5);
					borderPoints[1] = new Point(DisplayRectangle.Right - 5, iPosY);
					borderPoints[2] = new Point(DisplayRectangle.Right, iPosY + 5);
					brush.Dispose();
					brush = new SolidBrush(Color.White);
					e.Graphics.FillPolygon(brush, borderPoints);
					borderPoints = new Point[3];
					borderPoints[0] = new Point(DisplayRectangle.Right - 1, iPosY - 5);
					borderPoints[1] = new Point(DisplayRectangle.Right - 6, iPosY);
					borderPoints[2] = new Point(DisplayRectangle.Right - 1, iPosY + 5);
					borderLinePen.Dispose();
					borderLinePen = new Pen(Color.FromArgb(150, 134, 107), 1.0f);
					e.Graphics.DrawLines(borderLinePen, borderPoints);
				}
			}
			else
			{
				e.Graphics.FillRectangle(brush, DisplayRectangle);
			}
			// Heights of scaled 76, 44 and 30 give caption indents of 88, 56 and 40 and icon sizes
			// of 64, 32 and 16. Any other height leaves the icon size at 0 and the indent
			// unchanged.
			int IconMaxSize = 0;
			if (Size.Height == Convert.ToInt32(GetSizeFromDpi(76)))
			{
				CaptionLeftInterspace = 88;
				IconMaxSize = GetSizeFromDpiInt(64);
			}
			else if (Size.Height == Convert.ToInt32(GetSizeFromDpi(44)))
			{
				CaptionLeftInterspace = 56;
				IconMaxSize = GetSizeFromDpiInt(32);
			}
			else if (Size.Height == Convert.ToInt32(GetSizeFromDpi(30)))
			{
				CaptionLeftInterspace = 40;
				IconMaxSize = GetSizeFromDpiInt(16);
			}

			// The caption box is inset 5 pixels top and bottom and 7 pixels on the right. A width
			// of 200 with indent 56 gives 137.
			Rectangle textRect = new Rectangle(this.DisplayRectangle.X + CaptionLeftInterspace,
												this.DisplayRectangle.Y + 5,
												this.DisplayRectangle.Width - CaptionLeftInterspace -
                                                7,
												this.DisplayRectangle.Height - 10);
			// The caption is top-aligned only when helper text will share the space, which needs
			// non-empty text at the scaled Large height. Otherwise it is centred vertically.
			if (this.HelperText != null && this.HelperText != "" &&
				this.Size.Height == Convert.ToInt32(GetSizeFromDpi(Convert.ToInt32(TaskSizesHeight.Large))))
			{
				format.LineAlignment = StringAlignment.Near;
			}
			else
			{
				format.LineAlignment = StringAlignment.Center;
			}

			brush.Dispose();
			if (!EnabledState)
				brush = new SolidBrush(WellelinService.NotEnabledColor);
			else
				brush = new SolidBrush(Color.Black);
			// GetClippedString fits the caption into textRect before drawing, and the format's
			// NoWrap flag keeps it on one line.
			e.Graphics.DrawString(WellelinService.GetClippedString(Caption, ControlFont, textRect, e.Graphics),
									ControlFont, brush, textRect, format);
			if (Size.Height == Convert.ToInt32(GetSizeFromDpi(76)))
			{
				Rectangle rectHelperText =
					new Rectangle(this.DisplayRectangle.X + CaptionLeftInterspace,
									this.DisplayRectangle.Y + 23,
									this.DisplayRectangle.Width - CaptionLeftInterspace - 7,
									this.DisplayRectangle.Height - 26);
				// When disabled, the helper text keeps the NotEnabledColor brush. It is drawn with
				// CurrFormat, whose alignment the constructor set to Near.
				if (EnabledState)
				{
					brush.Dispose();
					brush = new SolidBrush(Color.FromArgb(94, 94, 94));
				}
				e.Graphics.DrawString(HelperText, ControlFont, brush, rectHelperText, CurrFormat);
			}
			
            if (this.image != null)
			{
				if (EnabledState)
				{
					e.Graphics.DrawImage(this.image,
						new Rectangle(this.DisplayRectangle.X + 5,
                        Convert.ToInt32((this.DisplayRectangle.Height - IconMaxSize)/2),
						IconMaxSize, IconMaxSize));
				}
				else
				{
					// The grayscale copy is created on every disabled paint and disposed straight
					// after drawing.
					using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
						e.Graphics.DrawImage(grayImage,
						new Rectangle(this.DisplayRectangle.X + 5,
                        Convert.ToInt32((this.DisplayRectangle.Height - IconMaxSize)/2),
						IconMaxSize, IconMaxSize));
				}

			}

			// Brushes, pens and gradients replaced earlier in the method were released when
			// replaced.
			brush.Dispose();
			format.Dispose();
			if (borderLinePen != null)
				borderLinePen.Dispose();
			if (gradient != null)
				gradient.Dispose();
			base.OnPaint(e);
		}
	}
}
