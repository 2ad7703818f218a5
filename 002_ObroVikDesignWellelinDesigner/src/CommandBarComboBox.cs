/*
 * A combo-box entry for a command bar or popup that draws a caption, a white edit area and a
 * drop-down button, and shows a list of CommandBarItem entries built from its strings. The Style
 * and WidthInt setters recompute the minimum size through SetControlMinimumSize, which ends in
 * SetControlSize, then make the parent recompute and reopen a shown list so it follows the new
 * size. OnPaint takes a different path depending on whether the parent is a CommandBarPopupItems.
 * OnPaint also stores the edit and button rectangles that OnMouseDown later hit-tests. OpenMenu
 * and CloseMenu keep the parent view's LatestOpenedMenu pointing at the control whose list is
 * open.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace ObroVik.Design.WellelinDesigner
{
	/// <summary>
	/// Holds the item strings and owns the drop-down container whose entries are built from them.
	/// </summary>
	public class CommandBarComboBox: WellelinControl
	{
		#region Fields
		/// <summary>
		/// Decides whether a caption label is drawn and measured to the left of the box on a bar
		/// (ComboLabel); inside a popup the caption is always drawn.
		/// </summary>
		private CommandBarEditBoxStyles style;
		/// <summary>
		/// Requested width; it only raises the minimum width, so a value below the DPI-scaled 90
		/// has no effect on the size.
		/// </summary>
		private int width;
		/// <summary>
		/// Stored here; changing it only reopens a shown list.
		/// </summary>
		private int dropDownWidth = 100;
		private bool beginGroup;
		/// <summary>
		/// Shown in the edit area; a null value is simply not drawn.
		/// </summary>
		private string text;			
		private int dropDownLines;
		/// <summary>
		/// Source strings for the drop-down; the list is rebuilt only when the Items property is
		/// assigned.
		/// </summary>
		private StringCollection items = new StringCollection();
		/// <summary>
		/// When true, a click on the edit area also toggles the list, not only a click on the
		/// button.
		/// </summary>
		internal bool IsDropDown = false;
		/// <summary>
		/// Created in the constructor and disposed and set to null in Dispose; several members read
		/// it without a null check.
		/// </summary>
		internal CommandBarItemsContainer ControlsList = null;
		/// <summary>
		/// Set by OnPaint and read by OnMouseDown, so it stays empty until the first paint.
		/// </summary>
		private Rectangle EditBoxRectangle;
		private Rectangle ButtonBoxRectangle;
		#endregion

		#region Fill DragAndDropShuffles and DragAndDropParents Lists
		/// <summary>
		/// Registers the control types this one may swap places with during drag and drop, and the
		/// containers it may be dropped into.
		/// </summary>
		protected override void FillDragAndDropDefaultsLists()
		{
			// Shuffles
			DragAndDropShuffles.Add(typeof(CommandBarButton));
			DragAndDropShuffles.Add(typeof(CommandBarComboBox));
			DragAndDropShuffles.Add(typeof(CommandBarEditBox));
			DragAndDropShuffles.Add(typeof(CommandBarPopup));
			DragAndDropShuffles.Add(typeof(CommandBarAdvancedControl));

			// Parents
			DragAndDropParents.Add(typeof(CommandBarPopupItems));
			DragAndDropParents.Add(typeof(CommandBarView));
		}
		#endregion

		#region Properties
		public CommandBarEditBoxStyles Style
		{
			get
			{
				return this.style;
			}
			set
			{
				if (this.style == value)
				{
					return;
				}
				this.style = value;
				// The own minimum size, and through it the own Size, is recomputed before the
				// parent so that the parent's pass sees the new size.
				SetControlMinimumSize();
				if (this.Parent != null)
				{
					(this.Parent as WellelinControl).SetControlMinimumSize();
					(this.Parent as WellelinControl).WellelinRecalcControls();
					this.Invalidate();
				}

				// Reopening lets a shown list follow the resized control.
				if ((this.ControlsList != null)  && (this.ControlsList.IsMenuShown))
					this.ControlsList.ReOpenMenu();
			}
		}

        public int WidthInt
		{
            get
			{
				return this.width;
			}
			set
			{
				// An equal value returns early and skips a whole layout pass.
				if (value == this.width)
				{
					return;
				}
				this.width = value ;
				SetControlMinimumSize();				
				if (this.Parent != null)
				{
					(this.Parent as WellelinControl).SetControlMinimumSize();
					(this.Parent as WellelinControl).WellelinRecalcControls();
					this.Invalidate();
				}

				if ((this.ControlsList != null)  && (this.ControlsList.IsMenuShown))
					this.ControlsList.ReOpenMenu();
			}
		}
		
		public bool BeginGroup
		{
			get
			{
				return this.beginGroup;
			}
			set
			{
				if (this.beginGroup == value)
				{
					return;
				}
				// The own size is not affected; only the parent's layout pass and repaint reflect
				// the new flag.
				this.beginGroup = value;
				if (this.Parent != null)
				{
					(this.Parent as WellelinControl).WellelinRecalcControls();
					this.Parent.Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Kept in its own field rather than the base Control text, and a change only repaints
		/// without any resizing.
		/// </summary>
		public override string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				if (this.text == value)
				{
					return;
				}
				this.text = value;
				this.Invalidate();
			}
		}
				
		public int DropDownWidth
		{
			get
			{
				return this.dropDownWidth;
			}
			set
			{
				if (this.dropDownWidth == value)
				{
					return;
				}
				this.dropDownWidth = value;

				// A shown list is reopened so the new width takes effect right away.
				if ((this.ControlsList != null) && (this.ControlsList.IsMenuShown))
					this.ControlsList.ReOpenMenu();
			}
		}

		public int DropDownLines
		{
			get
			{
				return this.dropDownLines;
			}
			set
			{
				if (this.dropDownLines == value)
				{
					return;
				}
				this.dropDownLines = value;

				// Same reopen rule as DropDownWidth.
				if ((this.ControlsList != null) && (this.ControlsList.IsMenuShown))
					this.ControlsList.ReOpenMenu();
			}
		}
		
		public StringCollection Items
		{
			get
			{
				// Returns the live collection; adding strings to it does not rebuild the list,
				// only assigning the property does.
				return this.items;
			}
			set
			{
				this.items = value;
				// Old entries are disposed before the new ones are built, and a disposed WinForms
				// control removes itself from its parent's Controls.
				foreach (WellelinControl control in this.ControlsList.Items.LeftControls)
					control.Dispose();
				this.ControlsList.Items.LeftControls.Clear();
				
				// Iterates the newly assigned collection, so a null value throws here, as does a
				// null ControlsList after disposal.
				foreach (string itemText in this.Items)
				{
					// Each string becomes one CommandBarItem, added both as a WinForms child and
					// to LeftControls, the list that the layout pass arranges.
					CommandBarItem item = new CommandBarItem(this.ParentCommandBarView);
					item.Caption = itemText;
					this.ControlsList.Items.Controls.Add(item);
					this.ControlsList.Items.LeftControls.Add(item);
				}
				// A single layout pass runs after all entries are added rather than one per entry.
				this.ControlsList.Items.WellelinRecalcControls();

				if (this.ControlsList.IsMenuShown)
					this.ControlsList.ReOpenMenu();
			}
		}
		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// ControlFont and CurrFormat are set before Style because the Style setter can run
		/// SetControlMinimumSize, which measures text with them.
		/// </summary>
		public CommandBarComboBox(CommandBarView ParentView)
		{
			this.ParentCommandBarView = ParentView;
			this.MinimumSize = new Size(0,0);
			this.CaptionLeftInterspace = GetSizeFromDpiInt(1F);
			this.ControlsList = new CommandBarItemsContainer(ParentView, this);
			// The font size is scaled by DPI, like the pixel sizes.
			this.ControlFont = new Font("Tahoma", GetFontSizeFromDpi(8.25f));
			this.CurrFormat = new StringFormat();
			this.CurrFormat.Alignment = StringAlignment.Near;
			this.CurrFormat.LineAlignment = StringAlignment.Center;
			this.CurrFormat.Trimming = StringTrimming.None;
			this.CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
			this.Style = CommandBarEditBoxStyles.ComboNormal;
			this.IsMouseOverInvalidate = true;
			this.IsDragAndDropAllowed = true;
			this.HelperTextAllowed = false;
			this.AllowedCloseMenuIfSelected = false;
			this.EnabledStateAllowed = true;
			this.CheckedStateAllowed = false;
			// Runs sizing even when the Style setter returned early because the style already
			// matched.
			this.SetControlMinimumSize();
		}

		/// <summary>
		/// The drop-down container is disposed first and nulled, so members that check ControlsList
		/// for null skip it afterwards.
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
		#endregion

		#region Internal
		/// <summary>
		/// The result selects the layout and paint branch used by SetControlMinimumSize and
		/// OnPaint.
		/// </summary>
		private bool IsPopup()
		{
			// because of list and combo have a different view in a New commandbar and popup XP
			if ((this.Parent != null) && (this.Parent is CommandBarPopupItems))
				return true;

			return false;
		}

		/// <summary>
		/// Example, with a scale where GetSizeFromDpiInt returns its argument and a caption 40 px
		/// wide: a bar ComboLabel gives max(90, WidthInt, 40+78) = 118, and a popup gives max(90,
		/// WidthInt, 40+78+24+30) = 172. On a bar without ComboLabel the width is just max(90,
		/// WidthInt). The height is always the scaled 20.
		/// </summary>
		internal override void SetControlMinimumSize()
		{
			Graphics graph;
			// A Graphics object is created only to measure the caption and is disposed before the
			// size is applied.
			graph = this.CreateGraphics();
			int MinWidth = 90;
			int MinHeight = 20;	
			
			MinWidth = GetSizeFromDpiInt(MinWidth);
			MinHeight = GetSizeFromDpiInt(MinHeight);
			
			MinWidth = System.Math.Max(MinWidth, this.WidthInt);
			SizeF sz;
			if (!IsPopup())
			{
				if (this.Style == CommandBarEditBoxStyles.ComboLabel)
				{
					sz = WellelinService.GetStringSizeByHeight(graph, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
					MinWidth = System.Math.Max(MinWidth, Convert.ToInt32(sz.Width) + GetSizeFromDpiInt(78));
				}
			}
			else
			{
				sz = WellelinService.GetStringSizeByHeight(graph, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
				MinWidth = System.Math.Max(MinWidth, Convert.ToInt32(sz.Width) + GetSizeFromDpiInt(78) + GetSizeFromDpiInt(24) + GetSizeFromDpiInt(30));
			}

			this.MinimumSize = new Size(MinWidth, MinHeight);
			graph.Dispose();
			// Ends by applying the size, so every change to the minimum size also resizes the
			// control.
			this.SetControlSize();		
		}

		/// <summary>
		/// Width is the larger of the own minimum and the parent's MinimumChildControlsWidth, for
		/// example 118 and 150 give 150; height is always the minimum height.
		/// </summary>
		internal override void SetControlSize()
		{
			int Intr = 0;
			if (this.Parent != null)
			{
				Intr = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }
			Size ms = this.MinimumSize;
			Intr = System.Math.Max(ms.Width, Intr);
			this.Size = new Size(Intr, this.MinimumSize.Height);
			this.Invalidate();
			if ((this.ControlsList != null)  && (this.ControlsList.IsMenuShown))
				this.ControlsList.ReOpenMenu();
		}
		
		/// <summary>
		/// Closes whichever control the view last recorded as open, then shows this list and
		/// records itself in its place.
		/// </summary>
		internal override void OpenMenu()
		{
			if (this.ParentCommandBarView.LatestOpenedMenu != null)
			{
				this.ParentCommandBarView.LatestOpenedMenu.CloseMenu();
				this.ParentCommandBarView.LatestOpenedMenu = null;
			}

			if (this.ControlsList != null)
			{
				this.Invalidate();
				this.ControlsList.ShowMenu();
				this.ParentCommandBarView.LatestOpenedMenu = this;
			}
		}

		/// <summary>
		/// Clears LatestOpenedMenu unconditionally, even when another control is recorded there.
		/// </summary>
		internal override void CloseMenu()
		{
			if (this.ControlsList != null)
			{
				this.ControlsList.CloseMenu();
			}
			this.ParentCommandBarView.LatestOpenedMenu = null;
		}
		#endregion

		#region Events-----------------------------------------------------
		/// <summary>
		/// With the left button, a click on the button toggles the list, a click on the edit area
		/// toggles it only when IsDropDown is set, and a click anywhere else closes an open list.
		/// The rectangles come from the most recent paint.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (this.ButtonBoxRectangle.Contains(e.Location))
				{
					if (!this.ControlsList.IsMenuShown)
						this.OpenMenu();
					else
						this.CloseMenu();
				}
				else
					if (this.EditBoxRectangle.Contains(e.Location) && this.IsDropDown)
				{
					if (!this.ControlsList.IsMenuShown)
						this.OpenMenu();
					else
						this.CloseMenu();
				}
				else
					if (this.ControlsList.IsMenuShown)
					this.CloseMenu();
			}			
			// Reached for every mouse button.
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Reopening keeps a shown list placed against the moved control.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			if (this.ControlsList.IsMenuShown)
				this.ControlsList.ReOpenMenu();
			base.OnLocationChanged(e);
		}

        /// <summary>
        /// Paints in this order: the background, then the bar gradient or the popup highlight or
        /// left strip, then the caption, then the edit and button rectangles it computes and
        /// stores, then the edit box and button states, and last the arrow.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush abr = new SolidBrush(Color.FromArgb(246, 246, 246));
			e.Graphics.FillRectangle(abr, this.DisplayRectangle);
			abr.Dispose();

			LinearGradientBrush LinearBrush = null;
			LinearGradientBrush LinearBrush2 = null;

			if (!IsPopup())
			{
				// Converts the view's CommandBarRectangle origin into this control's coordinates,
				// so the two gradient bands use the bar's vertical positions. For a bar height of
				// 26, r3 is 26/2+1 = 14 tall, and r4 starts 13 below the bar top and is 12 tall.
				Point TrueRectangle = this.PointToClient(ParentCommandBarView.PointToScreen(new Point(ParentCommandBarView.CommandBarRectangle.X, ParentCommandBarView.CommandBarRectangle.Y)));
				Rectangle CommandBarRectangle = new Rectangle(TrueRectangle.X, TrueRectangle.Y, ParentCommandBarView.CommandBarRectangle.Width, ParentCommandBarView.CommandBarRectangle.Height);

				Rectangle r3 = new Rectangle();
				r3 = new Rectangle(DisplayRectangle.X, CommandBarRectangle.Y + 1, DisplayRectangle.Width, Convert.ToInt32(CommandBarRectangle.Height / 2) + 1);
				Rectangle r4 = new Rectangle();
				r4 = new Rectangle(DisplayRectangle.X, CommandBarRectangle.Y + r3.Height - 1, DisplayRectangle.Width, CommandBarRectangle.Height - r3.Height);

				LinearBrush = new LinearGradientBrush(new Rectangle(r3.X, r3.Y - 1, r3.Width, r3.Height + 2), Color.FromArgb(221, 236, 254), Color.FromArgb(202, 222, 248), LinearGradientMode.Vertical);
				LinearBrush2 = new LinearGradientBrush(new Rectangle(r4.X, r4.Y - 1, r4.Width, r4.Height + 2), Color.FromArgb(202, 222, 248), Color.FromArgb(100, 148, 219), LinearGradientMode.Vertical);

				e.Graphics.FillRectangle(LinearBrush, r3);
				e.Graphics.FillRectangle(LinearBrush2, r4);
				if (LinearBrush != null) LinearBrush.Dispose();
				if (LinearBrush2 != null) LinearBrush2.Dispose();
			}
			else
			{
				// In a popup, hovering while enabled or an open list fills the whole control with
				// a highlight and a navy frame; otherwise a two-tone strip is drawn on the left.
				if ((this.IsMouseOver && this.EnabledState) || this.ControlsList.IsMenuShown)
				{
					SolidBrush aSolidBrush = new SolidBrush(Color.FromArgb(255, 238, 194));
					e.Graphics.FillRectangle(aSolidBrush, this.DisplayRectangle);
					if (aSolidBrush != null)
						aSolidBrush.Dispose();
					Pen SelectionPen = new Pen(Color.FromArgb(0, 0, 128));
					e.Graphics.DrawRectangle(SelectionPen, new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height - 1));

					if (SelectionPen != null) SelectionPen.Dispose();
				}				
				else
				{
					// Наружный прямоугольник
					Rectangle ms = this.DisplayRectangle;
					// With a scale where 23 stays 23, the left half is 23/2+1 = 12 px and the
					// right half is 11 px.
					Rectangle OutRectangle = new Rectangle(ms.X, DisplayRectangle.Y, GetSizeFromDpiInt(23), DisplayRectangle.Height);
                    //Левый внутренний прямоугольник
					Rectangle LeftInRectangle = new Rectangle(OutRectangle.X, OutRectangle.Y, Convert.ToInt32(OutRectangle.Width / 2) + 1, OutRectangle.Height);
					//Правый внутренний прямоугольник
					Rectangle RightInRectangle = new Rectangle(LeftInRectangle.Right, OutRectangle.Y, OutRectangle.Width - LeftInRectangle.Width, OutRectangle.Height);

					LinearBrush = new LinearGradientBrush(
						new Rectangle(LeftInRectangle.X - 1, LeftInRectangle.Y, LeftInRectangle.Width + 2, LeftInRectangle.Height),
						Color.FromArgb(221, 236, 254), Color.FromArgb(202, 222, 248), LinearGradientMode.Horizontal);

					LinearBrush2 = new LinearGradientBrush(
						new Rectangle(RightInRectangle.X - 1, RightInRectangle.Y, RightInRectangle.Width + 2, RightInRectangle.Height),
						Color.FromArgb(202, 222, 248), Color.FromArgb(100, 148, 219), LinearGradientMode.Horizontal);

					e.Graphics.FillRectangle(LinearBrush, LeftInRectangle);
					e.Graphics.FillRectangle(LinearBrush2, RightInRectangle);

					if (LinearBrush != null)
					{
						LinearBrush.Dispose();
					}
					if (LinearBrush2 != null)
					{
						LinearBrush2.Dispose();
					}
				}
			}

			SolidBrush TextBrush = null;
			if (!this.EnabledState)
				TextBrush = new SolidBrush(WellelinService.NotEnabledColor);
			else
				TextBrush = new SolidBrush(Color.Black);

			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

			// Stays zero when no caption is drawn, as on a bar without ComboLabel, so the box then
			// starts at the left edge.
			SizeF s = new SizeF(0F, 0F);
			if (!IsPopup())
			{
				if (this.Style == CommandBarEditBoxStyles.ComboLabel)
				{
					s = WellelinService.GetStringSizeByHeight(e.Graphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
					e.Graphics.DrawString(this.Caption, this.ControlFont, TextBrush, new Rectangle(DisplayRectangle.X + 1, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height), this.CurrFormat);
				}
			}
			else 
			{
				s = WellelinService.GetStringSizeByHeight(e.Graphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
				// In a popup the caption is shifted past the 24-px strip, CaptionLeftInterspace
				// and 5 more pixels, and the box below uses the same offset.
				e.Graphics.DrawString(this.Caption, this.ControlFont, TextBrush, new Rectangle(DisplayRectangle.X + 1 + GetSizeFromDpiInt(24) + CaptionLeftInterspace + 5, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height), this.CurrFormat);			
			}

			// An x coordinate: the left edge plus the measured caption width.
			int aCaptionWidth = this.DisplayRectangle.X + Convert.ToInt32(s.Width);
			Rectangle BoxRectangle;
			if (!IsPopup())
				BoxRectangle = new Rectangle(aCaptionWidth + 1, DisplayRectangle.Y + 1, this.DisplayRectangle.Width - aCaptionWidth - 1, DisplayRectangle.Height - 2);
			else
				BoxRectangle = new Rectangle(aCaptionWidth + 1 + GetSizeFromDpiInt(24) + this.CaptionLeftInterspace + 5, DisplayRectangle.Y + 1, this.DisplayRectangle.Width - aCaptionWidth - 1 - GetSizeFromDpiInt(24) - this.CaptionLeftInterspace - 5, DisplayRectangle.Height - 2);

			// The button is right-aligned in the box, 15 px wide when hot and 14 px otherwise,
			// with a 1-px gap to the right edge.
			if (this.IsMouseOver || this.ControlsList.IsMenuShown)
			{
				this.ButtonBoxRectangle = new Rectangle(BoxRectangle.Right - GetSizeFromDpiInt(15) - 1, BoxRectangle.Y, GetSizeFromDpiInt(15), BoxRectangle.Height);
			}
			else
			{
				this.ButtonBoxRectangle = new Rectangle(BoxRectangle.Right - GetSizeFromDpiInt(14) - 1, BoxRectangle.Y, GetSizeFromDpiInt(14), BoxRectangle.Height);				
			}

			// The edit area is the box minus the button width plus one, so the two overlap by a
			// pixel.
			this.EditBoxRectangle = new Rectangle(BoxRectangle.X, BoxRectangle.Y, BoxRectangle.Width - this.ButtonBoxRectangle.Width + 1, BoxRectangle.Height);
			
			SolidBrush WhiteBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(WhiteBrush, this.EditBoxRectangle);
			if (WhiteBrush != null) WhiteBrush.Dispose();
            if (this.Text != null)
			{
				Rectangle TextRect = new Rectangle(this.EditBoxRectangle.Left + 1, this.EditBoxRectangle.Top, this.EditBoxRectangle.Width, this.EditBoxRectangle.Height);
				e.Graphics.DrawString(this.Text, this.ControlFont, TextBrush, TextRect, this.CurrFormat);
			}

			// Hot state: the button gets an orange gradient on a bar or a solid fill in a popup,
			// darker while the list is open, and the edit area and button get navy frames.
			if (this.IsMouseOver || this.ControlsList.IsMenuShown)
			{
				if (!IsPopup())
				{
					if (this.ControlsList.IsMenuShown)
					{
						Rectangle cs = this.DisplayRectangle;
						LinearBrush = new LinearGradientBrush(
							new Rectangle(cs.X, DisplayRectangle.Y - 1, DisplayRectangle.Width, DisplayRectangle.Height + 2),
							Color.FromArgb(254, 145, 78), Color.FromArgb(255, 211, 142), LinearGradientMode.Vertical);
					}
					else
						LinearBrush = new LinearGradientBrush(
							new Rectangle(DisplayRectangle.X, DisplayRectangle.Y - 1, DisplayRectangle.Width, DisplayRectangle.Height + 2),
							Color.FromArgb(255, 242, 201), Color.FromArgb(255, 210, 148), LinearGradientMode.Vertical);


					e.Graphics.FillRectangle(LinearBrush, new Rectangle(ButtonBoxRectangle.X + 1, ButtonBoxRectangle.Y, ButtonBoxRectangle.Width - 1, ButtonBoxRectangle.Height));
					if (LinearBrush != null)
						LinearBrush.Dispose();
				}
				else
				{
					SolidBrush BtnBrush = null;
					if (this.ControlsList.IsMenuShown)
						BtnBrush = new SolidBrush(Color.FromArgb(254,128,62));
					else
						BtnBrush = new SolidBrush(Color.FromArgb(255, 238, 194));
					e.Graphics.FillRectangle(BtnBrush, new Rectangle(ButtonBoxRectangle.X + 1, ButtonBoxRectangle.Y, ButtonBoxRectangle.Width - 1, ButtonBoxRectangle.Height));

					if (BtnBrush != null) BtnBrush.Dispose();
				}

				Pen SelectionPen = new Pen(Color.FromArgb(0, 0, 128));
				
				e.Graphics.DrawRectangle(SelectionPen, new Rectangle(EditBoxRectangle.X - 1, EditBoxRectangle.Y - 1, EditBoxRectangle.Width, EditBoxRectangle.Height + 1));
				e.Graphics.DrawRectangle(SelectionPen, new Rectangle(ButtonBoxRectangle.X + 1, ButtonBoxRectangle.Y - 1, ButtonBoxRectangle.Width - 1, ButtonBoxRectangle.Height + 1));

				if (SelectionPen != null) SelectionPen.Dispose();
			}
			else if (!IsPopup())
			{
				// A bar control that is not hot gets only a white frame on its button.
				Pen PP = new Pen(Color.White);
				e.Graphics.DrawRectangle(PP, new Rectangle(ButtonBoxRectangle.X, ButtonBoxRectangle.Y, ButtonBoxRectangle.Width - 1, ButtonBoxRectangle.Height - 1));
				if (PP != null) PP.Dispose();
			}
			else
			{
				// A popup control that is not hot gets a light blue button fill with frames and a
				// white inner frame on the button.
				SolidBrush aSolidBrush = new SolidBrush(Color.FromArgb(203, 225, 252));
				e.Graphics.FillRectangle(aSolidBrush, ButtonBoxRectangle);
				Pen PP = new Pen(Color.FromArgb(203, 225, 252));
                e.Graphics.DrawRectangle(PP, new Rectangle(EditBoxRectangle.X - 1, EditBoxRectangle.Y - 1, EditBoxRectangle.Width, EditBoxRectangle.Height + 1));
				e.Graphics.DrawRectangle(PP, new Rectangle(ButtonBoxRectangle.X + 1, ButtonBoxRectangle.Y - 1, ButtonBoxRectangle.Width - 1, ButtonBoxRectangle.Height + 1));
				if (PP != null) PP.Dispose();
				PP = new Pen(Color.White);
				e.Graphics.DrawRectangle(PP, new Rectangle(ButtonBoxRectangle.X, ButtonBoxRectangle.Y, ButtonBoxRectangle.Width - 1, ButtonBoxRectangle.Height - 1));
				if (aSolidBrush != null) aSolidBrush.Dispose();
				if (PP != null) PP.Dispose();
			}

			// The arrow is loaded from an embedded resource on every paint; if the resource name
			// does not match, the stream is null and the Bitmap constructor throws.
			Assembly oAssembly = Assembly.GetExecutingAssembly();
			System.IO.Stream oStream = oAssembly.GetManifestResourceStream("ObroVik.Design.resources.CommandBar.h_arrow.bmp");
			Bitmap bmp = new Bitmap(oStream);
			bmp.MakeTransparent(Color.Magenta);

			// The arrow is centered in the button with DPI-scaled size; for a button 15 wide and a
			// bitmap 5 wide it starts at (15-5)/2+1 = 6 px from the button's left.
			Rectangle arrowZone = new Rectangle(ButtonBoxRectangle.X + Convert.ToInt32((ButtonBoxRectangle.Width - GetSizeFromDpiInt(bmp.Width)) / 2) + 1, ButtonBoxRectangle.Y + Convert.ToInt32((ButtonBoxRectangle.Height - GetSizeFromDpiInt(bmp.Height)) / 2) + 1, GetSizeFromDpiInt(bmp.Width), GetSizeFromDpiInt(bmp.Height));
			e.Graphics.DrawImage(bmp, arrowZone);
			if (bmp != null) bmp.Dispose();
			if (oStream != null) oStream.Dispose();
			// The text brush is disposed only here because both the caption and the edit text use
			// it.
			if (TextBrush != null) TextBrush.Dispose();

			base.OnPaint(e);
		}
		#endregion
	}
}
