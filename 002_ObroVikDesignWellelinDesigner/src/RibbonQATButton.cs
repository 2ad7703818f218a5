/*
 * Draws a fixed-size quick access toolbar button with a background strip, a hover frame and an
 * icon. The constructor sets a DPI-scaled 22x22 size floor and the state flags, and SetControlSize
 * pins the size to that floor. OnPaint redraws everything on each repaint. It reads bitmaps from
 * the assembly's embedded resources and draws them with magenta keyed out. EnabledState decides
 * whether the bitmaps appear and whether the icon is shown in colour or in greyscale.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace ObroVik.Design.WellelinDesigner
{

    public class RibbonQATButton : WellelinControl
    {
        /// <summary>
        /// Backing field for ToggleButton; a new button starts as a plain, non-toggle button.
        /// </summary>
        private bool toggleButton = false;

        public bool ToggleButton
        {
            get
            {
                return toggleButton;
            }
            set
            {
                // Returning early on an unchanged value avoids a needless Invalidate and repaint.
                if (toggleButton == value)
                {
                    return;
                }
                toggleButton = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Both the QAT button type and the QAT separator type go into the shuffle list, while
        /// RibbonQATView is the only type added as an allowed parent.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonQATButton));
            DragAndDropShuffles.Add(typeof(RibbonQATSeparator));

            DragAndDropParents.Add(typeof(RibbonQATView));
        }

        /// <summary>
        /// The parent view is stored first, then the size floor is set through GetSizeFromDpiInt.
        /// Mouse-over invalidation is turned on so the hover frame drawn in OnPaint can appear and
        /// disappear. Enabled and checked states are allowed, and helper text and expanding are
        /// switched off.
        /// </summary>
        public RibbonQATButton(RibbonQATView ParentView)
            : base()
        {
            ParentRibbonQATView = ParentView;
            MinimumSize = new Size(GetSizeFromDpiInt(22f), GetSizeFromDpiInt(22f));
            HelperTextAllowed = false;

            IsMouseOverInvalidate = true;
            EnabledStateAllowed = true;
            CheckedStateAllowed = true;
            ExpandAllowed = false;
        }

        /// <summary>
        /// Repeats the constructor's floor, so a base-driven recalculation restores the same square
        /// minimum.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            MinimumSize = new Size(GetSizeFromDpiInt(22f), GetSizeFromDpiInt(22f));
        }

        /// <summary>
        /// Size is pinned to the floor, so the button never grows with its caption or its parent.
        /// </summary>
        internal override void SetControlSize()
        {
            this.Size = MinimumSize;
        }

        /// <summary>
        /// Painting runs in layers, each drawn over the last: background bitmap, top and bottom
        /// edge lines, hover bitmap and frames, icon, then base.OnPaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush Texture = null;
            Pen texture = null;
            System.Drawing.Drawing2D.LinearGradientBrush TextureG = null;
            System.Drawing.Point[] mylinePoint;
            System.Drawing.Color outcolor = Color.White;
            System.Drawing.Color incolor = Color.White;
            Rectangle RectClient;

            Assembly thisExe;
            System.IO.Stream file;

            Rectangle RectDisplay = this.DisplayRectangle;
            // RectClient is a copy of the display rectangle that the hover bitmap and frame
            // geometry are measured from.
            RectClient = new Rectangle(RectDisplay.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);

            thisExe = null;
            file = null;

            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // The resource is read again on every paint. The stream must stay open while the
            // Bitmap built from it is in use, so it is disposed only after the bitmap.
            file = thisExe.GetManifestResourceStream("ObroVik.Design.resources.QAT.items-background.bmp");

            Bitmap ButtonBackground = new Bitmap(file);
            // Magenta pixels become transparent so the control's own background shows through the
            // bitmap.
            ButtonBackground.MakeTransparent(Color.Magenta);

            // A disabled button gets no background bitmap, but the edge lines below are still
            // drawn.
            if (EnabledState)
            {
                e.Graphics.DrawImage(ButtonBackground, this.DisplayRectangle);
            }

            ButtonBackground.Dispose();
            file.Dispose();

            // Light line along the top pixel row of the display rectangle.
            texture = new System.Drawing.Pen(Color.FromArgb(186, 204, 226), 1);
            mylinePoint = new System.Drawing.Point[2];
            mylinePoint[0] = new System.Drawing.Point(this.DisplayRectangle.Left, this.DisplayRectangle.Y);
            mylinePoint[1] = new System.Drawing.Point(this.DisplayRectangle.Right, this.DisplayRectangle.Y);
            e.Graphics.DrawLine(texture, mylinePoint[0], mylinePoint[1]);
            if (texture != null)
            {
                texture.Dispose();
            }

            // Darker line on Bottom - 1, the last pixel row inside the rectangle. This pen stays
            // in texture until the hover branch replaces it or the final cleanup disposes it.
            texture = new System.Drawing.Pen(Color.FromArgb(154, 179, 213), 1);
            mylinePoint = new System.Drawing.Point[2];
            mylinePoint[0] = new System.Drawing.Point(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - 1);
            mylinePoint[1] = new System.Drawing.Point(this.DisplayRectangle.Right, this.DisplayRectangle.Bottom - 1);
            e.Graphics.DrawLine(texture, mylinePoint[0], mylinePoint[1]);

            if (IsMouseOver)
            {
                outcolor = Color.FromArgb(180, 159, 121);
                incolor = Color.FromArgb(254, 247, 224);

                thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                file = thisExe.GetManifestResourceStream("ObroVik.Design.resources.QAT.items-active.bmp");

                Bitmap ButtonOver = new Bitmap(file);
                ButtonOver.MakeTransparent(Color.Magenta);

                if (EnabledState)
                {
                    // The hover bitmap is inset by 1 px on every side, which leaves the outer ring
                    // free for the frame lines drawn next.
                    e.Graphics.DrawImage(ButtonOver, new Rectangle(RectClient.X + 1, RectClient.Y + 1, RectClient.Width - 2, RectClient.Height - 2));
                }

                ButtonOver.Dispose();
                file.Dispose();
                texture.Dispose();
                texture = new System.Drawing.Pen(outcolor, 1);
                // The nine points trace an octagon whose corners are cut by 2 px, and the last
                // point repeats the first so DrawLines closes the outline. For a 22x22 rectangle
                // at (0,0), the path runs (2,0), (19,0), (21,2), (21,19), (19,21), (2,21), (0,19),
                // (0,2), (2,0).
                mylinePoint = new System.Drawing.Point[9];
                mylinePoint[0] = new System.Drawing.Point(RectClient.X + 2, RectClient.Y);
                mylinePoint[1] = new System.Drawing.Point(RectClient.Right - 3, RectClient.Y);
                mylinePoint[2] = new System.Drawing.Point(RectClient.Right - 1, RectClient.Y + 2);
                mylinePoint[3] = new System.Drawing.Point(RectClient.Right - 1, RectClient.Bottom - 3);
                mylinePoint[4] = new System.Drawing.Point(RectClient.Right - 3, RectClient.Bottom - 1);
                mylinePoint[5] = new System.Drawing.Point(RectClient.X + 2, RectClient.Bottom - 1);
                mylinePoint[6] = new System.Drawing.Point(RectClient.X, RectClient.Bottom - 3);
                mylinePoint[7] = new System.Drawing.Point(RectClient.X, RectClient.Y + 2);
                mylinePoint[8] = new System.Drawing.Point(RectClient.X + 2, RectClient.Y);
                e.Graphics.DrawLines(texture, mylinePoint);
                texture.Dispose();
                texture = new System.Drawing.Pen(incolor, 1);
                // The inner outline has the same shape shifted 1 px inward and uses the lighter
                // colour, which gives a two-tone border. Its pen is disposed by the final cleanup.
                mylinePoint = new System.Drawing.Point[9];
                mylinePoint[0] = new System.Drawing.Point(RectClient.X + 3, RectClient.Y + 1);
                mylinePoint[1] = new System.Drawing.Point(RectClient.Right - 4, RectClient.Y + 1);
                mylinePoint[2] = new System.Drawing.Point(RectClient.Right - 2, RectClient.Y + 3);
                mylinePoint[3] = new System.Drawing.Point(RectClient.Right - 2, RectClient.Bottom - 4);
                mylinePoint[4] = new System.Drawing.Point(RectClient.Right - 4, RectClient.Bottom - 2);
                mylinePoint[5] = new System.Drawing.Point(RectClient.X + 3, RectClient.Bottom - 2);
                mylinePoint[6] = new System.Drawing.Point(RectClient.X + 1, RectClient.Bottom - 4);
                mylinePoint[7] = new System.Drawing.Point(RectClient.X + 1, RectClient.Y + 3);
                mylinePoint[8] = new System.Drawing.Point(RectClient.X + 3, RectClient.Y + 1);
                e.Graphics.DrawLines(texture, mylinePoint);
            }
            // The slot is as wide as the size floor and is centred in the actual width, then
            // shifted 3 px right, using integer division. Example: Width 30 and MinimumSize.Width
            // 22 give (30 - 22) / 2 + 3 = 7.
            Rectangle RectImage = new Rectangle(
                Convert.ToInt32((this.Width - MinimumSize.Width) / 2) + 3,
                0,
                MinimumSize.Width,
                this.Height);

            Rectangle rectDest = new Rectangle();
            if (image != null)
            {
                // A custom image is drawn 16 DPI-scaled pixels square, starting at the slot's left
                // edge and centred vertically. Example: Height 22 and size 16 give a top offset of
                // (22 - 16) / 2 = 3.
                int size = GetSizeFromDpiInt(16f);
                rectDest = new Rectangle(
                    RectImage.Left,
                    RectImage.Top + Convert.ToInt32((this.Height - size) / 2),
                    size,
                    size
                );

                if (EnabledState)
                {
                    e.Graphics.DrawImage(image, rectDest);
                }
                else
                {
                    // A disabled button draws a greyscale copy made by WellelinService. The using
                    // block disposes the copy, and the original image is left untouched.
                    using (var grayImage = WellelinService.ConvertToGrayscale(image))
                    {
                        e.Graphics.DrawImage(grayImage, rectDest);
                    }
                }
            }
            else
            {
                thisExe = null;
                file = null;

                thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                file = thisExe.GetManifestResourceStream("ObroVik.Design.resources.QAT.qatdefault.bmp");

                Bitmap DefaultIcon = new Bitmap(file);

                DefaultIcon.MakeTransparent(Color.Magenta);
                int size = GetSizeFromDpiInt(16f);
                // The default icon is centred in the slot and then moved left by the scaled 2.
                // Example: a slot width of 22 and size 16 give (22 - 16) / 2 = 3 before that
                // shift.
                rectDest = new Rectangle(
                    RectImage.Left + Convert.ToInt32((RectImage.Width - size) / 2) - GetSizeFromDpiInt(2f),
                    RectImage.Top + Convert.ToInt32((this.Height - size) / 2),
                    size,
                    size
                );

                if (EnabledState)
                {
                    e.Graphics.DrawImage(DefaultIcon, rectDest);
                }
                else
                {
                    using (var grayIcon = WellelinService.ConvertToGrayscale(DefaultIcon))
                    {
                        e.Graphics.DrawImage(grayIcon, rectDest);
                    }
                }
                DefaultIcon.Dispose();
                file.Dispose();
            }

            // This cleanup disposes the pen still held in texture: the bottom-line pen, or the
            // inner hover pen when the mouse was over the button.
            if (Texture != null)
            {
                Texture.Dispose();
            }
            if (texture != null)
            {
                texture.Dispose();
            }
            if (TextureG != null)
            {
                TextureG.Dispose();
            }
            // The base paint runs last, so Paint event handlers draw on top of the button.
            base.OnPaint(e);
        }

    }
}
