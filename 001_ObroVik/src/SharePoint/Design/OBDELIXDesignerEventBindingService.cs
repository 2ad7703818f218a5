/*
 * Wraps the designer's own event binding service and sends script events
 * (JavaScriptEventDescriptor) to the module designer. All other events and calls pass straight to
 * the wrapped service. For a script event it builds a handler name from the site name, the event's
 * display name and "_EventHandler", adding a number until the name is not among the designer's
 * existing handlers. It lists those handlers as the compatible methods and opens a handler's
 * source through the designer. Exceptions in these script paths are caught and dropped, and the
 * current cursor is restored after the designer is asked for its handlers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace ObroVik.SharePoint.Design
{
    /// <summary>
    /// Designer custom event binding service for adding JavaScriptEventDescriptor events to JavaScriptListeners
    /// </summary>
    internal class OBDELIXDesignerEventBindingService : IEventBindingService
    {
        /// <summary>
        /// Supplies the list of existing script handlers and opens handler source for script
        /// events.
        /// </summary>
        private readonly SPModuleDesigner designer;
        /// <summary>
        /// The service every non-script call is passed to. The script paths also use it to get an
        /// event's property.
        /// </summary>
        private readonly IEventBindingService realService;

        public OBDELIXDesignerEventBindingService(IEventBindingService realService, SPModuleDesigner designer)
        {
            this.realService = realService;
            this.designer = designer;
        }

        public string CreateUniqueMethodName(IComponent component, EventDescriptor e)
        {
            if (e is JavaScriptEventDescriptor)
            {
                int nr = 0;
                string name = null;
                // If the wrapped service has no property for the event, name stays null and null
                // is returned.
                PropertyDescriptor prop = realService.GetEventProperty(e);
                if (prop != null)
                {
                    System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
                    // The base name. For example, site "b1" with display name "Click" gives
                    // "b1Click_EventHandler".
                    string listenerName = component.Site.Name + e.DisplayName + "_EventHandler";
                    name = listenerName;
                    // If the designer throws, the exception is dropped and the name reached so far
                    // is returned. That is the base name if the failure happens on the first
                    // query.
                    try
                    {
                        string[] existingListeners = designer.GetCompatibleJSEventHandlers();
                        for (int i = 0; i < existingListeners.Length; i++)
                        {
                            if (existingListeners[i] == name)
                            {
                                name = listenerName + "_" + (++nr).ToString();
                                // On a clash the suffix goes up and i is reset to -1, so after i++
                                // the scan restarts at index 0 and each candidate is checked
                                // against the whole list. With existing "N_1" and "N", in that
                                // order, the result is "N_2".
                                i = -1;
                            }
                        }
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        // Restores the cursor saved before the query, even after an exception.
                        System.Windows.Forms.Cursor.Current = oldCursor;
                    }
                }
                return name;
            }

            return realService.CreateUniqueMethodName(component, e);
        }

        public ICollection GetCompatibleMethods(EventDescriptor e)
        {
            if (e is JavaScriptEventDescriptor)
            {
                System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;

                try
                {
                    // Returns the designer's array of handler names. If the designer throws,
                    // control falls through to the wrapped service's list for the same event.
                    return designer.GetCompatibleJSEventHandlers();
                }
                catch (Exception)
                {
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = oldCursor;
                }
            }

            return realService.GetCompatibleMethods(e);
        }

        /// <summary>
        /// This member and the ones below pass through unchanged, so the mapping between events and
        /// properties stays with the wrapped service.
        /// </summary>
        public EventDescriptor GetEvent(PropertyDescriptor property)
        {
            return realService.GetEvent(property);
        }

        public PropertyDescriptorCollection GetEventProperties(EventDescriptorCollection events)
        {
            return realService.GetEventProperties(events);
        }

        public PropertyDescriptor GetEventProperty(EventDescriptor e)
        {
            return realService.GetEventProperty(e);
        }

        public bool ShowCode()
        {
            return realService.ShowCode();
        }

        public bool ShowCode(int lineNumber)
        {
            return realService.ShowCode(lineNumber);
        }

        public bool ShowCode(IComponent component, EventDescriptor e)
        {
            if (e is JavaScriptEventDescriptor)
            {
                try
                {
                    // The event property's value on the component is read as the handler name and
                    // passed to the designer to show its source.
                    PropertyDescriptor prop = realService.GetEventProperty(e);
                    if (prop != null)
                    {
                        designer.ViewJSSource(component, (string)prop.GetValue(component));
                        return true;
                    }
                }
                catch (Exception)
                {
                }
                // Returns false when the source was not opened. A script event never falls back
                // to the wrapped service's code view.
                return false;
            }

            return realService.ShowCode(component, e);
        }        
    }

}
