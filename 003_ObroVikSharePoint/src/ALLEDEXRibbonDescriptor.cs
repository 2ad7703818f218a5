/*
 * Defines the descriptor hierarchy for ribbon elements and the code that writes a control's
 * attributes into its XML element. Each descriptor carries an Id and the object it describes.
 * Control descriptors add a namespace, parent links, an ordering value and JavaScript command
 * strings, and visual control descriptors add labels, tooltip and image data. AddAttributes is
 * layered: the visual override first lets the base write the identity attributes, then adds label,
 * tooltip, image and command attributes, each only when its source value is set.
 */
namespace ObroVik.SharePoint
{
    #region using
    using System;

    using System.Xml.Linq;
    #endregion

    /// <summary>
    /// Instance is the described object, which ALLEDEXGroupTemplateDescriptor reads as
    /// IADXSPRibbonComponent; for controls, Id is combined with NameSpace into FullId.
    /// </summary>
    internal abstract class ALLEDEXRibbonDescriptor
    {
        public string Id;
        public object Instance;
    }

    internal abstract class ALLEDEXControlDescriptor : ALLEDEXRibbonDescriptor
    {
        #region members
        public string NameSpace = string.Empty;
        /// <summary>
        /// Filled in by ALLEDEXGroupTemplateDescriptor.CreateNewSection to match a layout slot.
        /// While it stays empty, no TemplateAlias attribute is written.
        /// </summary>
        public string TemplateAlias = string.Empty;
        public ALLEDEXGroupDescriptor ParentGroup = null;
        /// <summary>
        /// When this is set, AddAttributes writes menu-item attributes instead of TemplateAlias.
        /// </summary>
        public ALLEDEXMenuSectionDescriptor ParentMenu = null;
        public int Sequence = 0;

        /// <summary>
        /// Each of these strings that is non-empty makes the visual subclass's AddAttributes emit
        /// the matching command attribute; the script text itself is not written there.
        /// </summary>
        public string CommandJavaScript = string.Empty;
        public string EnableCommandJavaScript = string.Empty;
        public string QueryCommandJavaScript = string.Empty;
        public string MenuCommandJavaScript = string.Empty;
        public string MenuOpenCommandJavaScript = string.Empty;
        public string MenuCloseCommandJavaScript = string.Empty;
        public string PopulateQueryCommandJavaScript = string.Empty;
        public string PreviewCommandJavaScript = string.Empty;
        public string RevertCommandJavaScript = string.Empty;
        public string PreviewRevertCommandJavaScript = string.Empty;
        #endregion

        #region properties
        /// <summary>
        /// Example: NameSpace "A" with Id "B" gives "A.B", and an empty NameSpace gives ".B".
        /// </summary>
        public string FullId { get { return NameSpace + "." + Id; } }
        public abstract string Tag { get; }
        #endregion

        #region methods
        /// <summary>
        /// Writes nothing when Id is null or empty. XElement.Add throws if an attribute of the same
        /// name is already present, so controlElement must not already carry these attributes.
        /// </summary>
        public virtual void AddAttributes(XElement controlElement)
        {
            if (!String.IsNullOrEmpty(Id))
            {
                controlElement.Add(new XAttribute("Id", FullId));

                if (ParentMenu != null)
                {// this is a menu item
                    // Only button, toggle button and gallery button menu items get MenuItemId and
                    // a CommandValueId of FullId plus the engine's current command suffix; other
                    // kinds in a menu get only Id.
                    if (this is ALLEDEXButtonDescriptor || this is ALLEDEXToggleButtonDescriptor || this is ALLEDEXGalleryButtonDescriptor)
                    {
                        controlElement.Add(new XAttribute("MenuItemId", FullId), new XAttribute("CommandValueId", FullId + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
                    }
                }
                else
                {// the ribbon control as applied with other controls definition
                    // Links the control to the slot alias that the group template assigned to it.
                    if (!string.IsNullOrEmpty(TemplateAlias))
                        controlElement.Add(new XAttribute("TemplateAlias", TemplateAlias));
                }
            }
        }
        #endregion
    }
    
    internal abstract class ALLEDEXVisualControlDescriptor : ALLEDEXControlDescriptor
    {
        #region members
        public string Alt = string.Empty;
        public string Title = string.Empty;
        public string Description = string.Empty;
        public ALLEDEXToolTipDescriptor ToolTip = null;
        public ALLEDEXImageDescriptor Image = null;
        #endregion

        #region methods
        /// <summary>
        /// Calls the base first, so Id and the menu or alias attributes come before the visual
        /// ones.
        /// </summary>
        public override void AddAttributes(XElement controlElement)
        {
            base.AddAttributes(controlElement);
            if (!String.IsNullOrEmpty(Title))
                controlElement.Add(new XAttribute("LabelText", Title));
            if (!String.IsNullOrEmpty(Description))
                controlElement.Add(new XAttribute("Description", Description));
            if (ToolTip != null)
            {
                if (!String.IsNullOrEmpty(ToolTip.Title))
                    controlElement.Add(new XAttribute("ToolTipTitle", ToolTip.Title));
                if (!String.IsNullOrEmpty(ToolTip.Description))
                    controlElement.Add(new XAttribute("ToolTipDescription", ToolTip.Description));
                if (!String.IsNullOrEmpty(ToolTip.HelpKeyWord))
                    controlElement.Add(new XAttribute("ToolTipHelpKeyWord", ToolTip.HelpKeyWord));
                if (!String.IsNullOrEmpty(ToolTip.ShortcutKey))
                    controlElement.Add(new XAttribute("ToolTipShortcutKey", ToolTip.ShortcutKey));
                // Tooltip images use only the 32 by 32 size, and offsets are written only when
                // Url32 is set. For example, X = 2 gives ToolTipImage32by32Left of -64.
                if (ToolTip.Image != null)
                {
                    if (!String.IsNullOrEmpty(ToolTip.Image.Url32))
                        controlElement.Add(new XAttribute("ToolTipImage32by32", ToolTip.Image.Url32));
                    if (ToolTip.Image.X.HasValue)
                    {
                        if (!String.IsNullOrEmpty(ToolTip.Image.Url32))
                            controlElement.Add(new XAttribute("ToolTipImage32by32Left", -ToolTip.Image.X.Value * 32));
                    }
                    if (ToolTip.Image.Y.HasValue)
                    {
                        if (!String.IsNullOrEmpty(ToolTip.Image.Url32))
                            controlElement.Add(new XAttribute("ToolTipImage32by32Top", -ToolTip.Image.Y.Value * 32));
                    }
                }
            }
            if (!String.IsNullOrEmpty(Alt))
                controlElement.Add(new XAttribute("Alt", Alt));
            if (Image != null)
            {
                // A set Url wins: only Image, ImageLeft and ImageTop are written, using a scale of
                // 16, and Url16 and Url32 are ignored.
                if (!String.IsNullOrEmpty(Image.Url))
                {// if it's set we use it only
                    controlElement.Add(new XAttribute("Image", Image.Url));
                    if (Image.X.HasValue)
                        controlElement.Add(new XAttribute("ImageLeft", -Image.X.Value * 16));
                    if (Image.Y.HasValue)
                        controlElement.Add(new XAttribute("ImageTop", -Image.Y.Value * 16));
                }
                else
                {
                    if (!String.IsNullOrEmpty(Image.Url16))
                    {
                        controlElement.Add(new XAttribute("Image16by16", Image.Url16));
                    }
                    if (!String.IsNullOrEmpty(Image.Url32))
                    {
                        controlElement.Add(new XAttribute("Image32by32", Image.Url32));
                    }
                    // The same X gives an offset for each size that has a URL; for example, X = 1
                    // gives Image16by16Left -16 and Image32by32Left -32.
                    if (Image.X.HasValue)
                    {
                        if (!String.IsNullOrEmpty(Image.Url16))
                            controlElement.Add(new XAttribute("Image16by16Left", -Image.X.Value * 16));
                        if (!String.IsNullOrEmpty(Image.Url32))
                            controlElement.Add(new XAttribute("Image32by32Left", -Image.X.Value * 32));
                    }
                    if (Image.Y.HasValue)
                    {
                        if (!String.IsNullOrEmpty(Image.Url16))
                            controlElement.Add(new XAttribute("Image16by16Top", -Image.Y.Value * 16));
                        if (!String.IsNullOrEmpty(Image.Url32))
                            controlElement.Add(new XAttribute("Image32by32Top", -Image.Y.Value * 32));
                    }
                }
            }

            // Command names are FullId, a fixed word for the kind and the engine's command suffix.
            // Command itself appears when either CommandJavaScript or EnableCommandJavaScript is
            // set.
            if (!string.IsNullOrEmpty(CommandJavaScript) || !string.IsNullOrEmpty(EnableCommandJavaScript))
                controlElement.Add(new XAttribute("Command", FullId + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
            if (!string.IsNullOrEmpty(QueryCommandJavaScript))
                controlElement.Add(new XAttribute("QueryCommand", FullId + "Query" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
            if (!string.IsNullOrEmpty(MenuCommandJavaScript))
                controlElement.Add(new XAttribute("MenuCommand", FullId + "Menu" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
            if (!string.IsNullOrEmpty(MenuOpenCommandJavaScript))
                controlElement.Add(new XAttribute("CommandMenuOpen", FullId + "MenuOpen" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix())); 
            if (!string.IsNullOrEmpty(MenuCloseCommandJavaScript))
                controlElement.Add(new XAttribute("CommandMenuClose", FullId + "MenuClose" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix())); 
            if (!string.IsNullOrEmpty(PopulateQueryCommandJavaScript))
                controlElement.Add(new XAttribute("PopulateQueryCommand", FullId + "PopulateQuery" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
            if (!string.IsNullOrEmpty(PreviewCommandJavaScript))
                controlElement.Add(new XAttribute("CommandPreview", FullId + "Preview" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
            if (!string.IsNullOrEmpty(RevertCommandJavaScript))
                controlElement.Add(new XAttribute("CommandRevert", FullId + "Revert" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
            if (!string.IsNullOrEmpty(PreviewRevertCommandJavaScript))
                controlElement.Add(new XAttribute("CommandPreviewRevert", FullId + "PreviewRevert" + ALLEDEXRibbonEngineImpl.Current.GetCommandSuffix()));
        }
        #endregion
    }
}
