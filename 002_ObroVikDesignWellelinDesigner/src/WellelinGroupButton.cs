/*
 * Draws a command button in one of three styles, Large, Compact or Borderless, with an optional
 * image and a caption, and sizes the button inside its parent. Changing Style resets the height,
 * reruns SetControlMinimumSize and SetControlSize, and asks the parent to recalculate its layout.
 * A Large button takes its width from its parent tab, and a change in its size or style makes the
 * tab recompute its primary items' minimum sizes. ParentWellelinView.ResetActivated is raised
 * around that recompute so that the resizing it causes does not start another pass. OnPaint draws
 * an idle frame, a yellow hover highlight and a grayscale image when the button is disabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner {
    /// <summary>
    /// Represents the WELLELIN command group.
    /// </summary>
    public class WellelinGroupButton : WellelinControl {
        #region private and internal
        private WellelinGroupButtonStyles style;
        #endregion

        /// <summary>
        /// Gets or sets a value that specifies the way the WELLELIN command group is drawn.
        /// </summary>
        public WellelinGroupButtonStyles Style {
            get { return this.style; }
            set {
                // Assigning the current value returns at once, so no sizes are recomputed.
                if (value != style) {
                    WellelinGroupButtonStyles OldStyle = style;
                    style = value;

                    // These heights are provisional. The parent tab sees them during the reset
                    // below, then SetControlMinimumSize replaces MinimumSize and SetControlSize
                    // sets the final Size. Borderless uses the scaled image height when there is
                    // an image, otherwise 25 like Compact.
                    if (value == WellelinGroupButtonStyles.Large) {
                        this.MinimumSize = new Size(0, this.GetSizeFromDpiInt(82));
                        this.Height = this.GetSizeFromDpiInt(82);
                    } else if (value == WellelinGroupButtonStyles.Borderless) {
                        int actualHeight = this.GetSizeFromDpiInt(25);
                        if (this.image != null) {
                            actualHeight = this.GetSizeFromDpiInt(this.image.Size.Height);
                        }
                        this.MinimumSize = new Size(0, actualHeight);
                        this.Height = actualHeight;
                    } else if (value == WellelinGroupButtonStyles.Compact) {
                        this.MinimumSize = new Size(0, this.GetSizeFromDpiInt(25));
                        this.Height = this.GetSizeFromDpiInt(25);
                   }

                    // Both entering and leaving Large change this button's part in the tab's
                    // primary item sizing, which Large buttons take their width from in
                    // SetControlSize. The flag check skips the reset while one is already running.
                    if (OldStyle == WellelinGroupButtonStyles.Large || value == WellelinGroupButtonStyles.Large) {
                        WellelinTab OldTab = this.GetParentTab();
                        if (OldTab != null && !ParentWellelinView.ResetActivated) {
                            ParentWellelinView.ResetActivated = true;
                            OldTab.ReSetPrimaryItemsMinimumSize();
                            ParentWellelinView.ResetActivated = false;
                        }
                    }
                    SetControlMinimumSize();
                    SetControlSize();
                    // The parent then lays out its children again using the new size.
                    if (this.Parent != null) {
                        (this.Parent as WellelinControl).WellelinRecalcControls();
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the WellelinGroupButton object.
        /// </summary>
        /// <param name="ParentView">Specifies the WellelinView object that owns the WellelinGroupButton control.</param>
        public WellelinGroupButton(WellelinView ParentView) : base() {
            ParentWellelinView = ParentView;
            // The starting minimum height equals the Large height of 82 scaled pixels.
            MinimumSize = new Size(0, this.GetSizeFromDpiInt(82));
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Center;
            CurrFormat.LineAlignment = StringAlignment.Center;
            // This format is used to measure the Large caption and to draw every caption; OnPaint
            // overwrites its Alignment for each style.
            CurrFormat.Trimming = StringTrimming.Word;
            HelperTextAllowed = false;
            IsMouseOverInvalidate = true;
            EnabledStateAllowed = true;
            ExpandAllowed = true;
            Expand = ExpandEnum.Neither;
        }

        internal override void SetControlMinimumSize() {
            // This Graphics is used only to measure text and is disposed at the end of the method.
            Graphics g = this.CreateGraphics();
            if (this.Style == WellelinGroupButtonStyles.Large) {
                if (this.image != null) {
                    Math.Min(this.image.Width, this.GetSizeFromDpiInt(32));
                }
                // A Large caption is measured with WellelinService.GetStringSizeByHeight against a
                // height of two lines (OneLineHeight × 2). The width gets 20 scaled pixels of
                // padding, and the height is fixed at 82.
                int h = OneLineHeight * 2;
                SizeF captionSize = WellelinService.GetStringSizeByHeight(g, this.Caption, this.ControlFont, h, this.CurrFormat);
                this.MinimumSize = new Size((Convert.ToInt32(captionSize.Width) + this.GetSizeFromDpiInt(20)), this.GetSizeFromDpiInt(82));
            } else if (this.Style == WellelinGroupButtonStyles.Borderless) {
                int dh;
                // Borderless height is the scaled image height plus 10, or 25 without an image.
                // With an image, the width reserves dh for the icon plus 8 pixels; without one, it
                // adds 18 scaled pixels of padding.
                if (this.image != null) {
                    dh = this.GetSizeFromDpiInt(10) + this.GetSizeFromDpiInt(this.image.Size.Height);
                }else {
                    dh = this.GetSizeFromDpiInt(25);
                }
                SizeF captionSize = g.MeasureString(this.Caption, this.ControlFont);
                if (this.image != null) {
                    this.MinimumSize = new Size(Convert.ToInt32(captionSize.Width) + dh + 8, dh);
                } else {
                    this.MinimumSize = new Size(Convert.ToInt32(captionSize.Width) + this.GetSizeFromDpiInt(18), dh);
                }
            } else if (this.Style == WellelinGroupButtonStyles.Compact) {
                // Compact reserves 10 scaled pixels beside the caption, plus 16 more for an image.
                // At a scale of 1, a 50-pixel caption with an image needs 50 + 26 + 8 = 84 pixels.
                // The height is always 25 scaled pixels.
                int dh = this.GetSizeFromDpiInt(10);
                if (this.image != null) {
                    dh = dh + this.GetSizeFromDpiInt(16);
                }
                SizeF captionSize = g.MeasureString(this.Caption, this.ControlFont);
                this.MinimumSize = new Size(Convert.ToInt32(captionSize.Width) + dh + 8, this.GetSizeFromDpiInt(25));
            }
            g.Dispose();
        }

        internal override void SetControlSize() {
            // Every Large button inside a tab takes the tab's maximum primary item width. A Large
            // button without a parent tab falls through, skips the expand branch because it is
            // Large, and ends with its minimum size.
            if (this.Style == WellelinGroupButtonStyles.Large) {
                WellelinTab ParentTab = this.GetParentTab();
                if (ParentTab != null) {
                    this.Size = new Size(ParentTab.GetMaximumPrimaryItemWidth(), this.MinimumSize.Height);
                    return;
                }
            }
            if (Expand == ExpandEnum.Both || Expand == ExpandEnum.Horizontal) {
                if (this.Parent != null && this.Style != WellelinGroupButtonStyles.Large) {
                    // In a horizontal layout container the button keeps its minimum size and does
                    // not stretch.
                    if (this.Parent != null && this.Parent is WellelinLayoutContainer && (this.Parent as WellelinLayoutContainer).ChildrenLayout == ChildrenLayoutEnum.Horizontal) {
                        this.Size = MinimumSize;
                        return;
                    }
                    if (this.Parent != null) {
                        if (this.Parent is WellelinGroupBox || this.Parent is WellelinLayoutContainer) {
                            // When a group box or layout container does not itself expand
                            // horizontally, the button stretches to the parent's right edge less 3
                            // pixels, but never below its minimum width. For example, a parent 200
                            // wide with the button at x = 10 gives max(minimum, 187).
                            if ((this.Parent as WellelinControl).Expand != ExpandEnum.Both && (this.Parent as WellelinControl).Expand != ExpandEnum.Horizontal) {
                                Size = new Size(Math.Max(MinimumSize.Width, this.Parent.Width - this.Location.X - 3), MinimumSize.Height);
                                return;
                            }
                        }
                    }
                    // In every other expanding case, the width is the parent's
                    // MinimumChildControlsWidth less 2.
                    this.Size = new Size((this.Parent as WellelinControl).MinimumChildControlsWidth - 2, MinimumSize.Height);
                    return;
                }
            }
            // Buttons that do not expand horizontally, and Large buttons outside a tab, use their
            // minimum size.
            this.Size = MinimumSize;
        }

        /// <summary>
        /// Raises the ClientSizeChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnClientSizeChanged(EventArgs e) {
            base.OnClientSizeChanged(e);
            // A resized Large button makes the parent tab recompute its primary items' minimum
            // sizes. That pass can resize this button again, and the ResetActivated check stops
            // the nested event from starting another pass.
            if (this.Style == WellelinGroupButtonStyles.Large) {
                WellelinTab ParentTab = this.GetParentTab();
                if (ParentTab != null && !ParentWellelinView.ResetActivated) {
                    ParentWellelinView.ResetActivated = true;
                    ParentTab.ReSetPrimaryItemsMinimumSize();
                    ParentWellelinView.ResetActivated = false;
                }
            }
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e) {
            // The whole control is first filled with the background colour, so the corners cut by
            // the frames below show that colour.
            SolidBrush brush = new SolidBrush(GetBackgroundColor());
            Pen DrawPen = null;
            System.Drawing.Drawing2D.LinearGradientBrush gBrush = null;
            Point[] points;
            Color Col1 = Color.White;
            Color Col2 = Color.White;
            Color Col3 = Color.White;

            e.Graphics.FillRectangle(brush, this.DisplayRectangle);
            Rectangle ClientRect;
            if (this.Style == WellelinGroupButtonStyles.Large) {
                // ClientRect is one pixel down and five pixels shorter, which leaves room below it
                // for the two separator lines drawn for enabled Large buttons.
                ClientRect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y + 1, this.DisplayRectangle.Width, this.DisplayRectangle.Height - 5);
            } else {
                ClientRect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);
            }
            // When idle or disabled, Compact and Large get a framed vertical gradient, while
            // Borderless draws nothing here and shows only the background.
            if (!IsMouseOver || !EnabledState) {
                if (Style != WellelinGroupButtonStyles.Borderless) { 
                Col1 = Color.FromArgb(237, 239, 241);
                Col2 = Color.FromArgb(161, 162, 164);
                Col3 = Color.FromArgb(222, 223, 224);
                // A disabled button uses the lighter Col3 for its bottom edge as well, and gets a
                // flat near-white fill instead of the gradient.
                if(!EnabledState) {
                    Col2 = Col3;
                }
                if (EnabledState) {
                    gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.DisplayRectangle, Color.White, Col1, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                }                
                else {
                    gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.DisplayRectangle, Color.FromArgb(250, 250, 250), Color.FromArgb(250, 250, 250), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                }
                e.Graphics.FillRectangle(gBrush, ClientRect);

                DrawPen = new Pen(Col3, 1);
                points = new Point[4];
                    // The top edge is a polyline with 2-pixel diagonal corners in the lighter
                    // Col3; the next polyline mirrors it along the bottom in Col2.
                    points[0] = new Point(ClientRect.X, ClientRect.Y + 2);
                    points[1] = new Point(ClientRect.X + 2, ClientRect.Y);
                    points[2] = new Point(ClientRect.Right - 3, ClientRect.Y);
                    points[3] = new Point(ClientRect.Right - 1, ClientRect.Y + 2);
                e.Graphics.DrawLines(DrawPen, points);

                DrawPen.Dispose();
                DrawPen = new Pen(Col2, 1);
                points = new Point[4];
                    points[0] = new Point(ClientRect.Right - 1, ClientRect.Bottom - 3);
                    points[1] = new Point(ClientRect.Right - 3, ClientRect.Bottom - 1);
                    points[2] = new Point(ClientRect.X + 2, ClientRect.Bottom - 1);
                    points[3] = new Point(ClientRect.X, ClientRect.Bottom - 3);
                e.Graphics.DrawLines(DrawPen, points);

                gBrush.Dispose();
                DrawPen.Dispose();
                // The side edges use a pen with a vertical gradient from Col3 to Col2, so they run
                // from the top edge's colour to the bottom edge's.
                gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRect, Col3, Col2, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                DrawPen = new Pen(gBrush, 1);
                points = new Point[2];
                    points[0] = new Point(ClientRect.X, ClientRect.Y + 2);
                    points[1] = new Point(ClientRect.X, ClientRect.Bottom - 3);
                e.Graphics.DrawLine(DrawPen, points[0], points[1]);

                points = new Point[2];
                    points[0] = new Point(ClientRect.Right - 1, ClientRect.Y + 2);
                    points[1] = new Point(ClientRect.Right - 1, ClientRect.Bottom - 3);
                e.Graphics.DrawLine(DrawPen, points[0], points[1]);
                }
            } else {
                // On hover over an enabled button, a yellow fill gets gradient bands at the top
                // and bottom. It is framed by a darker outline with a lighter outline one pixel
                // inside it, each with 2-pixel cut corners.
                Col1 = Color.FromArgb(254, 228, 134);
                Col2 = Color.FromArgb(243, 207, 85);
                Col3 = Color.FromArgb(254, 247, 224);
                e.Graphics.FillRectangle(brush, ClientRect);

                brush.Dispose();
                brush = new SolidBrush(Col1);
                Rectangle SmallRectInside = new Rectangle(ClientRect.X + 2, ClientRect.Y + 2, ClientRect.Width - 4, ClientRect.Height - 4);
                e.Graphics.FillRectangle(brush, SmallRectInside);

                // Each band is ClientRect.Height / 3.5 high. At a scale of 1, a Large button 82
                // high has a ClientRect of 77, so each band is 22 pixels.
                int SmallRectHeight = Convert.ToInt32(ClientRect.Height / 3.5);

                // The brush rectangle starts one pixel above the band it fills and is one pixel
                // taller.
                Rectangle SmallRect = new Rectangle(ClientRect.Left, ClientRect.Bottom - SmallRectHeight - 1, ClientRect.Width, SmallRectHeight + 1);
                gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(SmallRect, Col1, Col3, System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                Rectangle PaintRect = new Rectangle(ClientRect.Left, ClientRect.Bottom - SmallRectHeight, ClientRect.Width, SmallRectHeight);
                e.Graphics.FillRectangle(gBrush, PaintRect);

                SmallRect = new Rectangle(ClientRect.Left, ClientRect.Top, ClientRect.Width, SmallRectHeight + 1);
                gBrush.Dispose();
                gBrush = new System.Drawing.Drawing2D.LinearGradientBrush(SmallRect, Color.FromArgb(254, 240, 185), Col1, System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                PaintRect = new Rectangle(ClientRect.Left, ClientRect.Top, ClientRect.Width, SmallRectHeight);
                e.Graphics.FillRectangle(gBrush, PaintRect);

                DrawPen = new Pen(Col2, 1);
                points = new Point[9];
                    points[0] = new Point(ClientRect.X + 2, ClientRect.Y);
                    points[1] = new Point(ClientRect.Right - 3, ClientRect.Y);
                    points[2] = new Point(ClientRect.Right - 1, ClientRect.Y + 2);
                    points[3] = new Point(ClientRect.Right - 1, ClientRect.Bottom - 3);
                    points[4] = new Point(ClientRect.Right - 3, ClientRect.Bottom - 1);
                    points[5] = new Point(ClientRect.X + 2, ClientRect.Bottom - 1);
                    points[6] = new Point(ClientRect.X, ClientRect.Bottom - 3);
                    points[7] = new Point(ClientRect.X, ClientRect.Y + 2);
                    points[8] = new Point(ClientRect.X + 2, ClientRect.Y);
                e.Graphics.DrawLines(DrawPen, points);
                                
                DrawPen.Dispose();
                DrawPen = new Pen(Col3, 1);
                points = new Point[9];
                    points[0] = new Point(ClientRect.X + 3, ClientRect.Y + 1);
                    points[1] = new Point(ClientRect.Right - 4, ClientRect.Y + 1);
                    points[2] = new Point(ClientRect.Right - 2, ClientRect.Y + 3);
                    points[3] = new Point(ClientRect.Right - 2, ClientRect.Bottom - 4);
                    points[4] = new Point(ClientRect.Right - 4, ClientRect.Bottom - 2);
                    points[5] = new Point(ClientRect.X + 3, ClientRect.Bottom - 2);
                    points[6] = new Point(ClientRect.X + 1, ClientRect.Bottom - 4);
                    points[7] = new Point(ClientRect.X + 1, ClientRect.Y + 3);
                    points[8] = new Point(ClientRect.X + 3, ClientRect.Y + 1);
                e.Graphics.DrawLines(DrawPen, points);
            }
            // An enabled Large button gets two light lines under ClientRect; the second is one
            // pixel lower and one pixel shorter at each end.
            if (Style == WellelinGroupButtonStyles.Large) {
                if (EnabledState) {
                    brush.Dispose();
                    if (DrawPen != null) { DrawPen.Dispose(); }
                    brush = new SolidBrush(Color.FromArgb(225, 226, 226));
                    DrawPen = new Pen(brush, 1); 
                    points = new Point[2];
                    points[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 4);
                    points[1] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                    e.Graphics.DrawLine(DrawPen, points[0], points[1]);
                    
                    brush.Dispose();
                    DrawPen.Dispose();
                    brush = new SolidBrush(Color.FromArgb(243, 243, 244));
                    DrawPen = new Pen(brush, 1);
                    points = new Point[2];
                    points[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 3);
                    points[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 3);
                    e.Graphics.DrawLine(DrawPen, points[0], points[1]);
                }
            }
            Rectangle IconRect = new Rectangle();
            if (Style == WellelinGroupButtonStyles.Borderless) {
                // For Borderless and Compact, a block of MinimumSize.Width is centred in the
                // actual width and shifted right by 10 or 8. A Compact button 120 wide with a
                // minimum of 84 starts its icon at 18 + 8 = 26. Large leaves IconRect empty.
                IconRect = new Rectangle(Convert.ToInt32((Width - MinimumSize.Width) / 2) + 10, 0, MinimumSize.Width, Height);
            } else if (Style == WellelinGroupButtonStyles.Compact) {
                IconRect = new Rectangle(Convert.ToInt32((Width - MinimumSize.Width) / 2) + 8, 0, MinimumSize.Width, Height);
            }

            Rectangle ImageRect = new Rectangle();
            int IconSize = 0;
            if (image != null) {
                if (Style == WellelinGroupButtonStyles.Large) {
                    IconSize = this.GetSizeFromDpiInt(32);
                    // Large icons are 32 scaled pixels, centred horizontally 10 pixels from the
                    // top. Borderless icons are drawn square at their scaled image height and
                    // centred vertically. Compact icons are 16 scaled pixels at y = 5.
                    ImageRect = new Rectangle(Convert.ToInt32((ClientRect.Width - IconSize) / 2), 10, IconSize, IconSize);
                } else if (Style == WellelinGroupButtonStyles.Borderless) {
                    IconSize = this.GetSizeFromDpiInt(image.Size.Height);
                    ImageRect = new Rectangle(IconRect.Left, IconRect.Top + Convert.ToInt32((Height - IconSize) / 2), IconSize, IconSize);
                } else if (Style == WellelinGroupButtonStyles.Compact) {
                    IconSize = this.GetSizeFromDpiInt(16);
                    ImageRect = new Rectangle(IconRect.Left, 5, IconSize, IconSize);
                }
                if (EnabledState) {
                    e.Graphics.DrawImage(this.image, ImageRect);
                } else {
                    // A disabled button draws a grayscale copy of the image, and that copy is
                    // disposed right after drawing.
                    using (Image grayImage = WellelinService.ConvertToGrayscale(this.image)) {
                        e.Graphics.DrawImage(grayImage, ImageRect);
                    }
                }
            }

            Rectangle TextRect = new Rectangle();

            if (Style == WellelinGroupButtonStyles.Large) {
                if (this.image != null) {
                    // Large text sits 5 pixels below the image, or starts 10 pixels down when
                    // there is no image, and it is centred.
                    TextRect = new Rectangle(5, ImageRect.Bottom + 5, ClientRect.Width - 10, ClientRect.Height - ImageRect.Bottom - 15);
                } else {
                    TextRect = new Rectangle(5, 10, ClientRect.Width - 10, ClientRect.Height - 20);
                }
                CurrFormat.Alignment = StringAlignment.Center;
            } else if (Style == WellelinGroupButtonStyles.Borderless || Style == WellelinGroupButtonStyles.Compact) {
                // Borderless and Compact text starts 4 pixels after the icon; with no image,
                // ImageRect.Width is 0, so the text starts 4 pixels into IconRect. Alignment is
                // set on every paint because the same CurrFormat is shared by all styles and by
                // the Large caption measurement.
                int d5 = 4;
                TextRect = new Rectangle(IconRect.Left + ImageRect.Width + d5, 0, ClientRect.Width - 15, this.Height);
                CurrFormat.Alignment = StringAlignment.Near;
            }
            brush.Dispose();
            // The caption is black, or WellelinService.NotEnabledColor when the button is
            // disabled.
            if (EnabledState) {
                brush = new SolidBrush(Color.Black);
            } else {
                brush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            e.Graphics.DrawString(this.Caption, this.ControlFont, brush, TextRect, CurrFormat);
            // Earlier instances are disposed before being replaced; the last brush, pen and
            // gradient are disposed here.
            if (brush != null) { brush.Dispose(); }
            if (DrawPen != null) { DrawPen.Dispose(); }
            if (gBrush != null) { gBrush.Dispose(); }
            base.OnPaint(e);
        }
    }
}
