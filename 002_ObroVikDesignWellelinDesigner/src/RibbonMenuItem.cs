/*
 * RibbonMenuItem works out its own size from its image and caption, then paints itself. When its
 * parent is a RibbonMenuGalleryItemsContainer whose ParentMenu is a RibbonMenuGallery, it uses
 * that gallery's caption flag and item width and height. SetControlMinimumSize computes
 * MinimumSize, SetControlSize copies it into Size, and OnPaint reads MinimumSize again to centre
 * the content, so the size must be computed before painting. On mouse-over it draws a gold
 * gradient highlight with a two-line border cut at the corners. When disabled it draws a grayscale
 * image and NotEnabledColor text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
	public class RibbonMenuItem : WellelinControl
	{

		/// <summary>
		/// Starts with a minimum height of 21 scaled units and centred, word-trimmed text. The
		/// caption paint later sets Alignment to Near.
		/// </summary>
		public RibbonMenuItem(RibbonMenuView ParentView)
		{
			this.ParentRibbonView = ParentView;
			this.MinimumSize = new System.Drawing.Size(0, this.GetSizeFromDpiInt(21));
			this.ControlFont = new System.Drawing.Font("Segoe UI", this.GetFontSizeFromDpi(8));

			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Center;
			CurrFormat.LineAlignment = StringAlignment.Center; 
			CurrFormat.Trimming = StringTrimming.Word;

			this.HelperTextAllowed = false;
			this.IsMouseOverInvalidate = true;
			this.EnabledStateAllowed = true;
			this.ExpandAllowed = false;

		}

		/// <summary>
		/// Padding starts at 8 scaled units each way, then the image size or the gallery item size
		/// is added. With an image and a caption shown, a 16-pixel image (scale factor 1) and no
		/// gallery gives height max(8+16, 21)=24 and width 8+16+4=28 plus the caption width.
		/// </summary>
		internal override void SetControlMinimumSize()
		{
			bool showCaption = true;
			int width = 0;
			int height = 0;

			// Outside a gallery the defaults stay: caption shown and no fixed item width or
			// height. A parent that is not a RibbonMenuGalleryItemsContainer also keeps the
			// defaults.
			if (this.Parent is RibbonMenuGalleryItemsContainer && (this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu is RibbonMenuGallery) 
			{
				showCaption = ((this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu as RibbonMenuGallery).ShowItemCaption;
				width = ((this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu as RibbonMenuGallery).ItemWidth;
				height = ((this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu as RibbonMenuGallery).ItemHeight;
			}

			// The Graphics object is only used to measure the caption and is disposed at the end
			// of the method.
			System.Drawing.Graphics g = this.CreateGraphics();
			int sumHeight = this.GetSizeFromDpiInt(8);
			int sumWidth = this.GetSizeFromDpiInt(8);

			// An image shown without a caption gets a fixed padding of 4 that is not DPI-scaled,
			// in place of 8 scaled units.
			if (this.image != null && !showCaption)
			{
				sumHeight = 4;
				sumWidth = 4;
			}
			
			if (this.image != null) 
			{
				// A positive gallery ItemHeight or ItemWidth replaces the image dimension. Without
				// one, both directions fall back to the image height.
				if (height > 0) 
				{
					sumHeight += this.GetSizeFromDpiInt(height);
				} 
				else 
				{					
					sumHeight += this.GetSizeFromDpiInt(image.Size.Height);
				}

				if (width > 0) 
				{
					sumWidth += this.GetSizeFromDpiInt(width);
				} 
				else 
				{
					sumWidth += this.GetSizeFromDpiInt(image.Size.Height);
				}
			}

			SizeF sizeString = new SizeF(0, 0);

			// With a caption, the height never drops below 21 scaled units, and 4 more units go
			// between the image and the text. Without a caption, sizeString stays 0 and only the
			// image box counts.
			if (showCaption)
			{
				sizeString = g.MeasureString(this.Caption,this.ControlFont);
				sumHeight = Math.Max(sumHeight, this.GetSizeFromDpiInt(21));
				sumWidth += this.GetSizeFromDpiInt(4);
			}

			if (this.image != null) 
			{
                this.MinimumSize = new Size(Convert.ToInt32(sizeString.Width) + sumWidth, sumHeight);
			} 
			else 
			{
                this.MinimumSize = new Size(Convert.ToInt32(sizeString.Width) + sumWidth, sumHeight);
			}

            g.Dispose();
		}

		/// <summary>
		/// The item always takes exactly its computed minimum size.
		/// </summary>
		internal override void SetControlSize()
		{
			this.Size = this.MinimumSize;
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// This brush is reused and replaced several times. Each replacement disposes the
			// previous brush first.
			SolidBrush CurrItemBrush = new SolidBrush(this.GetBackgroundColor());
			Pen p = null;
			LinearGradientBrush linGrBrush = null;

			Point[] points;

			Color gold = Color.White;
			Color goldDarker = Color.White;
			Color goldWhite = Color.White;

			e.Graphics.FillRectangle(CurrItemBrush,this.DisplayRectangle);
			
			Rectangle r2 = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y,
				this.DisplayRectangle.Width, this.DisplayRectangle.Height);

			if (this.IsMouseOver) 
			{
				gold = Color.FromArgb(254, 228, 134);
				goldDarker = Color.FromArgb(243, 207, 85);
				goldWhite = Color.FromArgb(254, 247, 224);

				e.Graphics.FillRectangle(CurrItemBrush, r2);
			
				CurrItemBrush.Dispose();
				// The gold fill is inset 2 pixels so the rounded border drawn later sits on the
				// background colour.
				CurrItemBrush = new SolidBrush(gold);
				Rectangle r4 = new Rectangle(r2.X + 2, r2.Y + 2,
					r2.Width - 4, r2.Height - 4);
				e.Graphics.FillRectangle(CurrItemBrush, r4);

				// The top and bottom gradient bands are each about Height/3.5 tall. For example,
				// Height 21 gives 6 and Height 24 gives 7, since Convert.ToInt32 rounds 6.857.
				int bottomHeight = Convert.ToInt32((double)r2.Height / 3.5);
				Rectangle r5 = new Rectangle(r2.Left, r2.Bottom - bottomHeight - 1, r2.Width, bottomHeight + 1);
				// The brush rectangle is one pixel taller than the filled band r6 and starts one
				// pixel higher, so the band begins partway into the gradient.
				linGrBrush = new LinearGradientBrush(r5, gold, goldWhite, LinearGradientMode.Vertical);
				Rectangle r6 = new Rectangle(r2.Left, r2.Bottom - bottomHeight, r2.Width, bottomHeight);
				e.Graphics.FillRectangle(linGrBrush, r6);

				// The top band fades from a pale gold down to the gold fill, mirroring the bottom
				// band.
				r5 = new Rectangle(r2.Left, r2.Top, r2.Width, bottomHeight + 1);
				linGrBrush.Dispose();
				linGrBrush = new LinearGradientBrush(r5, Color.FromArgb(254, 240, 185), gold, LinearGradientMode.Vertical);
				r6 = new Rectangle(r2.Left, r2.Top, r2.Width, bottomHeight);
				e.Graphics.FillRectangle(linGrBrush, r6);

				p = new Pen(goldDarker, 1);

				// Nine points close the outline as an octagon whose corners are cut by 2 pixels.
				// The first and last points are the same.
				points = new Point[9] {
					new Point(r2.X + 2, r2.Y), 
					new Point(r2.Right - 3, r2.Y), 
					new Point(r2.Right - 1, r2.Y + 2), 
					new Point(r2.Right - 1, r2.Bottom - 3),
					new Point(r2.Right - 3, r2.Bottom - 1),
					new Point(r2.X + 2, r2.Bottom - 1), 
					new Point(r2.X, r2.Bottom - 3), 
					new Point(r2.X, r2.Y + 2),
					new Point(r2.X + 2, r2.Y)};

				e.Graphics.DrawLines(p, points);

				p.Dispose();
				p = new Pen(goldWhite, 1);

				// A second, lighter outline one pixel inside the first gives the border an inner
				// highlight.
				points = new Point[9] {
											  new Point(r2.X + 3, r2.Y + 1), 
											  new Point(r2.Right - 4, r2.Y + 1), 
											  new Point(r2.Right - 2, r2.Y + 3), 
											  new Point(r2.Right - 2, r2.Bottom - 4),
											  new Point(r2.Right - 4, r2.Bottom - 2),
											  new Point(r2.X + 3, r2.Bottom - 2), 
											  new Point(r2.X + 1, r2.Bottom - 4), 
											  new Point(r2.X + 1, r2.Y + 3),
											  new Point(r2.X + 3, r2.Y + 1)};

				e.Graphics.DrawLines(p, points);
			}

			Rectangle galleryItemPosition;
			bool showCaption = true;
			int width = 0;
			int height = 0;
			// Repeats the gallery lookup from SetControlMinimumSize so painting uses the same
			// image size and caption rule as sizing.
			if (this.Parent is RibbonMenuGalleryItemsContainer && (this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu is RibbonMenuGallery) 
			{
				showCaption = ((this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu as RibbonMenuGallery).ShowItemCaption;
				width = ((this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu as RibbonMenuGallery).ItemWidth;
				height = ((this.Parent as RibbonMenuGalleryItemsContainer).ParentMenu as RibbonMenuGallery).ItemHeight;
			}

			galleryItemPosition = new Rectangle();
			if (showCaption) 
			{
				// Centres the minimum-size box horizontally with integer division, then shifts it
				// 4 pixels, or 2 without a caption. For example, Width 100 and MinimumSize.Width
				// 60 give a left edge of 24.
				galleryItemPosition = new Rectangle(Convert.ToInt32((this.Width - this.MinimumSize.Width) / 2) + 4, 0, this.MinimumSize.Width, this.Height);
			} 
			else 
			{
				galleryItemPosition = new Rectangle(Convert.ToInt32((this.Width - this.MinimumSize.Width) / 2) + 2, 0, this.MinimumSize.Width, this.Height);
			}

			Rectangle imagePosition = new Rectangle();
			int imagewidth = 0;

			if (this.image != null) 
			{
				// The image is drawn square from its scaled height unless the gallery supplies a
				// width or height. It is centred vertically in the control.
				imagewidth = this.GetSizeFromDpiInt(image.Size.Height);

				int imgHeight = imagewidth;
				int imgWidth = imagewidth;

				if (width > 0) 
				{
					imgWidth = this.GetSizeFromDpiInt(width);
				}
				
				if (height > 0) 
				{
					imgHeight = this.GetSizeFromDpiInt(height);
				} 
				
				imagePosition = new Rectangle(galleryItemPosition.Left, galleryItemPosition.Top + Convert.ToInt32((this.Height - imgHeight) / 2), imgWidth, imgHeight);

				if (this.EnabledState)
				{
					e.Graphics.DrawImage(image, imagePosition);
				}
				else
				{
					// The grayscale copy is created for each paint and disposed right after
					// drawing.
					using (Image grayImage = WellelinService.ConvertToGrayscale(image))
						e.Graphics.DrawImage(grayImage, imagePosition);
				}
			}

			if (showCaption) 
			{
				Rectangle captionRectangle = new Rectangle();
				int spaceBetweenImageAndCaption = 2;
				// The caption starts 2 pixels after the image. imagePosition.Width is 0 when there
				// is no image, so the text then starts at the box edge.
				captionRectangle = new Rectangle(galleryItemPosition.Left + imagePosition.Width + spaceBetweenImageAndCaption, 0, r2.Width, this.Height);
				// This changes the shared CurrFormat, so the centre alignment set in the
				// constructor does not return after the first caption paint.
				CurrFormat.Alignment = StringAlignment.Near; 

				if (this.EnabledState)
				{
					CurrItemBrush.Dispose();
					CurrItemBrush = new SolidBrush(System.Drawing.Color.Black);
				}
				else
				{
					CurrItemBrush.Dispose();
					CurrItemBrush = new SolidBrush(WellelinService.NotEnabledColor);
				}

				e.Graphics.DrawString(this.Caption, this.ControlFont, CurrItemBrush, captionRectangle, CurrFormat);
			}
		
			// Only the last brush assigned is disposed here. Brushes that were replaced earlier
			// are disposed where they are replaced.
			if (CurrItemBrush != null) { CurrItemBrush.Dispose(); }
			if (p != null) { p.Dispose(); }
			if (linGrBrush != null) { linGrBrush.Dispose(); }

			base.OnPaint(e);
		}
	}
}
