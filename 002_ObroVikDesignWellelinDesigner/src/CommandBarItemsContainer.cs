/*
 * Implements a hidden drop-down panel that hosts a CommandBarItems list for a parent menu or combo
 * box inside a CommandBarView. The constructor adds the panel to the view's controls and the items
 * list to the panel, then sizes it. ShowMenu makes the panel visible, brings it to the front,
 * sizes it from the combo box settings and places it next to ParentMenu. CloseMenu hides it again.
 * IsMenuShown stops ShowMenu from repeating that work while the panel is open.
 */
using System;

namespace ObroVik.Design.WellelinDesigner
{
  public class CommandBarItemsContainer : WellelinControl
  {
    internal WellelinControl ParentMenu;
    internal bool IsMenuShown;

    internal CommandBarItems Items;

    internal CommandBarItemsContainer(CommandBarView parentView, WellelinControl parentMenu)
    {
      ParentCommandBarView = parentView;
      parentView.Controls.Add(this);

      Visible = false;
      ParentMenu = parentMenu;
      IsMouseOverInvalidate = false;

      IsDragAndDropAllowed = false;
      AllowedCloseMenuIfSelected = false;

      Location = new System.Drawing.Point(0, 0);
      TopControlsInterspace = 2;

      Items = new CommandBarItems(parentView, parentMenu);
      Controls.Add(Items);
      // Placing the items at (1,1) leaves one pixel on each side for the border drawn in OnPaint.
      Items.Location = new System.Drawing.Point(1, 1);

      SetControlMinimumSize();
      SetControlSize();
    }

    internal override void SetControlMinimumSize()
    {
      int defaultHeight = 3;
      int defaultWidth = GetSizeFromDpiInt(100);

      if (ParentMenu != null)
      {
        if (ParentMenu is CommandBarComboBox)
        {
          defaultWidth = Math.Max(defaultWidth, (ParentMenu as CommandBarComboBox).DropDownWidth);
        }

        if (ParentMenu is CommandBarComboBox)
        {
          // For a combo box the row count is the smaller of the item count and DropDownLines. A
          // DropDownLines of 0 gives 0 here, so the next check falls back to showing every item.
          int linesCount = (Items.ControlsCount < (ParentMenu as CommandBarComboBox).DropDownLines) ? Items.ControlsCount : (ParentMenu as CommandBarComboBox).DropDownLines;
          if (linesCount == 0)
          {
            linesCount = Items.ControlsCount;
          }

          // Each row takes GetSizeFromDpiInt(13) pixels, plus 5 in total. If that call returns 13,
          // then 20 items with DropDownLines 8 give 8 * 13 + 5 = 109.
          defaultHeight = Math.Max(defaultHeight, linesCount * GetSizeFromDpiInt(13) + 5);
        }
      }

      MinimumSize = new System.Drawing.Size(defaultWidth, defaultHeight);
      SetControlSize();
      WellelinResetControlsWidth();
    }

    internal override void SetControlSize()
    {
      Size = MinimumSize;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      // The white fill and the border are drawn after base.OnPaint, so they cover whatever the
      // base painted.
      base.OnPaint(e);
      System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
      e.Graphics.FillRectangle(brush, DisplayRectangle);
      brush.Dispose();

      System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(0, 45, 150), 1);
      // Width and height are reduced by 1 so the right and bottom border lines fall inside the
      // control.
      e.Graphics.DrawRectangle(pen, new System.Drawing.Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height - 1));
      if (pen != null)
      {
        pen.Dispose();
      }
    }

    internal override void ReOpenMenu()
    {
      SetControlMinimumSize();

      // Inside a CommandBarPopupItems list the panel opens 2 pixels to the right of ParentMenu.
      // Otherwise it opens below ParentMenu and overlaps its bottom pixel row. Converting from
      // screen to client coordinates maps the menu's position into the view that owns the panel.
      if ((ParentMenu.Parent != null) && (ParentMenu.Parent is CommandBarPopupItems))
      {
        Location = ParentCommandBarView.PointToClient(ParentMenu.PointToScreen(new System.Drawing.Point(ParentMenu.Width + 2, 0)));
      }
      else
      {
        Location = ParentCommandBarView.PointToClient(ParentMenu.PointToScreen(new System.Drawing.Point(0, ParentMenu.Height - 1)));
      }
    }

    internal void ShowMenu()
    {
      if (IsMenuShown)
      {
        return;
      }

      Visible = true;
      BringToFront();

      SetControlMinimumSize();
      Invalidate();
      ReOpenMenu();

      IsMenuShown = true;
    }

    internal override void CloseMenu()
    {
      if (ParentMenu != null)
      {
        // ParentMenu is invalidated so that it repaints when the panel is hidden.
        ParentMenu.Invalidate();
      }

      Visible = false;
      IsMenuShown = false;
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      Invalidate();
      base.OnSizeChanged(e);
    }

    internal override void WellelinRecalcControls()
    {
      Items.WellelinRecalcControls();
    }

    internal override void WellelinResetControlsWidth()
    {
      MinimumChildControlsWidth = GetMinimumChildControlsWidth();

      Items.SetControlMinimumSize();
      Items.WellelinResetControlsWidth();
      SetControlSize();
    }
  }
}
