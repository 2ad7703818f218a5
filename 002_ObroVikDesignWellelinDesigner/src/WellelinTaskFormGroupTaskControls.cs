/*
 * Implements a white-background container inside a task form group task that stacks WellelinGroup
 * children vertically. Groups are added through AddWellelinGroup, which places them straight away
 * with WellelinRecalcControls. The container's width comes from its parent's
 * MinimumChildControlsWidth less its own X, and each child is then resized, with groups laid out
 * again. When the container becomes visible it asks the owning task's view to recompute its base
 * rectangles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ObroVik.Design.WellelinDesigner;

namespace ObroVik.Design.WellelinDesigner
{
	/// <summary>
	/// Represents a task form group's task controls.
	/// </summary>
	[ToolboxItem(false)]
	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinTaskFormGroupTaskControls : WellelinControl
	{
		internal WellelinTaskFormGroupTask ParentWellelinTaskFormGroupTask;
    
		/// <summary>
		/// The override is left empty, so this container supplies no drag-and-drop defaults.
		/// </summary>
		protected override void FillDragAndDropDefaultsLists()
		{
		}

		internal WellelinTaskFormGroupTaskControls(WellelinView ParentView, WellelinTaskFormGroupTask ParentTaskFormGroupTask)
		{
			// The container itself cannot be selected in the designer.
			this.IsSelectedAllowed = false;
			this.ParentWellelinView = ParentView;
			this.ParentWellelinTaskFormGroupTask = ParentTaskFormGroupTask;   
			this.LeftControlsInterspace = 1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.White, this.DisplayRectangle); 
			base.OnPaint(e);
		}

		internal WellelinControl AddWellelinGroup (string newCaption)
		{
			WellelinGroup newTabsGroup = new WellelinGroup(this.ParentWellelinView);
			newTabsGroup.Caption = newCaption;
			// The group goes into LeftControls, which drives layout and sizing, and into Controls,
			// so that WinForms hosts and draws it.
			this.LeftControls.Add(newTabsGroup);
			this.Controls.Add(newTabsGroup);

			this.WellelinRecalcControls();

			return newTabsGroup;
		}

		// Recalculates the location of LeftControls[n] controls
		internal override void WellelinRecalcControls()
		{
			// The stack starts at y=2, places each visible child at x=LeftControlsInterspace, and
			// puts the next one 2 below its bottom. Hidden children take no space. For example,
			// children 30 and 40 tall land at y=2 and y=34.
			int vOffest = 2;
			foreach (WellelinControl wellelinControl in this.LeftControls)
			{
				if (wellelinControl.Visible)
				{
					wellelinControl.Location = new Point(this.LeftControlsInterspace, vOffest);
					vOffest = wellelinControl.Bottom + 2;
				}
			}
		}


		// Sets the minimum size of the control and all child controls
		internal override void SetControlMinimumSize()
		{
			// The minimum is fixed at 10x10 no matter what the children contain.
			this.MinimumSize = new Size(10, 10);
		}


		// Sets the size of the control and all child controls
		internal override void SetControlSize()
		{
			if (this.Parent != null)
			{
				// The container fills the parent's child width from its own offset. For example,
				// 300 with X=10 gives 290.
				this.MinimumChildControlsWidth = ((WellelinControl)this.Parent).MinimumChildControlsWidth - this.Location.X;
			}
			else
				this.MinimumChildControlsWidth = this.MinimumSize.Width;

			this.Size = new Size(this.MinimumChildControlsWidth, this.MinimumSize.Height);

			this.WellelinResetControlsWidth(); 
		}

		internal override int GetMinimumChildControlsWidth()
		{
			// This returns the widest child requirement, or 0 when there are no children.
			int m = 0;
			foreach (WellelinControl wellelinControl in this.LeftControls)
			{
				m = Math.Max(m, wellelinControl.GetMinimumChildControlsWidth());
			}
			return m;
		}

		internal override void WellelinResetControlsWidth()
		{
			// Suspending layout batches the child resizes into a single layout pass.
			this.SuspendLayout();

			foreach (WellelinControl wellelinControl in this.LeftControls)
			{
        wellelinControl.SetControlSize(); 

				if (wellelinControl is WellelinGroup)
				{
					// Groups re-place their own children and are then sized again, so their size
					// reflects the new layout.
					wellelinControl.WellelinRecalcControls();
					wellelinControl.SetControlSize();					
				}
			}

			this.ResumeLayout(); 
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Recomputing the view's rectangles on becoming visible lets the view account for this
			// container's space.
			if (this.Visible && this.ParentWellelinTaskFormGroupTask != null)
			{
				this.ParentWellelinTaskFormGroupTask.ParentWellelinView.ResizeBaseRectangles();
			}
		}
	}
}
