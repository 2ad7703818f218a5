/*
 * Draws a thin, fixed-size strip of the quick access toolbar from an embedded bitmap. Its width is
 * one DPI-scaled pixel and its height is the bitmap's height. Both the size calculation and
 * painting load the bitmap from the assembly manifest each time and dispose it afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Xml.Schema;
using ObroVik.Design;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonQATEmpty : WellelinControl {
        #region RibbonQATEmpty
        /// <summary> 
        /// RibbonQATEmpty class constructor. 
        /// </summary>
        public RibbonQATEmpty(RibbonQATView ParentView) {
            this.ParentRibbonQATView = ParentView;
            // This one-pixel minimum lasts until SetControlMinimumSize replaces the height with
            // the scaled bitmap height.
            this.MinimumSize = new Size(base.GetSizeFromDpiInt(1), base.GetSizeFromDpiInt(1));
            base.HelperTextAllowed = false;
            base.IsMouseOverInvalidate = false;
            base.EnabledStateAllowed = false;
            // Hover repaint, helper text, enabled-state handling and expanding are all switched
            // off.
            ExpandAllowed = false;
        }
        #endregion

        #region SetControlMinimumSize
        /// <summary>
        /// Sets minimum size of the RibbonQATEmpty.
        /// </summary>
        internal override void SetControlMinimumSize() {
            System.Reflection.Assembly myAssembly = null;
            Stream myStream = null;
            String resourceName = "";
            myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            resourceName = "ObroVik.Design.resources.QAT.right-background.bmp";
            // If the named resource is absent, the stream is null and the Bitmap constructor
            // throws.
            myStream = myAssembly.GetManifestResourceStream(resourceName);
            Bitmap newImage = new Bitmap(myStream);
            // Only the bitmap's height is used; the width stays one scaled pixel.
            this.MinimumSize = new Size(base.GetSizeFromDpiInt(1), base.GetSizeFromDpiInt(newImage.Height));
            newImage.Dispose();
            myStream.Dispose();
        }
        #endregion

        #region SetControlSize
        /// <summary>
        /// Sets new control size depend on new minimum size.
        /// </summary>
        internal override void SetControlSize() {
            // The size always equals the minimum size; parent width plays no part.
            this.Size = this.MinimumSize;
        }
        #endregion

        #region OnPaint
        /// <summary>
        /// This is base class onpaint realization.
        /// </summary>
        /// <param name="e">
        /// This is PaintEventArgs object.
        /// </param>
        protected override void OnPaint(PaintEventArgs e) {
            System.Reflection.Assembly myAssembly = null;
            Stream myStream = null;
            String resourceName = "";
            myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            resourceName = "ObroVik.Design.resources.QAT.right-background.bmp";
            myStream = myAssembly.GetManifestResourceStream(resourceName);
            Bitmap newImage = new Bitmap(myStream);
            // Magenta pixels are made transparent before drawing, so they let the background show.
            newImage.MakeTransparent(Color.Magenta);
            // The bitmap is stretched over DisplayRectangle, and only while EnabledState is true;
            // otherwise nothing is drawn.
            if (this.EnabledState)
                e.Graphics.DrawImage(newImage, this.DisplayRectangle);
            newImage.Dispose();
            myStream.Dispose();
        }
        #endregion
    }
}
