using System;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// The SharePoint flyout anchor: a split button whose whole face opens its menu (layout,
    /// painting and the menu list come from RibbonTabSplitButton).
    /// </summary>
    #region RibbonTabFlyoutAnchor

    public class RibbonTabFlyoutAnchor : RibbonTabSplitButton
    {
        /// <summary>
        /// Besides the split button's places, an anchor may also be dropped inside a menu section.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            base.FillDragAndDropDefaultsLists();
            DragAndDropParents.Add(typeof(RibbonTabMenuSection));
        }

        public RibbonTabFlyoutAnchor(RibbonTabView ParentView)
            : base(ParentView)
        {
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The anchor has no action part of its own: the whole control opens the menu, so both
            // parts light up together.
            if (ButtonRectangle.Contains(e.Location) || ArrowRectangle.Contains(e.Location))
            {
                IsMouseOverButton = true;
                IsMouseOverArrow = true;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The split button already toggles the menu from the arrow part; a left click on the
            // main part toggles it too.
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && ButtonRectangle.Contains(e.Location) && !ArrowRectangle.Contains(e.Location))
            {
                if (!ControlsList.IsMenuShown)
                {
                    OpenMenu();
                }
                else
                {
                    CloseMenu();
                }
            }
        }

        /// <summary>
        /// An anchor inside a menu section is a menu entry whose flyout opens beside it.
        /// </summary>
        internal bool IsPopup()
        {
            return this.Parent is RibbonTabMenuSection;
        }

        /// <summary>
        /// True when the view's selected control lies in this anchor's menus (or, with
        /// includeThis, is the anchor itself).
        /// </summary>
        internal bool IsSelectedControlInChildMenus(bool includeThis)
        {
            WellelinControl selected = ParentRibbonTabView.SelectedControl;
            if (selected == null || (selected == this && !includeThis))
                return false;
            return ContainsControlInChilds(selected);
        }

        /// <summary>
        /// True when the control is this anchor's menu list or lies in it.
        /// </summary>
        internal bool IsIncludeParent(WellelinControl IncludedParent)
        {
            return ControlsList != null && (ControlsList == IncludedParent || ControlsList.ContainsControlInChilds(IncludedParent));
        }
    }
    #endregion

}
