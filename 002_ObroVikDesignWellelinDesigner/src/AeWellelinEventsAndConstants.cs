/*
 * Defines the event-argument classes that the designer passes with its selection, add, remove,
 * move, reposition, double-click and right-click notifications. Each class captures the affected
 * control's ID, and some also keep a reference to the control itself. Most of them expose a
 * writable Cancel flag for handlers to set. The selection class also works out which owner's ID
 * and which collection to report, depending on the kind of control selected.
 */
using System;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinBeforeSelectedChangedEventArgs : EventArgs
	{
		public int ControlID;
		public WellelinControl SelectedControl;

		public bool Cancel;

		public string CollectionName = "";
		public int ItemIndex = -1;

		/// <summary>
		/// The owner's ID is reported for column and group-part controls: the parent tab for the
		/// first and second columns, and the parent group for the primary, top and bottom item
		/// holders. Other controls report their own ID, although the item branch below may override
		/// it.
		/// </summary>
		public WellelinBeforeSelectedChangedEventArgs(WellelinControl control, string collectionName)
		{
			if (control is WellelinFirstColumn)
			{
				this.ControlID = ((WellelinFirstColumn)control).ParentWellelinTab.ID;
			}
			else if(control is WellelinSecondColumn)
			{
				this.ControlID = ((WellelinSecondColumn)control).ParentWellelinTab.ID;
			}
			else if (control is WellelinGroupPrimaryItem)
			{
				this.ControlID = ((WellelinGroupPrimaryItem)control).ParentWellelinGroup.ID;
			}
			else if (control is WellelinGroupTopItems)
			{
				this.ControlID = ((WellelinGroupTopItems)control).ParentWellelinGroup.ID;
			}
			else if (control is WellelinGroupBottomItems)
			{
				this.ControlID = ((WellelinGroupBottomItems)control).ParentWellelinGroup.ID;
			} 
			else if (control is RibbonMenuItems && control.ParentRibbonView != null && control.ParentRibbonView.MainItems == control)
			{
				this.ControlID = control.ParentRibbonView.ID;
			}
			else if (control is RibbonOfficeMenuItems && control.ParentOfficeMenuView != null && control.ParentOfficeMenuView.MainItems == control)
			{
				this.ControlID = control.ParentOfficeMenuView.ID;
			}
			else
				this.ControlID = control.ID;
      
			// For every item kind, the collection is fixed to "Items", and the collectionName
			// argument is ignored.
			if (control is WellelinItem || control is WellelinRadioGroupItem 
				|| control is RibbonMenuItem || control is RibbonOfficeMenuItem)
			{
				this.CollectionName = "Items";
				// Without a parent the item has no index and no owning menu: ItemIndex stays -1 and
				// ControlID its own.
				if (control.Parent != null)
				{
					// ItemIndex is the item's position in its parent's LeftControls. It is -1 if
					// the item is not in that list.
					this.ItemIndex = ((WellelinControl)control.Parent).LeftControls.IndexOf(control);
					if (control is WellelinRadioGroupItem)
					{
						// Radio-group items report the parent radio group. The other item kinds
						// report the ParentMenu of their items container, so a handler sees the
						// menu plus an index rather than the item itself.
						this.ControlID = ((WellelinControl)((WellelinRadioGroupItem)control).Parent).ID;
					}
					else if (control is RibbonMenuItem)
					{
						this.ControlID = ((RibbonMenuGalleryItemsContainer)((RibbonMenuItem)control).Parent).ParentMenu.ID;
					}
					else if (control is RibbonOfficeMenuItem)
					{
						this.ControlID = ((RibbonOfficeMenuGalleryItemsContainer)((RibbonOfficeMenuItem)control).Parent).ParentMenu.ID;
					}
					else
					   this.ControlID = ((WellelinItemsContainer)((WellelinItem)control).Parent).ParentMenu.ID;
				}
			}
			else
			{
				// For non-item controls, the caller's collectionName replaces the "" default as
				// passed, including a null value.
				this.CollectionName = collectionName;
			}      
			this.SelectedControl = control;
		}
	}

	// ***********************************************************************

	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinControlAddedEventArgs : EventArgs
	{
		public WellelinControlsTypes ControlType;
		public int ControlID;
		public int ParentID;
		public bool Cancel;

		public WellelinControlAddedEventArgs(WellelinControlsTypes controlType, int parentID)
		{
			// The constructor receives only the type and the parent, so ControlID starts at -1 to
			// mean that no control ID has been filled in yet.
			this.ControlID = -1;
			this.ControlType = controlType;
			this.ParentID = parentID;
		}
	}

	// ***********************************************************************

	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinBeforeControlRemovedEventArgs : EventArgs
	{
		public int ControlID;
		public WellelinControl RemovedControl;
		public bool Cancel;

		public WellelinBeforeControlRemovedEventArgs(WellelinControl control)
		{
			this.RemovedControl = control;
			this.ControlID = control.ID;
		}
	}

	// ***********************************************************************

	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinBeforeControlMovedEventArgs : EventArgs
	{
		public int ControlID;
		public WellelinMoveAvenues Avenue;
		public WellelinControl MovedControl;

		public bool Cancel;

		public WellelinBeforeControlMovedEventArgs(WellelinControl control, WellelinMoveAvenues UpDown)
		{
			// The UpDown argument is stored as the move direction.
			this.Avenue = UpDown;

			this.ControlID = control.ID;
			this.MovedControl = control;
		}
	}

	// ***********************************************************************

	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinBeforeControlChangedPositionEventArgs : EventArgs
	{
		public int ControlID;
		public int NewParentID;
		public int PositionIndex;
		public bool Cancel;

		/// <summary>
		/// IDs are copied instead of references, so newParent must be non-null here because its ID
		/// is read immediately.
		/// </summary>
		public WellelinBeforeControlChangedPositionEventArgs(WellelinControl control, WellelinControl newParent, int pos)
		{
			this.ControlID = control.ID;
			this.NewParentID = newParent.ID;
			this.PositionIndex = pos;
		}
	}
  
	// ***********************************************************************

	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinControlDoubleClickedEventArgs : EventArgs
	{
		public int ControlID;

		public WellelinControlDoubleClickedEventArgs(WellelinControl control)
		{
			this.ControlID = control.ID;
		}
	}

	[System.Runtime.InteropServices.ComVisible (false)]
	public class WellelinControlRightMouseButtonUpEventArgs : EventArgs
	{
		public int ControlID;
		public Point ScreenLocation;

		public WellelinControlRightMouseButtonUpEventArgs(WellelinControl control, Point screenLocation)
		{
			this.ControlID = control.ID;
			// The point is stored exactly as the caller supplies it.
			this.ScreenLocation = screenLocation;
		}
	}
}
