/*
 * Hosts a ribbon component as a root designer and keeps its JavaScript handler file in step with
 * the property grid. Initialize subscribes to the component change events, swaps in a wrapping
 * event binding service and adds a property-grid glyph handler. If the per-user registry switch
 * allows it, Initialize also reads a ribbon command layout (CMDUI.XML from a registered install
 * folder, or an embedded copy) into tab, group and control trees and builds the embedded visual
 * designer. When a property in the "JavaScript Events" category changes, the script project item
 * is edited through DTE edit points: functions written as RootClass.prototype.Name are found by
 * text search and brace counting, empty ones are deleted and missing ones are appended as stubs.
 * Cut, copy, paste and delete reach the visual designer only while this module's design window is
 * active, and Dispose undoes every hookup made in Initialize.
 */
using System;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using ObroVik.SharePoint;
using EnvDTE;
using ObroVik.SharePoint.Design;
using ObroVik.Projects.Common;
using System.Xml;
using Microsoft.Win32;
using System.Drawing.Design;
using ObroVik.Design;

namespace ObroVik.SharePoint.Design
{
	/// <summary>
	/// Root designer for SharePoint ribbon modules.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class SPModuleDesigner : ComponentDesigner, IRootDesigner, ObroVik.Design.IHelpPanel
	{
        // Mono's ComponentDocumentDesigner throws NotImplementedException (Initialize, Control, GetView,
        // Dispose, finalizer): the designer derives from ComponentDesigner and keeps the one member it
        // used from ComponentDocumentDesigner, the default view Control.
        private Control control;
        /// <summary>
        /// Created on first read and then reused. GetView returns it when no visual designer
        /// exists, and Initialize hands the same instance to VisualDesigner.Initialize, so both
        /// paths share one control.
        /// </summary>
        public Control Control
        {
            get
            {
                if (this.control == null)
                {
                    this.control = new Control();
                }
                return this.control;
            }
        }

        /// <summary>
        /// Wraps a raw window handle so MessageBox.Show and ShowDialog can take the IDE main window
        /// as their owner. A handle of 0, which GetHWND returns when no DTE is reachable, becomes
        /// IntPtr.Zero.
        /// </summary>
        private class MainWindow : IWin32Window
        {
            public MainWindow(int handle)
            {
                this.handle = handle;
            }
            #region IWin32Window Members
            public IntPtr Handle
            {
                get
                {
                    return new IntPtr(this.handle);
                }
            }
            #endregion

            int handle;
        }

        /// <summary>
        /// Restricts BinaryFormatter type resolution to one type name. Any other type named in the
        /// stream makes BindToType throw SerializationException, which ends the deserialization
        /// instead of resolving that type.
        /// </summary>
        private sealed class BitmapOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == "System.Drawing.Bitmap")
                {
                    return typeof(Bitmap);
                }
                throw new SerializationException("Unexpected type in image data.");
            }
        }

        //
        private const string EampaniedDesignerRegisryPath = "SOFTWARE\\ObroVik\\User Settings\\Ribbon Designer for SharePoint and Office 365\\";
        //
		private ALLEDEXRibbon instance;
        /// <summary>
        /// Kept so that Dispose can detach the same six handlers that Initialize attaches. It stays
        /// null when the host offers no change service, and then nothing is attached or detached.
        /// </summary>
        private IComponentChangeService iComponentChangeService;
        private Guid regMenuGroup;
        /// <summary>
        /// Built once, on the first read of Verbs, and returned unchanged after that.
        /// </summary>
        private DesignerVerbCollection verbCollection;
        /// <summary>
        /// Keys 0 to 3 are filled in Initialize. Their order matches the case numbers in
        /// IHelpPanel.ExecuteVerb, so a renamed or reordered entry must be changed in both places.
        /// </summary>
        private SortedList helpVerbs = new SortedList();
        //
        // Office 2010 XmlDoc
        internal List<RibbonTabUIData> CMDUITabs;
        /// <summary>
        /// Holds one Tab element of the command layout. Ids have every occurrence of "Ribbon."
        /// removed, not only a leading one. For example, "Ribbon.Documents" is stored as
        /// "Documents".
        /// </summary>
        internal class RibbonTabUIData
        {
            public string Id;
            public string Sequence;
            /// <summary>
            /// True when the Tab's parent element is named ContextualGroup. LoadMOSSRibbonUI then
            /// fills ContextId from that parent's Id; for other tabs ContextId stays an empty
            /// string.
            /// </summary>
            public bool IsContextual;
            public string ContextId;

            /// <summary>
            /// Holds only the groups that had a MaxSize entry, a template layout with that size
            /// title and at least one alias pair. Other groups of the tab are left out.
            /// </summary>
            public List<RibbonGroupUIData> Groups = new List<RibbonGroupUIData>();

            public RibbonTabUIData(string id, string sequence, bool isContextual)
            {
                this.Id = id.Replace("Ribbon.", string.Empty);
                this.Sequence = sequence;
                this.IsContextual = isContextual;
                this.ContextId = string.Empty;
            }
        }
        /// <summary>
        /// Holds one Group element. TabData points back to the owning tab, so a group can reach its
        /// tab without a search.
        /// </summary>
        internal class RibbonGroupUIData
        {
            public string Id;
            /// <summary>
            /// Filled with "alias=DisplayMode;" pairs taken from the matching template layout. For
            /// example, "c1=Large;c2=Medium;".
            /// </summary>
            public string TemplateAliases;
            public string Sequence;
            public RibbonTabUIData TabData;
            public List<RibbonControlUIData> Controls = new List<RibbonControlUIData>();

            public RibbonGroupUIData(string id, string aliases, string sequence, RibbonTabUIData tabData)
            {
                this.Id = id.Replace("Ribbon.", string.Empty);
                this.TemplateAliases = aliases;
                this.Sequence = sequence;
                this.TabData = tabData;
            }
        }
        /// <summary>
        /// Holds one control element. XmlType is the element name, such as Button. GroupData always
        /// points to the group that was being parsed, even for controls nested several levels deep
        /// under menus or galleries.
        /// </summary>
        internal class RibbonControlUIData
        {
            public string Id;
            public string Sequence;
            public string XmlType;
            public RibbonGroupUIData GroupData;
            public List<RibbonControlUIData> Controls = new List<RibbonControlUIData>();


            public RibbonControlUIData(string id, string sequence, string xmlType, RibbonGroupUIData groupData)
            {
                this.Id = id.Replace("Ribbon.", string.Empty);
                this.XmlType = xmlType;
                this.Sequence = sequence;
                this.GroupData = groupData;
            }
        }

        /// <summary>
        /// Set back to null at the start of each LoadMOSSRibbonUI call. It stays null when a
        /// template folder was found but holds no CMDUI.XML file.
        /// </summary>
        private XmlDocument cmduiDoc = null;

        //
        private string doubleClickImageBlob = "AAEAAAD/////AQAAAAAAAAAMAgAAAFRTeXN0ZW0uRHJhd2luZywgVmVyc2lvbj0xLjAuMzMwMC4wLCBDdWx0dXJlPW5ldXRyYWwsIFB1YmxpY0tleVRva2VuPWIwM2Y1ZjdmMTFkNTBhM2EFAQAAABVTeXN0ZW0uRHJhd2luZy5CaXRtYXABAAAABERhdGEHAgIAAAAJAwAAAA8DAAAA9gAAAAJCTfYAAAAAAAAANgAAACgAAAAIAAAACAAAAAEAGAAAAAAAAAAAAMQOAADEDgAAAAAAAAAAAAD///////////////////////////////////8AAAD///////////////8AAAD///////8AAAD///////////////8AAAD///////8AAAD///8AAAAAAAD///8AAAD///////8AAAD///8AAAAAAAD///8AAAD///////8AAAD///////////////8AAAD///////8AAAD///////////////8AAAD///////////////////////////////////8L";
        //
		private static IOleServiceProvider VSOLEServises;
        /// <summary>
        /// Assigned only inside the Verbs getter. SPQueryCommandStatus and
        /// IHelpPanel.VisibleChanged set its Checked state, so they expect Verbs to have been read
        /// first.
        /// </summary>
        private DesignerVerb helpPanelVerb;
        //
        private object dteObj;
        private int editRibbonControls;
        //
        private VisualDesigner visualDesigner;
        //
        private Project project;
        /// <summary>
        /// Command event sources for the IDE edit commands. The four *BeforeExecute handlers below
        /// have the BeforeExecute delegate signature that these sources raise.
        /// </summary>
        private CommandEvents cutEvent;
        private CommandEvents copyEvent;
        private CommandEvents pasteEvent;
        private CommandEvents deleteEvent;
        //
        private struct IdleData
        {
            /// <summary>
            /// Carries one deferred request from ViewJSSource to JumpToJS across an
            /// Application.Idle tick. JumpToJS, and the script edit in ComponentPropertyChanged,
            /// reset all three fields afterwards.
            /// </summary>
            public object Instance;
            public string FunctionName;
            public string ModeName;
        }
        /// <summary>
        /// This is a field of struct type, so an assignment such as
        /// applicationIdleEventData.ModeName = ... changes the stored value itself and not a copy.
        /// </summary>
        private IdleData applicationIdleEventData = new IdleData();
        //
        // IEventBindingService Fulfillment
        private IEventBindingService originalEventService;

        /// <summary>
        /// Shared between ComponentPropertyChanged and the document handlers. newValue also holds
        /// the function name that is waiting for a sandbox comment until
        /// SPModuleDesigner_DocumentOpened or SPModuleDesigner_WindowActivated clears it.
        /// </summary>
        private string oldValue = string.Empty;
        private string newValue = string.Empty;
        /// <summary>
        /// The two document handlers do nothing while this is null. After they add the comment,
        /// they set it back to null, so each pending comment is written once.
        /// </summary>
        private ProjectItem selectedItem;
        /// <summary>
        /// Reassigned by each method that opens the script. It always refers to the .js document
        /// that was touched last.
        /// </summary>
        private Document scriptDoc;

        /// <summary>
        /// Chooses what ProcessEventStatement does with a matched definition. Remove deletes the
        /// definition only when its body is empty, IsExists just reports the match, and MoveTo puts
        /// the caret inside the body.
        /// </summary>
        private enum EventStatementAction
        {
            Remove,
            IsExists,
            MoveTo
        }

        /// <summary>
        /// Guards against reentry. The property writes inside the Ribbons, IdMsp and Name branches
        /// raise ComponentChanged again, and while this flag is set those nested notifications skip
        /// the propagation code.
        /// </summary>
        private bool locked;

        /// <summary>
        /// Initializes a new instance of the SPModuleDesigner class
        /// </summary>
		public SPModuleDesigner()
		{
		}

        /// <summary>
        /// Gets the DTE part of the IDE automation object model.
        /// </summary>
        public object DTEObj 
        {
            get { return this.dteObj;}
        }

        /// <summary>
        /// Clears dteObj first, so DTEObj shows only the result of the latest call. The value is
        /// null whenever the site offers no ProjectItem service.
        /// </summary>
        private void GetDTE()
        {
            this.dteObj = null;
            ProjectItem projectItem = this.GetService(typeof(ProjectItem)) as ProjectItem;
            if (projectItem != null)
            {
                this.dteObj = projectItem.DTE;
            }
        }
        
        /// <summary>
        /// Calls GetDTE each time and returns 0 when no DTE is available. The cast to int takes the
        /// main window handle from the automation model.
        /// </summary>
        private int GetHWND()
        {
            this.GetDTE();
            if (this.dteObj is EnvDTE.DTE)
            {
                return (int)((_DTE)(this.dteObj as EnvDTE.DTE)).MainWindow.HWnd;
            }
            return 0;
        }

        /// <summary>
        /// Returns a currently selected project.
        /// </summary>
        public object GetActiveProject()
        {
            // The project returned is the one that contains this designer's own ProjectItem. The
            // result is null when that service is not offered.
            ProjectItem projectItem = this.GetService(typeof(ProjectItem)) as ProjectItem;
            if (projectItem != null)
            {
                return projectItem.ContainingProject;
            }
            return null;
        }

        /// <summary>
        /// Gets the design-time verbs of this designer.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // The project is looked up only while the field is still null. After the first
                // successful lookup, AddSandboxComment and the add verbs use the stored value.
                if (this.project == null)
                {
                    ProjectItem projectItem = this.GetService(typeof(ProjectItem)) as ProjectItem;
                    if (projectItem != null)
                    {
                        this.project = projectItem.ContainingProject as Project;
                    }
                }
                if (this.verbCollection == null)
                {
                    // The Help Panel verb comes first, and its instance is kept in helpPanelVerb
                    // so that its check mark can later follow the panel's visibility.
                    DesignerVerb[] verbs = new DesignerVerb[2];
                    this.helpPanelVerb = new DesignerVerb("Help Panel", new EventHandler(OnVerbHelpPanel));
                    verbs[0] = this.helpPanelVerb;
                    verbs[1] = new DesignerVerb("About...", new EventHandler(OnVerbAbout));
                    this.verbCollection = new DesignerVerbCollection(verbs);
                }
                return this.verbCollection;
            }
        }

        /// <summary>
        /// Adds an F1 keyword context attribute and then at once shows help for that keyword.
        /// removeKeyword must pass the same name and value to undo it.
        /// </summary>
        private void addKeyword(object sender, System.EventArgs e)
        {
            IHelpService keywordSvc = 
                (IHelpService) this.Component.Site.GetService(typeof(IHelpService));

            keywordSvc.AddContextAttribute("keyword", "IHelpService interface",  HelpKeywordType.F1Keyword);
            keywordSvc.ShowHelpFromKeyword("IHelpService interface");
        }

        private void removeKeyword(object sender, System.EventArgs e)
        {
            IHelpService keywordSvc = 
                (IHelpService) this.Component.Site.GetService(typeof(IHelpService));

            keywordSvc.RemoveContextAttribute("keyword",  "IHelpService interface");
        }

        /// <summary>
        /// Returns true only when the IDE's active window hosts a designer whose root component is
        /// this designer's root component. Any COM exception while reading DTE, the window or its
        /// object yields false, so edit commands aimed at other windows pass through untouched.
        /// </summary>
        private bool IsModuleSelected()
        {
            ProjectItem projectItem = this.GetService(typeof(ProjectItem)) as ProjectItem;
            if (projectItem != null)
            {
                try
                {
                    EnvDTE.DTE dte = projectItem.DTE;
                    if (dte != null)
                    {
                        Window window = null;
                        try
                        {
                            window = dte.ActiveWindow;
                        }
                        catch
                        {
                        }
                        if (window != null)
                        {
                            IDesignerHost designerHost = null;
                            try
                            {
                                designerHost = window.Object as IDesignerHost;
                            }
                            catch
                            {
                            }
                            if (designerHost != null)
                            {
                                IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
                                // Both sides are root components of designer hosts. Equal roots
                                // mean the active window is this module's own design surface.
                                if (host.RootComponent.Equals(designerHost.RootComponent))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// CancelDefault is passed by reference, so the visual designer can stop the IDE's own cut
        /// from running after it handles the command.
        /// </summary>
        private void CutBeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            if (this.IsModuleSelected() && this.visualDesigner != null)
            {
                this.visualDesigner.CutBeforeExecute(ref CancelDefault);
            }
        }

        /// <summary>
        /// Same gating as cut: other windows and a designer without a visual view keep the IDE's
        /// default copy.
        /// </summary>
        private void CopyBeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            if (this.IsModuleSelected() && this.visualDesigner != null)
            {
                this.visualDesigner.CopyBeforeExecute(ref CancelDefault);
            }
        }

        /// <summary>
        /// Same gating as cut, so a paste reaches the visual designer only while this module's
        /// design window is active.
        /// </summary>
        private void PasteBeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            if (this.IsModuleSelected() && this.visualDesigner != null)
            {
                this.visualDesigner.PasteBeforeExecute(ref CancelDefault);
            }
        }

        /// <summary>
        /// Same gating as cut; the visual designer decides through CancelDefault whether the IDE's
        /// delete still runs.
        /// </summary>
        private void DeleteBeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            if (this.IsModuleSelected() && this.visualDesigner != null)
            {
                this.visualDesigner.DeleteBeforeExecute(ref CancelDefault);
            }
        }

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">ALLEDEXRibbon active component</param>
		public override void Initialize(IComponent component) 
		{
			// Must run first, because GetService resolves services through the site of the
			// component that the base class stores.
			base.Initialize(component);

            // The field is static, so every designer instance in the process shares the provider
            // taken by the first designer that found one. Later instances reuse it without asking
            // again.
            if (VSOLEServises == null)
            {
                VSOLEServises = this.GetService(typeof(IOleServiceProvider)) as IOleServiceProvider;
            }

			this.regMenuGroup = Guid.NewGuid();

            // Holds null when the component is not an ALLEDEXRibbon. ComponentAdding,
            // ComponentRemoving and ComponentPropertyChanged read this.instance.Container.
            this.instance = component as ALLEDEXRibbon;

            this.iComponentChangeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
            
            // The six handlers attached here are detached one by one in Dispose. A handler added
            // here without a matching removal there would outlive the designer.
            if (iComponentChangeService != null)
            {
                iComponentChangeService.ComponentAdding += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdding);
                iComponentChangeService.ComponentAdded += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdded);
                iComponentChangeService.ComponentChanged += new System.ComponentModel.Design.ComponentChangedEventHandler(this.ComponentPropertyChanged);
                iComponentChangeService.ComponentChanging += new System.ComponentModel.Design.ComponentChangingEventHandler(this.ComponentPropertyChanging);
                iComponentChangeService.ComponentRemoving += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoving);
                iComponentChangeService.ComponentRemoved += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoved);
            }

            // Install Designer Event Servive
            this.InstallEventService();

            // Lets the property grid ask DoubleClickUIHandler for glyphs on each property. Dispose
            // removes an equal delegate built from the same method and target.
            IPropertyValueUIService propertyValueUIService = this.GetService(typeof(IPropertyValueUIService)) as IPropertyValueUIService;
            if (propertyValueUIService != null)
            {
                propertyValueUIService.AddPropertyValueUIHandler(new PropertyValueUIHandler(this.DoubleClickUIHandler));
            }

            // When the switch is off, neither the command layout nor the visual designer is
            // created, and GetView falls back to the plain Control.
            if (this.IsEmbeddedDesignerEnabled())
            {
                if (VSOLEServises != null)
                {
                    // The layout load and the visual designer setup sit in separate try blocks. A
                    // failure to read CMDUI.XML is shown in a message box and the visual designer
                    // is still built.
                    try
                    {
                        this.LoadMOSSRibbonUI();
                    }
                    catch (System.Exception e)
                    {
                        // The error box is owned by the IDE main window when GetHWND finds one,
                        // and by handle 0 otherwise.
                        MessageBox.Show(new MainWindow(this.GetHWND()), 
                            e.Message, 
                            "Ribbon Designer for SharePoint and Office 365", 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Error);
                    }

                    try
                    {
                        // Help Verbs
                        this.helpVerbs[0] = "Getting Started";
                        this.helpVerbs[1] = "Deployment";
                        this.helpVerbs[2] = "Learning Center";
                        this.helpVerbs[3] = "ObroVik Forums";

                        //
                        this.visualDesigner = new VisualDesigner(VSOLEServises);
                        // The visual designer receives this designer, the fallback Control, the
                        // host, the "SPModule" name and two true flags. It is created only after
                        // the help verbs exist.
                        this.visualDesigner.Initialize(this, this.Control, 
                            (IDesignerHost)this.GetService(typeof(IDesignerHost)), 
                            "SPModule", true, true);
                        //
                        this.ConnectToEditCommands();
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(new MainWindow(this.GetHWND()), 
                            ex.Message, 
                            "Ribbon Designer for SharePoint and Office 365", 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Error);
                    }
                }
            }
		}

        /// <summary>
        /// Placeholder event used to create the JavaScript event descriptors.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler DummyEvent_;

        /// <summary>
        /// Replaces the host's IEventBindingService with a wrapper that receives the original
        /// service and this designer. The original is kept so that UninstallEventService can put it
        /// back. AddService on a container that already holds the type throws, so the old entry is
        /// removed first.
        /// </summary>
        private void InstallEventService()
        {
            Type serviceType = typeof(IEventBindingService);
            IDesignerHost  host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                // Fetch original service
                //
                originalEventService = host.GetService(serviceType) as IEventBindingService;
                //
                 // Remove old service
                 //
                ((IServiceContainer)host).RemoveService(serviceType, false);
                // Add new service.
                // Mark it as noncreation so that if someone needs to revert back to the old one,
                // they can.
                //
                ((IServiceContainer)host).AddService(serviceType, new OBDELIXDesignerEventBindingService(originalEventService, this), false);
            }
        }
        /// <summary>
        /// The finally block clears originalEventService even when restoring fails, so a second
        /// call does nothing.
        /// </summary>
        private void UninstallEventService()
        {
            if (originalEventService != null)
            {
                try
                {
                    Type serviceType = typeof(IEventBindingService);
                    IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
                    if (host != null)
                    {
                        ((IServiceContainer)host).RemoveService(serviceType, false);
                        // Add back the original one
                        ((IServiceContainer)host).AddService(serviceType, originalEventService, false);
                    }
                }
                finally
                {
                    originalEventService = null;
                }
            }
        }

        /// <summary>
        /// Collects the writable ALLEDEXRibbon properties whose JavaScriptEventAttribute has
        /// IsJavaScriptEvent set, together with their Description text or an empty string.
        /// </summary>
        private IEnumerable<JavaScriptMemberAttribute> CreateAttributes()
        {
            // Only attributes declared directly on each public property count, because inherit is
            // false. Each JavaScriptMemberAttribute captures the type, the current instance and
            // the property name.
            object[] values;
            Type type = typeof(ALLEDEXRibbon);
            List<JavaScriptMemberAttribute> attributes = new List<JavaScriptMemberAttribute>();
            foreach (PropertyInfo info in type.GetProperties())
            {
                values = info.GetCustomAttributes(typeof(JavaScriptEventAttribute), false);
                if (values != null && values.Length > 0 && info.CanWrite && ((JavaScriptEventAttribute)values[0]).IsJavaScriptEvent)
                {
                    string des = string.Empty;
                    values = info.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (values != null && values.Length > 0)
                    {
                        des = ((DescriptionAttribute)values[0]).Description;
                    }
                    JavaScriptMemberAttribute attr = new JavaScriptMemberAttribute(type, instance, info.Name, des);
                    attributes.Add(attr);
                }
            }
            return attributes;
        }

        /// <summary>
        /// Adds one "JavaScript Events" entry for each writable ALLEDEXRibbon property marked as a
        /// JavaScript event. Every entry is built on DummyEvent_ and shown under the JS name.
        /// events.Add throws if two entries share a name.
        /// </summary>
        protected override void PreFilterEvents(IDictionary events)
        {
            // GetType() is the designer type, because DummyEvent_ is declared here. Every
            // descriptor is built on that one dummy event, so the "JavaScript Events" entries
            // differ only in their attributes.
            Type type = this.GetType();
            List<JavaScriptEventDescriptor> descriptors = new List<JavaScriptEventDescriptor>();

            string jsName;
            EventDescriptor eventDescriptor;
            JavaScriptEventDescriptor jsEventDescriptor;
            foreach (JavaScriptMemberAttribute attr in CreateAttributes())
            {
                jsName = attr.JSName;
                // JSDescription is used as a format string with the JS name as argument {0}. For
                // example, a description "Raised by {0}." with name "OnClick" becomes "Raised by
                // OnClick.". The JavaScriptMemberAttribute is the last attribute so
                // ComponentPropertyChanged can find it later in e.Member.Attributes.
                eventDescriptor = TypeDescriptor.CreateEvent(type, "DummyEvent_", typeof(EventHandler), new Attribute[] { new DesignOnlyAttribute(true), new CategoryAttribute("JavaScript Events"), new DisplayNameAttribute(jsName), new DescriptionAttribute(string.Format(CultureInfo.CurrentCulture, attr.JSDescription, jsName)), new MergablePropertyAttribute(false), attr });
                jsEventDescriptor = new JavaScriptEventDescriptor(eventDescriptor, attr, null);
                descriptors.Add(jsEventDescriptor);
                events.Add(jsName, jsEventDescriptor);
            }
            // Runs once after all descriptors are collected, so the converter exchange sees the
            // complete list.
            JavaScriptEventPropertyTypeConverter.ExchangeTypeConverter((IDesignerHost)this.GetService(typeof(IDesignerHost)), descriptors);
        }

		#region IRootDesigner Members
        /// <summary>
        /// Only the default view technology is offered.
        /// </summary>
        ViewTechnology[] IRootDesigner.SupportedTechnologies
        {
            get
            {
                ViewTechnology[] views = new ViewTechnology[1];
                views[0] = ViewTechnology.Default;
                return views;
            }
        }

        /// <summary>
        /// The technology argument is ignored. The visual designer's view is returned once it
        /// exists, and the lazily created Control otherwise.
        /// </summary>
        object IRootDesigner.GetView(ViewTechnology technology)
        {
            if (visualDesigner != null)
            {
                return visualDesigner.View;
            }
            return this.Control;
        }

		#endregion

        /// <summary>
        /// A missing key or a missing value both mean enabled, because the value defaults to 1. Any
        /// stored number other than 1 disables the designer; for example, 0 yields false. The cast
        /// to int requires a DWORD-type value.
        /// </summary>
        private bool IsEmbeddedDesignerEnabled()
        {
            using (OBDELIXRegistry reg = OBDELIXRegistry.CurrentUser.OpenKey(EampaniedDesignerRegisryPath, false))
            {
                if (reg.CurrentKey != null)
                {
                    int val = (int)reg.CurrentKey.GetValue("EmbeddedDesignerEnabled", 1);
                    return (val == 1 ? true : false);
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the template folder through the local-machine registry. The first extensions
        /// subkey whose "SharePoint" value reads "Installed" and whose Location folder exists gives
        /// the version; that version's TemplatePath plus GLOBAL\XML gives the folder. It then loads
        /// CMDUI.XML, or the embedded copy when no folder is found, and rebuilds CMDUITabs.
        /// </summary>
        private void LoadMOSSRibbonUI()
        {
            string ver = string.Empty;
            string loc = string.Empty;
            bool switchSupport = false;
            string cmduipath = string.Empty;

            this.cmduiDoc = null;

            OBDELIXRegistryKey localMachineKey = null;
            try
            {
                bool noWow = true;
                // Returns whether switching between registry views is possible and sets noWow
                // through ref. A true noWow starts the search in the 32-bit view, a false one in
                // the 64-bit view.
                switchSupport = ObroVik.Projects.Common.Utilities.CheckSystemWow64Support(ref noWow);
                if (noWow)
                {
                    localMachineKey = OBDELIXRegistry.LocalMachine32;
                }
                else
                {
                    localMachineKey = OBDELIXRegistry.LocalMachine64;
                }

                // The loop runs at most twice. Trace: on pass one no folder is found and switching
                // is supported, so swap becomes true and the view is swapped; on pass two swap is
                // already true, so the else branch sets it false and the loop ends.
                bool swap = false;
                do
                {
                    using (OBDELIXRegistryKey rk =
                        localMachineKey.OpenSubKey("SOFTWARE\\Microsoft\\Shared Tools\\Web Server Extensions", false))
                    {
                        if (rk != null)
                        {
                            string[] subKeys = rk.GetSubKeyNames();
                            // Subkeys are tried in the order the registry returns them. The first
                            // one that passes both tests wins, through the break.
                            foreach (string subKey in subKeys)
                            {
                                using (OBDELIXRegistryKey lrk = rk.OpenSubKey(subKey, false))
                                {
                                    if (lrk != null)
                                    {
                                        object ov = null;
                                        lrk.GetValue("SharePoint", ref ov);
                                        if (ov != null && Utilities.CompareOBDELIXStrings((string)ov, "Installed"))
                                        {
                                            ov = null;
                                            lrk.GetValue("Location", ref ov);

                                            // this checking needs to avoid the following the exception
                                            // a "Value does not fall within the expected range." exception 
                                            // is thrown when calling System.IO.Directory.Exists
                                            // with some characters in the string inside brackets [^\0*|?\/:"<>$%;#&,']
                                            if (ov != null && Directory.Exists((string)ov))
                                            {
                                                loc = (string)ov;
                                                ver = subKey;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //

                    if (!String.IsNullOrEmpty(loc) && !String.IsNullOrEmpty(ver))
                    {
                        // Looks only under the version that was found. loc and ver keep their
                        // values from pass one, so a second pass can reuse them.
                        using (OBDELIXRegistryKey hiveKey = localMachineKey.OpenSubKey("SOFTWARE\\Microsoft\\Office Server\\" + ver, false))
                            if (hiveKey != null)
                            {
                                object hiveValue = null;

                                hiveKey.GetValue("TemplatePath", ref hiveValue);

                                if (hiveValue != null)
                                {
                                    // The template root and GLOBAL\XML are joined with
                                    // Path.Combine, and cmduipath is set only when that folder
                                    // exists.
                                    string locTp = Path.Combine((string)hiveValue, "GLOBAL\\XML");
                                    if (Directory.Exists(locTp))
                                        cmduipath = locTp;
                                }

                            }
                    }

                    // Swaps the view only on the first pass and only when nothing was found there.
                    if (switchSupport && !swap && String.IsNullOrEmpty(cmduipath))
                    {
                        swap = true;
                        if (localMachineKey != null)
                        {
                            localMachineKey.SwapPlatform();
                        }
                    }
                    else
                    {
                        swap = false;
                    }
                }
                while (swap);
            }
            finally
            {
                // Runs even when an exception leaves the search, and that exception then reaches
                // the catch in Initialize, which shows it.
                if (localMachineKey != null)
                {
                    localMachineKey.Dispose();
                }
            }

            // Three outcomes: a folder with the file loads that file; a folder without the file
            // leaves cmduiDoc null, and CMDUITabs keeps whatever it held before; no folder at all
            // loads the embedded resource.
            if (!String.IsNullOrEmpty(cmduipath))
            {
                string cmduiFile = Path.Combine(cmduipath, "CMDUI.XML");
                if (File.Exists(cmduiFile))
                {
                    this.cmduiDoc = new XmlDocument();
                    this.cmduiDoc.Load(cmduiFile);
                }
            }

            else
            {
                this.cmduiDoc = new XmlDocument();
                this.cmduiDoc.LoadXml(Resources.CMDUI);
            }

            if (this.cmduiDoc != null)
            {
                // Built anew on each load, so tabs from an earlier load do not remain.
                CMDUITabs = new List<RibbonTabUIData>();

                // Both lists cover the whole document. Group templates are later matched by their
                // Id from anywhere in the file.
                XmlNodeList tabsList = this.cmduiDoc.GetElementsByTagName("Tab");
                XmlNodeList groupsList = this.cmduiDoc.GetElementsByTagName("GroupTemplate");
                if (tabsList.Count > 0)
                    foreach (XmlElement xmlTab in tabsList)
                    {
                        XmlNodeList maxList = null;

                        // The tab id comes from the Groups child's Id with ".Groups" removed; the
                        // constructor then removes "Ribbon.". For example,
                        // "Ribbon.Documents.Groups" becomes "Ribbon.Documents" and then
                        // "Documents". A Tab without a Groups child is skipped.
                        XmlElement xmlGroups = xmlTab["Groups"];
                        if (xmlGroups != null)
                        {
                            string tabId = xmlGroups.Attributes["Id"].Value;
                            tabId = tabId.Replace(".Groups", string.Empty);
                            // Each such Tab must carry a Sequence attribute. Reading .Value on a
                            // missing attribute throws, the whole load stops, and Initialize shows
                            // the message.
                            RibbonTabUIData tabUIData = new RibbonTabUIData(tabId, xmlTab.Attributes["Sequence"].Value, xmlTab.ParentNode.Name == "ContextualGroup");
                            if (tabUIData.IsContextual)
                            {
                                // For example, a parent Id of "Ribbon.LibraryContext" gives the
                                // ContextId "LibraryContext".
                                tabUIData.ContextId = xmlTab.ParentNode.Attributes["Id"].Value.Replace("Ribbon.", string.Empty);
                            }

                            // GetElementsByTagName returns all descendant Group elements of the
                            // tab, not only its direct children.
                            XmlNodeList xmlGroupList = xmlTab.GetElementsByTagName("Group");
                            XmlElement scalingNode = xmlTab["Scaling"];
                            if (scalingNode != null)
                            {
                                maxList = scalingNode.GetElementsByTagName("MaxSize");
                            }

                            // Groups are examined only when the tab has both groups and MaxSize
                            // entries. Otherwise the tab is still added, with an empty Groups
                            // list.
                            if (xmlGroupList != null && xmlGroupList.Count > 0 && maxList != null && maxList.Count > 0)
                                foreach (XmlElement xmlGroup in xmlGroupList)
                                {
                                    string size = string.Empty;
                                    // The first MaxSize whose GroupId equals the group's Id gives
                                    // the size title. Without such an entry, size stays empty and
                                    // the group is dropped.
                                    foreach (XmlElement xmlMax in maxList)
                                    {
                                        if (xmlMax.Attributes["GroupId"].Value == xmlGroup.Attributes["Id"].Value)
                                        {
                                            size = xmlMax.Attributes["Size"].Value;
                                            break;
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(size))
                                    {
                                        XmlElement controlsNode = xmlGroup["Controls"];
                                        if (controlsNode != null)
                                        {
                                            XmlAttribute templateAttr = xmlGroup.Attributes["Template"];
                                            if (templateAttr != null)
                                            {
                                                XmlElement templateNode = null;
                                                // The first GroupTemplate anywhere in the document
                                                // whose Id equals the group's Template attribute is
                                                // used.
                                                foreach (XmlElement xmlTemplate in groupsList)
                                                    if (xmlTemplate.Attributes["Id"].Value == templateAttr.Value)
                                                    {
                                                        templateNode = xmlTemplate;
                                                        break;
                                                    }

                                                if (templateNode != null)
                                                {

                                                    string templates = string.Empty;
                                                    // The foreach casts each child node to XmlElement,
                                                    // and each child must have a Title attribute, so
                                                    // template children must all be such elements.
                                                    foreach (XmlElement xmlTemplateLayout in templateNode.ChildNodes)
                                                    {
                                                        // Only the first layout whose Title equals the size
                                                        // is read, because of the break at the end of this
                                                        // branch.
                                                        if (xmlTemplateLayout.Attributes["Title"].Value == size)
                                                        {
                                                            XmlNodeList templateAliaseList = xmlTemplateLayout.GetElementsByTagName("ControlRef");
                                                            foreach (XmlElement xmlTemplateAlias in templateAliaseList)
                                                            {
                                                                // All ControlRef pairs are written before any
                                                                // OverflowSection pair, and those before any
                                                                // OverflowArea pair, whatever the document order.
                                                                // For example, ControlRef c1/Large and
                                                                // OverflowSection o1/Menu give "c1=Large;o1=Menu;".
                                                                templates += xmlTemplateAlias.Attributes["TemplateAlias"].Value + "=" + xmlTemplateAlias.Attributes["DisplayMode"].Value + ";";
                                                            }

                                                            XmlNodeList templateSectionList = xmlTemplateLayout.GetElementsByTagName("OverflowSection");
                                                            foreach (XmlElement xmlTemplateSectionAlias in templateSectionList)
                                                            {
                                                                templates += xmlTemplateSectionAlias.Attributes["TemplateAlias"].Value + "=" + xmlTemplateSectionAlias.Attributes["DisplayMode"].Value + ";";
                                                            }

                                                            templateSectionList = xmlTemplateLayout.GetElementsByTagName("OverflowArea");
                                                            foreach (XmlElement xmlTemplateSectionAlias in templateSectionList)
                                                            {
                                                                templates += xmlTemplateSectionAlias.Attributes["TemplateAlias"].Value + "=" + xmlTemplateSectionAlias.Attributes["DisplayMode"].Value + ";";
                                                            }

                                                            break;
                                                        }

                                                    }

                                                    // A group is kept only when its layout produced at
                                                    // least one alias pair.
                                                    if (!string.IsNullOrEmpty(templates))
                                                    {
                                                        RibbonGroupUIData groupUIData = new RibbonGroupUIData(xmlGroup.Attributes["Id"].Value, templates, xmlGroup.Attributes["Sequence"].Value, tabUIData);
                                                        // Controls are parsed before the group is added to
                                                        // its tab, so each stored group is complete when it
                                                        // appears in the list.
                                                        this.ProcessChildControl(controlsNode.ChildNodes, groupUIData.Controls, groupUIData);
                                                        tabUIData.Groups.Add(groupUIData);
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            // The tab is added even when none of its groups passed the filters.
                            this.CMDUITabs.Add(tabUIData);
                        }
                    }
            }
        }
        /// <summary>
        /// Walks control elements recursively. An element without an Id is skipped together with
        /// its whole subtree, and a missing Sequence becomes an empty string. Children from the
        /// Controls, Menu and Gallery child elements all go into the same Controls list, in that
        /// order. The XmlElement indexer returns only the first child of each name.
        /// </summary>
        private void ProcessChildControl(XmlNodeList childNodes, List<RibbonControlUIData> controls, RibbonGroupUIData groupUIData)
        {
            XmlAttribute seqAttr;
            XmlAttribute idAttr;
            XmlElement descendantNode;
            RibbonControlUIData childUiData;
            foreach (XmlElement xmlControlProp in childNodes)
            {
                seqAttr = xmlControlProp.Attributes["Sequence"];
                idAttr = xmlControlProp.Attributes["Id"];
                if (idAttr != null)
                {
                    childUiData = new RibbonControlUIData(idAttr.Value, (seqAttr == null ? string.Empty : seqAttr.Value), xmlControlProp.Name, groupUIData);
                    controls.Add(childUiData);
                    descendantNode = xmlControlProp["Controls"];
                    if (descendantNode != null)
                    {
                        this.ProcessChildControl(descendantNode.ChildNodes, childUiData.Controls, groupUIData);
                    }
                    descendantNode = xmlControlProp["Menu"];
                    if (descendantNode != null)
                    {
                        this.ProcessChildControl(descendantNode.ChildNodes, childUiData.Controls, groupUIData);
                    }
                    descendantNode = xmlControlProp["Gallery"];
                    if (descendantNode != null)
                    {
                        this.ProcessChildControl(descendantNode.ChildNodes, childUiData.Controls, groupUIData);
                    }
                }
            }
        }

        #region DoubleClickUIHandler

        /// <summary>
        /// Decodes the stored string and deserializes it through BitmapOnlyBinder, so the stream
        /// can only resolve the Bitmap type. The stream is closed after a successful read.
        /// </summary>
        private System.Drawing.Image DeserializeFromBase64Text()
        {
            System.Drawing.Image img = null;
            // Convert the string back to a binary array.
            byte[] b = Convert.FromBase64String(doubleClickImageBlob);

            // Create an IFormatter to deserialize with.
            IFormatter serializer = new BinaryFormatter();
            serializer.Binder = new BitmapOnlyBinder();

            // Create a MemoryStream from the binary data.
            MemoryStream ms = new MemoryStream(b);

            // Deserialize the stream into an Image object.
            img = (System.Drawing.Image)serializer.Deserialize(ms);

            // Close the MemoryStream.
            ms.Close();
            //

            return img;
        }

        /// <summary>
        /// Called by the property grid for each property it shows. A glyph is added only for
        /// "JavaScript Events" properties of ribbon components or the root. An empty value gets
        /// "Add handler", a set value gets "View source". DoubleClickUIInvoke branches on these
        /// tooltip strings, so they must stay identical in both methods.
        /// </summary>
        private void DoubleClickUIHandler(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList itemList)
        {
            if (context != null)
            {
                if (context.Instance is IADXSPRibbonComponent ||
                    context.Instance is ALLEDEXRibbon)
                {
                    CategoryAttribute categoryAttr = propDesc.Attributes[typeof(CategoryAttribute)] as CategoryAttribute;
                    if (categoryAttr != null)
                    {
                        if (categoryAttr.Category == "JavaScript Events")
                        {
                            this.DeserializeFromBase64Text();

                            // The property value is cast to string, so every property in this
                            // category must hold a string.
                            string val = (string)propDesc.GetValue(context.Instance);
                            if (string.IsNullOrEmpty(val))
                            {
                                itemList.Add(new PropertyValueUIItem(Resources.addEvent.ToBitmap(), new PropertyValueUIItemInvokeHandler(DoubleClickUIInvoke), "Add handler"));
                            }
                            else
                            {
                                itemList.Add(new PropertyValueUIItem(Resources.goToCode.ToBitmap(), new PropertyValueUIItemInvokeHandler(DoubleClickUIInvoke), "View source"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// "View source" jumps to the existing function. Any other glyph builds a unique name and
        /// assigns it; assigning raises ComponentChanged, and ComponentPropertyChanged then appends
        /// the stub to the script.
        /// </summary>
        private void DoubleClickUIInvoke(ITypeDescriptorContext context, PropertyDescriptor propDesc, PropertyValueUIItem item)
        {
            if (context != null)
            {
                if (context.Instance is IADXSPRibbonComponent ||
                    context.Instance is ALLEDEXRibbon)
                {
                    if (item.ToolTip == "View source")
                    {
                        this.GoToJSHandler(context.Instance, (string)propDesc.GetValue(context.Instance));
                    }
                    else
                    {
                        int idx = 0;
                        string[] events = this.GetCompatibleJSEventHandlers();
                        // For example, site "button1" and property "OnClick" give
                        // "button1OnClick_EventHandler".
                        string newHandlerName = ((IComponent)context.Instance).Site.Name + propDesc.Name + "_EventHandler";
                        string jsName = newHandlerName;
                        // After each collision, i is set to -1 and the whole list is scanned
                        // again. Trace: with base and base_1 present, the first pass hits base and
                        // tries base_1; the rescan hits base_1 and tries base_2; the next rescan
                        // finds nothing, so base_2 is used.
                        for (int i = 0; i < events.Length; i++)
                        {
                            if (events[i] == jsName)
                            {
                                jsName = newHandlerName + "_" + (++idx).ToString();
                                i = -1;
                            }
                        }

                        propDesc.SetValue(context.Instance, jsName);
                    }
                }
            }
        }

        /// <summary>
        /// Defers the jump until the application is idle. A second call before that tick overwrites
        /// the pending request, and the handler removes itself when it runs.
        /// </summary>
        public void ViewJSSource(object instance, string functionName)
        {
            applicationIdleEventData.Instance = instance;
            applicationIdleEventData.FunctionName = functionName;
            applicationIdleEventData.ModeName = "ViewSource";
            System.Windows.Forms.Application.Idle += new EventHandler(this.JumpToJS);
        }

        #endregion

        #region VS IDE Verbs

        /// <summary>
        /// Returns the live list, not a copy, so a change made by a caller is seen here.
        /// </summary>
        SortedList ObroVik.Design.IHelpPanel.GetVerbs()
        {
            return this.helpVerbs;
        }

        /// <summary>
        /// The visible argument is ignored. The check mark is read back from the visual designer
        /// instead.
        /// </summary>
        void ObroVik.Design.IHelpPanel.VisibleChanged(bool visible)
        {
            if (this.visualDesigner != null)
            {
                this.helpPanelVerb.Checked = this.visualDesigner.IsHelpPanelVisible;
            }
        }

        /// <summary>
        /// The index must match a key in helpVerbs, and other indexes do nothing. Nothing happens
        /// either when no ProjectItem service is offered. The IDE version string is passed with
        /// each help target.
        /// </summary>
        void ObroVik.Design.IHelpPanel.ExecuteVerb(int index)
        {
            ProjectItem projectItem = this.GetService(typeof(ProjectItem)) as ProjectItem;
            if (projectItem != null)
            {
                switch (index)
                {
                    case 0: // Getting Started
                        ObroVik.Projects.Common.Utilities.StartHelpProcess(
                            ((_DTE)projectItem.DTE).Version, 
                            "ObdelixRDCustomTabSample", 
                            "sharepoint");
                        break;
                    case 1: // Deployment
                        ObroVik.Projects.Common.Utilities.StartHelpProcess(
                            ((_DTE)projectItem.DTE).Version, 
                            "ObdelixRDTabSampleDeployment", 
                            "sharepoint");
                        break;
                    case 2: // Learning Center
                        ObroVik.Projects.Common.Utilities.StartHelpProcess(
                            ((_DTE)projectItem.DTE).Version, 
                            "http://www.vendor.example/learning-center/ribbon-designer.php",
                            "sharepoint");
                        break;
                    case 3: // ObroVik Forums
                        ObroVik.Projects.Common.Utilities.StartHelpProcess(
                            ((_DTE)projectItem.DTE).Version,
                            "http://www.vendor.example/forum.php?product=rdsp&link=forum", 
                            "sharepoint");
                        break;
                }
            }
        }


		#endregion  VS IDE Verbs

        #region Implementation verbs

        /// <summary>
        /// Also syncs the Help Panel check mark as a side effect. Commands 0x308 (tab) and 0x30a
        /// (contextual group) report enabled; 0x309 (quick access toolbar) and any unknown id
        /// report disabled. SPVerbCommandExecute still runs 0x309 when it is called directly.
        /// </summary>
        public bool SPQueryCommandStatus(uint commandId)
        {
            if (this.visualDesigner != null)
            {
                this.helpPanelVerb.Checked = this.visualDesigner.IsHelpPanelVisible;
            }
            switch (commandId)
            {
                case 0x308:
                case 0x30a:
                    return true;
                case 0x309:
                default:
                    return false;
            }
        }

        /// <summary>
        /// The ids map to the three add verbs below, and unknown ids are ignored.
        /// </summary>
        public void SPVerbCommandExecute(uint commandId)
        {
            switch (commandId)
            {
                case 0x308:
                    this.OnVerbAddRibbonTab(this, EventArgs.Empty);
                    break;

                case 0x309:                    
                    this.OnVerbAddRibbonQAT(this, EventArgs.Empty);
                    break;

                case 0x30a:
                    this.OnVerbAddRibbonContextualGroup(this, EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// Writes Caption through its property descriptor, so the change goes through the
        /// designer's change notification. A component without a Caption property is left
        /// unchanged.
        /// </summary>
        private void SetRibbonDefault(IADXSPRibbonComponent ribbonControl, string name)
        {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(ribbonControl)["Caption"];
            if (prop != null)
            {
                prop.SetValue(ribbonControl, name);
            }
        }

        #endregion


        #region Verb Methods

        /// <summary>
        /// Adds a new ObroVik.SharePoint.ALLEDEXRibbonTab 
        /// to the Add-in project and the Components and Visual designer tray.
        /// </summary>
        protected void OnVerbAddRibbonTab(object sender, EventArgs e)
        {
            // The type is resolved by name through the host. If it cannot be resolved, nothing
            // happens.
            IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                Type tabType = host.GetType("ObroVik.SharePoint.ALLEDEXRibbonTab");
                if (tabType != null)
                {
                    IComponent tab = null;
                    using (DesignerTransaction trans = host.CreateTransaction("Creating a new ObroVik.SharePoint.ALLEDEXRibbonTab..."))
                    {
                        try
                        {
                            tab = host.CreateComponent(tabType);
                            // The commit happens right after creation, so selecting the new tab
                            // and setting its caption fall outside the transaction. A failure
                            // after this point calls Cancel on a transaction that is already
                            // committed, which does nothing, and the new component stays.
                            trans.Commit();

                            ISelectionService selSvc = this.GetService(typeof(ISelectionService)) as ISelectionService;
                            
                            if (selSvc != null)
                            {
                                selSvc.SetSelectedComponents(new IComponent[] { tab });
                            }

                            // The caption defaults to the site name that the host assigned to the
                            // new component.
                            this.SetRibbonDefault(tab as IADXSPRibbonComponent, tab.Site.Name);
                        }
                        catch (System.Exception ex)
                        {
                            trans.Cancel();
                            // The owner window is taken from the project stored by the Verbs
                            // getter.
                            MessageBox.Show(new MainWindow((int)this.project.DTE.MainWindow.HWnd), 
                                ex.Message, 
                                "Ribbon Designer for SharePoint and Office 365", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new ObroVik.SharePoint.ALLEDEXRibbonQuickAccessToolbar 
        /// to the Add-in project and the Components and Visual designer tray.
        /// </summary>
        protected void OnVerbAddRibbonQAT(object sender, EventArgs e)
        {
            // Built like OnVerbAddRibbonTab. Creating a second quick access toolbar makes
            // ComponentAdding throw inside CreateComponent, before the commit. That exception
            // lands in this catch, where Cancel rolls the transaction back and the message is
            // shown.
            IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                Type commandType = host.GetType("ObroVik.SharePoint.ALLEDEXRibbonQuickAccessToolbar");
                if (commandType != null)
                {
                    IComponent command = null;
                    using (DesignerTransaction trans = host.CreateTransaction("Creating a new ObroVik.SharePoint.ALLEDEXRibbonQuickAccessToolbar..."))
                    {
                        try
                        {
                            command = host.CreateComponent(commandType);
                            trans.Commit();

                            ISelectionService selSvc = this.GetService(typeof(ISelectionService)) as ISelectionService;
                            if (selSvc != null)
                            {
                                selSvc.SetSelectedComponents(new IComponent[] { command });
                            }

                            this.SetRibbonDefault(command as IADXSPRibbonComponent, command.Site.Name);
                        }
                        catch (System.Exception ex)
                        {
                            trans.Cancel();
                            MessageBox.Show(new MainWindow((int)this.project.DTE.MainWindow.HWnd), 
                                ex.Message, 
                                "Ribbon Designer for SharePoint and Office 365", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new ObroVik.SharePoint.ALLEDEXRibbonContextualGroup 
        /// to the Add-in project and the Components and Visual designer tray.
        /// </summary>
        protected void OnVerbAddRibbonContextualGroup(object sender, EventArgs e)
        {
            // Built like OnVerbAddRibbonTab, but for a contextual group component with its own
            // transaction name.
            IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                Type commandType = host.GetType("ObroVik.SharePoint.ALLEDEXRibbonContextualGroup");
                if (commandType != null)
                {
                    IComponent command = null;
                    using (DesignerTransaction trans = host.CreateTransaction("Creating a new ObroVik.SharePoint.ALLEDEXRibbonContextualGroup..."))
                    {
                        try
                        {
                            command = host.CreateComponent(commandType);
                            trans.Commit();

                            ISelectionService selSvc = this.GetService(typeof(ISelectionService)) as ISelectionService;
                            if (selSvc != null)
                            {
                                selSvc.SetSelectedComponents(new IComponent[] { command });
                            }

                            this.SetRibbonDefault(command as IADXSPRibbonComponent, command.Site.Name);
                        }
                        catch (System.Exception ex)
                        {
                            trans.Cancel();
                            MessageBox.Show(new MainWindow((int)this.project.DTE.MainWindow.HWnd),
                                ex.Message, 
                                "Ribbon Designer for SharePoint and Office 365", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }
        #endregion

        #region Service methods

        /// <summary>
        /// Reads DTE.ActiveSolutionProjects by late binding and returns the folder of the first
        /// entry's project file. It returns an empty string when the list is empty. A missing DTE
        /// throws inside the try, so that case, like any other error, ends in a message box and an
        /// empty result.
        /// </summary>
        public string GetProjectFolder()
        {
            string folderName = string.Empty;
            try
            {
                this.GetDTE();

                if (this.DTEObj == null)
                {
                    throw new ApplicationException("Error: The active process of Visual Studio is not found.");
                }

                Project project = null;

                Array activeSolutionProjects = DTEObj.GetType().InvokeMember("ActiveSolutionProjects", BindingFlags.GetProperty, null, DTEObj, null) as Array;
                if (activeSolutionProjects.Length == 0)
                    return string.Empty;

                project = activeSolutionProjects.GetValue(0) as Project;
                string fullName = project.FileName;
                folderName = Path.GetDirectoryName(fullName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, e.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return folderName;
        }

        #endregion

        #region Help Panel Verb

        /// <summary>
        /// Flips the panel's visibility. The verb's check mark follows later, through
        /// IHelpPanel.VisibleChanged or SPQueryCommandStatus.
        /// </summary>
        private void OnVerbHelpPanel(object sender, EventArgs e)
        {
            if (this.visualDesigner != null)
            {
                this.visualDesigner.IsHelpPanelVisible = !this.visualDesigner.IsHelpPanelVisible;
            }
        }

        #endregion

        /// <summary>
        /// The dialog is owned by the IDE main window and is disposed once the modal call returns.
        /// </summary>
        protected void OnVerbAbout(object sender, EventArgs e)
        {
            About dlg = new About();
            if (dlg != null)
            {
                dlg.Status = "Registered";
                dlg.ShowDialog(new MainWindow(this.GetHWND()));
                dlg.Dispose();
            }
        }

        #region DevEnv & Framework Paths

        /// <summary>
        /// Joins the registered InstallRoot with "v" plus the running runtime's major, minor and
        /// build numbers. For example, root R and version 4.0.30319 give R\v4.0.30319. Any error is
        /// swallowed and an empty string is returned.
        /// </summary>
        private string GetFrameworkPath()
        {
            string hivePath = string.Empty;
            try
            {
                using (OBDELIXRegistry reg = OBDELIXRegistry.LocalMachine.OpenKey("Software\\Microsoft\\.NETFramework", false))
                {
                    if (reg.CurrentKey != null)
                    {
                        string str1 = (string)reg.CurrentKey.GetValue("InstallRoot", "");
                        string str2 = "v" + Environment.Version.Major + "." + Environment.Version.Minor + "." + Environment.Version.Build;
                        hivePath = Path.Combine(str1, str2);
                    }
                }
            }
            catch
            {
            }
            return hivePath;
        }


        #endregion

        #region IDesigner Methods

        /// <summary>
        /// Called when adding component is changing.
        /// </summary>
        protected virtual void ComponentPropertyChanging(object sender, System.ComponentModel.Design.ComponentChangingEventArgs e)
        {
            if (e.Member == null) return;
        }
        /// <summary>
        /// Genetic Service. Called when component property is changed.
        /// </summary>
        protected virtual void ComponentPropertyChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
        {
            // A null Member means the whole component changed and no single property did; such
            // notifications are ignored.
            if (e.Member == null) return;

            // When an ImageList changes, every image index that now points past its end is reset
            // to -1. For example, if the list shrinks from 5 images to 3, an Image of 4 becomes -1
            // and an Image of 2 stays.
            if (e.Component is ImageList)
            {
                IADXSPRibbonComponent proxy;
                for (int i = 0; i < ((System.ComponentModel.Component)this.instance).Container.Components.Count; i++)
                {
                    IComponent c = ((System.ComponentModel.Component)this.instance).Container.Components[i];
                    if (c is IADXSPRibbonComponent)
                    {
                        proxy = c as IADXSPRibbonComponent;
                        if (proxy.ImageList != null && e.Component.Equals(proxy.ImageList))
                        {
                            if (proxy.Image >= proxy.ImageList.Images.Count)
                            {
                                proxy.Image = -1;
                            }
                        }
                        if (proxy.ToolTip != null && proxy.ToolTip.ImageList != null && e.Component.Equals(proxy.ToolTip.ImageList))
                        {
                            if (proxy.ToolTip.Image >= proxy.ToolTip.ImageList.Images.Count)
                            {
                                proxy.ToolTip.Image = -1;
                            }
                        }
                    }
                }
            }
            else if (e.Component is IADXSPRibbonComponent)
            {
                // Pushes the new Ribbons value down to every nested control, recursively.
                if (Utilities.CompareOBDELIXStrings(e.Member.Name, "Ribbons"))
                {
                    if (!this.locked)
                    {
                        this.locked = true;
                        try
                        {
                            IADXSPRibbonComponent proxy = e.Component as IADXSPRibbonComponent;
                            if (proxy.Controls != null)
                            {
                                UpdateRibbonsProperty(proxy.Controls, proxy.Ribbons);
                            }
                        }
                        finally
                        {
                            this.locked = false;
                        }
                    }
                }
                else if (Utilities.CompareOBDELIXStrings(e.Member.Name, "IdMsp"))
                {
                    if (!this.locked)
                    {
                        this.locked = true;
                        try
                        {
                            IADXSPRibbonComponent proxy = e.Component as IADXSPRibbonComponent;
                            if (proxy.Controls != null)
                            {
                                UpdateIdMspProperty(proxy.Controls);
                            }
                        }
                        finally
                        {
                            this.locked = false;
                        }
                    }
                }
                else if (Utilities.CompareOBDELIXStrings(e.Member.Name, "Name"))
                {
                    if (!this.locked && e.Component is IADXSPRibbonComponent)
                    {
                        this.locked = true;
                        try
                        {
                            IADXSPRibbonComponent proxy = e.Component as IADXSPRibbonComponent;
                            string oldName = (string)e.OldValue;

                            if (ObroVik.Projects.Common.Utilities.CompareSensitiveOBDELIXStrings(oldName, proxy.Id))
                            {
                                // The component must expose Id and JSVarName properties, because
                                // those descriptor lookups are not checked for null; Caption is
                                // checked.
                                TypeDescriptor.GetProperties(e.Component)["Id"].SetValue(e.Component, (string)e.NewValue);
                            }
                            if (ObroVik.Projects.Common.Utilities.CompareSensitiveOBDELIXStrings(oldName, proxy.Caption))
                            {
                                if (TypeDescriptor.GetProperties(e.Component)["Caption"] != null)
                                {
                                    TypeDescriptor.GetProperties(e.Component)["Caption"].SetValue(e.Component, (string)e.NewValue);
                                }
                            }
                            TypeDescriptor.GetProperties(e.Component)["JSVarName"].SetValue(e.Component, (string)e.NewValue);
                        }
                        finally
                        {
                            this.locked = false;
                        }
                    }
                }
            }

            // Runs for any member in the "JavaScript Events" category, including the descriptors
            // that PreFilterEvents adds for the root.
            if (e.Component is IADXSPRibbonComponent || 
                e.Component is ALLEDEXRibbon)
            {
                CategoryAttribute categoryAttr = e.Member.Attributes[typeof(CategoryAttribute)] as CategoryAttribute;
                if (categoryAttr != null)
                {
                    if (categoryAttr.Category == "JavaScript Events")
                    {
                        // View JS File
                        this.oldValue = string.IsNullOrEmpty((string)e.OldValue) ? string.Empty : (string)e.OldValue;
                        this.newValue = string.IsNullOrEmpty((string)e.NewValue) ? string.Empty : (string)e.NewValue;

                        // Script edits happen only when the handler name really changed.
                        // CompareOBDELIXStrings decides equality, so differences it ignores do not
                        // trigger an edit.
                        if (!Utilities.CompareOBDELIXStrings(this.oldValue, this.newValue))
                        {
                            EnvDTE.DTE dte = null;
                            System.Windows.Forms.Cursor currCursor = System.Windows.Forms.Cursor.Current;
                            try
                            {
                                // SuppressUI keeps IDE dialogs away during the edit. The finally
                                // block restores it and the cursor even when the edit throws.
                                dte = ((EnvDTE.Project)this.GetActiveProject()).DTE;
                                Cursor.Current = Cursors.WaitCursor;
                                dte.SuppressUI = true;

                                IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

                                // The script is found by naming rule: for a root class "A.B", the
                                // .js file "B.js" inside the project folder "BFiles".
                                ProjectItem item = GetScriptProjectItem(host);
                                if (item != null)
                                {
                                    this.scriptDoc = item.Document;
                                    if (this.scriptDoc == null)
                                    {
                                        // Opens the item with the same view-kind GUID that the
                                        // other script-opening methods use.
                                        Window win = item.Open(@"{7651A703-06E5-11D1-8EBD-00A0C90F26EA}");
                                        this.scriptDoc = win.Document;
                                    }

                                    if (this.scriptDoc != null)
                                    {
                                        TextDocument txtDoc = this.scriptDoc.Object("TextDocument") as TextDocument;
                                        EditPoint txtEdit = txtDoc.CreateEditPoint(txtDoc.StartPoint);

                                        // Cleared before editing, so that the inserts and deletes
                                        // can be applied to the document.
                                        this.scriptDoc.ReadOnly = false;

                                        // Remove the function statements
                                        if (!String.IsNullOrEmpty(this.oldValue))
                                        {
                                            // The old function is deleted only when its body is
                                            // empty. A renamed handler that already holds code
                                            // therefore stays in the file alongside the new stub.
                                            ProcessEventStatement(txtEdit,
                                                host.RootComponentClassName + ".prototype." + this.oldValue,
                                                EventStatementAction.Remove);
                                        }

                                        // New function statements
                                        if (!String.IsNullOrEmpty(this.newValue))
                                        {
                                            // A stub is appended only when no live definition of
                                            // the new name exists, so reassigning an existing name
                                            // adds nothing.
                                            if (!ProcessEventStatement(txtEdit,
                                                host.RootComponentClassName + ".prototype." + this.newValue,
                                                EventStatementAction.IsExists))
                                            {
                                                txtEdit.EndOfDocument();
                                                txtEdit.Insert("\r\n");
                                                int line = txtEdit.Line;
                                                string insertText = string.Empty;
                                                // The root component's stub takes (sender,
                                                // isPostBack); every other component's stub takes
                                                // (sender). Both forms still start with
                                                // "=function(sender" once spaces are removed, which
                                                // ProcessEventStatement expects.
                                                if (e.Component.Equals(host.RootComponent))
                                                {
                                                    insertText = host.RootComponentClassName + ".prototype." + this.newValue + @" = function (sender, isPostBack) {" + "\r\n" + "\r\n}\r\n";
                                                }
                                                else
                                                {
                                                    insertText = host.RootComponentClassName + ".prototype." + this.newValue + @" = function (sender) {" + "\r\n" + "\r\n}\r\n";
                                                }
                                                txtEdit.Insert(insertText);
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Clearing the idle data here also cancels a ViewJSSource request
                                // that has not run yet, because JumpToJS then finds no mode name.
                                this.applicationIdleEventData.Instance = null;
                                this.applicationIdleEventData.FunctionName = string.Empty;
                                this.applicationIdleEventData.ModeName = string.Empty;
                                
                                if (dte != null)
                                {
                                    dte.SuppressUI = false;
                                }
                                Cursor.Current = currCursor;
                            }
                        }

                    }
                }
            }

            // Matches the member by its runtime type name, and only when a non-empty handler name
            // was assigned.
            if (e.Member.GetType().Name == "EventPropertyDescriptor" && !String.IsNullOrEmpty((string)e.NewValue))
            {
                if (e.Component is IADXSPRibbonComponent || e
                    .Component is ALLEDEXRibbon)
                {
                    bool removed = false;

                    PropertyDescriptor eventPD = e.Member as PropertyDescriptor;
                    if (eventPD != null)
                    {
                        // The JavaScriptMemberAttribute is attached to members by PreFilterEvents.
                        // For such members, the generated code member with the assigned name is
                        // removed from the CodeDOM type, first match only, so no server-side
                        // method is left for a JavaScript handler.
                        JavaScriptMemberAttribute jsAttr = e.Member.Attributes[typeof(JavaScriptMemberAttribute)] as JavaScriptMemberAttribute;
                        if (jsAttr != null)
                        {
                            removed = true;

                            CodeTypeDeclaration type = this.GetService(typeof(CodeTypeDeclaration)) as CodeTypeDeclaration;
                            for (int i = 0; i < type.Members.Count; i++)
                            {
                                // Remove Old
                                if (type.Members[i].Name == (string)e.NewValue)
                                {
                                    type.Members.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }

                    // For other events marked as not supported in sandboxed solutions, a comment
                    // statement is added to the new CodeDOM method, but only when the code file
                    // does not already define that function.
                    if (!removed)
                    {
                        SupportedInSandboxedSolutionsAttribute inSandboxAttr = e.Member.Attributes[typeof(SupportedInSandboxedSolutionsAttribute)] as SupportedInSandboxedSolutionsAttribute;
                        if (inSandboxAttr != null)
                        {
                            if (!inSandboxAttr.Supported)
                            {
                                ProjectItem scriptItem = this.GetService(typeof(ProjectItem)) as ProjectItem;
                                if (scriptItem != null)
                                {
                                    if (!IsFunctionExists(scriptItem, (string)e.NewValue))
                                    {
                                        CodeTypeDeclaration type = this.GetService(typeof(CodeTypeDeclaration)) as CodeTypeDeclaration;
                                        for (int i = 0; i < type.Members.Count; i++)
                                        {
                                            if (type.Members[i].Name == (string)e.NewValue)
                                            {
                                                CodeMemberMethod jsHandler = type.Members[i] as CodeMemberMethod;
                                                if (jsHandler != null)
                                                {

                                                    CodeCommentStatement comment = new CodeCommentStatement(
                                                        "This event is not supported in sandboxed solutions.");
                                                    jsHandler.Statements.Add(comment);

                                                }                                                
                                            }
                                        }
                                        // The comment also goes into the handler's empty body once the
                                        // code document opens (or its window is activated).
                                        this.newValue = (string)e.NewValue;
                                        this.InstallDocumentEvents(scriptItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The pending item is matched by document name, so selectedItem.Document must be available
        /// when this runs. The finally block clears the pending state even if writing the comment
        /// throws, so the comment is tried once only.
        /// </summary>
        private void SPModuleDesigner_DocumentOpened(Document Document)
        {
            if (this.selectedItem != null)
            {
                if (Document != null)
                {
                    if (!string.IsNullOrEmpty(this.newValue))
                    {
                        if (Document.Name == this.selectedItem.Document.Name)
                        {
                            try
                            {
                                this.UninstallDocumentEvents();
                                this.AddSandboxComment();
                            }
                            finally
                            {
                                this.selectedItem = null;
                                this.newValue = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the same work as SPModuleDesigner_DocumentOpened, but when the code document's
        /// window gains focus instead of opening.
        /// </summary>
        private void SPModuleDesigner_WindowActivated(Window GotFocus, Window LostFocus)
        {
            if (this.selectedItem != null)
            {
                if (GotFocus != null)
                {
                    if (GotFocus.Document != null)
                    {
                        if (!string.IsNullOrEmpty(this.newValue))
                        {
                            if (GotFocus.Document.Name == this.selectedItem.Document.Name)
                            {
                                try
                                {
                                    this.UninstallDocumentEvents();
                                    this.AddSandboxComment();
                                }
                                finally
                                {
                                    this.selectedItem = null;
                                    this.newValue = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the root class by its full name, then every function whose name matches newValue.
        /// The comment is written only when the body is empty.
        /// </summary>
        private void AddSandboxComment()
        {
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

            // Add Sandbox comment
            CodeClass cc = this.GetModuleClass(
                this.selectedItem.FileCodeModel.CodeElements, host.RootComponentClassName)
                as CodeClass;
            //
            if (cc != null)
            {
                TextPoint codePoint = null;
                EditPoint edit = null;
                CodeElement tmp = null;
                CodeFunction fun = null;

                // EnvDTE code element collections are 1-based, hence the loop from 1 to Count
                // inclusive.
                for (int i = 1; i <= cc.Members.Count; i++)
                {
                    tmp = cc.Members.Item(i);
                    if (tmp.Kind == vsCMElement.vsCMElementFunction)
                    {
                        if (Utilities.CompareOBDELIXStrings(tmp.Name, this.newValue))
                        {
                            // Add comment

                            fun = tmp as CodeFunction;

                            codePoint = fun.GetStartPoint(vsCMPart.vsCMPartBody);
                            edit = codePoint.CreateEditPoint();

                            // Test Empty
                            string subText = string.Empty;
                            int line = edit.Line;
                            int offset = edit.LineCharOffset;

                            // Collects the text of each line from the body start through the
                            // function's last line. The edit point moves down one line per step.
                            while (edit.Line <= fun.EndPoint.Line)
                            {
                                subText += edit.GetLines(edit.Line, edit.Line + 1);
                                edit.LineDown();
                            }
                            //
                            subText = subText.Replace("\r\n", string.Empty);
                            subText = subText.Replace("}", string.Empty);
                            subText = subText.Replace("End Sub", string.Empty);
                            subText = subText.Replace(" ", string.Empty);
                            if (string.IsNullOrEmpty(subText))
                            // Empty function documentation                            
                            {
                                // Goes back to the saved body start, because the emptiness test
                                // moved the edit point past the function.
                                edit.MoveToLineAndOffset(line, offset);

                                // The project kind picks the comment prefix: the first kind gets a
                                // leading apostrophe, the second a double slash. For any other
                                // kind, nothing is inserted, but formatting still runs.
                                switch (project.Kind)
                                {
                                    case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":

                                        edit.Insert("' This event is not supported in sandboxed solutions.\r\n");
                                        break;

                                    case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":

                                        edit.Insert("// This event is not supported in sandboxed solutions.\r\n");
                                        break;
                                }

                                // Reformats the range from the body start to the edit point, so
                                // the inserted line takes the body's indentation.
                                edit.SmartFormat(codePoint);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same class lookup and name comparison as AddSandboxComment. It returns false
        /// when the class cannot be found.
        /// </summary>
        private bool IsFunctionExists(ProjectItem item, string functionName)
        {
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

            CodeClass cc = this.GetModuleClass(
                item.FileCodeModel.CodeElements, host.RootComponentClassName)
                as CodeClass;
            if (cc != null)
            {
                CodeElement codeElm = null;
                for (int i = 1; i <= cc.Members.Count; i++)
                {
                    codeElm = cc.Members.Item(i);
                    if (codeElm.Kind == vsCMElement.vsCMElementFunction)
                    {
                        if (Utilities.CompareOBDELIXStrings(codeElm.Name, functionName))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Searches depth-first through namespaces, using 1-based indexes, and stops at the first
        /// class whose FullName matches. className must therefore be fully qualified, as
        /// RootComponentClassName is. A namespace that does not contain the class leaves classElm
        /// null, so the search continues with the next element.
        /// </summary>
        private CodeElement GetModuleClass(CodeElements collection, string className)
        {
            int i = 0;
            CodeElement codeElm = null;
            CodeElement classElm = null;
            while (i < collection.Count && classElm == null)
            {
                i++;
                codeElm = collection.Item(i);
                if (codeElm.Kind == vsCMElement.vsCMElementClass)
                {
                    if (Utilities.CompareOBDELIXStrings(codeElm.FullName, className))
                    {
                        classElm = codeElm;
                    }
                }
                else if (codeElm.Kind == vsCMElement.vsCMElementNamespace)
                {
                    classElm = this.GetModuleClass((codeElm as EnvDTE.CodeNamespace).Members, className);
                }
            }
            return classElm;
        }

        #region JavaScript handlers

        private void JumpToJS(object sender, System.EventArgs e)
        {
            // Removes itself first, so one ViewJSSource request leads to at most one jump.
            System.Windows.Forms.Application.Idle -= new EventHandler(this.JumpToJS);

            EnvDTE.DTE dte = null;
            // Save the current cursor
            System.Windows.Forms.Cursor currCursor = System.Windows.Forms.Cursor.Current;
            try
            {
                dte = ((EnvDTE.Project)this.GetActiveProject()).DTE;
                Cursor.Current = Cursors.WaitCursor;
                dte.SuppressUI = true;

                // Only "ViewSource" does any work; the jump uses the instance and name stored by
                // ViewJSSource.
                switch (this.applicationIdleEventData.ModeName)
                {
                    case "ViewSource":
                        // Show Source Code
                        GoToJSHandler(this.applicationIdleEventData.Instance,
                            this.applicationIdleEventData.FunctionName);                                                       
                        break;

                    case "???":
                        break;
                }
            }
            finally
            {
                this.applicationIdleEventData.Instance = null;
                this.applicationIdleEventData.FunctionName = string.Empty;
                this.applicationIdleEventData.ModeName = string.Empty;

                if (dte != null)
                {
                    dte.SuppressUI = false;
                }
                Cursor.Current = currCursor;
            }
        }

        /// <summary>
        /// Only top-level project items are searched. For example, a root class "My.Ribbon1" looks
        /// for the folder "Ribbon1Files" and the file "Ribbon1.js" inside it. The first matching
        /// folder ends the search even when it holds no such file, and an item that throws while
        /// being read is skipped.
        /// </summary>
        private ProjectItem GetScriptProjectItem(IDesignerHost host)
        {
            // Project
            Project activeProject = this.GetActiveProject() as Project;
            if (activeProject != null)
            {
                string[] pathSplit = host.RootComponentClassName.Split('.');
                string ribbonName = pathSplit[pathSplit.Length - 1];
                string filesName = ribbonName + "Files";

                ProjectItem item;
                ProjectItem filesItem;
                for (int i = 1; i <= activeProject.ProjectItems.Count; i++)
                {
                    item = activeProject.ProjectItems.Item(i);
                    try
                    {
                        if (Utilities.CompareOBDELIXStrings(item.Name, filesName))
                        {
                            for (int j = 1; j <= item.ProjectItems.Count; j++)
                            {
                                filesItem = item.ProjectItems.Item(j);
                                try
                                {
                                    // get_FileNames takes a 1-based index, so 1 asks for the
                                    // item's first file path.
                                    if (Utilities.CompareOBDELIXStrings(Path.GetFileName(filesItem.get_FileNames(1)), ribbonName + ".js"))
                                    {
                                        return filesItem;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                            break;
                        }
                    }
                    catch (System.Exception) { }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds live definitions of pattern in a script. It first notes the block-comment ranges,
        /// then skips matches that come after "//" on their line or that fall inside a block
        /// comment. A match counts only if the text after it, with spaces removed, begins
        /// "=function(sender". Braces are then counted until they balance, and the action is
        /// applied to the definition found.
        /// </summary>
        private bool ProcessEventStatement(EditPoint startPoint, string pattern, EventStatementAction action)
        {
            bool result = false;

            TextRanges tra = null;
            EditPoint edit = null;

            ArrayList commentOffset = new ArrayList();

            // Clear comments
            startPoint.StartOfDocument();
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

            while (startPoint.FindPattern(@"/*", 0, ref edit, ref tra))
            {
                int s = startPoint.AbsoluteCharOffset;
                if (startPoint.FindPattern(@"*/", 0, ref edit, ref tra))
                {
                    commentOffset.Add(new Point(s, startPoint.AbsoluteCharOffset));
                }
                else
                {
                    break;
                }
            }

            // Pattern
            startPoint.StartOfDocument();
            // The search matches case and whole words, so a longer name that starts with the same
            // text does not match.
            while (startPoint.FindPattern(pattern, (int)(vsFindOptions.vsFindOptionsMatchCase | vsFindOptions.vsFindOptionsMatchWholeWord), ref edit, ref tra))
            {
                int braceCount = 0;

                bool bodyFlag = false;
                bool eventExists = false;
                bool findBrace = false;

                int braceOpenLine = 0;
                int braceOffset = 0;

                int braceCloseLine = 0;
                int braceCloseOffset = 0;

                int jsHandlerBeginLine = startPoint.Line;

                string lineText = startPoint.GetLines(startPoint.Line, startPoint.Line + 1);
                string funCheck;
                // The pattern's column in its line. A "//" before that column marks the whole
                // match as commented out, and the search moves one word on.
                int offsetFunction = lineText.IndexOf(pattern, System.StringComparison.InvariantCultureIgnoreCase);
                int offsetDocumentation;
                if (offsetFunction > 0)
                {
                    offsetDocumentation = lineText.IndexOf("//");
                    if (offsetDocumentation > -1 &&
                        offsetDocumentation < offsetFunction)
                    {
                        if (startPoint.AtEndOfDocument)
                            break;

                        startPoint.WordRight();
                        continue;
                    }
                }

                bool isError = false;
                foreach (Point p in commentOffset)
                {
                    // A match whose offset lies inside any recorded block-comment range is skipped
                    // in the same way.
                    if (startPoint.AbsoluteCharOffset >= p.X && startPoint.AbsoluteCharOffset <= p.Y)
                    {
                        isError = true;
                        break;
                    }
                }
                if (isError)
                {
                    if (startPoint.AtEndOfDocument)
                        break;

                    startPoint.WordRight();
                    continue;
                }

                do
                {
                    lineText = startPoint.GetLines(startPoint.Line, startPoint.Line + 1);

                    if (!findBrace)
                    {
                        string subTxt = string.Empty;

                        // For example, "R.prototype.h = function (sender) {" leaves " = function
                        // (sender) {"; with spaces removed this is "=function(sender){", which
                        // passes. The gathered text may span several lines before the check
                        // succeeds.
                        funCheck = lineText.Replace(pattern, string.Empty);

                        int initialLine = startPoint.Line;
                        int initialLineCharOffset = startPoint.LineCharOffset;

                        while (true)
                        {
                            if (!string.IsNullOrEmpty(funCheck))
                            {
                                subTxt += funCheck.Replace(" ", string.Empty);
                                if (subTxt.StartsWith("=function(sender"))
                                {
                                    findBrace = true;
                                    break;
                                }
                            }

                            startPoint.LineDown();
                            lineText = startPoint.GetLines(startPoint.Line, startPoint.Line + 1);
                            funCheck = lineText;

                            if (startPoint.AtEndOfDocument)
                                break;
                        }

                        // When no assignment follows, the edit point goes back to the match and
                        // moves one word right, and the outer search goes on.
                        if (!findBrace)
                        {
                            if (startPoint.Line != initialLine || startPoint.LineCharOffset != initialLineCharOffset)
                            {
                                startPoint.MoveToLineAndOffset(initialLine, initialLineCharOffset);
                            }

                            if (startPoint.AtEndOfDocument)
                                break;

                            startPoint.WordRight();
                            break;
                        }
                    }

                    if (findBrace)
                    {
                        // Each line counts at most once for an opening brace and once for a
                        // closing brace, however many it holds. braceOpenLine ends up as the last
                        // line with a "{" that was seen.
                        if (lineText.Contains(@"{"))
                        {
                            bodyFlag = true;
                            braceOffset = lineText.IndexOf(@"{") + 1;
                            braceOpenLine = startPoint.Line;
                            braceCount++;
                        }

                        if (lineText.Contains(@"}"))
                        {
                            // A "}" seen before any "{" ends the scan for this match without a
                            // result.
                            if (bodyFlag == false)
                                break;

                            braceCount--;

                            if (braceCount == 0)
                            {
                                braceCloseLine = startPoint.Line;
                                int braceLastClose = lineText.LastIndexOf('}');

                                // When the text after the last "}" starts, spaces ignored, with
                                // ";", the end offset moves to that semicolon. For example, a line
                                // "};" moves the end from 0 to 1.
                                if (braceLastClose < lineText.Length - 1)
                                {
                                    // Remove ';'
                                    funCheck = lineText.Substring(braceLastClose + 1, lineText.Length - braceLastClose - 1);
                                    funCheck = funCheck.Replace(" ", string.Empty);
                                    if (!string.IsNullOrEmpty(funCheck))
                                    {
                                        if (funCheck[0] == ';')
                                        {
                                            braceLastClose = lineText.IndexOf(';', braceLastClose);
                                        }
                                    }
                                }

                                braceCloseOffset = braceLastClose;
                                eventExists = true;
                            }
                        }
                    }

                    // Reaching the end of the document ends the brace scan, even when the braces
                    // never balanced.
                    if (startPoint.AtEndOfDocument)
                        break;

                    startPoint.LineDown();
                }
                while (!eventExists);

                if (eventExists)
                {
                    if (action == EventStatementAction.Remove)
                    {
                        // Takes the text from the declaration line through the closing line, cuts
                        // it at the pattern's column, and drops any trailing text after the
                        // closing position.
                        string strText = startPoint.GetLines(jsHandlerBeginLine, braceCloseLine + 1);

                        if (offsetFunction > 0)
                        {
                            strText = strText.Substring(offsetFunction, strText.Length - offsetFunction);
                        }

                        string semiColonCheck = startPoint.GetLines(braceCloseLine, braceCloseLine + 1);

                        if (braceCloseOffset < semiColonCheck.Length - 1)
                        {
                            string x = semiColonCheck.Substring(braceCloseOffset + 1, semiColonCheck.Length - braceCloseOffset - 1);

                            int cutPos = strText.LastIndexOf(x);

                            if (cutPos != -1)
                            {
                                strText = strText.Remove(cutPos, strText.Length - cutPos);
                            }
                        }

                        int jsStart = strText.IndexOf('{');
                        if (jsStart > -1)
                        {
                            string lookupTxt = strText.Substring(jsStart + 1, strText.Length - jsStart - 1);
                            int srtCount = lookupTxt.LastIndexOf('}');
                            if (srtCount > -1)
                            {
                                lookupTxt = lookupTxt.Substring(0, srtCount).Trim();
                                // Deletes only when the text between the first "{" and the last
                                // "}" is empty after trimming. The editor counts each line break
                                // as one character, so CRLF pairs are collapsed before the
                                // deletion length is measured.
                                if (string.IsNullOrEmpty(lookupTxt))
                                {
                                    startPoint.MoveToLineAndOffset(jsHandlerBeginLine, offsetFunction + 1);
                                    int len = strText.Replace("\r\n", " ").Length;
                                    startPoint.Delete(len);
                                    result = true;

                                    #region Resync comments

                                    // Resync comments
                                    int position = startPoint.AbsoluteCharOffset;

                                    // The deletion shifts later offsets, so the comment ranges are
                                    // collected again and the edit point is put back. Remove does
                                    // not stop the outer search, so every empty duplicate
                                    // definition is deleted.
                                    commentOffset.Clear();

                                    while (startPoint.FindPattern(@"/*", 0, ref edit, ref tra))
                                    {
                                        int s = startPoint.AbsoluteCharOffset;
                                        if (startPoint.FindPattern(@"*/", 0, ref edit, ref tra))
                                        {
                                            commentOffset.Add(new Point(s, startPoint.AbsoluteCharOffset));
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

									if (position != startPoint.AbsoluteCharOffset)
									{
										startPoint.MoveToAbsoluteOffset(position);
									}

									#endregion
								}
							}
						}
					}
					else if (action == EventStatementAction.IsExists)
					{
						// Stops at the first live definition; mentions inside comments do not
						// count.
						result = true;
						break;
					}
					else if (action == EventStatementAction.MoveTo)
					{
						// Activates the script and puts the caret inside the body. When the brace
						// ends its line, the caret goes to the start of the next line, or just
						// after the brace at the end of the document. Otherwise it goes right
						// after the brace.
						TextDocument text = startPoint.Parent as TextDocument;
						Document document = startPoint.Parent.Parent as Document;
						document.Activate();

						if (braceOpenLine != 0)
						{
							startPoint.MoveToLineAndOffset(braceOpenLine, braceOffset);
							lineText = startPoint.GetLines(startPoint.Line, startPoint.Line + 1);
							if (!string.IsNullOrEmpty(lineText))
							{
								if (lineText.Trim().EndsWith(@"{"))
								{
									if (startPoint.AtEndOfDocument)
									{
                                        if (braceOffset < lineText.Length)
                                        {
											text.Selection.MoveToLineAndOffset(braceOpenLine, braceOffset + 1, false);
										}
										else
										{
											text.Selection.MoveToLineAndOffset(braceOpenLine, braceOffset, false);
										}
									}
									else
									{
                                        if (braceOffset < lineText.Length)
                                        {
											text.Selection.MoveToLineAndOffset(braceOpenLine + 1, 1, false);
										}
										else
										{
											text.Selection.MoveToLineAndOffset(braceOpenLine + 1, 1, false);
										}
									}
								}
								else
								{
                                    if (braceOffset < lineText.Length)
                                    {
										text.Selection.MoveToLineAndOffset(braceOpenLine, braceOffset + 1, false);
									}
									else
									{
										text.Selection.MoveToLineAndOffset(braceOpenLine, braceOffset, false);
									}
								}
								result = true;
								break;
							}
						}

						// Used when no brace line was recorded or that line reads empty: the caret
						// then goes to the start of the definition.
						text.Selection.MoveToLineAndOffset(jsHandlerBeginLine, offsetFunction + 1, false);
						result = true;
						break;
					}
				}
			}
			// False when no live match was found; with IsExists, this tells the caller to append a
			// stub.
			return result;
		}

        /// <summary>
        /// Lists the member names from every live RootClass.prototype.X occurrence by a
        /// regular-expression search, skipping commented ones the same way ProcessEventStatement
        /// does. Any such member is listed, not only functions, and a name can appear more than
        /// once. DoubleClickUIInvoke uses the list only to avoid name collisions.
        /// </summary>
        public string[] GetCompatibleJSEventHandlers()
        {
            List<string> items = new List<string>();

            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

            ProjectItem item = GetScriptProjectItem(host);
            if (item != null)
            {
                this.scriptDoc = item.Document;
                if (this.scriptDoc == null)
                {
                    Window win = item.Open("{7651A703-06E5-11D1-8EBD-00A0C90F26EA}");
                    this.scriptDoc = win.Document;
                }

                if (this.scriptDoc != null)
                {
                    // Parser	

                    TextRanges tra = null;
                    EditPoint edit = null;

                    TextDocument text = this.scriptDoc.Object("TextDocument") as TextDocument;
                    EditPoint startPoint = text.CreateEditPoint(text.StartPoint);

                    // Clear comments
                    startPoint.StartOfDocument();

                    ArrayList commentOffset = new ArrayList();


                    while (startPoint.FindPattern(@"/*", 0, ref edit, ref tra))
                    {
                        int s = startPoint.AbsoluteCharOffset;
                        if (startPoint.FindPattern(@"*/", 0, ref edit, ref tra))
                        {
                            commentOffset.Add(new Point(s, startPoint.AbsoluteCharOffset));
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Pattern
                    startPoint.StartOfDocument();
                    string[] array;
                    string str;

                    // The match runs to the end of the line. For example,
                    // "My.R.prototype.save_EventHandler = function (sender) {" splits on "." to a
                    // last part "save_EventHandler = function (sender) {", which is cut at the
                    // first space to "save_EventHandler".
                    while (startPoint.FindPattern(host.RootComponentClassName + @"\x2Eprototype\x2E.*",
                        (int)vsFindOptions.vsFindOptionsRegularExpression, ref edit, ref tra))
                    {
                        str = startPoint.GetLines(startPoint.Line, startPoint.Line + 1);
                        int offsetDocumentation;
                        // LineCharOffset is 1-based, so the 0-based "//" index is compared with
                        // LineCharOffset - 1.
                        if (startPoint.LineCharOffset > 1)
                        {
                            offsetDocumentation = str.IndexOf("//");
                            if (offsetDocumentation > -1 &&
                                (offsetDocumentation < startPoint.LineCharOffset - 1))
                            {
                                if (startPoint.AtEndOfDocument)
                                    break;

                                startPoint.WordRight();
                                continue;
                            }
                        }

                        bool isError = false;
                        foreach (Point p in commentOffset)
                        {
                            if (startPoint.AbsoluteCharOffset >= p.X && startPoint.AbsoluteCharOffset <= p.Y)
                            {
                                isError = true;
                                break;
                            }
                        }
                        if (isError)
                        {
                            if (startPoint.AtEndOfDocument)
                                break;

                            startPoint.WordRight();
                            continue;
                        }

                        str = startPoint.GetText((object)(edit.AbsoluteCharOffset - startPoint.AbsoluteCharOffset));

                        int pos = 0;

                        array = str.Split('.');
                        if (array.Length > 0)
                        {
                            str = array[array.Length - 1];
                            if (!string.IsNullOrEmpty(str))
                            {
                                pos = str.IndexOf(" ");
                                if (pos > 0)
                                {
                                    str = str.Substring(0, pos);
                                }
                                items.Add(str);
                            }
                        }
                        startPoint.WordRight();
                    }
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Jumps to an existing definition through MoveTo. When there is none, it appends a stub
        /// and puts the caret on the stub's empty body line.
        /// </summary>
        private void GoToJSHandler(object instance, string functionName)
        {
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

            ProjectItem item = GetScriptProjectItem(host);
            if (item != null)
            {
                this.scriptDoc = item.Document;
                if (this.scriptDoc == null)
                {
                    Window win = item.Open("{7651A703-06E5-11D1-8EBD-00A0C90F26EA}");
                    this.scriptDoc = win.Document;
                }

                if (this.scriptDoc != null)
                {
                    TextDocument txtDoc = this.scriptDoc.Object("TextDocument") as TextDocument;
                    EditPoint txtEdit = txtDoc.CreateEditPoint(txtDoc.StartPoint);

                    this.scriptDoc.ReadOnly = false;

                    if (!ProcessEventStatement(txtEdit,
                        host.RootComponentClassName + ".prototype." + functionName,
                        EventStatementAction.MoveTo))
                    {
                        txtEdit.EndOfDocument();
                        txtEdit.Insert("\r\n");
                        // line is read after the blank separator line is inserted. The stub's
                        // declaration sits on that line, so line + 1 is the empty body line above
                        // the closing brace.
                        int line = txtEdit.Line;
                        string insertText = string.Empty;
                        if (instance.Equals(host.RootComponent))
                        {
                            insertText = host.RootComponentClassName + ".prototype." + functionName + @" = function (sender, isPostBack) {" + "\r\n" + "\r\n}\r\n";
                        }
                        else
                        {
                            insertText = host.RootComponentClassName + ".prototype." + functionName + @" = function (sender) {" + "\r\n" + "\r\n}\r\n";
                        }
                        txtEdit.Insert(insertText);
                        this.scriptDoc.Activate();
                        txtDoc.Selection.MoveToLineAndOffset(line + 1, 1, false);
                    }
                }
            }
        }

        #endregion //JavaScript handlers

        /// <summary>
        /// Prefers the designer's UI service. Without it, a message box shows the message, or the
        /// full exception text when the message is empty.
        /// </summary>
        private void DisplayError(System.Exception e)
        {
            // First, see if we can display the error via the UI service.
            //
            IUIService uis = (IUIService)this.GetService(typeof(IUIService));
            if (uis != null)
            {
                uis.ShowError(e);
            }
            else
            {
                // No ui service, so show it in a message box instead.
                //
                string message = e.Message;
                if (message == null || message.Length == 0)
                {
                    message = e.ToString();
                }
                MessageBox.Show(message, e.Source, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Writes through property descriptors. The ComponentChanged events this raises are
        /// ignored, because the caller has set locked. Only children of controls that have a
        /// Ribbons property are visited.
        /// </summary>
        private void UpdateRibbonsProperty(ALLEDEXRibbonControlCollection collection, ALLEDEXRibbons value)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                PropertyDescriptor ribbonProp = TypeDescriptor.GetProperties(collection[i])["Ribbons"];
                if (ribbonProp != null)
                {
                    ribbonProp.SetValue(collection[i], value);
                    if (collection[i].AsRibbon.Controls != null)
                    {
                        UpdateRibbonsProperty(collection[i].AsRibbon.Controls, value);
                    }
                }
            }
        }

        /// <summary>
        /// Every control in the tree must expose IdMsp; DisplayModeMsp is cleared only where it
        /// exists. All children are visited.
        /// </summary>
        private void UpdateIdMspProperty(ALLEDEXRibbonControlCollection collection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                TypeDescriptor.GetProperties(collection[i])["IdMsp"].SetValue(collection[i], string.Empty);
                PropertyDescriptor displaylModePropertyDesc = TypeDescriptor.GetProperties(collection[i])["DisplayModeMsp"];
                if (displaylModePropertyDesc != null)
                {
                    displaylModePropertyDesc.SetValue(collection[i], string.Empty);
                }
                if (collection[i].AsRibbon.Controls != null)
                {
                    UpdateIdMspProperty(collection[i].AsRibbon.Controls);
                }
            }
        }

        /// <summary>
        /// Called when component remove.
        /// </summary>
        protected virtual void ComponentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            // Removing an ImageList detaches it from the main image and the tooltip image of every
            // ribbon component that used it, so no component keeps a reference to the removed
            // list.
            if (e.Component is ImageList)
            {
                IADXSPRibbonComponent proxy;
                for (int i = 0; i < ((System.ComponentModel.Component)this.instance).Container.Components.Count; i++)
                {
                    IComponent c = ((System.ComponentModel.Component)this.instance).Container.Components[i];
                    if (c is IADXSPRibbonComponent)
                    {
                        proxy = c as IADXSPRibbonComponent;
                        if (e.Component.Equals(proxy.ImageList))
                        {
                            proxy.ImageList = null;
                        }
                        if (proxy.ToolTip != null && e.Component.Equals(proxy.ToolTip.ImageList))
                        {
                            proxy.ToolTip.ImageList = null;
                        }
                    }
                }
            }
            else if (e.Component is IADXSPRibbonComponent)
            {
                IADXSPRibbonComponent proxy = e.Component as IADXSPRibbonComponent;
                // Clears references to the component being removed: a menu section's owning
                // control drops it as SelectedItem, and a spinner drops it as DefaultUnit.
                if (proxy.Collection != null)
                {
                    if (proxy.Collection.Owner is ALLEDEXRibbonMenuSection)
                    {
                        ALLEDEXRibbonMenuSection sItem = proxy.Collection.Owner as ALLEDEXRibbonMenuSection;
                        IADXSPRibbonComponent ribbon = ((ALLEDEXRibbonCustomControl)sItem).Collection.Owner.AsRibbon;
                        if ((object)ribbon.SelectedItem == (object)e.Component)
                        {
                            ribbon.SelectedItem = null;
                        }
                    }
                    else if (proxy.Collection.Owner is ALLEDEXRibbonSpinner)
                    {
                        ALLEDEXRibbonSpinner spinner = proxy.Collection.Owner as ALLEDEXRibbonSpinner;
                        if ((object)spinner.DefaultUnit == (object)e.Component)
                        {
                            spinner.DefaultUnit = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when component is removed.
        /// </summary>
        protected virtual void ComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            
        }

        /// <summary>
        /// Called when component is adding.
        /// </summary>
        protected virtual void ComponentAdding(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            // Only "QAT" components are counted. An existing one makes this handler throw, and the
            // exception leaves CreateComponent, which stops the add.
            if (e.Component is IADXSPRibbonComponent)
            {
                IADXSPRibbonComponent proxy;
                int count = 0;
                string xmlType = (e.Component as IADXSPRibbonComponent).XmlType;
                if (Utilities.CompareOBDELIXStrings(xmlType, "QAT"))
                {
                    for (int i = 0; i < ((System.ComponentModel.Component)this.instance).Container.Components.Count; i++)
                    {
                        IComponent c = ((System.ComponentModel.Component)this.instance).Container.Components[i];
                        if (c is IADXSPRibbonComponent)
                        {
                            proxy = c as IADXSPRibbonComponent;
                            if (Utilities.CompareOBDELIXStrings(xmlType, proxy.XmlType))
                                count++;
                        }
                    }
                }
                if (count > 0)
                {
                    throw new Exception("This component is already added.");
                }
            }
        }

        public int EditRibbonControls
        {
            get { return this.editRibbonControls; }
            set { this.editRibbonControls = value; }
        }

        /// <summary>
        /// Called when component is added.
        /// </summary>
        protected virtual void ComponentAdded(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            // Fills Id, Caption and JSVarName with the site name only when Id is exactly empty.
            // The values are set directly, not through property descriptors as SetRibbonDefault
            // does.
            if (e.Component is IADXSPRibbonComponent)
            {
                IADXSPRibbonComponent proxy = e.Component as IADXSPRibbonComponent;
                if (proxy.Id == string.Empty)
                {
                    proxy.Id = e.Component.Site.Name;
                    proxy.Caption = e.Component.Site.Name;
                    proxy.JSVarName = e.Component.Site.Name;
                }
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the unmanaged resources that are used by the object and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing">Specifies whether the managed resources are released</param>
        protected override void Dispose(bool disposing)
        {
            // Restores the original event service and detaches the edit commands before the visual
            // designer is disposed. Then it removes the change handlers and the property-glyph
            // handler, each through a new delegate that compares equal to the one added in
            // Initialize.
            if (disposing)
            {
                this.UninstallEventService();
                this.DisconnectEditCommands();

				if (this.visualDesigner != null)
                {
					this.visualDesigner.Dispose();
					this.visualDesigner = null;
				}

                if (this.iComponentChangeService != null)
                {
                    this.iComponentChangeService.ComponentChanged -= new System.ComponentModel.Design.ComponentChangedEventHandler(this.ComponentPropertyChanged);
                    this.iComponentChangeService.ComponentChanging -= new System.ComponentModel.Design.ComponentChangingEventHandler(this.ComponentPropertyChanging);
                    this.iComponentChangeService.ComponentAdding -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdding);
                    this.iComponentChangeService.ComponentAdded -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdded);
                    this.iComponentChangeService.ComponentRemoving -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoving);
                    this.iComponentChangeService.ComponentRemoved -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoved);
                }

                IPropertyValueUIService service = this.GetService(typeof(IPropertyValueUIService)) as IPropertyValueUIService;
                if (service != null)
                {
                    service.RemovePropertyValueUIHandler(new PropertyValueUIHandler(this.DoubleClickUIHandler));
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
