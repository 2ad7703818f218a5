/*
 * Shared helpers of the drawn designers: text measuring for wrapped captions, grayed images for
 * disabled controls, walks up the control tree by parent type, layout extents, and the mapping from
 * WellelinControlsTypes to the control classes and their Add methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    [ComVisible(false)]
    internal static class WellelinService
    {
        private const string DataFormatPrefix = "ObroVik.Design.WellelinDesigner.";

        /// <summary>
        /// Text and background colour of a disabled control.
        /// </summary>
        internal static Color NotEnabledColor
        {
            get { return Color.FromArgb(141, 141, 141); }
        }

        #region Text

        /// <summary>
        /// The size of the text wrapped into the fewest lines that fit the height: the width grows
        /// from the longest word until the wrapped text is no higher than height.
        /// </summary>
        internal static SizeF GetStringSizeByHeight(Graphics g, string text, Font font, int height, StringFormat format)
        {
            if (string.IsNullOrEmpty(text))
                return g.MeasureString(" ", font, int.MaxValue, format);

            // The narrowest width (between the longest word and the whole text on one line) whose
            // wrapped text fits the height.
            int low = Math.Max(1, GetMaxWordLength(text, g, font));
            int high = Math.Max(low, (int)Math.Ceiling(g.MeasureString(text, font, int.MaxValue, format).Width));
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (g.MeasureString(text, font, middle, format).Height > height)
                    low = middle + 1;
                else
                    high = middle;
            }
            return g.MeasureString(text, font, low, format);
        }

        /// <summary>
        /// As GetStringSizeByHeight, with room for a drop-down arrow of arrowWidth after the last
        /// line.
        /// </summary>
        internal static SizeF GetStringSizeByHeightWithArrow(Graphics g, string text, Font font, int height, StringFormat format, int arrowWidth)
        {
            SizeF size = GetStringSizeByHeight(g, text, font, height, format);
            string[] lines = (text ?? string.Empty).Split(' ');
            SizeF lastWord = g.MeasureString(lines[lines.Length - 1], font, int.MaxValue, format);
            if (lastWord.Width + arrowWidth > size.Width)
                size.Width = lastWord.Width + arrowWidth;
            return size;
        }

        /// <summary>
        /// Width in pixels of the widest word of the text (0 for none).
        /// </summary>
        internal static int GetMaxWordLength(string text, Graphics g, Font font)
        {
            int max = 0;
            if (string.IsNullOrEmpty(text))
                return max;
            foreach (string word in text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                max = Math.Max(max, (int)Math.Ceiling(g.MeasureString(word, font).Width));
            }
            return max;
        }

        /// <summary>
        /// The text cut to fit the rectangle's width, ending in "..." when it was cut.
        /// </summary>
        internal static string GetClippedString(string text, Font font, Rectangle rect, Graphics g)
        {
            if (string.IsNullOrEmpty(text) || g.MeasureString(text, font).Width <= rect.Width)
                return text;
            for (int length = text.Length - 1; length > 0; length--)
            {
                string clipped = text.Substring(0, length) + "...";
                if (g.MeasureString(clipped, font).Width <= rect.Width)
                    return clipped;
            }
            return "...";
        }

        #endregion

        #region Images

        internal static Image ConvertToGrayscale(Image image)
        {
            if (image == null)
                return null;
            Bitmap gray = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(gray))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix(new float[][] {
                    new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                    new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                    new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                    new float[] { 0, 0, 0, 1, 0 },
                    new float[] { 0, 0, 0, 0, 1 } }));
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height),
                    0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return gray;
        }

        internal static Bitmap ScaleByPercent(Bitmap image, int percent)
        {
            int width = Math.Max(1, image.Width * percent / 100);
            int height = Math.Max(1, image.Height * percent / 100);
            Bitmap scaled = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, new Rectangle(0, 0, width, height));
            }
            return scaled;
        }

        #endregion

        #region Tree walks

        /// <summary>
        /// The control itself or its nearest ancestor whose type is in the list.
        /// </summary>
        internal static WellelinControl GetFirstIncludeParentType(WellelinControl control, List<Type> types)
        {
            for (Control c = control; c != null; c = c.Parent)
            {
                if (c is WellelinControl && types.Contains(c.GetType()))
                    return (WellelinControl)c;
            }
            return null;
        }

        /// <summary>
        /// The nearest ancestor (not the control itself) whose type is in the list.
        /// </summary>
        internal static WellelinControl GetFirstIncludeParentTypeNotThis(WellelinControl control, List<Type> types)
        {
            return control.Parent is WellelinControl ? GetFirstIncludeParentType((WellelinControl)control.Parent, types) : null;
        }

        /// <summary>
        /// True when the control itself or one of its ancestors has a type in the list.
        /// </summary>
        internal static bool IsIncludeParentType(WellelinControl control, List<Type> types)
        {
            return GetFirstIncludeParentType(control, types) != null;
        }

        /// <summary>
        /// The control (or its ancestor) that sits directly in a parent of a listed type; then its
        /// previous sibling there, or null when it is the first.
        /// </summary>
        internal static WellelinControl GetPreviousControlIncludeParentType(WellelinControl control, List<Type> types)
        {
            WellelinControl child = GetChildOfIncludedParent(control, types);
            if (child == null)
                return null;
            List<WellelinControl> siblings = ((WellelinControl)child.Parent).LeftControls;
            int index = siblings.IndexOf(child);
            return index > 0 ? siblings[index - 1] : null;
        }

        private static WellelinControl GetChildOfIncludedParent(WellelinControl control, List<Type> types)
        {
            for (Control c = control; c != null && c.Parent != null; c = c.Parent)
            {
                if (c is WellelinControl && c.Parent is WellelinControl && types.Contains(c.Parent.GetType()))
                    return (WellelinControl)c;
            }
            return null;
        }

        /// <summary>
        /// The column (first or second) of a Backstage tab that holds the control.
        /// </summary>
        internal static WellelinControl GetFirstIncludeColumn(WellelinControl control)
        {
            for (Control c = control.Parent; c != null; c = c.Parent)
            {
                if (c is WellelinFirstColumn || c is WellelinSecondColumn)
                    return (WellelinControl)c;
            }
            return null;
        }

        /// <summary>
        /// The lowest bottom edge of the control's visible children, in its content coordinates;
        /// children whose type name is listed are left out.
        /// </summary>
        internal static int GetLatestBottomPosition(Control control, params string[] exceptTypeNames)
        {
            int bottom = 0;
            foreach (Control child in control.Controls)
            {
                if (child.Visible && Array.IndexOf(exceptTypeNames, child.GetType().Name) < 0)
                    bottom = Math.Max(bottom, child.Bottom - (control is ScrollableControl ? ((ScrollableControl)control).AutoScrollPosition.Y : 0));
            }
            return bottom;
        }

        /// <summary>
        /// The rightmost edge of the control's visible children.
        /// </summary>
        internal static int GetLatestRightPosition(Control control)
        {
            int right = 0;
            foreach (Control child in control.Controls)
            {
                if (child.Visible)
                    right = Math.Max(right, child.Right);
            }
            return right;
        }

        /// <summary>
        /// After a task form group (or a category or task of one) moved, the task controls panels of
        /// its tasks follow it into the new parent's column.
        /// </summary>
        internal static void MoveAllTaskFormGroupTasksToParent(WellelinControl control, WellelinControl newParent)
        {
            foreach (Control child in control.Controls)
            {
                WellelinTaskFormGroupTask task = child as WellelinTaskFormGroupTask;
                if (task != null && task.ControlsList != null && newParent != null)
                {
                    WellelinControl column = newParent is WellelinFirstColumn ? newParent : GetFirstIncludeColumn(newParent);
                    if (column != null && task.ControlsList.Parent != column)
                        column.Controls.Add(task.ControlsList);
                }
                if (child is WellelinControl)
                    MoveAllTaskFormGroupTasksToParent((WellelinControl)child, newParent);
            }
        }

        #endregion

        #region Control types

        /// <summary>
        /// True when one of the drag formats is a designer control.
        /// </summary>
        internal static bool IsWellelinDataType(string[] formats)
        {
            foreach (string format in formats)
            {
                if (format.StartsWith(DataFormatPrefix, StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        internal static WellelinControlsTypes GetControlTypeFromString(string controlType)
        {
            try
            {
                return (WellelinControlsTypes)Enum.Parse(typeof(WellelinControlsTypes), controlType, true);
            }
            catch
            {
                return WellelinControlsTypes.Unknown;
            }
        }

        /// <summary>
        /// The class name of a control type: the Ribbon and CommandBar kinds carry their class name,
        /// the Backstage kinds are the class name without "Wellelin".
        /// </summary>
        private static string GetClassName(WellelinControlsTypes controlType)
        {
            switch (controlType)
            {
                case WellelinControlsTypes.MenuToggleButon: return "WellelinMenuToggleButton";
                case WellelinControlsTypes.RibbonMenu: return "RibbonMenuItems";
                case WellelinControlsTypes.RibbonGallery: return "RibbonMenuGallery";
                case WellelinControlsTypes.RibbonOfficeMenu: return "RibbonOfficeMenuItems";
                case WellelinControlsTypes.CommandBarControl: return "CommandBarItem";
                case WellelinControlsTypes.CommandBarDropDown: return "CommandBarComboBox";
            }
            string name = controlType.ToString();
            return (name.StartsWith("Ribbon") || name.StartsWith("CommandBar")) ? name : "Wellelin" + name;
        }

        /// <summary>
        /// The name of the parent's method that adds a control of this type, for example
        /// AddWellelinGroup or AddRibbonQATButton.
        /// </summary>
        internal static string GetAddStringFromEnum(WellelinControlsTypes controlType)
        {
            string name = controlType.ToString();
            return (name.StartsWith("Ribbon") || name.StartsWith("CommandBar")) ? "Add" + name : "AddWellelin" + name;
        }

        internal static Type GetTypeFromControlType(WellelinControlsTypes controlType)
        {
            return typeof(WellelinControl).Assembly.GetType(DataFormatPrefix + GetClassName(controlType));
        }

        /// <summary>
        /// The arguments of the type's constructor that takes the view first: the view, then null
        /// for a parent the control gets only when it is placed.
        /// </summary>
        internal static object[] GetConstructorParemetersFromControlType(WellelinControlsTypes controlType, WellelinControl view)
        {
            Type type = GetTypeFromControlType(controlType);
            if (type == null)
                return null;
            foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                if (parameters.Length > 0 && parameters[0].ParameterType.IsInstanceOfType(view))
                {
                    object[] args = new object[parameters.Length];
                    args[0] = view;
                    return args;
                }
            }
            return new object[] { view };
        }

        #endregion
    }
}
