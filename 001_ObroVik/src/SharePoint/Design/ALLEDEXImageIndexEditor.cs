using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.SharePoint.Design {
    /// <summary>
    /// Paints the image an index points at, taken from the image list of the edited tooltip or
    /// ribbon component (the list ALLEDEXAdvancedImageIndexConverter offers and clamps to).
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXImageIndexEditor : UITypeEditor {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
            return context != null && context.Instance != null;
        }

        public override void PaintValue(PaintValueEventArgs e) {
            ImageList imgL = null;
            if (e.Context != null) {
                if (e.Context.Instance is ALLEDEXToolTip) {
                    imgL = (e.Context.Instance as ALLEDEXToolTip).ImageList;
                } else if (e.Context.Instance is IADXSPRibbonComponent) {
                    imgL = (e.Context.Instance as IADXSPRibbonComponent).ImageList;
                }
            }
            if (imgL != null && e.Value is int && (int)e.Value >= 0 && (int)e.Value < imgL.Images.Count) {
                e.Graphics.DrawImage(imgL.Images[(int)e.Value], e.Bounds);
            }
        }
    }
}
