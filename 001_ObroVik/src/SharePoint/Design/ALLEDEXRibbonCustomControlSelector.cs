using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.SharePoint.Design {
    /// <summary>
    /// Drop-down editor for a control reference such as the combo box's SelectedItem: lists the
    /// controls that the property's own converter (ALLEDEXSelectedItemConverter) allows, by name,
    /// plus "(none)" to clear the reference.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXRibbonCustomControlSelector : UITypeEditor {
        private IWindowsFormsEditorService edSvc = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if (context != null && context.Instance != null && context.PropertyDescriptor != null && provider != null) {
                try {
                    this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    if (this.edSvc != null) {
                        TypeConverter converter = context.PropertyDescriptor.Converter;
                        using (ListBox list = new ListBox()) {
                            list.BorderStyle = BorderStyle.None;
                            list.FormattingEnabled = true;
                            list.Format += delegate(object sender, ListControlConvertEventArgs e) {
                                e.Value = converter.ConvertToString(context, e.ListItem as ALLEDEXRibbonCustomControl);
                            };
                            foreach (object item in converter.GetStandardValues(context)) {
                                list.Items.Add(item ?? "(none)");
                            }
                            if (value != null) list.SelectedItem = value;
                            list.Height = list.ItemHeight * Math.Min(list.Items.Count + 1, 15);
                            list.Click += delegate(object sender, EventArgs e) { this.edSvc.CloseDropDown(); };
                            this.edSvc.DropDownControl(list);
                            if (list.SelectedItem != null) {
                                value = list.SelectedItem is ALLEDEXRibbonCustomControl ? list.SelectedItem : null;
                            }
                        }
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }
    }
}
