/*
 * Holds a vertical stack of child controls inside a group. Each Add method builds one kind of
 * control for the same view, sets its caption, and registers it in both the WinForms Controls
 * collection and LeftControls. It then relays out. WellelinRecalcControls places visible children
 * top to bottom with 1-pixel gaps and passes the relayout on to the parent group. SetControlSize
 * takes its width from the parent's minimum child width and its height from the lowest child.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace ObroVik.Design.WellelinDesigner
{
	public class WellelinGroupTopItems : WellelinControl
	{
		/// <summary>
		/// May be null; when set, every relayout here also triggers the group's relayout.
		/// </summary>
		internal WellelinGroup ParentWellelinGroup;

		#region DragAndDropDefaultsLists

		/// <summary>
		/// Registers no drag-and-drop parent types, which matches IsDragAndDropAllowed being false
		/// in the constructor.
		/// </summary>
		protected override void FillDragAndDropDefaultsLists()
		{
		}

		#endregion

		internal WellelinGroupTopItems(WellelinView ParentView, WellelinGroup ParentGroup)
		{
			IsDragAndDropAllowed = false;
			ParentWellelinView = ParentView;
			ParentWellelinGroup = ParentGroup;
			// This value is both the top offset of the first child and the start value of the
			// layout pass.
			TopControlsInterspace = 1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush drawBrush = new SolidBrush(GetBackgroundColor()))
			{
				e.Graphics.FillRectangle(drawBrush, this.DisplayRectangle);
			}
			base.OnPaint(e);
		}

		internal override void WellelinRecalcControls()
		{
			// Example: with an interspace of 1 and visible children of heights 25 and 22, the tops
			// are 1 and 27 (1 + 25 + 1), and the next child would go at 50. Hidden children take
			// no space and add no gap.
			int curTop = TopControlsInterspace;
			foreach (WellelinControl ctrl in LeftControls)
			{
				if (ctrl.Visible)
				{
					ctrl.Location = new Point(this.DisplayRectangle.X + 1, curTop);
					curTop += ctrl.Size.Height + 1;
				}
			}

			// Passes the relayout up so the enclosing group can reposition this block after its
			// height changes.
			if (this.ParentWellelinGroup != null)
			{
				this.ParentWellelinGroup.WellelinRecalcControls();
			}
		}

		internal override void SetControlSize()
		{
			if (this.Parent != null)
			{
				// Parent must be a WellelinControl; any other parent type makes the cast null and
				// throws. Example: a parent minimum child width of 200 and Location.X of 4 give
				// 194.
				this.MinimumChildControlsWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth - this.Location.X - 2;
			}
			// The height reaches down to the lowest child, as found by
			// WellelinService.GetLatestBottomPosition.
			this.Size = new Size(this.MinimumChildControlsWidth, WellelinService.GetLatestBottomPosition(this));
		}

		/// <summary>
		/// Every Add method follows this order. Adding to Controls makes the child display, adding
		/// to LeftControls puts it in the layout order, and the final recalc positions it. Skipping
		/// LeftControls would leave the child unplaced at its default location.
		/// </summary>
		public WellelinControl AddWellelinGroupButton(String newCaption)
		{
			WellelinGroupButton curGroupButton = new WellelinGroupButton(ParentWellelinView);
			curGroupButton.Caption = newCaption;
			this.Controls.Add(curGroupButton);
			LeftControls.Add(curGroupButton);
			WellelinRecalcControls();
			return curGroupButton;
		}

		public WellelinControl AddWellelinCheckBox(String newCaption)
		{
			WellelinCheckBox curCheckBox = new WellelinCheckBox(ParentWellelinView);
			curCheckBox.Caption = newCaption;
			this.Controls.Add(curCheckBox);
			LeftControls.Add(curCheckBox);
			WellelinRecalcControls();
			return curCheckBox;
		}

		public WellelinControl AddWellelinEditBox(string newCaption)
		{
			WellelinEditBox curEditBox = new WellelinEditBox(ParentWellelinView);
			curEditBox.Caption = newCaption;
			this.Controls.Add(curEditBox);
			LeftControls.Add(curEditBox);
			WellelinRecalcControls();
			return curEditBox;

		}

		public WellelinControl AddWellelinComboBox(string newCaption)
		{
			WellelinComboBox curComboBox = new WellelinComboBox(ParentWellelinView);
			curComboBox.Caption = newCaption;
			this.Controls.Add(curComboBox);
			LeftControls.Add(curComboBox);
			WellelinRecalcControls();
			return curComboBox;
		}

		public WellelinControl AddWellelinDropDown(string newCaption)
		{
			WellelinDropDown curDropDown = new WellelinDropDown(ParentWellelinView);
			curDropDown.Caption = newCaption;
			this.Controls.Add(curDropDown);
			LeftControls.Add(curDropDown);
			WellelinRecalcControls();
			return curDropDown;
		}

		public WellelinControl AddWellelinRadioGroup(string newCaption)
		{
			WellelinRadioGroup curRadioGroup = new WellelinRadioGroup(ParentWellelinView);
			curRadioGroup.Caption = newCaption;
			this.Controls.Add(curRadioGroup);
			LeftControls.Add(curRadioGroup);
			WellelinRecalcControls();
			return curRadioGroup;
		}

		public WellelinControl AddWellelinHyperlink(string newCaption)
		{
			WellelinHyperlink currentHyperlink = new WellelinHyperlink(ParentWellelinView);
			currentHyperlink.Caption = newCaption;
			this.Controls.Add(currentHyperlink);
			LeftControls.Add(currentHyperlink);
			WellelinRecalcControls();
			return currentHyperlink;
		}

		public WellelinControl AddWellelinLabelControl(string newCaption)
		{
			WellelinLabelControl currentLabel = new WellelinLabelControl(ParentWellelinView);
			currentLabel.Caption = newCaption;
			this.Controls.Add(currentLabel);
			LeftControls.Add(currentLabel);
			WellelinRecalcControls();
			return currentLabel;
		}

		/// <summary>
		/// newCaption is not applied to the image control.
		/// </summary>
		public WellelinControl AddWellelinImageControl(string newCaption)
		{
			WellelinImageControl currentImageControl = new WellelinImageControl(ParentWellelinView);
			this.Controls.Add(currentImageControl);
			LeftControls.Add(currentImageControl);
			WellelinRecalcControls();
			return currentImageControl;
		}

		public WellelinControl AddWellelinGroupBox(string newCaption)
		{
			WellelinGroupBox currentGroupBox = new WellelinGroupBox(ParentWellelinView);
			currentGroupBox.Caption = newCaption;
			this.Controls.Add(currentGroupBox);
			LeftControls.Add(currentGroupBox);
			WellelinRecalcControls();
			return currentGroupBox;
		}

		/// <summary>
		/// newCaption is not applied to the layout container either.
		/// </summary>
		public WellelinControl AddWellelinLayoutContainer(string newCaption)
		{
			WellelinLayoutContainer currentLayoutBox = new WellelinLayoutContainer(ParentWellelinView);
			this.Controls.Add(currentLayoutBox);
			LeftControls.Add(currentLayoutBox);
			WellelinRecalcControls();
			return currentLayoutBox;
		}
	}
}
