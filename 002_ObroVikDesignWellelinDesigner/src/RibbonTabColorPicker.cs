/*
 * Lays out the children of a ribbon color picker in a grid with Columns cells per row, using
 * 13-by-13 elements and DPI-scaled indents. Changing Columns recomputes the minimum size, the
 * child widths and the grid layout. Each relayout then asks the parent WellelinControl to
 * relayout, resize and reset its widths, so a change moves up the control tree. The control's
 * actual width comes from the parent's MinimumChildControlsWidth rather than from the computed
 * minimum.
 */
using System;

namespace ObroVik.Design.WellelinDesigner
{
  public class RibbonTabColorPicker : WellelinControl
  {
    internal const int MinimumHeight = 15;
    internal const int MinimumWidth = 15;
    internal const int ControlsIndent = 4;
    internal const int VerticalControlsIndent = 2;
    public int columns;

    public System.Drawing.Size ElementSize
    {
      get
      {
        return new System.Drawing.Size(13, 13);
      }
    }

    public int Columns
    {
      get
      {
        return columns;
      }
      set
      {
        if (columns == value)
        {
          return;
        }

        columns = value;
        // The minimum size is recomputed first, then the child widths, then the layout. Last, the
        // parent relays out so it can account for the new row length.
        SetControlMinimumSize();
        WellelinResetControlsWidth();
        WellelinRecalcControls();
        if (Parent != null)
        {
          (Parent as WellelinControl).WellelinRecalcControls();
        }
      }
    }

    internal void WellelinResetItemSizes()
    {
      foreach (WellelinControl control in LeftControls)
      {
        // Each child takes this picker's DisplayMode before its minimum size is recomputed.
        control.DisplayMode = DisplayMode;
        control.SetControlMinimumSize();
      }

      WellelinRecalcControls();
    }

    protected override void FillDragAndDropDefaultsLists()
    {
      DragAndDropShuffles.Add(typeof(RibbonTabButton));
      DragAndDropShuffles.Add(typeof(RibbonTabToggleButton));
      DragAndDropShuffles.Add(typeof(RibbonTabGallery));
      DragAndDropShuffles.Add(typeof(RibbonTabColorPicker));
      DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
      DragAndDropShuffles.Add(typeof(RibbonTabInsertTable));

      DragAndDropParents.Add(typeof(RibbonTabMenuSection));
    }


    internal int BordersIndent = 3;

    public RibbonTabColorPicker(RibbonTabView ParentView)
    {
      ParentRibbonTabView = ParentView;
      MinimumSize = new System.Drawing.Size(0, 0);
      DisplayMode = RibbonTabDisplayMode.CaptionOnly;
      // The columns field starts at 0, so this assignment passes the equality check and runs the
      // full sizing and layout path while Parent is still null.
      Columns = 10;
      IsMouseOverInvalidate = false;
      IsDragAndDropAllowed = true;
      AllowedCloseMenuIfSelected = false;
      SetControlMinimumSize();

    }

    internal override void SetControlMinimumSize()
    {
      int itemsWidth = (ControlsCount < Columns) ? ControlsCount : Columns;
      // The width covers one full row: 13 pixels per element, 4 pixels between elements, and
      // BordersIndent on both sides, all DPI-scaled. With 10 columns and 25 controls at 1:1
      // scaling this gives 130 + 36 + 6 = 172. With no controls it gives -4 + 6 = 2, and the
      // Math.Max below raises that to 15.
      int actualMinimumWidth = GetSizeFromDpiInt(ElementSize.Width) * itemsWidth + GetSizeFromDpiInt(4) * (itemsWidth - 1) + GetSizeFromDpiInt(BordersIndent) * 2;
      int actualMinimumHeight = GetSizeFromDpiInt(15);

      int width = Math.Max(GetSizeFromDpiInt(15), actualMinimumWidth);
      MinimumSize = new System.Drawing.Size(width, actualMinimumHeight);

      SetControlSize();
      WellelinResetControlsWidth();
    }

    internal override void SetControlSize()
    {
      int leftWidth = 0;
      if (Parent != null)
      {
        leftWidth = (Parent as WellelinControl).MinimumChildControlsWidth;
      }

      // The width follows the parent's MinimumChildControlsWidth, or 0 when there is no parent.
      // The height comes from WellelinService.GetLatestBottomPosition, called with an empty string
      // array.
      Size = new System.Drawing.Size(leftWidth, WellelinService.GetLatestBottomPosition(this, new string[0]));
      Invalidate();

      WellelinResetControlsWidth();
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
      e.Graphics.FillRectangle(brush, DisplayRectangle);
      if (brush != null)
      {
        brush.Dispose();
      }

      base.OnPaint(e);
    }

    internal override void WellelinResetControlsWidth()
    {
      MinimumChildControlsWidth = GetMinimumChildControlsWidth();
      if (Parent != null)
      {
        // Taking the larger value keeps the width handed to the children from falling below the
        // parent's width.
        MinimumChildControlsWidth = Math.Max(MinimumChildControlsWidth, (Parent as WellelinControl).MinimumChildControlsWidth);
      }

      foreach (WellelinControl control in LeftControls)
      {
        control.SetControlSize();
      }
    }

    internal override void WellelinRecalcControls()
    {
      int top, itemsInRow, left;
      top = DisplayRectangle.Y + GetSizeFromDpiInt(BordersIndent);
      itemsInRow = (ControlsCount < Columns) ? ControlsCount : Columns;
      int currentIndex = 1;

      left = DisplayRectangle.X + GetSizeFromDpiInt(BordersIndent);
      int maximumHeightInRow = 0;

      foreach (WellelinControl control in LeftControls)
      {
        // A hidden control takes no cell and does not advance the column count.
        if (control.Visible == false)
        {
          continue;
        }

        control.Location = new System.Drawing.Point(left, top);
        left += control.Size.Width + GetSizeFromDpiInt(BordersIndent);
        maximumHeightInRow = Math.Max(maximumHeightInRow, control.Size.Height);

        // After itemsInRow visible controls the row wraps. The left position returns to the
        // border, and the top moves down by the tallest control in the row plus 2 scaled pixels.
        // For example, 25 visible controls with 10 columns fill rows of 10, 10 and 5.
        if (currentIndex >= itemsInRow)
        {
          currentIndex = 1;
          left = DisplayRectangle.X + GetSizeFromDpiInt(BordersIndent);
          top += maximumHeightInRow + GetSizeFromDpiInt(2);
          maximumHeightInRow = 0;
        }
        else
        {
          currentIndex++;
        }
      }

      // The parent is laid out again, then its minimum size and child widths are recomputed, in
      // that order.
      if (Parent != null)
      {
        (Parent as WellelinControl).WellelinRecalcControls();
        (Parent as WellelinControl).SetControlMinimumSize();
        (Parent as WellelinControl).WellelinResetControlsWidth();
      }
    }
  }
}
