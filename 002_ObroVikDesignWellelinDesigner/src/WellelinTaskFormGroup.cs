/*
 * Lays out and paints a task-form group in the designer. It shows an optional caption with a
 * dashed underline, optional helper text, and below them a vertical stack of category controls
 * holding tasks. ResizeBaseRectangles derives the caption, helper and controls areas from the
 * current size, and both painting and WellelinRecalcControls call it before placing children. The
 * allowed task sizes and the client size drive SetCurrentTaskSizesToTaskSizes, which tries Large,
 * then Medium, then Small until the last category fits inside the view. MinimumSize changes flow
 * through RecalcControlsWidth into the view's layout and the children's widths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{
	#region Enums

	/// <summary>
	/// Bit flags that may be combined. SetCurrentTaskSizesToTaskSizes picks the largest set flag
	/// whose layout fits. These values are bits, not the pixel heights, which come from
	/// TaskSizesHeight.
	/// </summary>
	[Flags]
	[ComVisible(false)]
	public enum AllowedTaskSizesEnum
	{
		/// <summary>
		/// With no flags set, SetCurrentTaskSizesToTaskSizes leaves CurrentTaskSizes unchanged.
		/// </summary>
		None = 0x00000000,
		/// <summary>
		/// 30 pixels.
		/// </summary>
		Small = 0x00000001,
		/// <summary>
		/// 44 pixels.
		/// </summary>
		Medium = 0x00000002,
		/// <summary>
		/// 76 pixels.
		/// </summary>
		Large = 0x00000004,
	}

	#endregion

	[ToolboxItem(false)]
	[ComVisible(false)]
	public class WellelinTaskFormGroup : WellelinControl
	{
		internal WellelinFirstColumn ParentWellelinFirstColumn;

		/// <summary>
		/// Both are recomputed by ResizeBaseRectangles before every paint and relayout, so values
		/// assigned elsewhere do not last.
		/// </summary>
		internal Rectangle CaptionRectangle, HelperTextRectangle;
		private Rectangle controlsRectangle;
		internal Rectangle ControlsRectangle
		{
			get { return this.controlsRectangle; }
			set { this.controlsRectangle = value; }
		}

		#region DragAndDropDefaultsLists

		protected override void FillDragAndDropDefaultsLists()
		{
			DragAndDropParents.Add(typeof(WellelinFirstColumn));
		}

		#endregion

		#region MyRegion

		private AllowedTaskSizesEnum allowedTaskSizes;
		public AllowedTaskSizesEnum AllowedTaskSizes
		{
			get { return this.allowedTaskSizes; }
			set 
			{ 
				// Assigning the value it already has does nothing; a real change re-picks the task
				// size at once.
				if (this.allowedTaskSizes != value)
				{
					this.allowedTaskSizes = value;
					SetCurrentTaskSizesToTaskSizes();
				}
			}
		}

		#endregion

		private bool showCaption=true;
		public bool ShowCaption
		{
			get { return this.showCaption; }
			set 
			{
				// The caption's visibility moves the helper and controls areas, so the control
				// both repaints and relays out its children.
				this.showCaption = value;
				this.Invalidate();
				WellelinRecalcControls();
			}
		}

		private TaskSizesHeight currentTaskSizes;
		public TaskSizesHeight CurrentTaskSizes
		{
			get { return this.currentTaskSizes; }
			set
			{
				// Medium is reapplied even when unchanged, so the per-task heights, which under
				// Medium depend on each task's helper text, are recomputed.
				if (this.currentTaskSizes != value ||
					(this.currentTaskSizes == TaskSizesHeight.Medium && value == TaskSizesHeight.Medium)
					)
				{
					this.currentTaskSizes = value;

					SuspendLayout();
					// The typed foreach casts every entry: every LeftControls entry must be a
					// category and every category child a task, or an InvalidCastException is
					// thrown.
					foreach (WellelinTaskFormGroupCategory Category in LeftControls)
					{
						foreach (WellelinTaskFormGroupTask Task in Category.LeftControls)
						{
							if(this.currentTaskSizes == TaskSizesHeight.Medium &&
								Task.HelperText != null && Task.HelperText != "")
							{
                                // Under Medium, a task with helper text gets 60 (the Medium2
                                // value) instead of 44. Every other case uses the enum's numeric
                                // value: 30, 44 or 76 before DPI scaling.
                                Task.Height = Convert.ToInt32(GetSizeFromDpi(60));
							}
							else
							{
								Task.Height = Convert.ToInt32(GetSizeFromDpi((int)this.currentTaskSizes));
							}
 
						}
						// Each category is relaid out after its tasks' heights change so the tasks
						// stack without overlap.
						Category.WellelinRecalcControls();
					}
					ResumeLayout();
				}
			}
		}

		public WellelinTaskFormGroup(WellelinView ParentView, WellelinFirstColumn ParentColumn)
		{
			ParentWellelinView = ParentView;
			IsDragAndDropAllowed = false;

			// With a null column, ParentWellelinFirstColumn stays unset.
			if (ParentColumn != null)
			{
				this.ParentWellelinFirstColumn = ParentColumn;
			}
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(10), FontStyle.Bold);
			// This assignment runs SetCurrentTaskSizesToTaskSizes while LeftControls is still
			// empty, so IsOutOfSize returns false and Large is chosen.
			AllowedTaskSizes = AllowedTaskSizesEnum.Small | AllowedTaskSizesEnum.Medium | AllowedTaskSizesEnum.Large;
			HelperTextAllowed = true;
			CurrentTaskSizes = TaskSizesHeight.Large;
		}

		internal override void SetControlMinimumSize()
		{
			Graphics g = CreateGraphics();
			int iMaxWordLength = WellelinService.GetMaxWordLength(Caption, g, this.ControlFont);
			// Sets a floor of 223 pixels: a longest word of 180 gives 223, and one of 250 gives
			// 250.
			iMaxWordLength = Math.Max(223, iMaxWordLength);
			this.MinimumSize = new Size(iMaxWordLength, 0);
			g.Dispose();
		}

		/// <summary>
		/// Every assignment also runs RecalcControlsWidth, which calls
		/// ParentWellelinView.ResizeBaseRectangles, so the view must be set before MinimumSize is
		/// assigned.
		/// </summary>
		public override System.Drawing.Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
				base.MinimumSize = value;
				RecalcControlsWidth();
			}
		}

		/// <summary>
		/// Stacks the areas vertically. The caption sits at Y + 5. The helper text sits 10 below
		/// the caption, or takes the caption's place when it is hidden. The controls area sits 10
		/// below the helper text. Text is measured with wrapping at the current width.
		/// </summary>
		internal void ResizeBaseRectangles()
		{
			Font HelperFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
			Graphics g = CreateGraphics();
			SizeF CaptionWidth = g.MeasureString(Caption, this.ControlFont, this.Width);
			SizeF HelperWidth = g.MeasureString(HelperText, HelperFont, this.Width);
			g.Dispose();
			HelperFont.Dispose();
			// Empty or null helper text measures zero height, so it is given 15 pixels of space.
			if (HelperWidth.Height == 0)
				HelperWidth.Height = 15;
			this.CaptionRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y+5, this.Width, Convert.ToInt32(CaptionWidth.Height));
			if (this.ShowCaption)
			{
				this.HelperTextRectangle = new Rectangle(this.CaptionRectangle.X, this.CaptionRectangle.Bottom+10, this.Width,
				   Convert.ToInt32(HelperWidth.Height));
			}
			else
				this.HelperTextRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y+5, this.Width,
				   Convert.ToInt32(HelperWidth.Height));
			if (this.ShowCaption == false)
			{
				// Only when both the caption and the helper text are absent does the controls area
				// start at Y + 5 with no helper space above it.
				if (this.HelperText == null || this.HelperText == "")
				{
					// The height always subtracts the caption, helper and 25 pixels, even when the
					// caption is hidden. Example: a display height of 400 with a caption of 19 and
					// a helper of 15 gives 341.
					this.ControlsRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y+5, HelperTextRectangle.Width,
						this.DisplayRectangle.Height - CaptionRectangle.Height - HelperTextRectangle.Height - 25);
				}
				else
				{
					this.ControlsRectangle = new Rectangle(HelperTextRectangle.X, HelperTextRectangle.Bottom+10, HelperTextRectangle.Width,
						this.DisplayRectangle.Height - CaptionRectangle.Height - HelperTextRectangle.Height - 25);
				}
			}
			else
			{
				this.ControlsRectangle = new Rectangle(HelperTextRectangle.X, HelperTextRectangle.Bottom + 10, HelperTextRectangle.Width,
					this.DisplayRectangle.Height - CaptionRectangle.Height - HelperTextRectangle.Height - 25);

			}
		}

		/// <summary>
		/// Paints a white background, the grey caption with a dashed rule 2 pixels below it, the
		/// black helper text, and a right border line that fades in over 50 pixels below the helper
		/// text, stays solid, and fades out over the last 50 pixels.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush drawBrush = new SolidBrush(Color.White);
			StringFormat drawFormat = new StringFormat();
			drawFormat.Alignment = StringAlignment.Near;
			drawFormat.LineAlignment = StringAlignment.Near;
			Pen BorderPen;
			float[] dashValues;
            Font HelperFont = new Font("Segoe UI", GetFontSizeFromDpi(9));

            ResizeBaseRectangles();


			//Draw the whole rectangle.
			e.Graphics.FillRectangle(drawBrush, this.DisplayRectangle);

			// Draw the header string
			if (this.ShowCaption)
			{
				drawBrush.Dispose();
				drawBrush = new SolidBrush(Color.FromArgb(94, 94, 94));
				e.Graphics.DrawString(Caption, ControlFont,
					drawBrush, this.CaptionRectangle, drawFormat);

				BorderPen = new Pen(Color.FromArgb(215, 215, 215));
				// Two pixels drawn, two skipped.
				dashValues = new float[] { 2, 2 };// Dashed line
				BorderPen.DashPattern = dashValues;
				e.Graphics.DrawLine(BorderPen,
				  this.CaptionRectangle.Left, CaptionRectangle.Bottom + 2,
					this.CaptionRectangle.Right - 7, this.CaptionRectangle.Bottom + 2);
				BorderPen.Dispose();
			}

			// Draw the helper string
			if (this.HelperText != null && this.HelperText != "")
			{
				drawBrush.Dispose();
				drawBrush = new SolidBrush(Color.Black);
				e.Graphics.DrawString(HelperText, HelperFont,
					drawBrush, this.HelperTextRectangle, drawFormat);
			}

			Rectangle FillRect = this.DisplayRectangle;
			// The gradient band is 55 tall and the line drawn over it is 50 long, so the line
			// stays inside the colour ramp.
			Rectangle Rect = new Rectangle(FillRect.Left, this.HelperTextRectangle.Bottom, this.DisplayRectangle.Width, 55);

			LinearGradientBrush brush = new LinearGradientBrush(Rect, Color.FromArgb(255, 255, 255),
				Color.FromArgb(215, 215, 215), LinearGradientMode.Vertical);
			BorderPen = new Pen(brush);
			e.Graphics.DrawLine(BorderPen, Rect.Right - 1, Rect.Top, Rect.Right - 1, Rect.Top + 50);
			BorderPen.Dispose();
			brush.Dispose();
			Rect = new Rectangle(FillRect.Left, this.DisplayRectangle.Bottom - 55,
				this.DisplayRectangle.Right, 55);
			brush = new LinearGradientBrush(Rect, Color.FromArgb(215, 215, 215),
				Color.FromArgb(255, 255, 255), LinearGradientMode.Vertical);
			BorderPen = new Pen(brush);
			e.Graphics.DrawLine(BorderPen, Rect.Right - 1, Rect.Bottom - 50, Rect.Right - 1, Rect.Bottom);
			BorderPen.Dispose();
			BorderPen = new Pen(Color.FromArgb(215, 215, 215));
			e.Graphics.DrawLine(BorderPen, Rect.Right - 1, this.HelperTextRectangle.Bottom + 50,
				Rect.Right - 1, this.DisplayRectangle.Height - 50);

			brush.Dispose();
			drawBrush.Dispose();
			BorderPen.Dispose();
			drawFormat.Dispose();
            HelperFont.Dispose();
			base.OnPaint(e);
			// Relays out the children on every paint, which recomputes the rectangles again.
			WellelinRecalcControls();
		}

		/// <summary>
		/// Places visible categories one under another from the top of the controls area, 1 pixel
		/// in from its left edge, with no gap between them.
		/// </summary>
		internal override void WellelinRecalcControls()
		{
			ResizeBaseRectangles();

			int curTop = this.ControlsRectangle.Top;
			foreach (WellelinControl ctrl in LeftControls)
			{
				if (ctrl.Visible)
				{
					ctrl.Location = new Point(this.ControlsRectangle.X + 1, curTop);
					curTop += ctrl.Size.Height;
				}
			}
		}

		public WellelinControl AddWellelinTaskFormGroupCategory(String newCaption)
		{
			// The category is created 2 pixels narrower than the group with a height of 35. Its
			// position is then set by the relayout.
			int iCurrWidth = this.Width - 2;
			WellelinTaskFormGroupCategory curFormCat = new WellelinTaskFormGroupCategory(ParentWellelinView, this);
			curFormCat.Size = new Size(iCurrWidth, 35);
			curFormCat.Left = 0;
			curFormCat.Caption = newCaption;
			this.Controls.Add(curFormCat);
			LeftControls.Add(curFormCat);

			WellelinRecalcControls();
			return curFormCat;
		}

		/// <summary>
		/// Clears every checked task and hides its ControlsList. Each category child must be a task
		/// with a non-null ControlsList.
		/// </summary>
		internal void WellelinUncheckAll()
		{
			List<WellelinControl> Controls2;
			foreach (WellelinControl ChildCategory in LeftControls)
			{
				// Every child in LeftControls must be a WellelinTaskFormGroupCategory; any other type
				// makes the cast null and throws here.
				Controls2 = (ChildCategory as WellelinTaskFormGroupCategory).LeftControls;
				foreach (WellelinControl ChildTask in Controls2)
				{
					if (ChildTask.Checked)
					{
						ChildTask.Checked = false;
                        (ChildTask as WellelinTaskFormGroupTask).ControlsList.Visible = false;
					}
				}
			}
		}

		internal void ResizeHeightChildControls()
		{
			int curWidth;

			foreach (WellelinControl ChildCategory in LeftControls)
			{
				if (ChildCategory is WellelinTaskFormGroupCategory)
				{
					// A category is never narrower than its own minimum. With a group width of 230
					// and a category minimum of 200, the category gets 228. The maximum size is
					// fixed to the same width so it cannot grow past it.
					curWidth = Math.Max(ChildCategory.MinimumSize.Width, this.Width - 2);
					ChildCategory.MaximumSize = new Size(curWidth, Int32.MaxValue);
					ChildCategory.Width = curWidth;
					(ChildCategory as WellelinTaskFormGroupCategory).ResizeHeightChildControls();
				}
			}
		}

		/// <summary>
		/// The order matters: the task size is chosen first, since it changes the category heights,
		/// and the widths are propagated second.
		/// </summary>
		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);

			SetCurrentTaskSizesToTaskSizes();

			ResizeHeightChildControls();
		}

		/// <summary>
		/// The width is the larger of the group's own minimum and each child's minimum plus 2. With
		/// a minimum of 223 and children needing 240 and 210, it becomes 242. The maximum is locked
		/// to that width, and then the view, the paint and the children are updated.
		/// </summary>
		internal void RecalcControlsWidth()
		{
			int iMaxWidth;
			iMaxWidth = this.MinimumSize.Width;
			foreach (WellelinControl ctrl in LeftControls)
			{
				iMaxWidth = Math.Max(iMaxWidth, ctrl.MinimumSize.Width + 2);
			}
			this.MaximumSize = new Size(iMaxWidth, Int32.MaxValue);
			this.Width = iMaxWidth;
			ParentWellelinView.ResizeBaseRectangles();
			this.Invalidate();

			ResizeHeightChildControls();
		}

		/// <summary>
		/// Cascade: the largest allowed size is set first, and then smaller allowed sizes are tried
		/// while the last category ends at or below the view's bottom.
		/// </summary>
		internal void SetCurrentTaskSizesToTaskSizes()
		{
			if ((this.AllowedTaskSizes & AllowedTaskSizesEnum.Large) == AllowedTaskSizesEnum.Large)
			{
				SuspendLayout();
				this.CurrentTaskSizes = TaskSizesHeight.Large;
				if (IsOutOfSize())
				{
					if ((this.AllowedTaskSizes & AllowedTaskSizesEnum.Medium) == AllowedTaskSizesEnum.Medium)
					{
						this.CurrentTaskSizes = TaskSizesHeight.Medium;
					}
					// Small is reached even when Medium is not allowed, so the size can go
					// straight from Large to Small.
					if (IsOutOfSize() && (this.AllowedTaskSizes & AllowedTaskSizesEnum.Small) == AllowedTaskSizesEnum.Small)
					{
						this.CurrentTaskSizes = TaskSizesHeight.Small;
					}
				}
				ResumeLayout();
				return;
			}
			if ((this.AllowedTaskSizes & AllowedTaskSizesEnum.Medium) == AllowedTaskSizesEnum.Medium)
			{
				SuspendLayout();
				this.CurrentTaskSizes = TaskSizesHeight.Medium;
				if (IsOutOfSize() && (this.AllowedTaskSizes & AllowedTaskSizesEnum.Small) == AllowedTaskSizesEnum.Small)
				{
					this.CurrentTaskSizes = TaskSizesHeight.Small;
				}
				ResumeLayout();
				return;
			}
			if ((this.AllowedTaskSizes & AllowedTaskSizesEnum.Small) == AllowedTaskSizesEnum.Small)
			{
				this.CurrentTaskSizes = TaskSizesHeight.Small;
			}
			ResumeLayout();
		}

		/// <summary>
		/// Converts the bottom of the last category, which is in this control's coordinates, to
		/// screen space and compares it with the screen bottom of the view's client area. Touching
		/// the edge counts as out of size. An empty list, or a last entry that is not a category,
		/// gives false.
		/// </summary>
		internal bool IsOutOfSize()
		{
			if (this.LeftControls.Count != 0)
			{
				WellelinTaskFormGroupCategory Category = LeftControls[LeftControls.Count - 1] as WellelinTaskFormGroupCategory;
				if (Category != null && this.PointToScreen(new Point(0, Category.Bottom)).Y >= ParentWellelinView.RectangleToScreen(ParentWellelinView.ClientRectangle).Bottom)
				{
					return true;
				}
			}
			return false;
		}
		
	}
}
