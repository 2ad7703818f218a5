/*
 * Builds one fixed context menu of add, delete and move commands for the Wellelin designer, and
 * each time it opens it shows only the items that suit the control that was right-clicked. The
 * constructor loads the bitmaps into Images and then builds the menu. Three methods share the item
 * positions: CreateFullContextMenu lays them out, ShowItemsFor picks them by number, and
 * GetTypeFromClikedIndex turns a clicked position back into a control type. ShowMenu stores the
 * clicked control in CurrentControl, and the ItemClicked handler then uses it to add, remove or
 * move controls. Inserting or reordering a menu item shifts every hard-coded index in all three
 * methods.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

namespace ObroVik.Design.WellelinDesigner
{
    [ComVisible(false)]
    [System.ComponentModel.ToolboxItem(false)]
    internal class WellelinCustomContextMenu
    {
        /// <summary>
        /// Bitmaps kept in the order LoadImages adds them. CreateFullContextMenu reads them by
        /// position: 0 to 26 for the add items, 27 for Delete, 28 for Move Up and 29 for Move Down,
        /// so both orders must stay in step.
        /// </summary>
        private List<System.Drawing.Image> Images = new List<System.Drawing.Image>();
        ContextMenuStrip CustomContextMenu = null;
        WellelinView ParentView = null;
        /// <summary>
        /// The control the menu was last opened for. ShowMenu sets it and the click handler reads
        /// it, so a click acts on the control from the most recent ShowMenu call that got past its
        /// enable check.
        /// </summary>
        WellelinControl CurrentControl = null;

        private Image LoadImageFromResources(Assembly assembly, string name)
        {
            // The resource name is the fixed prefix plus name plus ".bmp", so "WellelinTab" gives
            // "...ContextMenuImages.WellelinTab.bmp". GetManifestResourceStream returns null when
            // the assembly holds no resource by that name.
            Stream imageStream = assembly.GetManifestResourceStream(
                "ObroVik.Design.resources.ContextMenuImages." + name + ".bmp");          
            Bitmap Img = new Bitmap(imageStream);
            // Magenta pixels become transparent, so magenta acts as the mask colour of every menu
            // image.
            Img.MakeTransparent(Color.Magenta);
            return Img;
        }

        private void LoadImages()
        {
            // Each Add appends, so an image's index equals the number of calls before it:
            // WellelinTab is 0, WellelinLayoutContainer is 26, RemoveControlButton is 27 and
            // ControlDownButton is 29.
            Assembly local = Assembly.GetExecutingAssembly();

            Images.Add(LoadImageFromResources(local, "WellelinTab"));
            Images.Add(LoadImageFromResources(local, "WellelinFastCommandButton"));

            Images.Add(LoadImageFromResources(local, "WellelinTaskFormGroup"));
            Images.Add(LoadImageFromResources(local, "WellelinTaskFormGroupCategory"));
            Images.Add(LoadImageFromResources(local, "WellelinTaskFormGroupTask"));

            Images.Add(LoadImageFromResources(local, "WellelinGroup"));
            Images.Add(LoadImageFromResources(local, "WellelinTaskGroup"));
            Images.Add(LoadImageFromResources(local, "WellelinTaskGroupCategory"));
            Images.Add(LoadImageFromResources(local, "WellelinTaskGroupTask"));

            Images.Add(LoadImageFromResources(local, "WellelinPrimaryMenu"));
            Images.Add(LoadImageFromResources(local, "WellelinSubMenu"));
            Images.Add(LoadImageFromResources(local, "WellelinMenuGroup"));
            Images.Add(LoadImageFromResources(local, "WellelinMenuButton"));
            Images.Add(LoadImageFromResources(local, "WellelinMenuCheckBox"));
            Images.Add(LoadImageFromResources(local, "WellelinMenuToggleButton"));

            Images.Add(LoadImageFromResources(local, "WellelinRegularButton"));
            Images.Add(LoadImageFromResources(local, "WellelinCheckBox"));
            Images.Add(LoadImageFromResources(local, "WellelinGroupButton"));
            Images.Add(LoadImageFromResources(local, "WellelinEditBox"));
            Images.Add(LoadImageFromResources(local, "WellelinComboBox"));
            Images.Add(LoadImageFromResources(local, "WellelinDropDown"));
            Images.Add(LoadImageFromResources(local, "WellelinRadioGroup"));

            Images.Add(LoadImageFromResources(local, "WellelinHyperlink"));
            Images.Add(LoadImageFromResources(local, "WellelinLabelControl"));
            Images.Add(LoadImageFromResources(local, "WellelinImageControl"));
            Images.Add(LoadImageFromResources(local, "WellelinGroupBox"));
            Images.Add(LoadImageFromResources(local, "WellelinLayoutContainer"));

            Images.Add(LoadImageFromResources(local, "RemoveControlButton"));
            Images.Add(LoadImageFromResources(local, "ControlUpButton"));
            Images.Add(LoadImageFromResources(local, "ControlDownButton"));
        }

        private void DisposeImages()
        {
            // Each image is disposed and its slot set to null, so a second call skips it. The list
            // keeps its length.
            for (int i = 0; i < Images.Count; i++)
                if (Images[i] != null)
                {
                    Images[i].Dispose();
                    Images[i] = null;
                }
        }

        internal WellelinCustomContextMenu(WellelinView parentView)
        {
            ParentView = parentView;
            // Images must be loaded before CreateFullContextMenu runs, because that method reads
            // Images by index.
            LoadImages();
            CreateFullContextMenu();
        }

        /// <summary>
        /// Disposes the menu before the images its items display. The null check and the reset to
        /// null let Dispose run more than once.
        /// </summary>
        public void Dispose()
        {
            if (CustomContextMenu != null)
            {
                CustomContextMenu.Dispose();
                CustomContextMenu = null;
            }
            DisposeImages();
        }

        private void HideAllItems()
        {
            // Every open starts with all items hidden, so nothing shown for an earlier control
            // stays visible.
            int itemsCount = CustomContextMenu.Items.Count;
            for (int i = 0; i < itemsCount; i++)
            { 
                CustomContextMenu.Items[i].Visible = false;
            }
        }

        internal void ShowMenu(WellelinControl currentControl, System.Drawing.Point Coordinates)
        {
            // When the view has the custom menu turned off, nothing is shown and CurrentControl
            // keeps its earlier value.
            if (!currentControl.ParentWellelinView.EnableCustomContextMenu)
                return;
            CurrentControl = currentControl;
            ShowItemsFor();
            // Coordinates are in currentControl's client space. ContextMenuStrip.Show takes screen
            // coordinates, so they are converted first.
            Point where = CurrentControl.PointToScreen(Coordinates);
            CustomContextMenu.Show(where);
        }

        private void ShowItemsFor()
        {
            // The type checks run in a fixed order and the first match decides. Several cases
            // return early and show no Delete or move items: the view, the columns, TaskFormGroup,
            // PrimaryMenu, RegularButton, a group primary item that already holds a PrimaryItem,
            // and a group's top and bottom item areas.
            HideAllItems();
            if (CurrentControl == null)
                return;
            // Delete and the move items show the trimmed caption in quotes. Without a caption
            // they show their plain text.
            if (CurrentControl.Caption != "" && CurrentControl.Caption != null)
            {
                // The caption is trimmed before quoting, so a caption of " Open " produces Delete
                // "Open".
                CustomContextMenu.Items[32].Text = "Delete \"" + CurrentControl.Caption.Trim() + "\"";
                CustomContextMenu.Items[34].Text = "Move Up \"" + CurrentControl.Caption.Trim() + "\"";
                CustomContextMenu.Items[35].Text = "Move Down \"" + CurrentControl.Caption.Trim() + "\"";
            }
            else
            {
                CustomContextMenu.Items[32].Text = "Delete";
                CustomContextMenu.Items[34].Text = "Move Up";
                CustomContextMenu.Items[35].Text = "Move Down";
            }
            bool deleteNeeded = false;

            // The view itself offers only Add Tab and Add FastCommandButton, which are items 0 and
            // 1.
            if (CurrentControl is WellelinView)
            {
                CustomContextMenu.Items[0].Visible = true;
                CustomContextMenu.Items[1].Visible = true;
                return;
            }
            // Columns offer Add Group and Add TaskGroup (items 6 and 7). A first column also
            // offers Add TaskFormGroup (item 3) while it is empty. Once its first control is a
            // TaskFormGroup, it shows no items at all.
            if (CurrentControl is WellelinFirstColumn || CurrentControl is WellelinSecondColumn)
            {
                if (CurrentControl is WellelinFirstColumn)
                {
                    if (CurrentControl.LeftControls.Count > 0 && CurrentControl.LeftControls[0] is WellelinTaskFormGroup)
                        return;
                    if (CurrentControl.LeftControls.Count == 0)
                        CustomContextMenu.Items[3].Visible = true;
                }
                CustomContextMenu.Items[6].Visible = true;
                CustomContextMenu.Items[7].Visible = true;
                return;
            }
            
            if (CurrentControl is WellelinTaskFormGroup)
            {
                // A TaskFormGroup offers Add TaskFormGroupCategory, the separator and Delete, but
                // no move items.
                CustomContextMenu.Items[4].Visible = true;
                CustomContextMenu.Items[31].Visible = true;
                CustomContextMenu.Items[32].Visible = true;
                return;
            }
            // From here on, each branch that sets deleteNeeded shows its add items and then
            // continues to the Delete and move logic below.
            if (CurrentControl is WellelinTaskFormGroupCategory)
            {
                CustomContextMenu.Items[5].Visible = true;
                deleteNeeded = true;
            }
            else if (CurrentControl is WellelinTaskFormGroupTask)
            {
                CustomContextMenu.Items[6].Visible = true;
                deleteNeeded = true;
            }
            else if (CurrentControl is WellelinGroupPrimaryItem)
            {
                // A group primary item that already holds a PrimaryItem gets an empty menu.
                // Otherwise it offers Add PrimaryMenu (item 11) and Add RegularButton (item 18).
                if ((CurrentControl as WellelinGroupPrimaryItem).PrimaryItem != null)
                    return;
                CustomContextMenu.Items[11].Visible = true;
                CustomContextMenu.Items[18].Visible = true;
                deleteNeeded = true;
            }
            else if (CurrentControl is WellelinGroupBottomItems || CurrentControl is WellelinGroupTopItems || CurrentControl is WellelinGroupBox || CurrentControl is WellelinLayoutContainer)
            {
                // Items 19 to 29 are the add commands from CheckBox through LayoutContainer.
                CustomContextMenu.Items[19].Visible = true;
                CustomContextMenu.Items[20].Visible = true;
                CustomContextMenu.Items[21].Visible = true;
                CustomContextMenu.Items[22].Visible = true;
                CustomContextMenu.Items[23].Visible = true;
                CustomContextMenu.Items[24].Visible = true;
                CustomContextMenu.Items[25].Visible = true;
                CustomContextMenu.Items[26].Visible = true;
                CustomContextMenu.Items[27].Visible = true;
                CustomContextMenu.Items[28].Visible = true;
                CustomContextMenu.Items[29].Visible = true;
                deleteNeeded = true;
                // The top and bottom item areas stop here, without Delete or move items. GroupBox
                // and LayoutContainer continue to them.
                if (CurrentControl is WellelinGroupBottomItems || CurrentControl is WellelinGroupTopItems)
                    return;
            }
            else if (CurrentControl is WellelinTaskGroup)
            {
                CustomContextMenu.Items[8].Visible = true;
                deleteNeeded = true;
            }
            else if (CurrentControl is WellelinTaskGroupCategory)
            {
                CustomContextMenu.Items[9].Visible = true;
                deleteNeeded = true;
            }
            else if (CurrentControl is WellelinPrimaryMenu)
            {
                // A PrimaryMenu offers Add MenuGroup (item 13) and Delete, but no move items.
                CustomContextMenu.Items[13].Visible = true;
                
                CustomContextMenu.Items[31].Visible = true;
                CustomContextMenu.Items[32].Visible = true;
                return;
            }
            else if (CurrentControl is WellelinRegularButton)
            {
                // This check comes before the SubMenu, MenuGroup and list-control checks, so a
                // control matching it never reaches them. It shows only the separator and Delete.
                CustomContextMenu.Items[31].Visible = true;
                CustomContextMenu.Items[32].Visible = true;
                return;
            }
            
            else if (CurrentControl is WellelinSubMenu)
            {
                CustomContextMenu.Items[13].Visible = true;
                deleteNeeded = true;
            }
            else if (CurrentControl is WellelinMenuGroup)
            {
                // A MenuGroup offers Add SubMenu, Add MenuButton, Add MenuCheckBox and Add
                // MenuToggleButton (items 12, 14, 15 and 16).
                CustomContextMenu.Items[12].Visible = true;
                CustomContextMenu.Items[14].Visible = true;
                CustomContextMenu.Items[15].Visible = true;
                CustomContextMenu.Items[16].Visible = true;
                deleteNeeded = true;
            }
            else if (CurrentControl is WellelinComboBox || CurrentControl is WellelinDropDown || CurrentControl is WellelinRadioGroup)
            {
                // ComboBox, DropDown and RadioGroup offer Add Item (item 30), the only add item
                // without an image.
                CustomContextMenu.Items[30].Visible = true;
                deleteNeeded = true;
            }
            // deleteNeeded shows only item 31, the separator above Delete. Delete itself, item 32,
            // is shown for every control that reaches this point, including types that matched no
            // branch above.
            if (deleteNeeded == true)
                CustomContextMenu.Items[31].Visible = true;
            CustomContextMenu.Items[32].Visible = true;
            
            // The move items depend on the control's position in its parent's LeftControls: not
            // first enables Move Up, and not last enables Move Down. For example, index 0 of 3
            // shows only Move Down, and index 2 of 3 shows only Move Up. A parent that is not a
            // WellelinControl leaves both flags false.
            bool existPrev = false;
            bool existFollow = false;
            if (CurrentControl.Parent != null)
            {
                WellelinControl pControl = CurrentControl.Parent as WellelinControl;
                if (pControl != null)
                {
                    int currentIndex = pControl.LeftControls.IndexOf(CurrentControl);
                    if (currentIndex != 0)
                        existPrev = true;
                    if (currentIndex != pControl.LeftControls.Count - 1)
                        existFollow = true;
                }
            }

            // The separator at item 33 appears only when at least one move item does, so a sole
            // child shows neither the separator nor any move item.
            if (existFollow || existPrev)
                CustomContextMenu.Items[33].Visible = true;

            if (existPrev)
                CustomContextMenu.Items[34].Visible = true;

            if (existFollow)
                CustomContextMenu.Items[35].Visible = true;
        }

        /// <summary>
        /// Maps a menu position back to the control type its add item creates, using the layout
        /// from CreateFullContextMenu. Separators (items 2, 10, 17, 31 and 33), Delete (32) and the
        /// move items (34 and 35) return Unknown, and the click handler relies on that to tell add
        /// commands from the others.
        /// </summary>
        private WellelinControlsTypes GetTypeFromClikedIndex(int Index)
        {
            int index = Index;
            switch (index)
            {
                case 0: return WellelinControlsTypes.Tab;
                case 1: return WellelinControlsTypes.FastCommandButton;

                case 3: return WellelinControlsTypes.TaskFormGroup;
                case 4: return WellelinControlsTypes.TaskFormGroupCategory;
                case 5: return WellelinControlsTypes.TaskFormGroupTask;

                case 6: return WellelinControlsTypes.Group;
                case 7: return WellelinControlsTypes.TaskGroup;
                case 8: return WellelinControlsTypes.TaskGroupCategory;
                case 9: return WellelinControlsTypes.TaskGroupTask;

                case 11: return WellelinControlsTypes.PrimaryMenu;
                case 12: return WellelinControlsTypes.SubMenu;
                case 13: return WellelinControlsTypes.MenuGroup;
                case 14: return WellelinControlsTypes.MenuButton;
                case 15: return WellelinControlsTypes.MenuCheckBox;
                case 16: return WellelinControlsTypes.MenuToggleButon;

                case 18: return WellelinControlsTypes.RegularButton;
                case 19: return WellelinControlsTypes.CheckBox;
                case 20: return WellelinControlsTypes.GroupButton;
                case 21: return WellelinControlsTypes.EditBox;
                case 22: return WellelinControlsTypes.ComboBox;
                case 23: return WellelinControlsTypes.DropDown;
                case 24: return WellelinControlsTypes.RadioGroup;

                case 25: return WellelinControlsTypes.Hyperlink;
                case 26: return WellelinControlsTypes.LabelControl;
                case 27: return WellelinControlsTypes.ImageControl;
                case 28: return WellelinControlsTypes.GroupBox;
                case 29: return WellelinControlsTypes.LayoutContainer;

                case 30: return WellelinControlsTypes.Item;                
            }
            return WellelinControlsTypes.Unknown;
        }
        
        private void CustomContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The clicked item's position in Items selects the action. An add item calls
            // CurrentControl.AddControl with the mapped type, the fixed value -555 and
            // CurrentControl.ID. Positions 32, 34 and 35 remove, move up or move down
            // CurrentControl. Clicks on any other position do nothing.
            int Index = CustomContextMenu.Items.IndexOf(e.ClickedItem);
            if (GetTypeFromClikedIndex(Index) != WellelinControlsTypes.Unknown)
            {
                CurrentControl.AddControl(GetTypeFromClikedIndex(Index), -555, CurrentControl.ID);
            }
            else if (Index == 32)
            {
                CurrentControl.WellelinControlRemove();
            }
            else if (Index == 34)
            {
                CurrentControl.WellelinControlUp();
            }
            else if (Index == 35)
            {
                CurrentControl.WellelinControlDown();
            }
        }

        private void CreateFullContextMenu()
        {
            // Builds every item once, in the order the index numbers elsewhere rely on;
            // ShowItemsFor sets visibility later. Because the separators take positions 2, 10, 17,
            // 31 and 33, image and item indices differ: Images[2] goes on item 3, and Images[27]
            // goes on Delete at item 32.
            CustomContextMenu = new ContextMenuStrip();
            CustomContextMenu.Items.Add("Add Tab", Images[0]);
            CustomContextMenu.Items.Add("Add FastCommandButton", Images[1]);

            CustomContextMenu.Items.Add(new ToolStripSeparator());
            CustomContextMenu.Items.Add("Add TaskFormGroup", Images[2]);
            CustomContextMenu.Items.Add("Add TaskFormGroupCategory", Images[3]);
            CustomContextMenu.Items.Add("Add TaskFormGroupTask", Images[4]);

            CustomContextMenu.Items.Add("Add Group", Images[5]);
            CustomContextMenu.Items.Add("Add TaskGroup", Images[6]);
            CustomContextMenu.Items.Add("Add TaskGroupCategory", Images[7]);
            CustomContextMenu.Items.Add("Add TaskGroupTask", Images[8]);

            CustomContextMenu.Items.Add(new ToolStripSeparator());
            CustomContextMenu.Items.Add("Add PrimaryMenu", Images[9]);
            CustomContextMenu.Items.Add("Add SubMenu", Images[10]);
            CustomContextMenu.Items.Add("Add MenuGroup", Images[11]);
            CustomContextMenu.Items.Add("Add MenuButton", Images[12]);
            CustomContextMenu.Items.Add("Add MenuCheckBox", Images[13]);
            CustomContextMenu.Items.Add("Add MenuToggleButton", Images[14]);

            CustomContextMenu.Items.Add(new ToolStripSeparator());
            CustomContextMenu.Items.Add("Add RegularButton", Images[15]);
            CustomContextMenu.Items.Add("Add CheckBox", Images[16]);
            CustomContextMenu.Items.Add("Add GroupButton", Images[17]);
            CustomContextMenu.Items.Add("Add EditBox", Images[18]);
            CustomContextMenu.Items.Add("Add ComboBox", Images[19]);
            CustomContextMenu.Items.Add("Add DropDown", Images[20]);
            CustomContextMenu.Items.Add("Add RadioGroup", Images[21]);

            CustomContextMenu.Items.Add("Add Hyperlink", Images[22]);
            CustomContextMenu.Items.Add("Add LabelControl", Images[23]);
            CustomContextMenu.Items.Add("Add ImageControl", Images[24]);
            CustomContextMenu.Items.Add("Add GroupBox", Images[25]);
            CustomContextMenu.Items.Add("Add LayoutContainer", Images[26]);
            // Item 30 has no image, which is why Images has three fewer entries than there are
            // non-separator items.
            CustomContextMenu.Items.Add("Add Item");

            CustomContextMenu.Items.Add(new ToolStripSeparator());

            CustomContextMenu.Items.Add("Delete", Images[27]);
            CustomContextMenu.Items.Add(new ToolStripSeparator());
            CustomContextMenu.Items.Add("Move Up", Images[28]);
            CustomContextMenu.Items.Add("Move Down", Images[29]);
            // The handler is attached once here, so every click on any item goes through
            // CustomContextMenu_ItemClicked.
            CustomContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(CustomContextMenu_ItemClicked);
        }
    }
}
