/*
 * Builds a ribbon group template layout from a list of control descriptors. CreateTemplate walks
 * ControlList in order and plans sections: it stacks consecutive Image16Only, Image16AndCaption or
 * CaptionOnly controls into sections of up to three rows, and gives each Image32AndCaption control
 * a one-row section of its own. It then slices the placed controls into those sections through
 * CreateNewSection. CreateNewSection emits the Section XML and writes a TemplateAlias back into
 * each control descriptor, which ALLEDEXControlDescriptor.AddAttributes later puts on that
 * control's own element. The XML property serializes whatever sections have been collected, so
 * CreateTemplate must run first; it adds nothing when ControlList is empty or builtIn is true.
 */
namespace ObroVik.SharePoint
{
    #region using
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    #endregion

    internal class ALLEDEXGroupTemplateDescriptor : ALLEDEXRibbonDescriptor
    {
        /// <summary>
        /// One planned section: its row type, its alignment and how many of the placed controls it
        /// takes, in order. A count of 0 marks a slot that received no control and is skipped when
        /// sections are built.
        /// </summary>
        private struct LayoutSequences
        {
            public SectionTypes type;
            public SectionAlignments alignment;
            public int count;

            public LayoutSequences(SectionTypes type, SectionAlignments alignment, int count)
            {
                this.type = type;
                this.alignment = alignment;
                this.count = count;
            }
        }

        #region enums
        public enum SectionAlignments { Top, Middle }
        public enum DisplayModes { None, Small, Medium, Large, Menu, Menu16, Menu32 };
        public enum SectionTypes { Divider, OneRow, TwoRow, ThreeRow }
        #endregion

        #region members
        /// <summary>
        /// Set only by the constructor; when true, CreateTemplate adds no sections at all.
        /// </summary>
        bool builtIn = false;
        /// <summary>
        /// Used both as the Layout Title and as the prefix of every section id, and the section id
        /// in turn prefixes every TemplateAlias.
        /// </summary>
        public string SizeId = string.Empty;
        /// <summary>
        /// Every planned section takes this value, so all generated sections get Alignment Top.
        /// </summary>
        SectionAlignments defaultAlignments = SectionAlignments.Top;
        /// <summary>
        /// Filled by CreateTemplate in layout order; it is never cleared, so a second call appends
        /// another full set of sections.
        /// </summary>
        public List<XElement> Sections = new List<XElement>();
        /// <summary>
        /// Written into the Layout after all Sections by XML; CreateTemplate does not add to it.
        /// </summary>
        public List<XElement> OverflowSections = new List<XElement>();
        /// <summary>
        /// The order of this list decides the layout, and each Instance is read as
        /// IADXSPRibbonComponent.
        /// </summary>
        public List<ALLEDEXRibbonDescriptor> ControlList = new List<ALLEDEXRibbonDescriptor>();
        #endregion

        #region properties
        /// <summary>
        /// Returns the text of an XDocument holding a GroupTemplate with this descriptor's Id and
        /// one Layout titled SizeId, whose children are all Sections followed by all
        /// OverflowSections.
        /// </summary>
        public string XML
        {
            get
            {
                return new XDocument(
                    new XElement("GroupTemplate",
						new XAttribute("Id", Id),
						new XElement("Layout",
                            new XAttribute("Title", SizeId),
							Sections.Select(s => s).ToArray(),
							OverflowSections.Select(s => s).ToArray()
						)
					)
				).ToString();
            }
        }
        #endregion

        #region ctor
        public ALLEDEXGroupTemplateDescriptor(bool builtIn)
        {
            this.builtIn = builtIn;
        }
        #endregion

        /// <summary>
        /// Plans sections in one pass over ControlList and fills them in a second pass over the
        /// controls that got a slot. The counts in the plan always add up to the number of placed
        /// controls, because each placed control raises exactly one count by one.
        /// </summary>
        public void CreateTemplate()
        {
            IADXSPRibbonComponent c;
            ArrayList list = new ArrayList();

            if (ControlList.Count > 0)
            {
                if (builtIn)
                {
                }
                else
                {
                    // Opens an empty one-row slot, so the first small control has a section to
                    // join. If the first placed control uses Image32AndCaption, this slot keeps
                    // count 0 and yields no section.
                    list.Add(new LayoutSequences(SectionTypes.OneRow, defaultAlignments, 0));

                    // Seeded from the first entry even if that entry is skipped below. A small
                    // control that follows an Image32AndCaption control opens a new one-row
                    // section instead of growing the last one.
                    ALLEDEXControlDisplayMode prevMode = (ControlList[0].Instance as IADXSPRibbonComponent).DisplayMode;
                    LayoutSequences s;
                    // Holds only controls that took a slot, in the same order as the counts in
                    // list, so the slicing pass can take them by a running index.
                    List<ALLEDEXRibbonDescriptor> placed = new List<ALLEDEXRibbonDescriptor>();

                    foreach (ALLEDEXRibbonDescriptor ad in ControlList)
                    {
                        // Both Instance and its Collection are dereferenced without a check, so
                        // every entry must carry an IADXSPRibbonComponent with a non-null
                        // Collection.
                        c = ad.Instance as IADXSPRibbonComponent;

                        // Skipped controls are not counted in any section, and the slicing below
                        // walks only the placed controls.
                        if (c.Collection.Owner is ALLEDEXRibbonGroupSection)
                            continue; // let build in feature handle this

                        if (c.Collection.Owner is ALLEDEXRibbonStrip)
                            continue; // the "menus and toolbars" area is not supported

                        switch (c.DisplayMode)
                        {
                            case ALLEDEXControlDisplayMode.Image16Only:
                            case ALLEDEXControlDisplayMode.Image16AndCaption:
                            case ALLEDEXControlDisplayMode.CaptionOnly:
                                placed.Add(ad);
                                // The last section grows as follows. An empty OneRow takes the
                                // control (count 1); a filled OneRow becomes TwoRow (2); a TwoRow
                                // becomes ThreeRow (3); a full ThreeRow opens a new OneRow. After
                                // an Image32AndCaption control, a new OneRow is opened instead.
                                // Example: small, small, Image32AndCaption, small gives TwoRow(2),
                                // OneRow(1), OneRow(1).
                                s = (LayoutSequences)list[list.Count - 1];
                                if (s.type == SectionTypes.ThreeRow)
                                {
                                    list.Add(new LayoutSequences(SectionTypes.OneRow, defaultAlignments, 1));
                                }
                                else if (s.type == SectionTypes.TwoRow)
                                {
                                    if (prevMode == ALLEDEXControlDisplayMode.Image32AndCaption)
                                        list.Add(new LayoutSequences(SectionTypes.OneRow, defaultAlignments, 1));
                                    else
                                        list[list.Count - 1] = new LayoutSequences(SectionTypes.ThreeRow, defaultAlignments, 3);
                                }
                                else if (s.type == SectionTypes.OneRow)
                                {
                                    if (s.count == 0)
                                    {
                                        list[list.Count - 1] = new LayoutSequences(SectionTypes.OneRow, defaultAlignments, 1);
                                    }
                                    else
                                    {
                                        if (prevMode == ALLEDEXControlDisplayMode.Image32AndCaption)
                                            list.Add(new LayoutSequences(SectionTypes.OneRow, defaultAlignments, 1));
                                        else
                                            list[list.Count - 1] = new LayoutSequences(SectionTypes.TwoRow, defaultAlignments, 2);
                                    }
                                }
                                break;
                            // Always opens a one-row section holding only this control, so the
                            // next small control finds a OneRow with count 1.
                            case ALLEDEXControlDisplayMode.Image32AndCaption:
                                placed.Add(ad);
                                s = (LayoutSequences)list[list.Count - 1];
                                list.Add(new LayoutSequences(SectionTypes.OneRow, defaultAlignments, 1));
                                break;
                            // Controls in other display modes are neither placed nor counted, but
                            // prevMode still takes their mode below.
                            default:
                                break;
                        }

                        // Not reached for controls dropped by the continue statements, so prevMode
                        // keeps the mode of the last control that was not skipped.
                        prevMode = c.DisplayMode;
                    }

                    // all good , just create section
                    int startIndex = 0;
					
                    LayoutSequences ls;
                    // Walks the plan in order and hands each section its next count controls from
                    // placed. Section ids are SizeId plus the plan index + 1, so with SizeId "S"
                    // and an unused first slot, the numbering runs S2, S3 and so on.
                    for (int i = 0; i < list.Count; i++)
                    {
                        ls = (LayoutSequences)list[i];
                        // Only the initial slot can still have count 0, since every other entry is
                        // created with a count of 1 to 3. Skipping it leaves startIndex unchanged.
                        if (ls.count > 0)
                        {
                            ALLEDEXRibbonDescriptor[] controls = new ALLEDEXRibbonDescriptor[ls.count];
                            for (int j = 0; j < ls.count; j++)
                            {
                                controls[j] = placed[startIndex + j];
                            }
                            startIndex += ls.count;
                            Sections.Add(CreateNewSection(ls.type, ls.alignment, SizeId + (i + 1).ToString(), controls));
                        }
                    }
                }
            }
        }

        #region static methods
        /// <summary>
        /// Builds one Section of the given type and, as a side effect, stores on each control
        /// descriptor the alias its entry uses. An alias is id + the string from
        /// Utilities.GetRibbonDisplayMode + RowI, RowII or RowIII, and overflow entries insert
        /// "Overflow" after id. Each element of controls must be an ALLEDEXControlDescriptor,
        /// because the cast result is used directly.
        /// </summary>
        static XElement CreateNewSection(SectionTypes type, SectionAlignments alignment, string id, ALLEDEXRibbonDescriptor[] controls)
        {
            // A Divider ignores controls and gets only a bare Section with Type Divider, from the
            // else branch.
            if (type != SectionTypes.Divider)
            {
                XElement ret = new XElement("Section", new XAttribute("Type", type.ToString()), new XAttribute("Alignment", alignment.ToString()));
                XElement e;
                IADXSPRibbonComponent c;
                string key;

                switch (type)
                {
                    // The first control becomes the row's ControlRef and every later one an
                    // OverflowArea in the same row. For example, id "S1" with three controls gives
                    // alias prefixes S1, S1Overflow and S1Overflow.
                    case SectionTypes.OneRow:
                        e = new XElement("Row");
						for (int i = 0; i < controls.Length; i++)
						{
	                        c = controls[i].Instance as IADXSPRibbonComponent;
							if (i == 0)
							{
								key = id + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowI";
							    e.Add(new XElement("ControlRef", 
									new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
									new XAttribute("TemplateAlias", key)
    								));
							}
							else
							{
								key = id + "Overflow" + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowI";
							    e.Add(new XElement("OverflowArea", 
    									new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
									    new XAttribute("TemplateAlias", key)
										));
							}
                            (controls[i] as ALLEDEXControlDescriptor).TemplateAlias = key;
						}
                        ret.Add(e);
                        break;
                    case SectionTypes.TwoRow:
                        // An empty array gives a Section with no rows.
                        if (controls.Length > 0)
                        {
                            XElement r1 = new XElement("Row");
                            c = controls[0].Instance as IADXSPRibbonComponent;
							key = id + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowI";
							r1.Add(new XElement("ControlRef", 
									new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
									new XAttribute("TemplateAlias", key)
									));
                            (controls[0] as ALLEDEXControlDescriptor).TemplateAlias = key;

                            // Stays null with only one control, and then only the first row is
                            // added.
                            XElement r2 = null;
                            if (controls.Length > 1)
                            {
                                r2 = new XElement("Row");
                                c = controls[1].Instance as IADXSPRibbonComponent;
								key = id + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowII";
								r2.Add(new XElement("ControlRef", 
											new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
											new XAttribute("TemplateAlias", key)
											));
                                (controls[1] as ALLEDEXControlDescriptor).TemplateAlias = key;
                            }
                            
                            // Beyond the first two, controls alternate as overflow areas: index 2
                            // goes to row one, 3 to row two, 4 to row one, and so on. r2 exists
                            // here because reaching index 2 needs at least three controls. TwoRow
                            // sections planned by CreateTemplate hold exactly two controls, so for
                            // them this loop does not run.
                            for(int i = 2; i < controls.Length; i += 2)
                            {
                                c = controls[i].Instance as IADXSPRibbonComponent;
                                key = id + "Overflow" + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowI";
                                r1.Add(new XElement("OverflowArea", 
										new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
										new XAttribute("TemplateAlias", key)
										));
                                (controls[i] as ALLEDEXControlDescriptor).TemplateAlias = key;
                                if (i + 1 < controls.Length)
                                {
                                    c = controls[i + 1].Instance as IADXSPRibbonComponent;
                                    key = id + "Overflow" + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowII";
									r2.Add(new XElement("OverflowArea", 
										    new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
										    new XAttribute("TemplateAlias", key)
										));
                                    (controls[i + 1] as ALLEDEXControlDescriptor).TemplateAlias = key;
                                }
                            }

                            ret.Add(r1);
                            if (r2 != null)
                                ret.Add(r2);
                        }
                        break;
                    case SectionTypes.ThreeRow:
                        // An empty array gives a Section with no rows; with one or two controls,
                        // only that many rows are created.
                        if (controls.Length > 0)
                        {
                            XElement r1 = new XElement("Row");
                            c = controls[0].Instance as IADXSPRibbonComponent;
							key = id + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowI";
							r1.Add(new XElement("ControlRef", 
									new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
									new XAttribute("TemplateAlias", key)
									));
                            (controls[0] as ALLEDEXControlDescriptor).TemplateAlias = key;

                            XElement r2 = null;
                            if (controls.Length > 1)
                            {
                                r2 = new XElement("Row");
                                c = controls[1].Instance as IADXSPRibbonComponent;
								key = id + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowII";
								r2.Add(new XElement("ControlRef", 
												new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
												new XAttribute("TemplateAlias", key)
												));
                                (controls[1] as ALLEDEXControlDescriptor).TemplateAlias = key;
                            }

                            XElement r3 = null;
                            if (controls.Length > 2)
                            {
                                r3 = new XElement("Row");
                                c = controls[2].Instance as IADXSPRibbonComponent;
								key = id + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowIII";
								r3.Add(new XElement("ControlRef", 
											new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
											new XAttribute("TemplateAlias", key)
											));
                                (controls[2] as ALLEDEXControlDescriptor).TemplateAlias = key;
                            }
                            
                            // Overflow goes in steps of three: index i to row one, i + 1 to row
                            // two and i + 2 to row three. A planned ThreeRow holds exactly three
                            // controls, so CreateTemplate never drives this loop.
                            for(int i = 3; i < controls.Length; i += 3)
                            {
                                c = controls[i].Instance as IADXSPRibbonComponent;
                                key = id + "Overflow" + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowI";
                                r1.Add(new XElement("OverflowArea", 
											new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
											new XAttribute("TemplateAlias", key)
											));
                                (controls[i] as ALLEDEXControlDescriptor).TemplateAlias = key;
                                if (i + 1 < controls.Length)
                                {
                                    c = controls[i + 1].Instance as IADXSPRibbonComponent;
                                    key = id + "Overflow" + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowII";
                                    r2.Add(new XElement("OverflowArea", 
    											new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
	    										new XAttribute("TemplateAlias", key)
		    									));
                                    (controls[i + 1] as ALLEDEXControlDescriptor).TemplateAlias = key;
                                }
                                if (i + 2 < controls.Length)
                                {
                                    c = controls[i + 2].Instance as IADXSPRibbonComponent;
                                    key = id + "Overflow" + Utilities.GetRibbonDisplayMode(c.DisplayMode) + "RowIII";
                                    r3.Add(new XElement("OverflowArea", 
    										new XAttribute("DisplayMode", Utilities.GetRibbonDisplayMode(c.DisplayMode)),
	    									new XAttribute("TemplateAlias", key)
		    								));
                                    (controls[i + 2] as ALLEDEXControlDescriptor).TemplateAlias = key;
                                }
                            }

                            // Rows are appended in order, and rows that were never created are
                            // left out.
                            ret.Add(r1);
                            if (r2 != null)
                                ret.Add(r2);
                            if (r3 != null)
                                ret.Add(r3);
                        }
                        break;
                    default:
                        break;
                }

                return ret;
            }
            else
                return new XElement("Section", new XAttribute("Type", "Divider"));
        }
        #endregion
    }

}
