/*
 * Implements a designer-surface combo box that draws its caption on the left, followed by an edit
 * box and a drop-down button built from embedded bitmaps. Its items live in a
 * WellelinItemsContainer that is shown as a popup menu. SetControlMinimumSize derives the width
 * from the caption, SizeString and item widths, and SetControlSize applies the Expand rules. Both
 * then call ResizeBaseRectangles, which produces the edit and button rectangles that the mouse
 * handlers hit-test and OnPaint draws into. Only one menu per view is recorded as open, in
 * ParentWellelinView.LatestOpenedMenu, so opening this one closes the other first.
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
	/// Represents the WellelinComboBox control.
	/// </summary>
	// ***********************************************************************
	public class WellelinComboBox : WellelinControl
	{
		// ***********************************************************************
    private Rectangle editBoxRectangle;
    /// <summary>
    /// This rectangle is in client coordinates and is recomputed by ResizeBaseRectangles on every
    /// resize and every paint.
    /// </summary>
    internal Rectangle EditBoxRectangle
    {
      get{return editBoxRectangle;}
      set{editBoxRectangle = value;}
    }

    private Rectangle buttonBoxRectangle;
    internal Rectangle ButtonBoxRectangle
    {
      get{return buttonBoxRectangle;}
      set{buttonBoxRectangle = value;}
    }
    
    /// <summary>
    /// This is the items container shown as the popup menu. The constructor creates it and Dispose
    /// disposes it and sets it to null.
    /// </summary>
    internal WellelinItemsContainer ControlsList;
    
		private bool isMouseOverEditBox = false;
		/// <summary>
		/// The setter repaints only when the value actually flips. Mouse moves that stay inside or
		/// outside the region therefore cause no extra invalidation.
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
		
		private bool isMouseOverButtonBox = false;
		private bool IsMouseOverButtonBox
    {
      get	{return isMouseOverButtonBox;}
      set
      {
        if (value != isMouseOverButtonBox)
        {
          isMouseOverButtonBox = value;
          base.Invalidate();
        }
      }
    }

    private string text;
    public override string Text
    {
      get{return this.text;}
      set
      {
        // Assigning the same text skips the repaint.
        if (this.text == value)
          return;
        this.text = value;
        this.Invalidate();
      }
    }
	
    private string sizeString = "";
    /// <summary>
    /// The measured width of this sample text sets a lower bound on the minimum width. Changing it
    /// recomputes the minimum size at once.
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
		
    public WellelinComboBox(WellelinView ParentView)
    {
      this.ParentWellelinView = ParentView;
      this.MinimumSize = new Size(0,this.GetSizeFromDpiInt(25));
      
      this.ControlsList = new WellelinItemsContainer(ParentView, this);
      // The value equals the field's initial "", so the setter returns early and no sizing happens
      // during construction.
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

		/// <summary>
		/// The items container is disposed before the base control and then cleared.
		/// </summary>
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
			// This DPI-scaled allowance covers the edit box padding and the button next to the
			// caption.
			int vOffset = this.GetSizeFromDpiInt(50);
			SizeF editBoxStringSize;
			SizeF sizeStringSize = new SizeF();
			int currWidth;
			using (var graphics = this.CreateGraphics())
			{
				editBoxStringSize = graphics.MeasureString(Caption, ControlFont);
				if (SizeString != null)
				{
					sizeStringSize = graphics.MeasureString(SizeString, ControlFont);
				}
				// For example, a caption 60 wide with an offset of 50 gives a starting width of
				// 111.
				currWidth = Convert.ToInt32(editBoxStringSize.Width) + vOffset + 1;
			}

			if (this.ControlsList != null)
			{
				// Item widths are measured against the space left after the button, using
				// ButtonBoxRectangle from the last ResizeBaseRectangles call. That rectangle is
				// still empty (width 0) on the first call. For example, a caption of 60, an offset
				// of 50 and a button of 18 give 92, so an item with a minimum width of 80 raises
				// the width to 172.
				int getW = Convert.ToInt32(editBoxStringSize.Width) + vOffset - ButtonBoxRectangle.Width;
				foreach(WellelinControl wellelinControl in this.ControlsList.LeftControls)
					currWidth = Math.Max(currWidth, getW + wellelinControl.MinimumSize.Width);
      }

			// The control must also fit the caption plus the SizeString sample side by side, plus
			// 1.
			currWidth = Math.Max(currWidth, Convert.ToInt32(editBoxStringSize.Width)+Convert.ToInt32(sizeStringSize.Width)+1);
      this.MinimumSize = new Size(currWidth, this.GetSizeFromDpiInt(25));
      
      // After the size change the rectangles and the items container are refreshed, and an open
      // menu is reopened so that it matches the new layout.
      this.ResizeBaseRectangles();
      this.ControlsList.SetControlMinimumSize();
      if (this.ControlsList.IsMenuShown)
      {
        this.ControlsList.ReOpenMenu();
      }
    }


		// ***********************************************************************
		// Sets the size of the control and all child controls
		// ***********************************************************************
    internal override void SetControlSize()
    {
      // The width comes from the Expand rules. A parent that lays children out horizontally gets
      // the minimum size. A group box or layout container that is not itself expanding
      // horizontally gets a width stretched to the parent's right edge less 3. Otherwise the width
      // is the parent's MinimumChildControlsWidth less 2. The height is always the minimum height.
      if ((this.Expand == ExpandEnum.Both || this.Expand == ExpandEnum.Horizontal) && this.Parent != null)
      {
        if (this.Parent is WellelinLayoutContainer && ((WellelinLayoutContainer)this.Parent).ChildrenLayout == ChildrenLayoutEnum.Horizontal)
        {
          this.Size = this.MinimumSize;
        }
        else if ((this.Parent is WellelinGroupBox || this.Parent is WellelinLayoutContainer)
          && ((WellelinControl)this.Parent).Expand != ExpandEnum.Both && ((WellelinControl)this.Parent).Expand != ExpandEnum.Horizontal)
        {
          // For example, a parent 200 wide and a location X of 10 give 187, unless the minimum
          // width is larger.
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
    }

		/// <summary>
		/// The edit box starts 8 (+1 after rounding) past the caption, and a DPI-scaled 18-wide
		/// button takes the right end. For example, a caption of 60 in a 200-wide control gives an
		/// edit box from 69 to 182 and a button from 182 to 200.
		/// </summary>
		private void ResizeBaseRectangles()
		{
			var graphics = this.CreateGraphics();
			SizeF editBoxStringSize = graphics.MeasureString(Caption, ControlFont);
			graphics.Dispose();

			int currX = Convert.ToInt32(editBoxStringSize.Width + 8f) + 1;
			this.EditBoxRectangle = new Rectangle(currX, 1, this.DisplayRectangle.Width - currX - this.GetSizeFromDpiInt(18), this.GetSizeFromDpiInt(23));
			this.ButtonBoxRectangle = new Rectangle(this.EditBoxRectangle.Right, 1, this.GetSizeFromDpiInt(18), this.GetSizeFromDpiInt(23));
		}

		// *****************************************************************
		// Handles the MOUSE events
		// *****************************************************************
		#region Mouse events

		protected override void OnMouseMove(MouseEventArgs e)
    {
      // Hover is tracked only while the control is enabled, so a disabled control keeps its normal
      // look.
      if (this.EnabledState)
      {
        if(this.EditBoxRectangle.Contains(e.Location))
          this.IsMouseOverEditBox = true;
        else
          this.IsMouseOverEditBox = false;
        
        if(this.ButtonBoxRectangle.Contains(e.Location))
          this.IsMouseOverButtonBox = true;
        else
          this.IsMouseOverButtonBox = false;
      }						
      base.OnMouseMove(e);
    }
		
    protected override void OnMouseLeave(EventArgs e)
    {
      if (this.EnabledState)
      {
        this.IsMouseOverEditBox = false;
        this.IsMouseOverButtonBox = false;
      }
      base.OnMouseLeave(e);
    }
		
    /// <summary>
    /// Whatever menu the view last recorded is closed first, even one belonging to another control,
    /// and then this list is shown and recorded.
    /// </summary>
    internal override void OpenMenu()
    {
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
      // The view's record is cleared even when there is no list.
      this.ParentWellelinView.LatestOpenedMenu = null;
    }
		
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        // A left click on the button toggles the menu. A click outside both the edit box and the
        // button closes it, and a click inside the edit box leaves it unchanged.
        if (this.ButtonBoxRectangle.Contains(e.Location))
        {
          if (!ControlsList.IsMenuShown)
            OpenMenu();
          else
            CloseMenu();
        }
        else if (!this.EditBoxRectangle.Contains(e.Location))
          if (ControlsList.IsMenuShown)
            CloseMenu();
      }
      base.OnMouseDown(e);
    }

		#endregion

    protected override void OnLocationChanged(EventArgs e)
    {
      // Reopening the menu keeps the popup aligned with the control after it moves.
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
      SolidBrush backgroundBrush = new SolidBrush(this.GetBackgroundColor());
      e.Graphics.FillRectangle(backgroundBrush, this.DisplayRectangle);
      backgroundBrush.Dispose();
      if (this.EnabledState)
        backgroundBrush = new SolidBrush(Color.Black);
      else
        backgroundBrush = new SolidBrush(WellelinService.NotEnabledColor);
      e.Graphics.DrawString(this.Caption, this.ControlFont, backgroundBrush, this.DisplayRectangle, this.CurrFormat);	
      
      // The rectangles are recomputed on every paint so that drawing always matches the current
      // size, even if no sizing method ran.
      this.ResizeBaseRectangles();


	  Color borderColor;
	  Color innerShadowColor;
	  // The highlight colours are used while the control is hovered or its menu is open, but only
	  // when it is enabled.
	  if ((this.isMouseOverEditBox || this.isMouseOverButtonBox || this.ControlsList.IsMenuShown) &&
		 this.EnabledState)
	  {
			  borderColor = Color.FromArgb(207, 175, 90);
			  innerShadowColor = Color.FromArgb(239, 218, 113);
	  }
	  else
	  {
			  borderColor = Color.FromArgb(171, 175, 178);
			  innerShadowColor = Color.FromArgb(225, 230, 236);
	  }

	   
      // Each resource name is the base name plus exactly one suffix. An open menu on an enabled
      // control gives -mouseclicked, a disabled control gives -enabled, and otherwise the control
      // chooses a mouseover or normal state. Hovering the edit box alone uses -mouseover2 for the
      // button.
      string LeftBorderStateFilename  = "ObroVik.Design.resources.WellelinComboBox.LeftBorder";
	  string ButtonStateFilename      = "ObroVik.Design.resources.WellelinComboBox.Button";
	  bool hasNormalStates = true;

	  if(this.ControlsList != null && this.EnabledState && ControlsList.IsMenuShown)
	  {
        LeftBorderStateFilename  += "-mouseclicked.bmp";
		ButtonStateFilename      += "-mouseclicked.bmp";
		hasNormalStates = false;
	  }
	  if(!this.EnabledState)
	  {
		  LeftBorderStateFilename  += "-enabled.bmp";
		  ButtonStateFilename      += "-enabled.bmp";
	  }
	  else if(hasNormalStates)
	  {
		  if(this.isMouseOverButtonBox)
		  {
			  LeftBorderStateFilename  += "-mouseover.bmp";
			  ButtonStateFilename      += "-mouseover.bmp";
		  }
		  else if(this.isMouseOverEditBox)
		  {
			  LeftBorderStateFilename  += "-mouseover.bmp";
			  ButtonStateFilename      += "-mouseover2.bmp";
		  }
		  else 
		  {
			  LeftBorderStateFilename  += "-normal.bmp";
			  ButtonStateFilename      += "-normal.bmp";
		  }
	  }  
	    
      Assembly assembly = Assembly.GetExecutingAssembly();
	  Stream leftBorderStream = assembly.GetManifestResourceStream(LeftBorderStateFilename);
      Bitmap LeftBorder  = new Bitmap(leftBorderStream);
      Stream stream   = assembly.GetManifestResourceStream(ButtonStateFilename);
      Bitmap BtnL        = new Bitmap(stream);
      // Magenta pixels in the bitmaps become transparent so the background shows through.
      LeftBorder.MakeTransparent(Color.Magenta);
      BtnL.MakeTransparent(Color.Magenta);

      // The left border piece is a fixed 3 wide at the start of the edit box.
      Rectangle bLeft    = new Rectangle(this.EditBoxRectangle.Left,
                                         this.EditBoxRectangle.Top,
                                         3,
                                         this.EditBoxRectangle.Height);
      e.Graphics.DrawImage(LeftBorder, bLeft);
      e.Graphics.DrawImage(BtnL, this.ButtonBoxRectangle);

      // The centre area fills the space between the left border and the button. It is white when
      // enabled and light grey when disabled.
      Rectangle bCenter    = new Rectangle(bLeft.Right,
        this.EditBoxRectangle.Top,
        this.EditBoxRectangle.Width - 3,
        this.EditBoxRectangle.Height);

      SolidBrush brush = null;
      if (this.EnabledState)
      {
        brush = new SolidBrush(Color.White);
      }
      else
      {
        brush = new SolidBrush(Color.FromArgb(235, 236, 237));
      }
      e.Graphics.FillRectangle(brush, bCenter);
      if (brush != null)
      {
        brush.Dispose();
      }

      Pen pen = new Pen(borderColor);
       
		// The top edge is drawn in the border colour and the bottom edge, one pixel up, in the
		// inner shadow colour. Both run from the left border to the button.
		e.Graphics.DrawLine(pen, bLeft.Right, bLeft.Top, this.ButtonBoxRectangle.Left, this.ButtonBoxRectangle.Top);
		// This replaces the border pen once it is disposed.
		pen.Dispose();
		pen = new Pen(innerShadowColor);
       
		e.Graphics.DrawLine(pen, bLeft.Right, bLeft.Bottom - 1, this.ButtonBoxRectangle.Left, this.ButtonBoxRectangle.Bottom - 1);
       
     
		LeftBorder.Dispose();
		leftBorderStream.Dispose();
		BtnL.Dispose();


		if (this.Text != null)
		{
			// The text is inset by 5 on each side within the edit box and uses the same brush as
			// the caption, which is black or the disabled colour.
			Rectangle textBox = new Rectangle(this.EditBoxRectangle.Left + 5, this.EditBoxRectangle.Top, this.EditBoxRectangle.Width - 10, this.EditBoxRectangle.Height); 
			e.Graphics.DrawString(this.Text, this.ControlFont, backgroundBrush, textBox, this.CurrFormat);
		}
		if (stream  != null)
			stream.Dispose();
		if(backgroundBrush != null)
			backgroundBrush.Dispose();
		
		if (pen != null)
			pen.Dispose();

		base.OnPaint(e);
    }

    /// <summary>
    /// The item is added with its caption, then the minimum size is recomputed. A full resize
    /// follows only while the menu is shown. The method returns null if there is no items list.
    /// </summary>
    public WellelinControl AddWellelinItem(string newCaption)
    {
      // With an items list present, the item is added with its caption and the control is resized.
      WellelinControl newItem = null;
      if (this.ControlsList != null)
      {
				newItem = this.ControlsList.AddWellelinItem(newCaption);
      }
      
      this.SetControlMinimumSize();
      if (this.ControlsList.IsMenuShown)
      {
        this.SetControlSize();
      }
      
      return newItem;
    }
  }
  // End of ComboBox class
}
// **************** End of file ******************
