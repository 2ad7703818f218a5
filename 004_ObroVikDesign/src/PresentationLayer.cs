/*
 * The bridge from a designer pane (tree side) to 002's drawn ribbon tab (RibbonTabView): the pane
 * tells the view what the model holds, and what the user does in the view goes back to the pane
 * as requests, which reach the model through DesignerPaneManager.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using ObroVik.Design.WellelinDesigner;

namespace ObroVik.Design
{
    internal class PresentationLayer
    {
        /// <summary>
        /// The model's type names are ALLEDEXRibbon*, the view's control types RibbonTab*.
        /// </summary>
        private const string ModelPrefix = "ALLEDEXRibbon";
        private const string ViewPrefix = "RibbonTab";

        private DesignerPaneBase pane;
        private Control container;
        private RibbonTabView view;
        private bool selecting;
        private bool removing;

        public PresentationLayer(DesignerPaneBase pane, Control container)
        {
            this.pane = pane;
            this.container = container;
        }

        public RibbonTabView View
        {
            get { return this.view; }
        }

        internal static WellelinControlsTypes GetViewControlType(string typeName)
        {
            if (typeName != null && typeName.StartsWith(ModelPrefix))
                typeName = ViewPrefix + typeName.Substring(ModelPrefix.Length);
            return WellelinService.GetControlTypeFromString(typeName);
        }

        internal static string GetModelTypeName(WellelinControlsTypes controlType)
        {
            string typeName = controlType.ToString();
            if (typeName.StartsWith(ViewPrefix))
                typeName = ModelPrefix + typeName.Substring(ViewPrefix.Length);
            return "ObroVik.SharePoint." + typeName;
        }

        public void CreateView()
        {
            if (this.view != null)
                return;
            this.view = new RibbonTabView();
            this.view.Dock = DockStyle.Fill;
            this.view.WellelinBeforeSelectedChanged += new WellelinBeforeSelectedChanged_EventHandler(view_WellelinBeforeSelectedChanged);
            this.view.WellelinBeforeControlAdded += new WellelinBeforeControlAdded_EventHandler(view_WellelinBeforeControlAdded);
            this.view.WellelinBeforeControlRemoved += new WellelinBeforeControlRemoved_EventHandler(view_WellelinBeforeControlRemoved);
            this.view.WellelinBeforeControlMoved += new WellelinBeforeControlMoved_EventHandler(view_WellelinBeforeControlMoved);
            this.view.WellelinBeforeControlChangedPosition += new WellelinBeforeControlChangedPosition_EventHandler(view_WellelinBeforeControlChangedPosition);
            this.view.WellelinControlDoubleClicked += new WellelinControlDoubleClicked_EventHandler(view_WellelinControlDoubleClicked);
            this.view.WellelinControlRightMouseButtonUp += new WellelinControlRightMouseButtonUp_EventHandler(view_WellelinControlRightMouseButtonUp);
            this.container.Controls.Add(this.view);
        }

        public void DestroyView()
        {
            if (this.view == null)
                return;
            this.container.Controls.Remove(this.view);
            this.view.Dispose();
            this.view = null;
        }

        public void BeginUpdateView(int controlId)
        {
            if (this.view != null)
                this.view.BeginUpdate();
        }

        public void EndUpdateView(int controlId)
        {
            if (this.view != null)
            {
                this.view.EndUpdate();
                this.view.WellelinRecalcControls();
                this.view.Invalidate(true);
            }
        }

        /// <summary>
        /// The pane's root (the tab or the QAT) is the view itself; any other control is created
        /// unplaced until SetParentControlView puts it in its parent.
        /// </summary>
        public void AddControlView(string typeName, int controlId)
        {
            if (this.view == null)
                return;
            if (typeName == "ALLEDEXRibbonTab" || typeName == "ALLEDEXRibbonQuickAccessToolbar")
                this.view.ID = controlId;
            else
                this.view.AddControl(GetViewControlType(typeName), controlId);
        }

        public void SetParentControlView(int parentId, int controlId, int index, string collectionName)
        {
            if (this.view != null)
                this.view.SetParentControl(parentId, controlId, index, collectionName);
        }

        /// <summary>
        /// A removal the model reports is applied to the view, not asked of the model again.
        /// </summary>
        public void DeleteControlView(int controlId, int parentId)
        {
            if (this.view == null)
                return;
            this.removing = true;
            try
            {
                this.view.DeleteControl(controlId);
            }
            finally
            {
                this.removing = false;
            }
        }

        /// <summary>
        /// A selection the pane makes is not sent back to the pane as a user's selection.
        /// </summary>
        public void SelectControlView(int controlId, string collectionName, int index)
        {
            if (this.view == null)
                return;
            this.selecting = true;
            try
            {
                this.view.SelectControl(controlId, collectionName, index);
            }
            finally
            {
                this.selecting = false;
            }
        }

        public void UpdateControlPropertyView(int controlId, string propName, object value)
        {
            // ALLEDEXControlDisplayMode (003) and RibbonTabDisplayMode (002) number their members
            // differently: a display mode is passed by name.
            if (value is ObroVik.SharePoint.ALLEDEXControlDisplayMode && Enum.IsDefined(typeof(RibbonTabDisplayMode), value.ToString()))
                value = Enum.Parse(typeof(RibbonTabDisplayMode), value.ToString());
            // A reference to another control (SelectedItem, DefaultUnit) is passed by its id in the view.
            if (value is ObroVik.SharePoint.ALLEDEXRibbonCustomControl)
                value = value.GetHashCode();
            if (this.view != null)
                this.view.UpdateControlProperty(controlId, propName, value);
        }

        #region view -> pane

        private void view_WellelinBeforeSelectedChanged(object sender, WellelinBeforeSelectedChangedEventArgs e)
        {
            if (!this.selecting)
                this.pane.DoControlSelect(e.ControlID.ToString(), e.CollectionName, e.ItemIndex, SelectionTypes.Replace);
        }

        // Changes are asked of the model; the view follows when the model reports them back.
        private void view_WellelinBeforeControlAdded(object sender, WellelinControlAddedEventArgs e)
        {
            e.Cancel = true;
            this.pane.DesignerPane.DoOnCreate(GetModelTypeName(e.ControlType), e.ParentID);
        }

        private void view_WellelinBeforeControlRemoved(object sender, WellelinBeforeControlRemovedEventArgs e)
        {
            if (this.removing)
                return;
            e.Cancel = true;
            this.pane.DesignerPane.DoOnRemove(e.ControlID);
        }

        private void view_WellelinBeforeControlMoved(object sender, WellelinBeforeControlMovedEventArgs e)
        {
            e.Cancel = true;
            WellelinControl parent = e.MovedControl.Parent as WellelinControl;
            if (parent != null)
            {
                int index = parent.LeftControls.IndexOf(e.MovedControl) + (e.Avenue == WellelinMoveAvenues.Up ? -1 : 1);
                if (index >= 0 && index < parent.LeftControls.Count)
                    this.pane.DoMoveControl(e.ControlID, parent.ID, index);
            }
        }

        private void view_WellelinBeforeControlChangedPosition(object sender, WellelinBeforeControlChangedPositionEventArgs e)
        {
            e.Cancel = true;
            this.pane.DoMoveControl(e.ControlID, e.NewParentID, e.PositionIndex);
        }

        private void view_WellelinControlDoubleClicked(object sender, WellelinControlDoubleClickedEventArgs e)
        {
            this.pane.DoDefaultAction();
        }

        private void view_WellelinControlRightMouseButtonUp(object sender, WellelinControlRightMouseButtonUpEventArgs e)
        {
            this.pane.DoShowContextMenu(this.view, e.ScreenLocation);
        }

        #endregion
    }
}
