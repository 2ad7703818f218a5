using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.SharePoint.Design {
    /// <summary>
    /// Drop-down editor for the Ribbons flags: one check box per ribbon location; the checked
    /// ones are combined into the new value when the drop-down closes.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXRibbonsEditor : UITypeEditor {
        private static readonly ALLEDEXRibbons[] flags = new ALLEDEXRibbons[] {
            ALLEDEXRibbons.ListView, ALLEDEXRibbons.NewForm, ALLEDEXRibbons.EditForm, ALLEDEXRibbons.DisplayForm };

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if (context != null && context.Instance != null && provider != null) {
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null && value is ALLEDEXRibbons) {
                    ALLEDEXRibbons r = (ALLEDEXRibbons)value;
                    using (CheckedListBox list = new CheckedListBox()) {
                        list.BorderStyle = BorderStyle.None;
                        list.CheckOnClick = true;
                        foreach (ALLEDEXRibbons flag in flags) {
                            list.Items.Add(flag, (r & flag) == flag);
                        }
                        list.Height = list.ItemHeight * (flags.Length + 1);
                        edSvc.DropDownControl(list);
                        ALLEDEXRibbons ret = ALLEDEXRibbons.None;
                        foreach (ALLEDEXRibbons flag in list.CheckedItems) {
                            ret |= flag;
                        }
                        value = ret;
                    }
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
