/*
 * WellelinTaskFormGroupCategory is a captioned section inside a WellelinTaskFormGroup that stacks
 * task controls vertically. OnPaint measures the caption, stores CaptionRectangle and
 * ControlsRectangle, draws the caption and a dashed separator, and then calls
 * WellelinRecalcControls. That method lays out the visible LeftControls from ControlsRectangle,
 * sets the category height and asks the parent group to lay out again. Any MinimumSize change or
 * client-size change makes the parent group recompute its column widths, so the parent must be set
 * in the constructor before anything assigns MinimumSize. AddWellelinTaskFormGroupTask creates
 * tasks sized from the parent group's CurrentTaskSizes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{
	[ComVisible(false)]
	[ToolboxItem(false)]
	public class WellelinTaskFormGroupCategory : WellelinControl
	{	
		/// <summary>
		/// Used by the MinimumSize setter without a null check, so it must not be null when
		/// MinimumSize is assigned.
		/// </summary>
		internal WellelinTaskFormGroup ParentWellelinTaskFormGroup;
		/// <summary>
		/// Both rectangles are recomputed on every paint. Until the first paint they hold default
		/// values, so children are laid out from top 0.
		/// </summary>
		internal Rectangle CaptionRectangle;
		private Rectangle controlsRectangle;

		internal Rectangle ControlsRectangle 
		{
			get 
			{ 
				return this.controlsRectangle; 
			}
			set 
			{
				this.controlsRectangle = value;
			}
		}

		/// <summary>
		/// Assigns the parent group before setting the font so later MinimumSize assignments can
		/// reach RecalcControlsWidth.
		/// </summary>
		public WellelinTaskFormGroupCategory(WellelinView ParentView, WellelinTaskFormGroup ParentControl)
		{
			this.ParentWellelinView = ParentView;
			this.ParentWellelinTaskFormGroup = ParentControl;
			
			this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(10), FontStyle.Bold);
		}

		/// <summary>
		/// Registers this category type as a shuffle type and WellelinTaskFormGroup as an accepted
		/// parent type for drag and drop.
		/// </summary>
		protected override void FillDragAndDropDefaultsLists()
		{
			this.DragAndDropShuffles.Add(typeof(WellelinTaskFormGroupCategory));
			this.DragAndDropParents.Add(typeof(WellelinTaskFormGroup));
		}

		internal override void SetControlMinimumSize()
		{
			Graphics g = this.CreateGraphics();

			StringFormat sf = new StringFormat();
			// This replaces the new instance with a copy of the GenericTypographic settings, which
			// later lines change and dispose.
			sf.Dispose();
			sf = (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.Trimming = StringTrimming.None;
			// MeasureTrailingSpaces makes trailing spaces in the caption count toward the measured
			// width.
			sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			SizeF sizeString = g.MeasureString(this.Caption, this.ControlFont, 0, sf);
			sf.Dispose();

			// The minimum width is the caption width plus 15 scaled units. The minimum height is 0
			// because WellelinRecalcControls sets the height.
			this.MinimumSize = new Size(Convert.ToInt32(sizeString.Width) + this.GetSizeFromDpiInt(15), 0);
			g.Dispose();
		}

		public override Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
				base.MinimumSize = value;
				// Each change to MinimumSize makes the parent group recompute its column widths.
				// ParentWellelinTaskFormGroup must therefore be set before MinimumSize is assigned.
				this.ParentWellelinTaskFormGroup.RecalcControlsWidth();
			}
		}
	
		protected override void OnPaint(PaintEventArgs e)
		{
			const int cSpaceBeforeLine = 8;

			SolidBrush backSB = new SolidBrush(Color.White);
			SolidBrush foreSB;

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Near;
			Pen p;
			float[] dash;
			// Measuring with the control width wraps long captions, so CaptionRectangle grows
			// taller for each wrapped line.
			SizeF stringSize = e.Graphics.MeasureString(this.Caption, this.ControlFont, this.Width);

			this.CaptionRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y,
				this.Width, Convert.ToInt32(stringSize.Height));

			// Child controls start 8 pixels below the caption. A caption 19 pixels high at Y 0
			// puts the first child at top 27.
			this.ControlsRectangle = new Rectangle(CaptionRectangle.X,
				CaptionRectangle.Bottom+cSpaceBeforeLine, CaptionRectangle.Width,
				this.DisplayRectangle.Height - CaptionRectangle.Height - cSpaceBeforeLine - 2);

			e.Graphics.FillRectangle(backSB, this.DisplayRectangle);

			foreSB = new SolidBrush(Color.FromArgb(94, 94, 94));
			e.Graphics.DrawString(this.Caption, this.ControlFont, foreSB, CaptionRectangle, format);

			// Create pen.
			p = new Pen(Color.FromArgb(215, 215, 215));

			// Dashes and spaces are both 2 units long.
			dash = new float[] { 2.0F, 2.0F };

			// Set the DashPattern property of Pen p to the array of floats.
			p.DashPattern = dash;

			// Draw the separator line using the dashed pen.
			e.Graphics.DrawLine(p, CaptionRectangle.Left, CaptionRectangle.Bottom + 2,
				CaptionRectangle.Right - 7, CaptionRectangle.Bottom + 2);

			foreSB.Dispose();
			backSB.Dispose();
			p.Dispose();
			format.Dispose();

			base.OnPaint(e);
			// Layout runs after each paint because it depends on the ControlsRectangle computed
			// just above.
			this.WellelinRecalcControls();
		}

		/// <summary>
		/// Visible children are stacked with 3 pixels between them, and hidden ones take no space.
		/// From top 27, two tasks 24 pixels high go at 27 and 54, and the category height becomes
		/// 81+4=85.
		/// </summary>
		internal override void WellelinRecalcControls()
		{
			const int cVerticalDistanceBetweenControls = 3;
			int top;

			top = this.ControlsRectangle.Top;
			foreach (WellelinControl c in this.LeftControls)
			{
				if (c.Visible)
				{
					c.Location = new Point(this.ControlsRectangle.X + 1, top);
					top += c.Size.Height + cVerticalDistanceBetweenControls;
				}
			}

			this.Height = top + 4;
			// The parent group is told to lay out again after this category's height changes.
			this.ParentWellelinTaskFormGroup.WellelinRecalcControls();
		}

		public WellelinControl AddWellelinTaskFormGroupTask(string newCaption)
		{
			WellelinTaskFormGroupTask newWellelinTaskFormGroupTask = new WellelinTaskFormGroupTask(ParentWellelinView, this);
			// The task is 2 pixels narrower than the category. Its height comes from the parent
			// group's CurrentTaskSizes cast to int and scaled for DPI.
			newWellelinTaskFormGroupTask.Size = new Size(this.Width - 2, Convert.ToInt32(this.GetSizeFromDpi((int)this.ParentWellelinTaskFormGroup.CurrentTaskSizes)));

			newWellelinTaskFormGroupTask.Caption = newCaption;
			this.Controls.Add(newWellelinTaskFormGroupTask);

			// Only controls in LeftControls are positioned by WellelinRecalcControls, so the task
			// is added there as well as to Controls.
			this.LeftControls.Add(newWellelinTaskFormGroupTask);
			this.WellelinRecalcControls();
			
			return newWellelinTaskFormGroupTask;
		}

		/// <summary>
		/// Only children that are WellelinTaskFormGroupTask are resized and repainted. Other
		/// controls in LeftControls are skipped.
		/// </summary>
		internal void ResizeHeightChildControls()
		{
			foreach (WellelinControl child in this.LeftControls)
			{
				if (child is WellelinTaskFormGroupTask)
				{
					(child as WellelinTaskFormGroupTask).ResizeHeightChildControls();
					child.Invalidate();
				}
			}
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);

			// The check guards against a null parent group here, unlike the MinimumSize setter.
			if (this.ParentWellelinTaskFormGroup != null)
			{
				this.ParentWellelinTaskFormGroup.RecalcControlsWidth();
			}

			this.ResizeHeightChildControls();
		}


	}
}
