/*
 * Builds one captioned section of a ribbon tab's drop-down menu in the designer. It paints a grey
 * caption band with bold text over a white body and stacks its visible items vertically below the
 * band. It also keeps every item at one shared width. SetControlMinimumSize measures the caption,
 * then SetControlSize takes the parent's common width and a height from
 * WellelinService.GetLatestBottomPosition, and WellelinResetControlsWidth resizes every item.
 * Re-laying out the items also makes the parent recalc, re-measure and reset widths, so a change
 * here travels upward.
 */
namespace ObroVik.Design.WellelinDesigner {
	public class RibbonTabMenuSection : WellelinControl {
		internal const int CaptionInterspace = 2;
		internal const int ImageSizeMenu16 = 22;
		/// <summary>
		/// The unscaled band height is 24 when the caption has non-whitespace text and 10
		/// otherwise, so a caption of only spaces gets the short band.
		/// </summary>
		internal int CaptionHeight {
			get {
				if ((this.Caption != null) && this.Caption.Trim().Equals(string.Empty) == false)
					return 24;
				return 10;
			}
		}
		
		/// <summary>
		/// Each item takes the section's DisplayMode and is re-measured before the stack is
		/// rebuilt, so no item keeps a size from an earlier mode.
		/// </summary>
		internal void WellelinResetItemSizes() {
			foreach (WellelinControl SectionItem in this.LeftControls) {
				SectionItem.DisplayMode = this.DisplayMode;
				SectionItem.SetControlMinimumSize();
			}
			this.WellelinRecalcControls();
		}
		
		/// <summary>
		/// A section can be shuffled among other sections and can be dropped only into
		/// RibbonTabMenuItems.
		/// </summary>
		protected override void FillDragAndDropDefaultsLists() {
			this.DragAndDropShuffles.Add(typeof(RibbonTabMenuSection));
			this.DragAndDropParents.Add(typeof(RibbonTabMenuItems));
		}
		public RibbonTabMenuSection(RibbonTabView ParentView) {
			this.ParentRibbonTabView = ParentView;
			this.MinimumSize = new System.Drawing.Size(0, 0);
			this.ControlFont = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Bold);
			this.CurrFormat = new System.Drawing.StringFormat();
			this.CurrFormat.Alignment = System.Drawing.StringAlignment.Near;
			this.CurrFormat.LineAlignment = System.Drawing.StringAlignment.Center;
			this.CurrFormat.Trimming = System.Drawing.StringTrimming.None;
			this.CurrFormat.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
			this.DisplayMode = RibbonTabDisplayMode.CaptionOnly;
			this.IsMouseOverInvalidate = false;
			this.IsDragAndDropAllowed = true;
			this.AllowedCloseMenuIfSelected = false;
			this.CaptionLeftInterspace = 7;
			// Measuring runs last because it needs ControlFont, which is set above.
			SetControlMinimumSize();
		}
		internal override void SetControlMinimumSize() {
			System.Drawing.Graphics gr = CreateGraphics();
			System.Drawing.SizeF TextSizeFloat = new System.Drawing.SizeF();
			if (this.Caption != null)
				TextSizeFloat = gr.MeasureString(this.Caption, ControlFont);
			// The minimum width is the measured caption width plus the scaled CaptionInterspace on
			// each side. For example, a 100-pixel caption with a scaled interspace of 2 gives 104.
			int MinBottom = System.Convert.ToInt32(TextSizeFloat.Width)
				+ GetSizeFromDpiInt(WellelinDesigner.RibbonTabMenuSection.CaptionInterspace) * 2;
			this.MinimumSize = new System.Drawing.Size(MinBottom,
				GetSizeFromDpiInt(this.CaptionHeight));
			gr.Dispose();
			this.SetControlSize();
			this.WellelinResetControlsWidth();
		}
		internal override void SetControlSize() {
			int NewWidth = 0;
			if (this.Parent != null)
				NewWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
			this.Size = new System.Drawing.Size(NewWidth,
				WellelinService.GetLatestBottomPosition(this));
			this.Invalidate();
			this.WellelinResetControlsWidth();
		}
		/// <summary>
		/// Returns true when any flyout anchor among the items reports the given control; all other
		/// item types are ignored.
		/// </summary>
		internal bool IsIncludeParent(WellelinControl IncludedParent) {
			foreach (WellelinControl SectionItem in this.LeftControls)
				if (SectionItem is RibbonTabFlyoutAnchor &&
					(SectionItem as RibbonTabFlyoutAnchor).IsIncludeParent(IncludedParent))
					return true;
			return false;
		}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.SolidBrush FillRectBckg = new System.Drawing.SolidBrush(
					System.Drawing.Color.White);
			e.Graphics.FillRectangle(FillRectBckg, this.DisplayRectangle);
			if (FillRectBckg != null)
				FillRectBckg.Dispose();
			// The caption band spans the full width at the scaled CaptionHeight. The text is drawn
			// into the same rectangle, left-aligned, vertically centred and not wrapped.
			System.Drawing.Rectangle FillDrawRect = new System.Drawing.Rectangle(
				this.DisplayRectangle.X, this.DisplayRectangle.Y,
				this.DisplayRectangle.Width,
				GetSizeFromDpiInt(this.CaptionHeight));
			System.Drawing.SolidBrush BackGrBrushElements = new System.Drawing.SolidBrush(
				System.Drawing.Color.FromArgb(240, 242, 245));
			e.Graphics.FillRectangle(BackGrBrushElements, FillDrawRect);
			if (BackGrBrushElements != null)
				BackGrBrushElements.Dispose();
			BackGrBrushElements = null;
			System.Drawing.Rectangle FillDrawRectF = FillDrawRect;
			BackGrBrushElements = new System.Drawing.SolidBrush(
				System.Drawing.Color.FromArgb(76, 83, 92));
			e.Graphics.DrawString(this.Caption, ControlFont, BackGrBrushElements,
				FillDrawRectF, CurrFormat);
			if (BackGrBrushElements != null)
				BackGrBrushElements.Dispose();
			//Borders
			// DDBorderPen
			System.Drawing.Pen DDBorderPen = new System.Drawing.Pen(
				System.Drawing.Color.FromArgb(226, 228, 231));
			System.Drawing.Rectangle FillDrawRectBrd = new System.Drawing.Rectangle(
				this.DisplayRectangle.X, this.DisplayRectangle.Y,
				this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1);
			//Under the caption
			e.Graphics.DrawLine(DDBorderPen,
				new System.Drawing.Point(FillDrawRect.X, FillDrawRect.Bottom - 1),
				new System.Drawing.Point(FillDrawRect.X + FillDrawRect.Width, FillDrawRect.Bottom - 1));
			if (DDBorderPen != null)
				DDBorderPen.Dispose();
			DDBorderPen = null;
			// Only in Image16AndCaption mode, a vertical divider is drawn just right of the scaled
			// image column, from the band's bottom to the bottom of the section.
			if (this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption) {
				DDBorderPen = new System.Drawing.Pen(
					System.Drawing.Color.FromArgb(226, 228, 231));
				e.Graphics.DrawLine(DDBorderPen,
					new System.Drawing.Point(this.DisplayRectangle.X + GetSizeFromDpiInt(RibbonTabMenuSection.ImageSizeMenu16) + 1, FillDrawRect.Bottom ),
					new System.Drawing.Point(this.DisplayRectangle.X + GetSizeFromDpiInt(RibbonTabMenuSection.ImageSizeMenu16) + 1, this.DisplayRectangle.Bottom));
				if (DDBorderPen != null)
					DDBorderPen.Dispose();
				DDBorderPen = null;
			}
			base.OnPaint(e);
		}
		
		internal override int GetMinimumChildControlsWidth() {
			// Takes the largest of the section's own minimum width and each item's own
			// requirement.
			int MinimumSectionItemWidth = this.MinimumSize.Width;
			foreach (WellelinControl SectionItem in this.LeftControls)
				MinimumSectionItemWidth = System.Math.Max(MinimumSectionItemWidth,
					SectionItem.GetMinimumChildControlsWidth());
			return MinimumSectionItemWidth;
		}
		internal override void WellelinResetControlsWidth() {
			this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();
			// The width never drops below the parent's common width. Every item is then resized so
			// that all of them pick up the same width.
			if (this.Parent != null)
				// max to no less then the ribbontab width can be
				this.MinimumChildControlsWidth = System.Math.Max(this.MinimumChildControlsWidth,
					(this.Parent as WellelinControl).MinimumChildControlsWidth);
			// only common width can be in menuitems!!!
			foreach (WellelinControl SectionItem in this.LeftControls ) {
				SectionItem.SetControlSize();	
			}
		}
		internal override void WellelinRecalcControls() {
			// Visible items stack from just under the caption band, and each top is the previous
			// top plus that item's height; hidden items take no space. With a band of 24 and items
			// 22 and 30 high, the tops are 24 and 46.
			int KeyTipsTop = GetSizeFromDpiInt(this.CaptionHeight);
			foreach (WellelinControl SectionItem in this.LeftControls) {
				if (SectionItem.Visible) {
					SectionItem.Location = new System.Drawing.Point(
						this.DisplayRectangle.X + 1,
						KeyTipsTop);
					KeyTipsTop += SectionItem.Size.Height;
				}
			}
			// The parent re-lays out, re-measures and resets widths in that order, so its size
			// follows this section's new height.
			if (this.Parent != null) {
				(this.Parent as WellelinControl).WellelinRecalcControls();
				(this.Parent as WellelinControl).SetControlMinimumSize();
				(this.Parent as WellelinControl).WellelinResetControlsWidth();
			}
		}
	}
}
