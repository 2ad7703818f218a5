using System.Collections.Generic;
using System.Reflection;
using ObroVik.SharePoint;
using ObroVik.SharePoint.Design;
using Xunit;

// The property-grid converters' rules that need no designer host (job D8) and the embedded
// built-in catalogue (job D7).
public class PropertyGridConverterTests
{
    [Fact]
    public void RibbonsConvertorParsesFlagNamesAndIgnoresUnknownOnes()
    {
        ALLEDEXRibbonsConvertor converter = new ALLEDEXRibbonsConvertor();
        Assert.Equal(ALLEDEXRibbons.ListView | ALLEDEXRibbons.EditForm, converter.ConvertFrom(null, null, "ListView;EditForm"));
        // As the converter says: an unknown name adds no flag.
        Assert.Equal(ALLEDEXRibbons.DisplayForm, converter.ConvertFrom(null, null, " displayform;bogus"));
    }

    [Fact]
    public void UnitAbbreviationsShowAsOneLine()
    {
        ALLEDEXRibbonSpinnerUnit unit = new ALLEDEXRibbonSpinnerUnit();
        ALLEDEXUnitAbbreviationCollectionConverter converter = new ALLEDEXUnitAbbreviationCollectionConverter();
        Assert.Equal("(None)", converter.ConvertToString(unit.Abbreviations));
        unit.Abbreviations.Add("cm");
        unit.Abbreviations.Add("centimeter");
        Assert.Equal("cm;centimeter", converter.ConvertToString(unit.Abbreviations));
    }

    [Fact]
    public void EmbeddedCatalogueGivesTabsGroupsTemplatesAndControls()
    {
        SPModuleDesigner designer = new SPModuleDesigner();
        typeof(SPModuleDesigner).GetMethod("LoadMOSSRibbonUI", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(designer, null);
        System.GC.SuppressFinalize(designer);
        // Ids are kept without their "Ribbon." prefix.
        SPModuleDesigner.RibbonTabUIData library = designer.CMDUITabs.Find(t => t.Id == "Library");
        Assert.True(library.IsContextual);
        Assert.Equal("ListContextualGroup", library.ContextId);
        SPModuleDesigner.RibbonTabUIData list = designer.CMDUITabs.Find(t => t.Id == "ListItem");
        SPModuleDesigner.RibbonGroupUIData manage = list.Groups.Find(g => g.Id == "ListItem.Manage");
        Assert.Contains(manage.Controls, c => c.Id == "ListItem.Manage.CheckOut" && c.XmlType == "ToggleButton");
        // Nested controls (flyout menu > section > button) are kept under their parent.
        SPModuleDesigner.RibbonControlUIData flyout = list.Groups.Find(g => g.Id == "ListItem.New").Controls[0];
        Assert.Equal("ListItem.New.NewListItem.Menu.Section.NewItem", flyout.Controls[0].Controls[0].Id);
    }
}
