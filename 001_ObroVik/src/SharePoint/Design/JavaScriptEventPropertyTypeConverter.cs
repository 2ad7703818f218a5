/*
 * Replaces the type converter of each script event's property in the property grid with one bound
 * to that event. The grid's drop-down then offers only the handler name the binding service would
 * generate for the component, and only when a handler by that name already exists.
 * ExchangeTypeConverter acts only when the host's event binding service is the
 * OBDELIXDesignerEventBindingService wrapper. Using reflection, it writes a new converter into a
 * non-public instance field named _converter on each event property descriptor.
 * JavaScriptEventConverter builds its candidate name from CreateUniqueMethodName plus the event
 * attribute's JSName and compares it with GetCompatibleMethods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;

namespace ObroVik.SharePoint.Design
{
    internal static class JavaScriptEventPropertyTypeConverter
    {
        public static void ExchangeTypeConverter(IDesignerHost host, IEnumerable<JavaScriptEventDescriptor> descriptors)
        {
            if (host == null) return;

            var service = (IEventBindingService)host.GetService(typeof (IEventBindingService));
            // Only the wrapper service is accepted. With any other service every descriptor keeps
            // its existing converter.
            if (service == null || !(service is OBDELIXDesignerEventBindingService))
                return;

            FieldInfo converterField = null;

            foreach (var e in descriptors)
            {
                var prop = service.GetEventProperty(e);
                // The field is looked up once, on the runtime type of the first event property,
                // and the same FieldInfo is reused for every later descriptor.
                converterField = converterField ?? prop.GetType().GetField("_converter",
                             BindingFlags.Instance | BindingFlags.NonPublic);

                // The field is cached only once it is found, so a missing field returns on the
                // first descriptor, before any converter is replaced.
                if (converterField == null)
                {
                    return;
                }

                // Each event gets its own converter instance, because the converter holds the
                // event it names handlers for.
                JavaScriptEventConverter converter = new JavaScriptEventConverter(e);
                converterField.SetValue(prop, converter);
            }
        }

        internal class JavaScriptEventConverter : TypeConverter
        {
            /// <summary>
            /// The event whose handler name this converter proposes. It is fixed at construction.
            /// </summary>
            private readonly JavaScriptEventDescriptor _evt;

            internal JavaScriptEventConverter(JavaScriptEventDescriptor evt)
            {
                _evt = evt;
            }

            /// <summary>
            /// Gets the service's unique method name for the component and event, then appends the
            /// JSName of the event's JavaScriptMemberAttribute. With the wrapper service, site
            /// "b1", display name "Click" and JSName "X" give "b1Click_EventHandlerX". A null
            /// context instance returns null.
            /// </summary>
            private string getListenerName(ITypeDescriptorContext context, IEventBindingService service)
            {
                JavaScriptMemberAttribute attr = (JavaScriptMemberAttribute)_evt.Attributes[typeof(JavaScriptMemberAttribute)];

                if (context.Instance != null)
                {
                    string listenerName = service.CreateUniqueMethodName((System.ComponentModel.IComponent)context.Instance, _evt);
                    listenerName += attr.JSName;
                    return listenerName;
                }
                return null;
            }

            /// <summary>
            /// Offers at most one value: the generated listener name, and only when the binding
            /// service lists a handler with exactly that name. Otherwise no name from the service
            /// is offered.
            /// </summary>
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                string[] jsNames = null;
                if (context != null)
                {
                    IEventBindingService evtBindingService = (IEventBindingService)context.GetService(typeof(IEventBindingService));
                    if (evtBindingService != null)
                    {
                        string attachedListenerName = getListenerName(context, evtBindingService);
                        foreach (string listener in evtBindingService.GetCompatibleMethods(_evt))
                        {
                            // The comparison is an ordinal, case-sensitive string match, and the
                            // first hit returns at once.
                            if (listener == attachedListenerName)
                            {
                                return new StandardValuesCollection(new[] { attachedListenerName });
                            }
                        }
                    }
                }
                return new TypeConverter.StandardValuesCollection(jsNames);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(String) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value != null)
                {
                    String strValue = value as String;
                    if (strValue == null) return base.ConvertFrom(context, culture, value);
                    // An empty string turns into null, which clears the handler. Other strings are
                    // returned as typed, without being checked against the standard values.
                    if (strValue.Length == 0) return null;
                }
                return value;
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                Type destinationType)
            {
                if (destinationType != typeof(String)) return base.ConvertTo(context, culture, value, destinationType);
                // A null handler is shown as an empty string. Any other value is returned as the
                // same object.
                return value ?? String.Empty;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Returning false keeps the field editable, so a handler name outside the single
                // offered value can be typed.
                return false;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }            
        }
    }
}
