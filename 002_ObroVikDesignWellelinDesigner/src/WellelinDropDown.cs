/*
 * Implements a designer-surface drop-down that draws its caption followed by an edit box built
 * from three embedded bitmaps: a left border, a stretched centre and a right-hand button. Its
 * items sit in a WellelinItemsContainer shown as a popup menu. The whole edit box is the click
 * target for opening and closing it. Sizing runs through SetControlMinimumSize or SetControlSize
 * and then ResizeBaseRectangles, and the resulting rectangle drives both hit-testing and painting.
 * Opening the menu closes any menu the parent view has recorded as open and records this control
 * instead.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ObroVik.Design.WellelinDesigner;

namespace ObroVik.Design.WellelinDesigner
{
	// ***********************************************************************
	/// <summary>
	/// Represents the WellelinDropDown control.
	/// </summary>
	// ***********************************************************************
	public class WellelinDropDown : WellelinControl
	{
		// ***********************************************************************
		private Rectangle editBoxRectangle;
		/// <summary>
		/// This rectangle is in client coordinates, is rebuilt by ResizeBaseRectangles, and covers
		/// everything right of the caption.
		/// </summary>
		internal Rectangle EditBoxRectangle
		{
			get{return editBoxRectangle;}
			set{editBoxRectangle = value;}
		}
		
		/// <summary>
		/// This is the popup's items container, created in the constructor and disposed and cleared
		/// in Dispose.
		/// </summary>
		internal WellelinItemsContainer ControlsList;
		
		private bool isMouseOverEditBox = false;
		/// <summary>
		/// The setter invalidates only when the hover state changes, to avoid repaints on every
		/// mouse move.
		/// </summary>
		private bool IsMouseOverEditBox
		{
			get	{return isMouseOverEditBox;}
			set
			{
				if (value != isMouseOverEditBox)
				{
					isMouseOverEditBox = value;
					base.Invalidate();
				}
			}
		}

		private string sizeString = "";
		/// <summary>
		/// The measured width of this sample text is a lower bound on the minimum width. Setting a
		/// new value recomputes the minimum size.
		/// </summary>
		public string SizeString
		{
			get{return sizeString;}
			set
			{
				if (value == sizeString)
					return;
					
				sizeString = value;
				this.SetControlMinimumSize();
			}
		}
		
		public WellelinDropDown(WellelinView ParentView)
		{
			this.ParentWellelinView = ParentView;
			this.MinimumSize = new Size(0,this.GetSizeFromDpiInt(25));

			this.ControlsList = new WellelinItemsContainer(ParentView, this);
			// The initial value is already "", so this assignment returns early and triggers no
			// sizing.
			this.SizeString = "";
			this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(9));

			this.CurrFormat = new StringFormat();
			this.CurrFormat.Alignment = StringAlignment.Near;
			this.CurrFormat.LineAlignment = StringAlignment.Center;
			this.CurrFormat.Trimming = StringTrimming.None;
			this.CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
			
			this.EnabledStateAllowed = true;
			
			this.ExpandAllowed = true;
			this.Expand = ExpandEnum.Neither;
		}

		protected override void Dispose(bool disposing)
		{
			if (this.ControlsList != null)
			{
				this.ControlsList.Dispose();
				this.ControlsList = null;
			}
			base.Dispose(disposing);
		}


		// ***********************************************************************
		// Sets the minimum size of the control and all child controls
		// ***********************************************************************
		internal override void SetControlMinimumSize()
		{
			// This DPI-scaled allowance covers the edit box padding and the button.
			int vOffset = this.GetSizeFromDpiInt(40);
			using (var graphics = this.CreateGraphics())
			{
				SizeF editBoxStringSize = graphics.MeasureString(Caption, ControlFont);
				SizeF sizeStringSize = new SizeF();
				if (SizeString != null)
				{
					sizeStringSize = graphics.MeasureString(SizeString, ControlFont);
				}

				// For example, a caption 60 wide with an offset of 40 starts the width at 101.
				int currWidth = Convert.ToInt32(editBoxStringSize.Width) + vOffset + 1;
				if (this.ControlsList != null)
				{
					// Each item's minimum width is added to the caption plus the offset less 8.
					// For example, a caption of 60 and an item of 80 give 92 + 80 = 172.
					int getW = Convert.ToInt32(editBoxStringSize.Width) + vOffset - 8;
					foreach(WellelinControl wellelinControl in this.ControlsList.LeftControls)
						currWidth = Math.Max(currWidth, getW + wellelinControl.MinimumSize.Width);
				}

				// The caption and the SizeString sample must fit side by side, plus 1.
				currWidth = Math.Max(currWidth, Convert.ToInt32(editBoxStringSize.Width)+Convert.ToInt32(sizeStringSize.Width)+1);
				this.MinimumSize = new Size(currWidth, this.GetSizeFromDpiInt(25));
			}

			this.ResizeBaseRectangles();
			this.ControlsList.SetControlMinimumSize();
		}

		// ***********************************************************************
		// Sets the size of the control and all child controls
		// ***********************************************************************
		internal override void SetControlSize()
		{
			// The Expand rules apply. A horizontally laid-out parent keeps the minimum size, and a
			// non-expanding group box or layout container stretches the control to its right edge
			// less 3. Otherwise the width is the parent's MinimumChildControlsWidth less 2, and
			// the height stays at the minimum.
			if ((this.Expand == ExpandEnum.Both || this.Expand == ExpandEnum.Horizontal) && this.Parent != null)
			{
				if (this.Parent is WellelinLayoutContainer && ((WellelinLayoutContainer)this.Parent).ChildrenLayout == ChildrenLayoutEnum.Horizontal)
				{
					this.Size = this.MinimumSize;
				}
				else if ((this.Parent is WellelinGroupBox || this.Parent is WellelinLayoutContainer)
					&& ((WellelinControl)this.Parent).Expand != ExpandEnum.Both && ((WellelinControl)this.Parent).Expand != ExpandEnum.Horizontal)
				{
					this.Size = new Size(Math.Max(this.MinimumSize.Width, this.Parent.Width - this.Location.X - 3), this.MinimumSize.Height);
				}
				else
				{
					this.Size = new Size(((WellelinControl)this.Parent).MinimumChildControlsWidth - 2, this.MinimumSize.Height);
				}
			}
			else
			{
				this.Size = this.MinimumSize;
			}

			this.ResizeBaseRectangles();
			this.ControlsList.SetControlMinimumSize();
			// An open menu is reopened after a resize so the popup matches the new bounds.
			if (this.ControlsList.IsMenuShown)
			{
				this.ControlsList.ReOpenMenu();
			}
		}

		private void ResizeBaseRectangles()
		{
			Graphics graphics = this.CreateGraphics();
			SizeF editBoxStringSize = graphics.MeasureString(Caption, ControlFont);
			graphics.Dispose();

			// The edit box begins 9 past the rounded caption width. For example, a caption of 60
			// in a 200-wide control gives an edit box from 69 to 200.
			int currX = Convert.ToInt32(editBoxStringSize.Width) + 9;
			this.EditBoxRectangle = new Rectangle(currX, 1, this.DisplayRectangle.Width - currX, this.GetSizeFromDpiInt(23));
		}

		// *****************************************************************
		// Handles the MOUSE events
		// *****************************************************************
		#region Mouse events

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Hover is tracked only while the control is enabled.
			if (this.EnabledState)
			{
				if(this.EditBoxRectangle.Contains(e.Location))
					this.IsMouseOverEditBox = true;
				else
					this.IsMouseOverEditBox = false;
			}						
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (this.EnabledState)
			{
				this.IsMouseOverEditBox = false;
			}
			base.OnMouseLeave(e);
		}

		internal override void OpenMenu()
		{
			// Any menu that the view currently records as open is closed before this one is shown.
			if (this.ParentWellelinView.LatestOpenedMenu != null)
			{
				this.ParentWellelinView.LatestOpenedMenu.CloseMenu();
				this.ParentWellelinView.LatestOpenedMenu = null;
			}
			
			if (this.ControlsList != null)
			{
				this.ControlsList.ShowMenu();
				this.ParentWellelinView.LatestOpenedMenu = this;
			}
		}

		internal override void CloseMenu()
		{
			if (this.ControlsList != null)
				this.ControlsList.CloseMenu();
			this.ParentWellelinView.LatestOpenedMenu = null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// A left click inside the edit box toggles the menu, and a left click anywhere
				// else closes it if it is open.
				if (this.EditBoxRectangle.Contains(e.Location))
				{
					if (!ControlsList.IsMenuShown)
						OpenMenu();
					else
						CloseMenu();
				}
				else if (ControlsList.IsMenuShown)
					CloseMenu();
			}
			base.OnMouseDown(e);
		}

		#endregion


		protected override void OnLocationChanged(EventArgs e)
		{
			// Reopening the menu keeps the popup attached to the control when the control moves.
			if (this.ControlsList.IsMenuShown)
			{
				this.ControlsList.ReOpenMenu();
			}
			base.OnLocationChanged(e);
		}

		// *****************************************************************
		/// <summary>
		/// Paints the control
		/// </summary>
		// *****************************************************************
		protected override void OnPaint(PaintEventArgs e)
		{
			// This brush is disposed after filling and then replaced below by the text brush,
			// which is disposed at the end.
			SolidBrush backgroundBrush = new SolidBrush(this.GetBackgroundColor());
			e.Graphics.FillRectangle(backgroundBrush, this.DisplayRectangle);
			backgroundBrush.Dispose();
			if (this.EnabledState)
				backgroundBrush = new SolidBrush(Color.Black);
			else
				backgroundBrush = new SolidBrush(WellelinService.NotEnabledColor);
			e.Graphics.DrawString(this.Caption, this.ControlFont, backgroundBrush, this.DisplayRectangle, this.CurrFormat);

			// Each name gets exactly one state suffix. An open menu on an enabled control gives
			// -mouseclicked, a disabled control gives -enabled, hovering gives -mouseover and
			// anything else gives -normal.
			string LeftBorderStateFilename  = "ObroVik.Design.resources.WellelinDropDown.LeftBorder";
			string ButtonStateFilename      = "ObroVik.Design.resources.WellelinDropDown.Button";
			string CenterStateFilename      = "ObroVik.Design.resources.WellelinDropDown.Center";
			bool hasNormalStates = true;

			if(this.ControlsList != null && this.EnabledState && ControlsList.IsMenuShown)
			{
				LeftBorderStateFilename  += "-mouseclicked.bmp";
				ButtonStateFilename      += "-mouseclicked.bmp";
                CenterStateFilename      += "-mouseclicked.bmp";
				hasNormalStates = false;
			}
			if(!this.EnabledState)
			{
				LeftBorderStateFilename  += "-enabled.bmp";
				ButtonStateFilename      += "-enabled.bmp";
				CenterStateFilename      += "-enabled.bmp";
			}
			else if(hasNormalStates)
			{
				if(this.isMouseOverEditBox)
				{
					LeftBorderStateFilename  += "-mouseover.bmp";
					ButtonStateFilename      += "-mouseover.bmp";
					CenterStateFilename      += "-mouseover.bmp";
				}
				else 
				{
					LeftBorderStateFilename  += "-normal.bmp";
					ButtonStateFilename      += "-normal.bmp";
					CenterStateFilename      += "-normal.bmp";
				}
			}  
	    
			Assembly assembly = Assembly.GetExecutingAssembly();
			Stream stream   = assembly.GetManifestResourceStream(LeftBorderStateFilename);
			Bitmap LeftBorder  = new Bitmap(stream);
			Stream buttonStream   = assembly.GetManifestResourceStream(ButtonStateFilename);
			Bitmap BtnL        = new Bitmap(buttonStream);
			Stream centerStream   = assembly.GetManifestResourceStream(CenterStateFilename);
			Bitmap LBorderC        = new Bitmap(centerStream);

			// Magenta pixels are made transparent so the background shows at the edges.
			LeftBorder.MakeTransparent(Color.Magenta);
			BtnL.MakeTransparent(Color.Magenta);
			LBorderC.MakeTransparent(Color.Magenta);

			// The rectangles are recomputed on every paint to match the current size.
			this.ResizeBaseRectangles();
			// The widths of the left and right pieces are the bitmaps' own widths, DPI-scaled, and
			// the centre stretches between them.
			Rectangle bLeft    = new Rectangle(this.EditBoxRectangle.Left,
				this.EditBoxRectangle.Top,
				this.GetSizeFromDpiInt(LeftBorder.Width),
				this.EditBoxRectangle.Height);
			Rectangle bRight   = new Rectangle(this.EditBoxRectangle.Right - this.GetSizeFromDpiInt(BtnL.Width),
				this.EditBoxRectangle.Top,
				this.GetSizeFromDpiInt(BtnL.Width),
				this.EditBoxRectangle.Height);
			// For example, an edit box 131 wide with 3-wide left and 18-wide right pieces leaves a
			// centre 110 wide.
			Rectangle bCenter   = new Rectangle(bLeft.Right,
				this.EditBoxRectangle.Top,
				this.EditBoxRectangle.Width - bLeft.Width - bRight.Width,
				this.EditBoxRectangle.Height);

			e.Graphics.DrawImage(LeftBorder, bLeft);
			e.Graphics.DrawImage(LBorderC, bCenter);
			e.Graphics.DrawImage(BtnL, bRight);
			LeftBorder.Dispose();
			BtnL.Dispose();
			LBorderC.Dispose();
			// The streams are disposed after the bitmaps that were read from them.
			if (stream  != null)
				stream.Dispose();
			if (buttonStream != null)
				buttonStream.Dispose();
			if (centerStream != null)
				centerStream.Dispose();

			if (backgroundBrush != null)
				backgroundBrush.Dispose();
			base.OnPaint(e);
		}

		public WellelinControl AddWellelinItem(string newCaption)
		{
			// With an items list present, the item is added with the given caption and the
			// control is resized below.
			WellelinControl newItem = null;
			if (this.ControlsList != null)
			{
				newItem = this.ControlsList.AddWellelinItem(newCaption);
			}

			// The minimum size is always recomputed, but the full resize and reopen happen only
			// while the menu is shown.
			this.SetControlMinimumSize();
			if (this.ControlsList.IsMenuShown)
			{
				this.SetControlSize();
			}

			return newItem;
		}
	}
	// End of DropDown class
}
// **************** End of file ******************
