/*
 * Defines designer-surface controls that paint themselves with GDI+: a pop-up list of items that
 * opens under a combo box or drop-down, the primary-item slot of a group, the group itself with
 * its caption, helper text and two item strips, and a text box for a ribbon tab. Sizing works
 * bottom-up. SetControlMinimumSize computes MinimumSize, SetControlSize applies it, and
 * WellelinResetControlsWidth pushes widths down to children. WellelinRecalcControls then places
 * the children, and a group also asks its parent to lay out again. When a primary item is added,
 * ParentWellelinView.ResetActivated is raised for the length of the tab-wide reset, so nested
 * calls do not start a second one. The pop-up list must go through ShowMenu and CloseMenu so that
 * its shown flag, visibility and position stay in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// A container item for  <see cref="WellelinItem"/>, <see cref="WellelinMenuSeparator"/>.
    /// </summary>
    public class WellelinItemsContainer : WellelinControl
    {
        /// <summary>
        /// Owner SharePoint control in which current WellelinItemContainer is located.
        /// </summary>
        internal WellelinControl ParentMenu;
        /// <summary>
        /// Indicator that current WellelinItemContainer is currently shown on SharePoint ribbon, or is just closed.
        /// </summary>
        internal bool IsMenuShown;
        /// <summary>
        /// Builds the pop-up hidden at the view's origin. ParentMenu and TopControlsInterspace are
        /// set before SetControlMinimumSize runs, because that method reads both to get the width
        /// and the height.
        /// </summary>
        internal WellelinItemsContainer(WellelinView parentView, WellelinControl parentMenu)
        {
            ParentWellelinView = parentView;
            // The list is hosted on the view rather than inside its parent menu, so it can extend
            // past the parent's bounds. Because of this, ReOpenMenu must translate the parent's
            // coordinates into the view's client space.
            parentView.Controls.Add(this);
            Visible = false;
            ParentMenu = parentMenu;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = false;
            AllowedCloseMenuIfSelected = false;
            Location = new Point(0, 0);

            // Child items are stacked from this top offset; WellelinRecalcControls starts the first
            // visible item at y = 1.
            TopControlsInterspace = 1;

            SetControlMinimumSize();

            SetControlSize();
        }

        /// <summary>
        /// The width follows the parent's edit field so the list lines up under it. The height is
        /// the sum of the visible items. Example: with TopControlsInterspace 1 and two visible
        /// items 22 px high, itemsHeight is 1 + 1 + 22 + 22 = 46. With no visible items it is 2,
        /// and the floor of 3 applies. When ParentMenu is null or is neither known type, the width
        /// stays at 3.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            int menuMinHeight = 3;
            int menuMinWidth = 3;
            if (ParentMenu != null)
            {
                if (ParentMenu is WellelinComboBox)
                {
                    Rectangle EditBoxRect = (ParentMenu as WellelinComboBox).EditBoxRectangle;
                    // For a combo box the list spans both the edit box and the arrow button. A
                    // drop-down uses only its edit box width.
                    menuMinWidth = EditBoxRect.Width + (ParentMenu as WellelinComboBox).ButtonBoxRectangle.Width;
                }
                else if (ParentMenu is WellelinDropDown)
                {
                    menuMinWidth = (ParentMenu as WellelinDropDown).EditBoxRectangle.Width;
                }
            }
            // The height covers the visible items stacked from TopControlsInterspace plus the 1 px bottom border.
            int itemsHeight = TopControlsInterspace + 1;
            foreach (WellelinControl CurrChildControl in LeftControls)
            {
                if (CurrChildControl.Visible)
                {
                    itemsHeight += CurrChildControl.Size.Height;
                }
            }
            // The 3 px floor keeps room for the 2 px chamfered border corners even when the list
            // is empty.
            menuMinHeight = Math.Max(menuMinHeight, itemsHeight);
            MinimumSize = new Size(menuMinWidth, menuMinHeight);
            SetControlSize();
            // After the container's own size is set, this refreshes the children's common width
            // and resizes each child to it.
            WellelinResetControlsWidth();
        }

        internal override void SetControlSize()
        {
            // The container has no size logic beyond its minimum, so its size always equals the
            // last computed MinimumSize.
            Size = MinimumSize;
        }

        /// <summary>
        /// PaintEvent handler
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints a white body with a 1 px gray outline whose corners are cut at 45 degrees
            // over 2 px. Every coordinate is taken from DisplayRectangle, so the border follows
            // the current size.
            base.OnPaint(e);
            SolidBrush backgroundBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(backgroundBrush, DisplayRectangle);
            backgroundBrush.Dispose();
            Point[] curvedPoints;

            //border
            Pen borderPen = new Pen(Color.FromArgb(167, 171, 176), 1);
            //top
            curvedPoints = new Point[4];
            // Example for a 100 px wide list: the top edge runs through (0,2), (2,0), (97,0) and
            // (99,2). Right - 1 is the last pixel column that lies inside the control.
            curvedPoints[0] = new Point(DisplayRectangle.X, DisplayRectangle.Y + 2);
            curvedPoints[1] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Y);
            curvedPoints[2] = new Point(DisplayRectangle.Right - 3, DisplayRectangle.Y);
            curvedPoints[3] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Y + 2);
            e.Graphics.DrawLines(borderPen, curvedPoints);

            //bottom
            curvedPoints = new Point[4];
            // The bottom edge mirrors the top edge, using Bottom - 1 as the last visible row.
            curvedPoints[0] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Bottom - 3);
            curvedPoints[1] = new Point(DisplayRectangle.Right - 3, DisplayRectangle.Bottom - 1);
            curvedPoints[2] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Bottom - 1);
            curvedPoints[3] = new Point(DisplayRectangle.X, DisplayRectangle.Bottom - 3);
            e.Graphics.DrawLines(borderPen, curvedPoints);

            //left
            curvedPoints = new Point[2];
            curvedPoints[0] = new Point(DisplayRectangle.X, DisplayRectangle.Y + 2);
            curvedPoints[1] = new Point(DisplayRectangle.X, DisplayRectangle.Bottom - 3);
            e.Graphics.DrawLine(borderPen, curvedPoints[0], curvedPoints[1]);

            //right
            curvedPoints = new Point[2];
            curvedPoints[0] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Y + 2);
            curvedPoints[1] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Bottom - 3);
            e.Graphics.DrawLine(borderPen, curvedPoints[0], curvedPoints[1]);
            if (borderPen != null)
            {
                borderPen.Dispose();
            }

            //line between menuItems
            curvedPoints = new Point[2];
            int pad = 26;
            curvedPoints[0] = new Point(DisplayRectangle.Left + pad, DisplayRectangle.Y + 3);
            curvedPoints[1] = new Point(DisplayRectangle.Left + pad, DisplayRectangle.Bottom - 4);
            if (LeftControls.Count != 0)
            {
                curvedPoints[0] = new Point(DisplayRectangle.Left + pad, DisplayRectangle.Y + 3);
                curvedPoints[1] = new Point(DisplayRectangle.Left + pad, DisplayRectangle.Bottom - 2);
            }
        }

        /// <summary>
        /// Opens menu. Only one menu can be open on a ribbon tab. So, if another menu is open, this method closes another menu, and opens current menu.
        /// </summary>
        internal override void ReOpenMenu()
        {
            // Anchors the list under the parent's edit field. The top is set to ParentMenu.Height
            // - 1, so the list's top border overlaps the parent's bottom edge by one pixel. The
            // point goes from parent-local coordinates to screen coordinates and then to
            // view-client coordinates, because the list lives on the view. For any other parent
            // type, Px stays 0 and the list aligns with the parent's left edge.
            int Px = 0; //menu left position
            if (ParentMenu is WellelinComboBox)
            {
                Rectangle EditBoxRect = (ParentMenu as WellelinComboBox).EditBoxRectangle;
                Px = EditBoxRect.Left;
            }
            else if (ParentMenu is WellelinDropDown)
            {
                Px = (ParentMenu as WellelinDropDown).EditBoxRectangle.Left;
            }
            Location = ParentWellelinView.PointToClient(ParentMenu.PointToScreen(new Point(Px, ParentMenu.Height - 1)));
        }

        internal void ShowMenu()
        {
            // IsMenuShown makes repeated calls do nothing until CloseMenu clears the flag.
            if (IsMenuShown)
            {
                return;
            }
            Visible = true;
            // BringToFront puts the list above the other controls on the view, which it would
            // otherwise be drawn under.
            BringToFront();
            // The size is recomputed on every opening, so items added or hidden while the list was
            // closed are counted. Positioning comes last so it uses the final size.
            SetControlMinimumSize();
            Invalidate();
            ReOpenMenu();
            IsMenuShown = true;
        }

        internal override void CloseMenu()
        {
            if (ParentMenu != null)
            {
                // Repaints the parent so that its look no longer reflects an open list.
                ParentMenu.Invalidate();
            }
            this.Visible = false;
            // Clearing the flag lets the next ShowMenu open the list again.
            IsMenuShown = false;
        }

        /// <summary>
        /// SizeChanged event handler
        /// </summary>
        /// <param name="e"> An EventArgs that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The border is drawn relative to the whole DisplayRectangle, so a resize needs a full
            // repaint, or the old corners would remain on screen.
            Invalidate();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Recalcs control's children elements and redraws them on ribbon designer.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            // Stacks visible children top to bottom at x = 1, just inside the left border.
            // Example: with an interspace of 1 and heights 22 and 22, the items land at y = 1 and
            // y = 23. Hidden children keep their old location and take up no space.
            int TopPos = TopControlsInterspace;
            foreach (WellelinControl CurrChildControl in LeftControls)
            {
                if (CurrChildControl.Visible)
                {
                    CurrChildControl.Location = new Point(1, TopPos);
                    TopPos = TopPos + CurrChildControl.Size.Height;
                }
            }
        }

        /// <summary>
        /// Resets children and current SharePoint controls width
        /// </summary>
        internal override void WellelinResetControlsWidth()
        {
            // The common child width is refreshed first, so each child's SetControlSize that
            // follows sees the new value.
            MinimumChildControlsWidth = GetMinimumChildControlsWidth();

            foreach (WellelinControl CurrChildControl in LeftControls)
            {
                CurrChildControl.SetControlSize();
            }
            SetControlSize();
        }

        /// <summary>
        /// Adds new generic <see cref="WellelinItem"/> element to current menu's item list on ribbon tab.
        /// </summary>
        /// <param name="newCaption">new WellelinItem's caption</param>
        /// <returns>Added WellelinItem element.</returns>
        public WellelinControl AddWellelinItem(string newCaption)
        {
            // The item is added both to Controls, so it is displayed, and to LeftControls, which
            // sets its layout order and its share of the height. Items stack in the order they are
            // added.
            WellelinItem Item = new WellelinItem(ParentWellelinView);
            Item.Caption = newCaption;
            Controls.Add(Item);
            LeftControls.Add(Item);
            // Only the item positions are recalculated here. The container's height grows the next
            // time SetControlMinimumSize runs, for example in ShowMenu.
            WellelinRecalcControls();
            return Item;
        }
    }

    /// <summary>
    /// Primary SharePoint group item
    /// </summary>
    public class WellelinGroupPrimaryItem : WellelinControl
    {
        /// <summary>
        /// Owner ribbon group
        /// </summary>
        internal WellelinGroup ParentWellelinGroup;
        /// <summary>
        /// Primary ribbon's item.
        /// </summary>
        internal WellelinControl PrimaryItem;

        /// <summary>
        /// Registers no drag-and-drop types, which matches IsDragAndDropAllowed being false in the
        /// constructor.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() { }

        /// <summary>
        /// Does not add itself to any container. The owning WellelinGroup adds it to its own
        /// Controls.
        /// </summary>
        internal WellelinGroupPrimaryItem(WellelinView ParentView, WellelinGroup ParentGroup)
        {
            IsDragAndDropAllowed = false;
            ParentWellelinView = ParentView;
            ParentWellelinGroup = ParentGroup;
            IsMouseOverInvalidate = true;
        }

        /// <summary>
        /// Paints current controls in Ribbon designer.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the background before base painting, so anything the base class draws appears
            // on top of the fill.
            SolidBrush Background = new SolidBrush(GetBackgroundColor());
            e.Graphics.FillRectangle(Background, DisplayRectangle);
            if (Background != null)
            {
                Background.Dispose();
            }

            base.OnPaint(e);

        }

        internal override void SetControlSize()
        {
            // Acts only while the slot is empty: it shrinks to the 2 x 30 placeholder that
            // WellelinGroup also uses, then asks the parent group to recompute its minimum width.
            // When the slot holds an item, this method leaves the size unchanged.
            if (LeftControls.Count == 0)
            {
                Size = new Size(2, 30);
                //adjust group's width
                if (Parent != null)
                {
                    (Parent as WellelinControl).SetControlMinimumSize();
                }
            }
        }

        /// <summary>
        /// Sets <see cref="WellelinRegularButton"/> as a primary item. Limitation: only one primary item can be added to SharePoint group.
        /// </summary>
        /// <param name="newCaption"></param>
        /// <returns></returns>
        public WellelinControl AddWellelinRegularButton(string newCaption)
        {
            // Only one primary item is allowed. Later calls return null and change nothing, so
            // callers must check the result.
            if (this.PrimaryItem != null)
            {
                return null;
            }
            this.PrimaryItem = new WellelinRegularButton(this.ParentWellelinView);
            this.PrimaryItem.Caption = newCaption;
            this.PrimaryItem.Location = new Point(1, 1);
            this.Controls.Add(this.PrimaryItem);
            // The new item is sized before the tab-wide reset, so the reset sees its real
            // dimensions.
            this.PrimaryItem.SetControlMinimumSize();
            WellelinTab ParTab = GetParentTab();
            // ResetActivated is shared across the view. While one tab-wide reset is running,
            // nested additions skip starting another, and the flag is lowered again once the reset
            // returns.
            if (ParTab != null && !ParentWellelinView.ResetActivated)
            {
                ParentWellelinView.ResetActivated = true;
                ParTab.ReSetPrimaryItemsMinimumSize();
                ParentWellelinView.ResetActivated = false;
            }
            return this.PrimaryItem;
        }

        /// <summary>
        /// Sets <see cref="WellelinPrimaryMenu"/> as a primary item. Limitation: only one primary item can be added to SharePoint group.
        /// </summary>
        /// <param name="newCaption"></param>
        /// <returns></returns>
        public WellelinControl AddWellelinPrimaryMenu(string newCaption)
        {
            // This follows the same single-primary-item rule and reentry guard as
            // AddWellelinRegularButton.
            if (this.PrimaryItem != null)
            {
                return null;
            }
            // Differs from AddWellelinRegularButton only in the type of item it creates.
            this.PrimaryItem = new WellelinPrimaryMenu(this.ParentWellelinView);
            this.PrimaryItem.Caption = newCaption;
            this.PrimaryItem.Location = new Point(1, 1);
            this.Controls.Add(this.PrimaryItem);
            this.PrimaryItem.SetControlMinimumSize();
            WellelinTab ParTab = GetParentTab();
            if (ParTab != null && !ParentWellelinView.ResetActivated)
            {
                ParentWellelinView.ResetActivated = true;
                ParTab.ReSetPrimaryItemsMinimumSize();
                ParentWellelinView.ResetActivated = false;
            }
            return this.PrimaryItem;
        }
    }


    #region WellelinGroup

    #region Public Class WellelinGroup

    /// <summary>
    /// Group SharePoint control that can contain many others SharePoint controls.
    /// </summary>
    [ToolboxItem(false)]
    [ComVisible(false)]
    public class WellelinGroup : WellelinControl
    {
        #region Class Constructors

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        public WellelinGroup(WellelinView ParentView)
        {
            ParentWellelinView = ParentView;

            #region VisualProperties

            // The caption uses a bold 10-point font and the helper text a regular 9-point font,
            // both scaled for the display through GetFontSizeFromDpi.
            this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(10), FontStyle.Bold);

            this.HelperTextAllowed = true;
            this.HelperTextFont = new Font("Segoe UI", GetFontSizeFromDpi(9));

            #endregion

            // PrimaryItem
            this.PrimaryItem = new ObroVik.Design.WellelinDesigner.WellelinGroupPrimaryItem(ParentView, this);
            // This is the same 2 x 30 placeholder that WellelinGroupPrimaryItem.SetControlSize
            // restores when the slot is empty.
            this.PrimaryItem.Size = new Size(2, 30);
            this.Controls.Add(this.PrimaryItem);

            // TopItems
            this.TopItems = new ObroVik.Design.WellelinDesigner.WellelinGroupTopItems(ParentView, this);
            // Both strips start at 2 x 2 until WellelinResetControlsWidth and layout size them.
            this.TopItems.Size = new System.Drawing.Size(2, 2);
            this.Controls.Add(this.TopItems);

            // BottomItems
            this.BottomItems = new ObroVik.Design.WellelinDesigner.WellelinGroupBottomItems(ParentView, this);
            this.BottomItems.Size = new Size(2, 2);
            this.Controls.Add(this.BottomItems);

            // The Style setter lays out and repaints only when the value differs from the field's
            // current value. This assignment therefore triggers a layout only if Normal is not the
            // enum's default value.
            Style = GroupStyles.Normal;
        }

        private bool showCaption = true;

        /// <summary>
        /// Disposes the helper-text font made in the constructor. Clearing the field means a second
        /// Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (HelperTextFont != null)
            {
                HelperTextFont.Dispose();
                HelperTextFont = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Sets caption visibility.
        /// </summary>
        public bool ShowCaption
        {
            get
            {
                return this.showCaption;
            }
            set
            {
                // Unlike Style, this setter does not compare values, so every assignment repaints
                // and lays out again. Hiding the caption moves the helper text and the top strip
                // up.
                this.showCaption = value;
                Invalidate();
                WellelinRecalcControls();
            }
        }

        private GroupStyles style;

        /// <summary>
        /// Specifies ribbon group style.
        /// </summary>
        public GroupStyles Style
        {
            get
            {
                return style;
            }

            set
            {
                // A real change moves the primary item by the style's offset, through
                // WellelinRecalcControls, and repaints the children.
                if (this.style != value)
                {
                    this.style = value;
                    WellelinRecalcControls();
                    InvalidateChildControls();
                }
            }
        }

        /// <summary>
        /// Gets ribbon group's background color according to current group style.
        /// </summary>
        /// <returns>Group's background color</returns>
        internal Color GetGroupBackgroundColor()
        {
            // Normal and any other unlisted style give white. Warning gives pale yellow and Error
            // gives pale red.
            if (Style == GroupStyles.Warning)
            {
                return Color.FromArgb(255, 247, 212);
            }
            else if (Style == GroupStyles.Error)
            {
                return Color.FromArgb(255, 220, 208);
            }
            else
            {
                return Color.White;
            }
        }

        #region Drag and drop

        /// <summary>
        /// Fills <see cref="WellelinControl.DragAndDropShuffles"/>, <see cref="WellelinControl.DragAndDropParents"/>, and <see cref="WellelinControl.DragAndDropForbiddenParents"/>.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            // A group can swap places with other groups and task groups. It can be dropped into
            // either column or into task controls, and it is never allowed inside a task form
            // group.
            this.DragAndDropShuffles.Add(typeof(WellelinGroup));
            this.DragAndDropShuffles.Add(typeof(WellelinTaskGroup));

            this.DragAndDropParents.Add(typeof(WellelinFirstColumn));
            this.DragAndDropParents.Add(typeof(WellelinSecondColumn));
            this.DragAndDropParents.Add(typeof(WellelinTaskFormGroupTaskControls));

            this.DragAndDropForbiddenParents.Add(typeof(WellelinTaskFormGroup));
        }
        #endregion

        /// <summary>
        /// These rectangles are computed by SetBaseRectangles and read both by OnPaint and by
        /// WellelinRecalcControls to place the top strip.
        /// </summary>
        internal Rectangle CaptionRectangle;
        internal Rectangle HelperTextRectangle;
        /// <summary>
        /// After SetBaseRectangles has run, its height is never zero, because a zero measurement is
        /// replaced with 15. This keeps the helper-text branch in OnPaint active even when the
        /// helper text is empty.
        /// </summary>
        internal SizeF HelperTextSize;
        internal Font HelperTextFont;

        /// <summary>
        /// Group's primary item
        /// </summary>
        internal WellelinGroupPrimaryItem PrimaryItem;

        /// <summary>
        /// Container item for <see cref="WellelinTopImage"/>, hosted in <see cref="WellelinGroup"/> element.
        /// </summary>
        internal WellelinGroupTopItems TopItems;

        /// <summary>
        /// Container item for <see cref="WellelinButton"/> elements, hosted in <see cref="WellelinGroup"/> element.
        /// </summary>
        internal WellelinGroupBottomItems BottomItems;

        /// <summary>
        /// Sets minimal width of a current SharePoint group.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            // The minimum width is the measured caption width, plus the primary item width, plus a
            // 25 px margin. Example: a caption measured at 80.4 px converts to 80, and with the 2
            // px placeholder item this gives 107. Assigning MinimumSize runs the overriding setter
            // below, which resizes the enclosing column.
            Graphics CurrentGraphic = CreateGraphics();
            SizeF CaptionSize = CurrentGraphic.MeasureString(this.Caption, ControlFont);
            CurrentGraphic.Dispose();

            int MinGroupWidth = this.PrimaryItem.Width + 25;
            int MinGroupWidth2 = 0;
            int MinGroupWidth3 = System.Convert.ToInt32(CaptionSize.Width) + this.PrimaryItem.Width + 25;
            int GroupWidth = System.Math.Max(MinGroupWidth3, MinGroupWidth);
            GroupWidth = System.Math.Max(GroupWidth, MinGroupWidth2);
            MinimumSize = new System.Drawing.Size(GroupWidth, 0);
        }

        /// <summary>
        /// Besides storing the value, the setter collapses the enclosing column to zero width and
        /// resets it, so the column regrows to fit its widest child. The tab then re-lays out its
        /// columns.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
                WellelinControl FirstIncludeWellelinColumn = WellelinService.GetFirstIncludeColumn(this);
                if (FirstIncludeWellelinColumn != null)
                {
                    FirstIncludeWellelinColumn.MinimumSize = new Size(0, 0);
                    FirstIncludeWellelinColumn.Width = 0;
                    FirstIncludeWellelinColumn.WellelinResetControlsWidth();
                    if (FirstIncludeWellelinColumn is WellelinSecondColumn)
                    {
                        (FirstIncludeWellelinColumn as WellelinSecondColumn).ParentWellelinTab.ResizeColums();
                    }
                    else if (FirstIncludeWellelinColumn is WellelinFirstColumn)
                    {
                        (FirstIncludeWellelinColumn as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                    }
                    // When the group sits in task controls inside a first column, the tab's
                    // ResizeColums runs a second time after the call above.
                    if (Parent != null && Parent is WellelinTaskFormGroupTaskControls &&
                        FirstIncludeWellelinColumn is WellelinFirstColumn)
                    {
                        (FirstIncludeWellelinColumn as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                    }
                }
            }
        }

        internal override void SetControlSize()
        {
            // Inside a parent, every group takes the parent's common child width, so groups in the
            // same column line up. Without a parent, the group falls back to its own minimum
            // width.
            if (this.Parent != null)
            {
                MinimumChildControlsWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }
            else
            {
                MinimumChildControlsWidth = MinimumSize.Width;
            }
            if (this.BottomItems != null)
            {
                // The height reaches 3 px below the bottom strip, the lowest child.
                this.Size = new System.Drawing.Size(MinimumChildControlsWidth, this.BottomItems.Bottom + 3);
            }
            else
            {
                this.Size = new System.Drawing.Size(MinimumSize.Width, this.Height);
            }
            WellelinResetControlsWidth();
        }

        #region Recalc/Paint methods

        /// <summary>
        /// Measures the caption and the helper text wrapped to the group's width, then derives the
        /// caption and helper-text rectangles to the right of the primary item. No rectangle
        /// changes when PrimaryItem is null.
        /// </summary>
        private void SetBaseRectangles()
        {
            Graphics CurrentGraphic = CreateGraphics();
            SizeF CaptionSize = CurrentGraphic.MeasureString(Caption, ControlFont, Width);
            HelperTextSize = CurrentGraphic.MeasureString(HelperText, HelperTextFont, Width);
            CurrentGraphic.Dispose();

            // A zero height is replaced with 15, so the helper rectangle keeps a one-line height.
            if (HelperTextSize.Height == 0)
            {
                HelperTextSize.Height = 15;
            }

            // The gap after the primary item is 5 px when the slot is empty and 17 px when it
            // holds an item. Example: with the item at x = 1 and 42 px wide, a holding slot and a
            // 200 px group, the caption starts at 59 and is 200 - 43 - 17 = 140 px wide.
            int PrimaryItemInterspace = 5;

            if (PrimaryItem != null)
            {
                if (PrimaryItem.Controls.Count != 0)
                {
                    PrimaryItemInterspace = 17;
                }

                // In Normal style the caption sits at y = 1, and the helper text starts 10 px
                // below it, leaving room for the dashed rule drawn 2 px under the caption. In
                // other styles everything starts at y = 7, below the colored top band. When the
                // caption is hidden, the helper text takes its place.
                if (Style == GroupStyles.Normal)
                {
                    //captionRectangle
                    CaptionRectangle = new Rectangle(DisplayRectangle.X + PrimaryItem.Width + PrimaryItemInterspace,
                                                     DisplayRectangle.Y + 1,
                                                     Width - PrimaryItem.Right - PrimaryItemInterspace,
                                                     System.Convert.ToInt32(CaptionSize.Height));
                    if (ShowCaption)
                        HelperTextRectangle = new Rectangle(CaptionRectangle.X, CaptionRectangle.Bottom + 10, Width - PrimaryItem.Right - PrimaryItemInterspace, System.Convert.ToInt32(HelperTextSize.Height));
                    else
                        HelperTextRectangle = new Rectangle(DisplayRectangle.X + PrimaryItem.Width + PrimaryItemInterspace, DisplayRectangle.Y + 1, Width - PrimaryItem.Right - PrimaryItemInterspace, System.Convert.ToInt32(HelperTextSize.Height));
                }
                else
                {
                    CaptionRectangle = new Rectangle(DisplayRectangle.X + PrimaryItem.Width + PrimaryItemInterspace,
                                                     DisplayRectangle.Y + 7,
                                                     Width - PrimaryItem.Right - PrimaryItemInterspace,
                                                     System.Convert.ToInt32(CaptionSize.Height));
                    if (ShowCaption)
                        HelperTextRectangle = new Rectangle(CaptionRectangle.X, CaptionRectangle.Bottom, Width - PrimaryItem.Right - PrimaryItemInterspace, System.Convert.ToInt32(HelperTextSize.Height));
                    else
                        HelperTextRectangle = new Rectangle(DisplayRectangle.X + PrimaryItem.Width + PrimaryItemInterspace, DisplayRectangle.Y + 7, Width - PrimaryItem.Right - PrimaryItemInterspace, System.Convert.ToInt32(HelperTextSize.Height));
                }

            }


        }



        /// <summary>
        /// Sizes and re-lays out both strips before laying out the group, because the group's
        /// layout reads the strips' heights and positions.
        /// </summary>
        internal override void WellelinResetControlsWidth()
        {
            if (TopItems != null)
            {
                TopItems.SetControlSize();
                TopItems.WellelinResetControlsWidth();
            }
            if (BottomItems != null)
            {
                BottomItems.SetControlSize();
                BottomItems.WellelinResetControlsWidth();
            }

            WellelinRecalcControls();
        }

        internal override int GetMinimumChildControlsWidth()
        {
            // The result is the widest of the group's own minimum and each strip's required width
            // plus its x offset. Example: a minimum of 120 and a top strip needing 90 px at x = 59
            // give 149.
            int MaximumControlWidth = MinimumSize.Width;
            if (TopItems != null)
            {
                MaximumControlWidth = System.Math.Max(MaximumControlWidth, TopItems.GetMinimumChildControlsWidth() + TopItems.Location.X);
            }
            if (BottomItems != null)
            {
                MaximumControlWidth = System.Math.Max(MaximumControlWidth, BottomItems.GetMinimumChildControlsWidth() + BottomItems.Location.X);
            }
            return MaximumControlWidth;
        }

        internal override void WellelinRecalcControls()
        {
            // The rectangles must be up to date first, because the top strip's position is derived
            // from them.
            SetBaseRectangles();

            if (PrimaryItem != null && TopItems != null && BottomItems != null)
            {
                Point PrimaryItemLocation = PrimaryItem.Location;
                // The primary item drops by 4 or 6 px in Warning and Error styles to clear their
                // top borders. Any other style keeps its current location.
                if (Style == GroupStyles.Normal)
                {
                    PrimaryItemLocation = new Point(1, 1);
                }
                else if (Style == GroupStyles.Warning)
                {
                    PrimaryItemLocation = new Point(1, 5);
                }
                else if (Style == GroupStyles.Error)
                {
                    PrimaryItemLocation = new Point(1, 7);
                }
                PrimaryItem.Location = PrimaryItemLocation;

                // The top strip's x is 1 when the primary slot is empty. Otherwise it is the
                // caption's x, so the strip lines up under the caption text. With the caption
                // hidden and the slot empty, it becomes 3.
                int PrimaryItemInterspace = 1;
                if (PrimaryItem.Controls.Count != 0)
                {
                    PrimaryItemInterspace = CaptionRectangle.X;
                }

                if (ShowCaption == true)
                {
                    if (HelperText != null && HelperText != "")
                    {
                        // With helper text, the strip starts 5 px below the helper rectangle.
                        // Without helper text, it starts 5 px below the rectangle's top, so empty
                        // helper text reserves no height.
                        TopItems.Location = new Point(PrimaryItemInterspace, HelperTextRectangle.Bottom + 5);
                    }
                    else
                    {
                        TopItems.Location = new Point(PrimaryItemInterspace, HelperTextRectangle.Top + 5);
                    }
                }
                else
                {
                    if (PrimaryItem.Controls.Count == 0)
                    {
                        PrimaryItemInterspace = 3;
                    }
                    if (HelperText != null && HelperText != "")
                    {
                        TopItems.Location = new Point(PrimaryItemInterspace, HelperTextRectangle.Bottom + 5);
                    }
                    else
                    {
                        // With no caption and no helper text, the strip sits at the very top,
                        // beside the primary item.
                        TopItems.Location = new Point(PrimaryItemInterspace, 1);
                    }
                }
                if (TopItems.Height != 0)
                {
                    // The bottom strip goes 2 px below whichever is lower, the top strip or the
                    // primary item. Example: bottoms of 60 and 31 place it at y = 62. When the top
                    // strip has zero height, the bottom strip keeps its previous place.
                    BottomItems.Location = new Point(1, Math.Max(TopItems.Bottom + 2, PrimaryItem.Bottom + 2));
                }

                // Only the children are moved here. The parent is asked to lay out again so its
                // other controls follow any change in this group's extent.
                if (Parent != null)
                {
                    (Parent as WellelinControl).WellelinRecalcControls();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush CurrBrush = new SolidBrush(Color.White);
            StringFormat ControlStringFormat = new StringFormat();
            ControlStringFormat.Alignment = StringAlignment.Near;
            ControlStringFormat.LineAlignment = StringAlignment.Near;

            Pen CurrLinePen = null;
            LinearGradientBrush gradientBrush = null;

            #region DrawBorders
            // Normal style fills the background white. The other styles fill with the background
            // color and draw a top border in the style color, with side borders that fade from
            // that color to white going down.
            if (Style == GroupStyles.Normal)
            {
                e.Graphics.FillRectangle(CurrBrush, DisplayRectangle);
            }
            else
            {
                Color backColor = GetBackgroundColor();
                Color borderColor;

                if (Style == GroupStyles.Warning)
                {
                    borderColor = Color.FromArgb(248, 199, 52);
                }
                else
                {
                    borderColor = Color.FromArgb(202, 36, 32);
                }

                // Both gradient stops use the same color, so this fill paints a single flat color.
                gradientBrush = new LinearGradientBrush(DisplayRectangle, backColor, backColor, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(gradientBrush, DisplayRectangle);

                Point[] curvedPoints = new Point[4];
                // The points are, in order, bottom-left, top-left, top-right and bottom-right.
                // Right - 1 and Bottom - 1 keep the lines inside the control.
                curvedPoints[0] = new Point(DisplayRectangle.Left, DisplayRectangle.Bottom - 1);
                curvedPoints[1] = new Point(DisplayRectangle.Left, DisplayRectangle.Y);
                curvedPoints[2] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Y);
                curvedPoints[3] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Bottom - 1);

                CurrLinePen = new Pen(borderColor, 1);
                e.Graphics.DrawLine(CurrLinePen, curvedPoints[1], curvedPoints[2]);
                CurrLinePen.Dispose();
                gradientBrush.Dispose();
                gradientBrush = new LinearGradientBrush(DisplayRectangle, borderColor, Color.White, LinearGradientMode.Vertical);
                CurrLinePen = new Pen(gradientBrush, 1);
                e.Graphics.DrawLine(CurrLinePen, curvedPoints[1], curvedPoints[0]);
                CurrLinePen.Dispose();
                gradientBrush.Dispose();
                gradientBrush = new LinearGradientBrush(DisplayRectangle, borderColor, Color.White, LinearGradientMode.Vertical);
                CurrLinePen = new Pen(gradientBrush, 1);
                e.Graphics.DrawLine(CurrLinePen, curvedPoints[2], curvedPoints[3]);
                if (Style == GroupStyles.Error)
                {
                    CurrLinePen.Dispose();
                    CurrLinePen = new Pen(borderColor, 1);
                    // The Error style adds a red band across rows 0 to 4, going from the border
                    // color at row 4 to a lighter red at rows 1 and 0. The primary item's 7 px
                    // offset in this style places it below the band.
                    e.Graphics.DrawLine(CurrLinePen, DisplayRectangle.Left, DisplayRectangle.Top + 4, DisplayRectangle.Right - 1, DisplayRectangle.Top + 4);

                    CurrLinePen.Dispose();
                    CurrLinePen = new Pen(Color.FromArgb(209,31,31), 1);
                    e.Graphics.DrawLine(CurrLinePen, DisplayRectangle.Left, DisplayRectangle.Top + 3, DisplayRectangle.Right - 1, DisplayRectangle.Top + 3);

                    CurrLinePen.Dispose();
                    CurrLinePen = new Pen(Color.FromArgb(227, 49, 49), 1);
                    e.Graphics.DrawLine(CurrLinePen, DisplayRectangle.Left, DisplayRectangle.Top + 2, DisplayRectangle.Right - 1, DisplayRectangle.Top + 2);

                    CurrLinePen.Dispose();
                    CurrLinePen = new Pen(Color.FromArgb(237, 59, 59), 1);
                    e.Graphics.DrawLine(CurrLinePen, DisplayRectangle.Left, DisplayRectangle.Top + 1, DisplayRectangle.Right - 1, DisplayRectangle.Top + 1);
                    e.Graphics.DrawLine(CurrLinePen, DisplayRectangle.Left, DisplayRectangle.Top, DisplayRectangle.Right - 1, DisplayRectangle.Top);
                }
            }
            #endregion
            if (ShowCaption == true)
            {
                // The caption color follows the style: gray for Normal, orange for Warning and
                // dark red for Error. The previous brush is disposed before each replacement.
                if (Style == GroupStyles.Normal)
                {
                    CurrBrush.Dispose();
                    CurrBrush = new SolidBrush(Color.FromArgb(94, 94, 94));
                }
                else if (Style == GroupStyles.Warning)
                {
                    CurrBrush.Dispose();
                    CurrBrush = new SolidBrush(Color.FromArgb(235, 109, 0));
                }
                else if (Style == GroupStyles.Error)
                {
                    CurrBrush.Dispose();
                    CurrBrush = new SolidBrush(Color.FromArgb(190, 12, 12));
                }

                e.Graphics.DrawString(Caption, ControlFont, CurrBrush, CaptionRectangle, ControlStringFormat);

                //Border
                if (Style == GroupStyles.Normal)
                {
                    // In Normal style only, a light gray rule with 2 px dashes and 2 px gaps is
                    // drawn 2 px under the caption. It stops 7 px before the caption's right edge.
                    CurrLinePen = new Pen(Color.FromArgb(215, 215, 215));
                    float[] dashValues = { 2, 2 };
                    CurrLinePen.DashPattern = dashValues;
                    e.Graphics.DrawLine(CurrLinePen, CaptionRectangle.Left, CaptionRectangle.Bottom + 2, CaptionRectangle.Right - 7, CaptionRectangle.Bottom + 2);
                }
            }

            if (!HelperTextSize.IsEmpty)
            {
                CurrBrush.Dispose();
                CurrBrush = new SolidBrush(Color.Black);
                e.Graphics.DrawString(HelperText, HelperTextFont, CurrBrush, HelperTextRectangle, ControlStringFormat);
            }

            CurrBrush.Dispose();

            // Final cleanup frees the last brush and pen still held. Any intermediate ones were
            // disposed right after use.
            if (gradientBrush != null)
            {
                gradientBrush.Dispose();
            }
            if (CurrLinePen != null)
            {
                CurrLinePen.Dispose();
            }

            ControlStringFormat.Dispose();
            base.OnPaint(e);
        }
        #endregion
    }


    #endregion

    #endregion

    public class RibbonTabTextBox : WellelinControl
    {
        /// <summary>
        /// These are base values in logical pixels. They are always scaled through
        /// GetSizeFromDpiInt before use.
        /// </summary>
        internal const int DefaultHeight = 22;
        internal const int CaptionInterspace = 2;
        internal const int MinEditorWidth = 135;

        #region Drag and drop

        protected override void FillDragAndDropDefaultsLists()
        {
            // The text box can swap places with any of the listed ribbon tab control types, and it
            // can be dropped only into a RibbonTabGroup.
            this.DragAndDropShuffles.Add(typeof(RibbonTabButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabToggleButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabGalleryButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabTextBox));
            this.DragAndDropShuffles.Add(typeof(RibbonTabCheckBox));
            this.DragAndDropShuffles.Add(typeof(RibbonTabLabel));
            this.DragAndDropShuffles.Add(typeof(RibbonTabSpinner));
            this.DragAndDropShuffles.Add(typeof(RibbonTabSplitButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabMRUSplitButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            this.DragAndDropShuffles.Add(typeof(RibbonTabDropDown));
            this.DragAndDropShuffles.Add(typeof(RibbonTabComboBox));

            this.DragAndDropParents.Add(typeof(RibbonTabGroup));
        }
        #endregion

        private bool showAsLabel;
        public bool ShowAsLabel
        {
            get
            {
                return showAsLabel;
            }
            set
            {
                // Unchanged values return early. When the value is true, OnPaint skips the white
                // box and border, so only the text shows over the background.
                if (showAsLabel == value) return;
                showAsLabel = value;
                Invalidate();
            }
        }

        private string text;
        public override string Text
        {
            // Mono's X11 driver takes no null window text: an unset text reads as empty.
            get { return text ?? string.Empty; }
            set
            {
                // Equal values return early. A change only triggers a repaint.
                if (text == value) return;
                text = value;
                Invalidate();
            }
        }

        #region public int WidthInt
        private int width;
        /// <summary>
        /// A value of 0 means the default editor width of MinEditorWidth is used. Any other value
        /// replaces it. A change resizes this control, then updates the parent's minimum size and
        /// layout.
        /// </summary>
        public int WidthInt
        {
            get
            {
                return width;
            }
            set
            {
                // Equal values return early, which avoids a needless chain of parent resizes.
                if (value == width) return;
                width = value;
                SetControlMinimumSize();

                if (Parent != null)
                {
                    (Parent as WellelinControl).SetControlMinimumSize();
                    (Parent as WellelinControl).WellelinRecalcControls();
                    Invalidate();
                }
            }
        }
        #endregion

        public RibbonTabTextBox(RibbonTabView ParentView)
        {
            ParentRibbonTabView = ParentView;
            // The minimum starts at 0 x 0. The real value is set by SetControlMinimumSize at the
            // end of the constructor, after the font and format it relies on for painting exist.
            MinimumSize = new Size(0, 0);

            this.ControlFont = new Font("Segoe UI", 8);

            // The text is left-aligned, centered vertically and kept to one line without trimming,
            // so long text is cut off at the edge.
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;

            OneLineHeight = 15;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;

            HelperTextAllowed = false;

            CheckedStateAllowed = false;

            SetControlMinimumSize();

            if (Parent != null)
            {
                (Parent as WellelinControl).WellelinRecalcControls();
            }
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        internal override void SetControlMinimumSize()
        {
            // Example: when WidthInt is 0, the minimum is GetSizeFromDpiInt(135) wide. When
            // WidthInt is 200, GetSizeFromDpiInt(200) is used instead. The height is always the
            // scaled value of 22.
            int EditorWidth = GetSizeFromDpiInt(MinEditorWidth);
            if (WidthInt != 0)
            {
                EditorWidth = GetSizeFromDpiInt(WidthInt);
            }

            MinimumSize = new System.Drawing.Size(EditorWidth, GetSizeFromDpiInt(DefaultHeight));

            SetControlSize();
        }

        internal override void SetControlSize()
        {
            // The control has no size logic beyond its minimum. The repaint here also covers the
            // case where no parent exists, when the WidthInt setter does not invalidate.
            this.Size = new System.Drawing.Size(MinimumSize.Width, MinimumSize.Height);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //fill background
            if (this.Parent != null && this.Parent is RibbonTabGroup)
            {
                // The gradient rectangle is the view's BottomRectangle translated into this
                // control's client coordinates. As a result, the slice painted here continues the
                // view's white-to-gray background seamlessly instead of restarting the gradient
                // inside the control.
                Point Place = PointToClient(ParentRibbonTabView.PointToScreen(new Point(ParentRibbonTabView.BottomRectangle.X, ParentRibbonTabView.BottomRectangle.Y)));
                Rectangle BackgroundRectangle = new Rectangle(Place.X, Place.Y, ParentRibbonTabView.BottomRectangle.Width,
                                                                ParentRibbonTabView.BottomRectangle.Height);
                LinearGradientBrush Background = new LinearGradientBrush(BackgroundRectangle, Color.White,
                    Color.FromArgb(237, 240, 242), LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(Background, DisplayRectangle);
                if (Background != null)
                {
                    Background.Dispose();
                }
                Background = null;
            }

            if (!ShowAsLabel)
            {
                //fill all control with white
                SolidBrush WhiteBrush = new SolidBrush(Color.White);
                // In editor mode the whole control is filled white, which covers the gradient
                // painted above.
                e.Graphics.FillRectangle(WhiteBrush, DisplayRectangle);
                if (WhiteBrush != null)
                {
                    WhiteBrush.Dispose();
                }
                WhiteBrush = null;

                //BorderOut                 
                Rectangle OutRec = new Rectangle(DisplayRectangle.X,
                                            DisplayRectangle.Y,
                                            DisplayRectangle.Width - 1,
                                            DisplayRectangle.Height - 1);
                // Width - 1 and Height - 1 keep the 1 px border's right and bottom edges inside
                // the control.
                Pen BorderOut = new Pen(Color.FromArgb(212, 214, 217));
                e.Graphics.DrawRectangle(BorderOut, OutRec);
                if (BorderOut != null)
                {
                    BorderOut.Dispose();
                }
                BorderOut = null;
            }

            if (Text != null)
            {
            SolidBrush ControlBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
            // ClearType grid fitting is set before drawing, so the text renders sharply on the
            // white or gradient background.
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // The text is inset by CaptionInterspace on the left and top, and its width shrinks by
            // twice that. The height is not reduced, so the centered text shifts down by the
            // inset. Example: a 135 x 22 control with an inset of 2 gives the rectangle (2, 2,
            // 131, 22).
            Rectangle TextRectangle = new Rectangle(DisplayRectangle.X + GetSizeFromDpiInt(CaptionInterspace),
                                                    DisplayRectangle.Y + GetSizeFromDpiInt(CaptionInterspace),
                                DisplayRectangle.Width - GetSizeFromDpiInt(CaptionInterspace) * 2, DisplayRectangle.Height);


                    e.Graphics.DrawString(Text, ControlFont, ControlBrush, TextRectangle, CurrFormat);
                if (ControlBrush != null)
                {
                    ControlBrush.Dispose();
                }
            ControlBrush = null;
            }

            base.OnPaint(e);
        }
    }
}
