using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DesignerHost;
using ObroVik.SharePoint;
using Xunit;

// Mono's Windows Forms takes one window test at a time: the test classes that open the designer
// host's form must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Jobs D7 (built-in ribbon catalogue) and D8 (property-grid converters and editors), played in the
// designer host example's property grid: the component is selected in the form, and each converter
// or editor is the one the grid gets, with the grid's own item as the context.
public class PropertyGridConverterTests : IDisposable
{
    private readonly System.Collections.Generic.Dictionary<string, object> savedSettings = ObroVik.SharePoint.Design.Tests.DesignerJobTests.SaveSettings();
    private readonly DesignerForm form = new DesignerForm();
    private readonly IDesignerHost host;

    public PropertyGridConverterTests()
    {
        host = (IDesignerHost)form.Surface.GetService(typeof(IDesignerHost));
        form.Show();
        Application.DoEvents();
    }

    public void Dispose()
    {
        form.Close();
        form.Dispose();
        form.Surface.Dispose();
        System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(form.Project.FullName), true);
        ObroVik.SharePoint.Design.Tests.DesignerJobTests.RestoreSettings(savedSettings);
    }

    private T Component<T>(string id) where T : ALLEDEXRibbonCustomControl
    {
        return host.Container.Components.OfType<T>().First(c => c.AsRibbon.Id == id);
    }

    /// <summary>Selects the component as the user does and gives the grid's item for the property.</summary>
    private GridItem Select(IComponent component, string property)
    {
        ((ISelectionService)host.GetService(typeof(ISelectionService))).SetSelectedComponents(new[] { component });
        Application.DoEvents();
        GridItem root = form.Grid.SelectedGridItem;
        while (root.Parent != null)
            root = root.Parent;
        return root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).First(i => i.Label == property);
    }

    private static string[] Listed(GridItem item)
    {
        TypeConverter converter = item.PropertyDescriptor.Converter;
        ITypeDescriptorContext context = (ITypeDescriptorContext)item;
        return converter.GetStandardValues(context).Cast<object>().Select(v => converter.ConvertToString(context, v)).ToArray();
    }

    private static string Shown(GridItem item)
    {
        return item.PropertyDescriptor.Converter.ConvertToString((ITypeDescriptorContext)item, item.Value);
    }

    /// <summary>Sets a value typed in the grid: through the property's converter, as the grid does.</summary>
    private static void Type(GridItem item, string text)
    {
        item.PropertyDescriptor.SetValue(((ITypeDescriptorContext)item).Instance, item.PropertyDescriptor.Converter.ConvertFromString((ITypeDescriptorContext)item, text));
    }

    /// <summary>
    /// Opens the grid's editor of the item as its drop-down button does; the editor service records
    /// the dropped control and lets the test pick in it. The new value is set as the grid sets it.
    /// </summary>
    private static Control Drop(GridItem item, Action<Control> pick)
    {
        DropDownService service = new DropDownService((IServiceProvider)item, pick);
        UITypeEditor editor = (UITypeEditor)item.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
        Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle((ITypeDescriptorContext)item));
        object value = editor.EditValue((ITypeDescriptorContext)item, service, item.Value);
        if (!Equals(value, item.Value))
            item.PropertyDescriptor.SetValue(((ITypeDescriptorContext)item).Instance, value);
        return service.Dropped;
    }

    private class DropDownService : IServiceProvider, IWindowsFormsEditorService
    {
        private readonly IServiceProvider grid;
        private readonly Action<Control> pick;
        public Control Dropped;

        public DropDownService(IServiceProvider grid, Action<Control> pick) { this.grid = grid; this.pick = pick; }
        public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : grid.GetService(serviceType); }
        public void DropDownControl(Control control) { Dropped = control; pick(control); }
        public void CloseDropDown() { }
        public DialogResult ShowDialog(Form dialog) { return DialogResult.Cancel; }
    }

    private static string[] Texts(ListBox list)
    {
        return list.Items.Cast<object>().Select(list.GetItemText).ToArray();
    }

    [Fact]
    public void D8_RibbonsShowAndTakeFlags_AnUnknownNameAddsNone()
    {
        ALLEDEXRibbonButton button = Component<ALLEDEXRibbonButton>("Btn1");
        GridItem ribbons = Select(button, "Ribbons");
        Type(ribbons, "ListView;EditForm");
        Assert.Equal(ALLEDEXRibbons.ListView | ALLEDEXRibbons.EditForm, button.Ribbons);
        Assert.Equal("ListView;EditForm", Shown(Select(button, "Ribbons")));
        // As the converter says: a name it doesn't know adds no flag.
        Type(Select(button, "Ribbons"), "DisplayForm;Bogus");
        Assert.Equal(ALLEDEXRibbons.DisplayForm, button.Ribbons);
        // The editor's drop-down: one check box per location; the user checks ListView too.
        CheckedListBox boxes = (CheckedListBox)Drop(Select(button, "Ribbons"), c => ((CheckedListBox)c).SetItemChecked(0, true));
        Assert.Equal(new object[] { ALLEDEXRibbons.DisplayForm }, boxes.Items.Cast<object>().Where((f, i) => i > 0 && boxes.GetItemChecked(i)).ToArray());
        Assert.Equal(ALLEDEXRibbons.ListView | ALLEDEXRibbons.DisplayForm, button.Ribbons);
    }

    [Fact]
    public void D8_DisplayModeListsOnlyTheModesOfTheControlType()
    {
        Assert.Equal(new[] { "Image16Only", "Image16AndCaption", "Image32AndCaption" }, Listed(Select(Component<ALLEDEXRibbonToggleButton>("Tgl1"), "DisplayMode")));
        Assert.Equal(new[] { "Image16AndCaption" }, Listed(Select(Component<ALLEDEXRibbonComboBox>("Cmb1"), "DisplayMode")));
        // In a menu section the section's mode governs: nothing to pick, and its mode (CaptionOnly)
        // is not one a button has.
        GridItem pdf = Select(Component<ALLEDEXRibbonButton>("Pdf"), "DisplayMode");
        Assert.Empty(Listed(pdf));
        Assert.Equal("(Not Supported)", Shown(pdf));
    }

    [Fact]
    public void D8_ImageIndexListsTheModuleImagesAndIsClamped()
    {
        ALLEDEXRibbonButton button = Component<ALLEDEXRibbonButton>("Btn1");
        GridItem image = Select(button, "Image");
        Assert.Equal(new[] { "0", "1", "2", "(none)" }, Listed(image));
        Type(image, "7");
        Assert.Equal(2, button.Image);
        Type(Select(button, "Image"), "(none)");
        Assert.Equal(-1, button.Image);
        // The editor paints the image the index points at.
        image = Select(button, "Image");
        UITypeEditor editor = (UITypeEditor)image.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
        Assert.True(editor.GetPaintValueSupported((ITypeDescriptorContext)image));
        using (Bitmap bitmap = new Bitmap(16, 16))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            editor.PaintValue(new PaintValueEventArgs((ITypeDescriptorContext)image, 1, graphics, new Rectangle(0, 0, 16, 16)));
            Assert.Contains(Enumerable.Range(0, 256).Select(p => bitmap.GetPixel(p % 16, p / 16).A), a => a != 0);
        }
    }

    [Fact]
    public void D7_BuiltInIdsAndTemplateAliasesListTheCatalogueEntries()
    {
        string[] shown = null;
        ALLEDEXRibbonTab tab = Component<ALLEDEXRibbonTab>("Tab1");
        Drop(Select(tab, "IdMsp"), c => { ListBox l = (ListBox)c; shown = Texts(l); l.SelectedItem = "ListItem"; });
        Assert.Equal(new[] { "", "ListItem", "List", "Library" }, shown);
        Assert.Equal("ListItem", tab.IdMsp);
        ALLEDEXRibbonGroup group = Component<ALLEDEXRibbonGroup>("Grp1");
        Drop(Select(group, "IdMsp"), c => { ListBox l = (ListBox)c; shown = Texts(l); l.SelectedItem = "ListItem.Manage"; });
        Assert.Equal(new[] { "", "ListItem.New", "ListItem.Manage" }, shown);
        // A button is offered the group's built-in buttons, not its toggle button.
        ALLEDEXRibbonButton button = Component<ALLEDEXRibbonButton>("Btn1");
        Drop(Select(button, "IdMsp"), c => shown = Texts((ListBox)c));
        Assert.Equal(new[] { "", "ListItem.Manage.ViewProperties", "ListItem.Manage.EditProperties", "ListItem.Manage.Delete" }, shown);
        // The group's template layout (Flexible2, LargeMedium) gives o1 as Large and o2 as Medium.
        Assert.Equal(new[] { "o1", "o2" }, Listed(Select(button, "DisplayModeMsp")));
        // A contextual group is offered the catalogue's contextual groups.
        Drop(Select(Component<ALLEDEXRibbonContextualGroup>("Ctx1"), "IdMsp"), c => shown = Texts((ListBox)c));
        Assert.Equal(new[] { "", "ListContextualGroup" }, shown);
    }

    [Fact]
    public void D8_ReferencesListOnlyFittingControls()
    {
        // The user adds a menu section with a visible and a hidden button to the combo box, and a
        // label and a spinner with two units to the group.
        ALLEDEXRibbonComboBox combo = Component<ALLEDEXRibbonComboBox>("Cmb1");
        ALLEDEXRibbonMenuSection section = (ALLEDEXRibbonMenuSection)host.CreateComponent(typeof(ALLEDEXRibbonMenuSection), "section");
        ALLEDEXRibbonButton shown = (ALLEDEXRibbonButton)host.CreateComponent(typeof(ALLEDEXRibbonButton), "shown");
        ALLEDEXRibbonButton hidden = (ALLEDEXRibbonButton)host.CreateComponent(typeof(ALLEDEXRibbonButton), "hidden");
        hidden.Visible = false;
        combo.Controls.Add(section);
        section.Controls.Add(shown);
        section.Controls.Add(hidden);
        ALLEDEXRibbonGroup group = Component<ALLEDEXRibbonGroup>("Grp2");
        ALLEDEXRibbonLabel label = (ALLEDEXRibbonLabel)host.CreateComponent(typeof(ALLEDEXRibbonLabel), "label");
        ALLEDEXRibbonSpinner spinner = (ALLEDEXRibbonSpinner)host.CreateComponent(typeof(ALLEDEXRibbonSpinner), "spinner");
        ALLEDEXRibbonSpinnerUnit cm = (ALLEDEXRibbonSpinnerUnit)host.CreateComponent(typeof(ALLEDEXRibbonSpinnerUnit), "cm");
        ALLEDEXRibbonSpinnerUnit inch = (ALLEDEXRibbonSpinnerUnit)host.CreateComponent(typeof(ALLEDEXRibbonSpinnerUnit), "inch");
        group.Controls.Add(label);
        group.Controls.Add(spinner);
        spinner.Controls.Add(cm);
        spinner.Controls.Add(inch);

        string[] listed = null;
        Drop(Select(combo, "SelectedItem"), c => { ListBox l = (ListBox)c; listed = Texts(l); l.SelectedIndex = 1; });
        Assert.Equal(new[] { "(none)", "shown" }, listed);
        Assert.Same(shown, combo.SelectedItem);
        Assert.Equal(new[] { "(none)", "aLLEDEXRibbonComboBox1", "aLLEDEXRibbonTextBox1", "spinner" }, Listed(Select(label, "LabeledControl")));
        Assert.Equal(new[] { "(none)", "cm", "inch" }, Listed(Select(spinner, "DefaultUnit")));
        // A unit's abbreviations show as one line.
        cm.Abbreviations.Clear();
        cm.Abbreviations.Add("cm");
        cm.Abbreviations.Add("centimeter");
        Assert.Equal("cm;centimeter", Shown(Select(cm, "Abbreviations")));
    }

    [Fact]
    public void D8_APickedRegistrationIdEntryKeepsItsIdAndATypedIdStaysAsTyped()
    {
        var converter = new ObroVik.SharePoint.Design.ALLEDEXRegistrationIdConverter();
        Assert.Equal("101", converter.ConvertFrom("GenericLibrary = 101"));
        Assert.Equal("0x010101", converter.ConvertFrom("Form = 0x010101"));
        Assert.Equal("0x0100ABCD", converter.ConvertFrom("0x0100ABCD"));
    }

    [Fact]
    public void D8_ItemTypeEditorListsListsAndContentTypes()
    {
        ALLEDEXRibbonTab tab = Component<ALLEDEXRibbonTab>("Tab1");
        TreeView tree = (TreeView)Drop(Select(tab, "ItemType"), c =>
        {
            TreeView t = (TreeView)c;
            t.SelectedNode = t.Nodes.Find("GenericLibrary", true)[0];
            // The user presses Enter on the node.
            typeof(Control).GetMethod("OnPreviewKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t, new object[] { new PreviewKeyDownEventArgs(Keys.Enter) });
        });
        Assert.Contains("Lists", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Contains("List Content Types", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal("GenericLibrary", tab.ItemType);
    }
}
