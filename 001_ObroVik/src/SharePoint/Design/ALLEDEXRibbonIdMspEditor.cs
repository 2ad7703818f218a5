using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.SharePoint.Design {
    /// <summary>
    /// Drop-down editor for IdMsp: lists the built-in ids that ALLEDEXIdMspConverter finds in the
    /// catalogue for the edited component. Dismissing the list without a choice keeps the old id.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXRibbonIdMspEditor : UITypeEditor {
        private IWindowsFormsEditorService edSvc = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if (context != null && context.Instance != null && provider != null) {
                try {
                    this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    if (this.edSvc != null) {
                        using (ListBox list = new ListBox()) {
                            list.BorderStyle = BorderStyle.None;
                            list.Items.Add(string.Empty);
                            foreach (string id in this.GetIds(context)) {
                                list.Items.Add(id);
                            }
                            list.SelectedItem = value ?? string.Empty;
                            list.Height = list.ItemHeight * Math.Min(list.Items.Count + 1, 15);
                            list.Click += delegate(object sender, EventArgs e) { this.edSvc.CloseDropDown(); };
                            this.edSvc.DropDownControl(list);
                            if (list.SelectedItem != null) {
                                // The empty entry clears the id, as ALLEDEXIdMspConverter does for "".
                                value = (string)list.SelectedItem == string.Empty ? null : list.SelectedItem;
                            }
                        }
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return value;
        }

        /// <summary>
        /// A contextual group is offered the ContextIds of the catalogue's contextual tabs, each
        /// once; every other component gets the ids ALLEDEXIdMspConverter lists for it.
        /// </summary>
        private ICollection GetIds(ITypeDescriptorContext context) {
            if (context.Instance is ALLEDEXRibbonContextualGroup) {
                List<string> ids = new List<string>();
                IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
                SPModuleDesigner designer = host == null ? null : host.GetDesigner(host.RootComponent) as SPModuleDesigner;
                if (designer != null && designer.CMDUITabs != null) {
                    foreach (SPModuleDesigner.RibbonTabUIData tab in designer.CMDUITabs) {
                        if (tab.IsContextual && !ids.Contains(tab.ContextId)) {
                            ids.Add(tab.ContextId);
                        }
                    }
                }
                return ids;
            }
            return new ALLEDEXIdMspConverter().GetStandardValues(context);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }
    }
}
