/*
 * A gallery or menu item that sizes itself to its image and caption and paints a framed hover
 * background. When the item sits in a RibbonOfficeMenuGalleryItemsContainer whose ParentMenu is a
 * RibbonOfficeMenuGallery, both SetControlMinimumSize and OnPaint read that gallery's
 * ShowItemCaption, ItemWidth and ItemHeight, so sizing and drawing follow the same settings.
 * SetControlSize adopts the minimum as is. OnPaint centres a block of minimum width inside the
 * item's actual size and draws the image and caption within it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonOfficeMenuItem : WellelinControl
    {
        /// <summary>
        /// The item belongs to an office menu view. Helper text and expanding are turned off, and
        /// the minimum height starts at 21 scaled pixels until SetControlMinimumSize runs.
        /// </summary>
        public RibbonOfficeMenuItem(RibbonOfficeMenuView ParentView)
        {
            ParentRibbonView = null;
            ParentOfficeMenuView = ParentView;

            MinimumSize = new Size(0, GetSizeFromDpiInt(21));

            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8));
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Center;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.Word;

            HelperTextAllowed = false;
            IsMouseOverInvalidate = true;
            EnabledStateAllowed = true;
            ExpandAllowed = false;
        }

        /// <summary>
        /// Padding starts at 8 scaled pixels each way, or 4 unscaled when an image is shown without
        /// a caption. An image adds ItemHeight to the height, or the image's height when ItemHeight
        /// is zero or less. The width adds ItemWidth, or falls back to the image's height. A
        /// caption adds its measured width plus 4 scaled pixels and raises the height to at least
        /// 21 scaled.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            bool ShowItemCaption = true;
            int ItemWidth = 0;
            int ItemHeight = 0;
            // The gallery settings are read only when Parent is a gallery items container whose
            // ParentMenu is a gallery. Otherwise the defaults apply (caption on, no fixed size).
            if (Parent is RibbonOfficeMenuGalleryItemsContainer && (Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu is RibbonOfficeMenuGallery)
            {
                ShowItemCaption = ((Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu as RibbonOfficeMenuGallery).ShowItemCaption;
                ItemWidth = ((Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu as RibbonOfficeMenuGallery).ItemWidth;
                ItemHeight = ((Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu as RibbonOfficeMenuGallery).ItemHeight;
            }
            Graphics MyGraphics = CreateGraphics();
            int height = GetSizeFromDpiInt(8);
            int width = GetSizeFromDpiInt(8);
            if (image != null && !ShowItemCaption)
            {
                height = 4;
                width = 4;
            }
            if (image != null)
            {
                if (ItemHeight > 0)
                {
                    height += GetSizeFromDpiInt(ItemHeight); 
                }
                else
                {
                    height += GetSizeFromDpiInt(image.Size.Height); 
                }
                if (ItemWidth > 0)
                {
                    width += GetSizeFromDpiInt(ItemWidth);
                }
                else
                {
                    width += GetSizeFromDpiInt(image.Size.Height); 
                }
            }
            SizeF r = new SizeF(0, 0);
            if (ShowItemCaption)
            {
                // Example at a scale where GetSizeFromDpiInt returns its input: a 16x16 image and
                // a 50-pixel caption give a height of max(8 + 16, 21) = 24 and a width of 50 + 8 +
                // 16 + 4 = 78.
                r = MyGraphics.MeasureString(Caption, ControlFont);
                height = Math.Max(height, GetSizeFromDpiInt(21));
                width += GetSizeFromDpiInt(4);
            }
            if (image != null)
            {
                MinimumSize = new Size(Convert.ToInt32(r.Width) + width, height);
            }
            else
            {
                MinimumSize = new Size(Convert.ToInt32(r.Width) + width, height);
            }
            MyGraphics.Dispose();
        }

        /// <summary>
        /// No parent width is applied here, so the item is exactly its minimum size.
        /// </summary>
        internal override void SetControlSize()
        {
            Size = MinimumSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills with the colour from GetBackgroundColor before any hover frame is drawn.
            SolidBrush myBrush = new SolidBrush(GetBackgroundColor());
            e.Graphics.FillRectangle(myBrush, this.DisplayRectangle);
            Rectangle ItemRectangle = new Rectangle(DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);
            Rectangle CaptionRectangle = new Rectangle();
            System.Reflection.Assembly myAssembly = null;
            System.IO.Stream myStream = null;
            // On hover a five-part frame is drawn. The left and right bitmaps run full height, the
            // top and bottom strips fit between them, and the centre bitmap fills the remaining
            // middle.
            if (IsMouseOver)
            {
                // Ляво
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuItem.left.bmp");
                Bitmap myBitmap = new Bitmap(myStream);
                Rectangle LeftRectangle = new Rectangle(DisplayRectangle.Left, this.DisplayRectangle.Top, GetSizeFromDpiInt(myBitmap.Size.Width), this.DisplayRectangle.Height);
                e.Graphics.DrawImage(myBitmap, LeftRectangle);
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                myBitmap.Dispose();
                // Дясно
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuItem.right.bmp");
                Bitmap myBitmap2 = new Bitmap(myStream);
                Rectangle RightRectangle = new Rectangle(DisplayRectangle.Right - GetSizeFromDpiInt(myBitmap2.Size.Width), this.DisplayRectangle.Top, GetSizeFromDpiInt(myBitmap2.Size.Width), this.DisplayRectangle.Height);
                e.Graphics.DrawImage(myBitmap2, RightRectangle);
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                myBitmap2.Dispose();
                // Отгоре
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuItem.top.bmp");
                Bitmap myBitmap3 = new Bitmap(myStream);
                Rectangle TopRectangle = new Rectangle(DisplayRectangle.Left + LeftRectangle.Width, this.DisplayRectangle.Top, this.DisplayRectangle.Width - LeftRectangle.Width - RightRectangle.Width, GetSizeFromDpiInt(myBitmap3.Size.Height));
                e.Graphics.DrawImage(myBitmap3, TopRectangle);
                if (myStream != null) 
                {
                    myStream.Dispose();
                }
                myBitmap3.Dispose();
                // Отдолу
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuItem.bottom.bmp");
                Bitmap myBitmap4 = new Bitmap(myStream);
                Rectangle BottomRectangle = new Rectangle(DisplayRectangle.Left + LeftRectangle.Width, this.DisplayRectangle.Bottom - GetSizeFromDpiInt(myBitmap4.Size.Height), this.DisplayRectangle.Width - LeftRectangle.Width - RightRectangle.Width, GetSizeFromDpiInt(myBitmap4.Size.Height));
                e.Graphics.DrawImage(myBitmap4, BottomRectangle);
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                myBitmap4.Dispose();
                // Centre
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuItem.center.bmp");
                Bitmap myBitmap5 = new Bitmap(myStream);
                // This CaptionRectangle only marks the hover centre. The content block below
                // replaces it.
                CaptionRectangle = new Rectangle(LeftRectangle.Right, TopRectangle.Bottom, this.DisplayRectangle.Width - LeftRectangle.Width - RightRectangle.Width, this.DisplayRectangle.Height - TopRectangle.Height - BottomRectangle.Height);
                e.Graphics.DrawImage(myBitmap5, CaptionRectangle);
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                myBitmap5.Dispose();
            }
            bool ShowItemCaption = true;
            int ItemWidth = 0;
            int ItemHeight = 0;
            // This repeats the gallery lookup from SetControlMinimumSize, so painting uses the
            // same settings that sized the item.
            if (Parent is RibbonOfficeMenuGalleryItemsContainer && (Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu is RibbonOfficeMenuGallery)
            {
                ShowItemCaption = ((Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu as RibbonOfficeMenuGallery).ShowItemCaption;
                ItemWidth = ((Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu as RibbonOfficeMenuGallery).ItemWidth;
                ItemHeight = ((Parent as RibbonOfficeMenuGalleryItemsContainer).ParentMenu as RibbonOfficeMenuGallery).ItemHeight;
            }
            if (ShowItemCaption)
            {
                // Centres a box of the minimum width. A 100-pixel item with a 78-pixel minimum
                // gives a left edge of 11 + 4 = 15. Items without a caption shift by 2 instead of
                // 4.
                CaptionRectangle = new Rectangle(Convert.ToInt32((this.Width - MinimumSize.Width) / 2) + 4, 0, MinimumSize.Width, this.Height);
            }
            else
            {
                CaptionRectangle = new Rectangle(Convert.ToInt32((this.Width - MinimumSize.Width) / 2) + 2, 0, MinimumSize.Width, this.Height);
            }
            Rectangle ImageRectangle = new Rectangle();
            int Height = 0;
            if (image != null)
            {
                // The image slot defaults to a square of the image's scaled height. A positive
                // ItemWidth or ItemHeight overrides that axis, and the slot is centred vertically
                // in the item.
                Height = GetSizeFromDpiInt(image.Size.Height);
                int width = Height;
                int height = Height;
                if (ItemWidth > 0)
                {
                    width = GetSizeFromDpiInt(ItemWidth);
                }
                if (ItemHeight > 0)
                {
                    height = GetSizeFromDpiInt(ItemHeight);
                }
                ImageRectangle = new Rectangle(CaptionRectangle.Left, CaptionRectangle.Top + Convert.ToInt32((this.Height - height) / 2), width, height);
                if (EnabledState)
                {
                    e.Graphics.DrawImage(image, ImageRectangle);
                }
                else
                {
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                    {
                        e.Graphics.DrawImage(grayImage, ImageRectangle);
                    }
                }
            }
            if (ShowItemCaption)
            {
                Rectangle TextRectangle = new Rectangle();
                int offsetImage = 2;
                // Text starts 2 pixels after the image slot. With no image the slot width is 0, so
                // the text begins just inside the content box.
                TextRectangle = new Rectangle(CaptionRectangle.Left + ImageRectangle.Width + offsetImage, 0, ItemRectangle.Width, this.Height);
                // Overrides the Center alignment set in the constructor, so the caption reads from
                // the left of its box.
                CurrFormat.Alignment = StringAlignment.Near;
                myBrush.Dispose();
                if (EnabledState)
                {
                    // The background brush is disposed above and replaced here by the caption
                    // brush, which the Dispose call below releases.
                    myBrush = new SolidBrush(Color.FromArgb(0, 21, 110));
                }
                else
                {
                    myBrush = new SolidBrush(WellelinService.NotEnabledColor);
                }
                e.Graphics.DrawString(Caption, ControlFont, myBrush, TextRectangle, CurrFormat);
            }
            if (myBrush != null)
            {
                myBrush.Dispose();
            }
            base.OnPaint(e);
        }
    }
}
