/*
 * Draws the large primary-menu button and drives the drop-down item list it owns in ControlsList.
 * Left clicks toggle that list through OpenMenu and CloseMenu, which keep the parent view's
 * LatestOpenedMenu pointing at this button while it is open. As a result, opening this menu first
 * closes whichever menu was open before. Sizing has two steps: SetControlMinimumSize fits the
 * caption into at most two lines and at least 82 scaled pixels. SetControlSize then widens the
 * button to its tab's widest primary item and calls ReOpenMenu. OnPaint chooses colours from
 * hover, open and enabled state, then draws the image, the caption and a drop arrow.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner
{
	public class WellelinPrimaryMenu : WellelinControl
	{
		/// <summary>
		/// Created in the constructor with this control as owner and disposed with it; the menu
		/// methods below forward to it.
		/// </summary>
		internal WellelinPrimaryMenuItems ControlsList;

        /// <summary>
        /// The primary menu may only be dropped into a WellelinGroupPrimaryItem; no shuffle types are
        /// registered, so it is not reordered against siblings.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropParents.Add(typeof(WellelinGroupPrimaryItem));
        }

		public WellelinPrimaryMenu(WellelinView ParentView)
		{
			this.ParentWellelinView = ParentView;
			this.MinimumSize = new Size(0, GetSizeFromDpiInt(82));
			this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
			
			// Caption is centred both ways and trimmed at word boundaries. SetControlMinimumSize
			// and OnPaint both use this format, so measured and drawn text agree.
			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Center;
			CurrFormat.LineAlignment = StringAlignment.Center;
			CurrFormat.Trimming = StringTrimming.Word;
			this.IsMouseOverInvalidate = true;
            this.EnabledStateAllowed = true;
			
			ControlsList = new WellelinPrimaryMenuItems(ParentView, this);
		}

		protected override void Dispose(bool disposing)
		{
			// The item list is disposed and the field cleared, after which the null-guarded menu
			// methods do nothing.
			if (ControlsList != null)
			{
				ControlsList.Dispose();
				ControlsList = null;
			}
			
            base.Dispose(disposing);
		}
		
		internal override void ReOpenMenu()
		{
			if (ControlsList != null) ControlsList.ReOpenMenu();
		}

		internal override void OpenMenu()
		{
			// Only one menu is tracked per view: any previously opened menu is closed and the slot
			// cleared before this one is shown.
			if (ParentWellelinView.LatestOpenedMenu != null) 
			{
				ParentWellelinView.LatestOpenedMenu.CloseMenu();
				ParentWellelinView.LatestOpenedMenu = null;
			}
			
			if (ControlsList != null) 
			{
				ControlsList.ShowMenu();
				// Repaints so the button switches to its pressed colours now that the list is
				// shown.
				this.Invalidate();
				ParentWellelinView.LatestOpenedMenu = this;
			}
		}

		internal override void CloseMenu()
		{
			if (ControlsList != null) ControlsList.CloseMenu();
			// The view's slot is cleared whichever menu it currently holds.
			ParentWellelinView.LatestOpenedMenu = null;
		}
		
		internal void OpenMenuToSelectedControl()
		{
			// Opens the list first if it is hidden, so the list can then move to the selected
			// control.
			if (!ControlsList.IsMenuShown) OpenMenu();
			ControlsList.OpenMenuToSelectedControl();
		}
		
		internal override void SetControlMinimumSize()
		{
			Graphics g = this.CreateGraphics();
			
			if (image != null) 
			{
				Math.Min(GetSizeFromDpiInt(image.Width), GetSizeFromDpiInt(32));
			}
			
			// Width is measured with a height limit of two lines, so a caption may wrap to at most
			// two lines.
			int MaximumHeightForText = OneLineHeight * 2;
			SizeF strWidth = WellelinService.GetStringSizeByHeight(g, Caption, this.ControlFont, MaximumHeightForText, CurrFormat);
			// Worked example, with an unscaled 82: a caption measuring 50 pixels gives max(75, 82)
			// = 82, while one measuring 100 gives 125.
			int width = Math.Max(Convert.ToInt32(strWidth.Width) + 25, GetSizeFromDpiInt(82));

			this.MinimumSize = new Size(width, GetSizeFromDpiInt(82));
			g.Dispose();
		}

		internal override void SetControlSize()
		{
			// Inside a tab, primary items share the tab's widest primary-item width; outside a tab
			// the button keeps its minimum size.
			WellelinTab m_tab = this.GetParentTab();
			if (m_tab != null)
			{
				this.Size = new Size(m_tab.GetMaximumPrimaryItemWidth(), this.MinimumSize.Height);
			}
			else
			{
				this.Size = this.MinimumSize;
			}
			
			this.ReOpenMenu();
			this.Invalidate();
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			
			WellelinTab parent_tab = this.GetParentTab();
			// The flag is raised around the reset, so any client-size change that the reset causes
			// in primary items skips a second, nested reset.
			if (parent_tab != null && !ParentWellelinView.ResetActivated)
			{
				ParentWellelinView.ResetActivated = true;
				parent_tab.ReSetPrimaryItemsMinimumSize();
				ParentWellelinView.ResetActivated = false;
			}
			
			// The parent is kept one pixel wider than the button.
			if (this.Parent != null) { this.Parent.Width = this.Width + 1; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only the left button acts: each press opens a hidden list or closes a shown one.
			if (e.Button == MouseButtons.Left)
			{
				if (!ControlsList.IsMenuShown)
				{
					this.OpenMenu();
				}
				else
				{
					this.CloseMenu();
				}
			}
		}

        protected override void OnPaint(PaintEventArgs e)
        {
			SolidBrush br = new SolidBrush(GetBackgroundColor());
			Pen pn = null;
			LinearGradientBrush gb = null;
			Point[] pt;
			
			//fill control rectangle
			e.Graphics.FillRectangle(br, this.DisplayRectangle);
			
			Color stmain1 = Color.White;
			Color stmain2 = Color.White;
			Color circle = Color.White;
			
			// The face leaves one pixel above and four below, where the two shadow lines are drawn
			// later.
			Rectangle rect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y + 1, this.DisplayRectangle.Width, this.DisplayRectangle.Height - 5);
			// The idle look applies when the menu is hidden and the mouse is away. Because &&
			// binds tighter than ||, it also applies to any disabled button regardless of hover or
			// menu state.
			if (!ControlsList.IsMenuShown && !this.IsMouseOver || !this.EnabledState)
			{
				stmain1 = Color.FromArgb(237, 239, 241);
				stmain2 = Color.FromArgb(161, 162, 164);
				circle = Color.FromArgb(222, 223, 224);
				
				// A disabled button gets a light bottom edge and a flat white fill.
				if (!EnabledState) stmain2 = circle;

				//fill
                if (!EnabledState)
                {
                    gb = new LinearGradientBrush(this.DisplayRectangle, Color.White, Color.White, LinearGradientMode.Vertical);
                }
                else
                {
                    gb = new LinearGradientBrush(this.DisplayRectangle, Color.White, stmain1, LinearGradientMode.Vertical);
                }
				
				e.Graphics.FillRectangle(gb, rect);
				
				//circle borders
				pn = new Pen(circle, 1);
				// Top edge with 2-pixel cut corners in the light colour, then the bottom edge in
				// the darker colour, then both sides with a vertical gradient between the two.
				pt = new Point[4];
				pt[0] = new Point(rect.X, rect.Y + 2);
				pt[1] = new Point(rect.X + 2, rect.Y);
				pt[2] = new Point(rect.Right - 3, rect.Y);
				pt[3] = new Point(rect.Right - 1, rect.Y + 2);
				e.Graphics.DrawLines(pn, pt);
				
				pn.Dispose();
				pn = new Pen(stmain2, 1);
				pt = new Point[4];
				pt[0] = new Point(rect.Right - 1, rect.Bottom - 3);
				pt[1] = new Point(rect.Right - 3, rect.Bottom - 1);
				pt[2] = new Point(rect.X + 2, rect.Bottom - 1);
				pt[3] = new Point(rect.X, rect.Bottom - 3);
				e.Graphics.DrawLines(pn, pt);

				gb.Dispose();
				gb = new LinearGradientBrush(rect, circle, stmain2, LinearGradientMode.Vertical);
				pn.Dispose();
				pn = new Pen(gb, 1);
				pt = new Point[2];
				pt[0] = new Point(rect.X, rect.Y + 2);
				pt[1] = new Point(rect.X, rect.Bottom - 3);
				e.Graphics.DrawLine(pn, pt[0], pt[1]);

				pt = new Point[2];
				pt[0] = new Point(rect.Right - 1, rect.Y + 2);
				pt[1] = new Point(rect.Right - 1, rect.Bottom - 3);
				e.Graphics.DrawLine(pn, pt[0], pt[1]);
			}
			else
			{
				//over
				if (!ControlsList.IsMenuShown)
				{
					stmain1 = Color.FromArgb(254, 228, 134);
					stmain2 = Color.FromArgb(243, 207, 85);
					circle = Color.FromArgb(254, 247, 224);
				}
				else
				{
					stmain1 = Color.FromArgb(255, 216, 107);
					stmain2 = Color.FromArgb(194, 138, 48);
					circle = Color.FromArgb(254, 247, 224);
				}
				
				//clear
				e.Graphics.FillRectangle(br, rect);
				
				br.Dispose();
				br = new SolidBrush(stmain1);
				
				//fill
				Rectangle rect1 = new Rectangle(rect.X + 1, rect.Y + 2, rect.Width - 1, rect.Height - 4);
				e.Graphics.FillRectangle(br, rect1);
				
				//fill
				int step = Convert.ToInt32(rect.Height / 3.5);
				Rectangle rect2 = new Rectangle(rect.Left, rect.Bottom - step - 1, rect.Width, step + 1);
				gb = new LinearGradientBrush(rect2, stmain1, circle, LinearGradientMode.Vertical);
				
				Rectangle rect3 = new Rectangle(rect.Left, rect.Bottom - step, rect.Width, step);
				e.Graphics.FillRectangle(gb, rect3);
				
				rect2 = new Rectangle(rect.Left, rect.Top, rect.Width, step + 1);
				gb.Dispose();
				gb = new LinearGradientBrush(rect2, Color.FromArgb(254, 240, 185), stmain1, LinearGradientMode.Vertical);
				
				rect3 = new Rectangle(rect.Left, rect.Top, rect.Width, step);
				e.Graphics.FillRectangle(gb, rect3);

				pn = new Pen(stmain2, 1);
				// Closed outline with two-pixel diagonal corners; the ninth point repeats the
				// first to close the shape.
				pt = new Point[9];
				
				pt[0] = new Point(rect.X + 2, rect.Y);
				pt[1] = new Point(rect.Right - 3, rect.Y);
				pt[2] = new Point(rect.Right - 1, rect.Y + 2);
				pt[3] = new Point(rect.Right - 1, rect.Bottom - 3);
				pt[4] = new Point(rect.Right - 3, rect.Bottom - 1);
				pt[5] = new Point(rect.X + 2, rect.Bottom - 1);
				pt[6] = new Point(rect.X, rect.Bottom - 3);
				pt[7] = new Point(rect.X, rect.Y + 2);
				pt[8] = new Point(rect.X + 2, rect.Y);
				e.Graphics.DrawLines(pn, pt);
				
				// An inner light outline one pixel in is drawn only on hover, not while the menu
				// is open.
				if (!ControlsList.IsMenuShown)
				{
					pn.Dispose();
					pn = new Pen(circle, 1);
					pt = new Point[9];
				
					pt[0] = new Point(rect.X + 3, rect.Y + 1);
					pt[1] = new Point(rect.Right - 4, rect.Y + 1);
					pt[2] = new Point(rect.Right - 2, rect.Y + 3);
					pt[3] = new Point(rect.Right - 2, rect.Bottom - 4);
					pt[4] = new Point(rect.Right - 4, rect.Bottom - 2);
					pt[5] = new Point(rect.X + 3, rect.Bottom - 2);
					pt[6] = new Point(rect.X + 1, rect.Bottom - 4);
					pt[7] = new Point(rect.X + 1, rect.Y + 3);
					pt[8] = new Point(rect.X + 3, rect.Y + 1);
					e.Graphics.DrawLines(pn, pt);
				}
			}
			
			//shadow
			if (this.EnabledState)
			{
				br.Dispose();
				br = new SolidBrush(Color.FromArgb(225, 226, 226));
				pn.Dispose();
				pn = new Pen(br, 1);
				pt = new Point[2];
				pt[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 4);
				pt[1] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
				e.Graphics.DrawLine(pn, pt[0], pt[1]);

				br.Dispose();
				br = new SolidBrush(Color.FromArgb(243, 243, 244));
				pn.Dispose();
				pn = new Pen(br, 1);
				pt = new Point[2];
				pt[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 3);
				pt[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 3);
				e.Graphics.DrawLine(pn, pt[0], pt[1]);
			}
			
			//image..
			Rectangle ImgRect = new Rectangle();
			if (this.image != null)
			{
				// The image is capped at 32 scaled pixels per side, centred horizontally in the
				// face, and placed 9 pixels from the top.
				int img_side = Math.Min(GetSizeFromDpiInt(image.Width), GetSizeFromDpiInt(32));
				ImgRect = new Rectangle(Convert.ToInt32((rect.Width - img_side) / 2), 9, img_side, img_side);
				if (EnabledState)
				{
					e.Graphics.DrawImage(this.image, ImgRect);
				}
				else
				{
					using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
						e.Graphics.DrawImage(grayImage, ImgRect);
				}
			}
			
			//string...
			bool isTwoStr = Caption.Split(' ').Length > 1;
			
			Rectangle textRect;
			if (image != null)
			{
				int subtract = 3;
				if (!isTwoStr) subtract = 18;
				textRect = new Rectangle(5, ImgRect.Bottom + 3, rect.Width - 10, rect.Height - ImgRect.Bottom - subtract);
			}
			else
			{
				textRect = new Rectangle(5, 10, rect.Width - 10, rect.Height - 20);
			}
			
			string capt = Caption;
			if (isTwoStr) capt = capt + "  ";

			br.Dispose();
			if (EnabledState)
			{
				br = new SolidBrush(Color.Black);
			}
			else
			{
				br = new SolidBrush(WellelinService.NotEnabledColor);
			}
			
			e.Graphics.DrawString(capt, this.ControlFont, br, textRect, CurrFormat);
			
			//arrow...
			if (this.Caption != "")
			{
				Rectangle arrowRect;
				if (!isTwoStr)
				{
					// For a single word, the 5x3 arrow sits at the horizontal centre, 12 pixels
					// below the middle of the text box.
					int strTop = Convert.ToInt32(textRect.Height / 2) + textRect.Top + 12;
					arrowRect = new Rectangle(Convert.ToInt32(this.DisplayRectangle.Width / 2), strTop, 5, 3);
				}
				else
				{
					string[] words = capt.Split(' ');
					string checkStr = words[0];
					int i = 1;
					string lastWord = ""; 
					// Words are joined until the joined text measures wider than the text box. The
					// word added last then starts lastWord, and any remaining words are appended
					// to it. If the text never exceeds the width, lastWord stays blank and the
					// whole joined text is used instead.
					for (; i < words.Length; i++)
					{
						SizeF widthTest = e.Graphics.MeasureString(checkStr, this.ControlFont);
						if (widthTest.Width > textRect.Width)
						{
							lastWord = words[i - 1];
							break;
						}
						else
						{
							checkStr = checkStr + " " + words[i];
						}
					}
					for (; i < words.Length; i++)
					{
						lastWord = lastWord + " " + words[i];
					}
					if (lastWord.Trim() == "") lastWord = checkStr;
					
					SizeF width = e.Graphics.MeasureString(lastWord, this.ControlFont);
					// The arrow goes 3 pixels past the right end of the centred last line.
					// Example: a 72-pixel text box and a 40-pixel line give (72 - 40) / 2 + 40 + 3
					// = 59.
					int strLeft = Convert.ToInt32((textRect.Width - width.Width) / (float)2 + width.Width) + 3;
					int strTop = Convert.ToInt32(textRect.Height / 2) + textRect.Top + 7;

					arrowRect = new Rectangle(strLeft, strTop, 5, 3);
				}
				
				Assembly assembly = Assembly.GetExecutingAssembly();
				// The arrow bitmap is read from an embedded resource on every paint, with magenta
				// made transparent, and is disposed after drawing.
				Stream stream = assembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinPrimaryMenu.arrow.bmp");
				Bitmap bmp = new Bitmap(stream);
				bmp.MakeTransparent(Color.Magenta);
				
				e.Graphics.DrawImage(bmp, arrowRect);
				
				bmp.Dispose();
				if (stream != null)
				{
					stream.Dispose();
				}
			}
			
			// The latest brush, pen and gradient are disposed here; earlier ones created
			// during painting are disposed as they are replaced.
			if (br != null)
			{
				br.Dispose();
			}
			
			if (pn != null)
			{
				pn.Dispose();
			}
			
			if (gb != null)
			{
				gb.Dispose();
			}
			
			base.OnPaint(e);
        }

		/// <summary>
		/// Adds a menu group to the owned item list and returns the control that the list returns.
		/// </summary>
		public WellelinControl AddWellelinMenuGroup(string newCaption)
		{
			return this.ControlsList.AddWellelinMenuGroup(newCaption);
        }

		}
}
