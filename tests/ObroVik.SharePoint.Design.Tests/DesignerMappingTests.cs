using System;
using System.Windows.Forms;
using ObroVik.Design;
using ObroVik.Design.WellelinDesigner;
using Xunit;

public class DesignerMappingTests
{
    [Fact]
    public void ModelTypeNamesMapToViewControlTypesAndBack()
    {
        Assert.Equal(WellelinControlsTypes.RibbonTabFlyoutAnchor, PresentationLayer.GetViewControlType("ALLEDEXRibbonFlyoutAnchor"));
        Assert.Equal(WellelinControlsTypes.Unknown, PresentationLayer.GetViewControlType("ALLEDEXRibbonNoSuchControl"));
        Assert.Equal("ObroVik.SharePoint.ALLEDEXRibbonSplitButton", PresentationLayer.GetModelTypeName(WellelinControlsTypes.RibbonTabSplitButton));
    }

    [Fact]
    public void EveryRibbonTabControlTypeHasAClassBuiltFromTheView()
    {
        foreach (WellelinControlsTypes controlType in Enum.GetValues(typeof(WellelinControlsTypes)))
        {
            if (!controlType.ToString().StartsWith("RibbonTab"))
                continue;
            Type type = WellelinService.GetTypeFromControlType(controlType);
            Assert.True(type != null, controlType.ToString());
            Assert.NotNull(type.GetConstructor(new Type[] { typeof(RibbonTabView) }));
        }
    }

    [Fact]
    public void OldKindNamesFindTheirClassesAndAddMethods()
    {
        Assert.Equal(typeof(WellelinMenuToggleButton), WellelinService.GetTypeFromControlType(WellelinControlsTypes.MenuToggleButon));
        Assert.Equal(typeof(CommandBarComboBox), WellelinService.GetTypeFromControlType(WellelinControlsTypes.CommandBarDropDown));
        Assert.Equal("AddWellelinMenuGroup", WellelinService.GetAddStringFromEnum(WellelinControlsTypes.MenuGroup));
        Assert.Equal("AddRibbonQATSeparator", WellelinService.GetAddStringFromEnum(WellelinControlsTypes.RibbonQATSeparator));
    }

    [Fact]
    public void ControlInfoTakesOnlyListedTypesAndCollectionItemsKeyThemselves()
    {
        ControlInfo group = new ControlInfo("ALLEDEXRibbonGroup", 7, 0, "ALLEDEXRibbonButton;ALLEDEXRibbonLabel", "Controls", true);
        Assert.True(group.IsTypeSupported("ALLEDEXRibbonLabel"));
        Assert.False(group.IsTypeSupported("ALLEDEXRibbonGroup"));
        Assert.False(new ControlInfo("ALLEDEXRibbonTab", 8, 0, string.Empty, "Controls", false).IsTypeSupported("ALLEDEXRibbonGroup"));

        ControlInfo item = new ControlInfo("Items", true, 0, null, false);
        Assert.Equal(item.GetHashCode(), item.Id);
    }

    [Fact]
    public void SelectingAMenuItemWithoutAParentNamesTheItemItself()
    {
        RibbonMenuView view = new RibbonMenuView();
        RibbonMenuItem item = new RibbonMenuItem(view);
        WellelinBeforeSelectedChangedEventArgs args = null;
        view.WellelinBeforeSelectedChanged += (sender, e) => args = e;
        view.SelectedControl = item;
        Assert.Equal(item.ID, args.ControlID);
        Assert.Equal(-1, args.ItemIndex);
    }

    [Fact]
    public void AMoveThatAHandlerCancelsLeavesTheControlUnderItsParent()
    {
        ContextMenuView view = new ContextMenuView();
        CommandBarButton button = new CommandBarButton(view);
        CommandBarPopup popup = new CommandBarPopup(view);
        foreach (WellelinControl control in new WellelinControl[] { button, popup })
        {
            control.Parent = view.MainItems;
            view.MainItems.LeftControls.Add(control);
        }
        view.WellelinBeforeControlChangedPosition += (sender, e) => e.Cancel = true;
        button.WellelinChangeControlPosition(popup.ControlsList, System.Drawing.Point.Empty, 0);
        Assert.Same(view.MainItems, button.Parent);
        Assert.Contains(button, view.MainItems.LeftControls);
    }

    // Runs under xvfb-run: the drawn tab is a WinForms control.
    [Fact]
    public void PresentationLayerPlacesModelControlsInTheDrawnTab()
    {
        Panel host = new Panel();
        host.Size = new System.Drawing.Size(800, 200);
        PresentationLayer layer = new PresentationLayer(null, host);
        layer.CreateView();
        layer.AddControlView("ALLEDEXRibbonTab", 1);
        layer.AddControlView("ALLEDEXRibbonGroup", 2);
        layer.AddControlView("ALLEDEXRibbonButton", 3);
        layer.AddControlView("ALLEDEXRibbonFlyoutAnchor", 4);
        layer.BeginUpdateView(1);
        layer.SetParentControlView(1, 2, -1, "Controls");
        layer.SetParentControlView(2, 3, -1, "Controls");
        layer.SetParentControlView(2, 4, -1, "Controls");
        layer.EndUpdateView(1);
        layer.UpdateControlPropertyView(3, "Caption", "Hello");

        Assert.Same(layer.View, layer.View.GetControlByID(2).Parent);
        Assert.IsType<RibbonTabButton>(layer.View.GetControlByID(3));
        Assert.IsType<RibbonTabFlyoutAnchor>(layer.View.GetControlByID(4));
        Assert.Equal("Hello", layer.View.GetControlByID(3).Caption);
    }
}
