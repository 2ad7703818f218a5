// Plays Visual Studio's event binding and its code serializer for events, and no more: an event's handler is a
// method name held per component and event, shown in the property grid's events tab through an event property
// (its converter lists the compatible methods); setting it adds the method to the module's class (the
// CodeTypeDeclaration the designer is given) and raises the component change; showing a handler's code writes a
// missing handler into the module's code file and opens it; an event with a handler is written as
// "x.Event += new Handler(this.Method)", the statement carrying the event's delegate type in its UserData.
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DesignerHost
{
	public class EventBindingService : IEventBindingService
	{
		private readonly IServiceProvider provider;
		private readonly Dictionary<string, string> handlers = new Dictionary<string, string>();
		private readonly Dictionary<string, EventPropertyDescriptor> properties = new Dictionary<string, EventPropertyDescriptor>();

		public EventBindingService(IServiceProvider provider) { this.provider = provider; }

		/// <summary>The methods of the module's class that the code view would show.</summary>
		public CodeTypeDeclaration ModuleClass { get; set; }

		/// <summary>The module's code file.</summary>
		public WizardHost.ProjectItemStandIn ModuleItem { get; set; }

		/// <summary>The component's name, the event's name and the next free number.</summary>
		public string CreateUniqueMethodName(IComponent component, EventDescriptor e)
		{
			string baseName = component.Site.Name + "_" + e.DisplayName;
			string name = baseName;
			for (int i = 1; ModuleClass != null && ModuleClass.Members.Cast<CodeTypeMember>().Any(m => m.Name == name); i++)
				name = baseName + i;
			return name;
		}

		/// <summary>The methods of the module's class.</summary>
		public ICollection GetCompatibleMethods(EventDescriptor e)
		{
			return ModuleClass == null ? new string[0] : ModuleClass.Members.OfType<CodeMemberMethod>().Select(m => m.Name).ToArray();
		}

		public EventDescriptor GetEvent(PropertyDescriptor property)
		{
			EventPropertyDescriptor eventProperty = property as EventPropertyDescriptor;
			return eventProperty == null ? null : eventProperty.Event;
		}

		public PropertyDescriptorCollection GetEventProperties(EventDescriptorCollection events)
		{
			return new PropertyDescriptorCollection(events.Cast<EventDescriptor>().Select(e => GetEventProperty(e)).ToArray());
		}

		/// <summary>One property per event, kept, so a converter put in its place stays.</summary>
		public PropertyDescriptor GetEventProperty(EventDescriptor e)
		{
			EventPropertyDescriptor property;
			string key = e.ComponentType.FullName + "." + e.Name + "." + e.DisplayName;
			if (!properties.TryGetValue(key, out property))
				properties[key] = property = new EventPropertyDescriptor(e, this);
			return property;
		}

		public bool ShowCode() { return false; }
		public bool ShowCode(int lineNumber) { return false; }
		/// <summary>
		/// Shows a handler's code: a handler the module's code lacks is written into its class (in the file, or in the
		/// file's open document), then the document is opened and brought to the front.
		/// </summary>
		public bool ShowCode(IComponent component, EventDescriptor e)
		{
			string name = (string)GetEventProperty(e).GetValue(component);
			if (name == null || ModuleItem == null)
				return false;
			// Indented with spaces, as Visual Studio's C# editor writes it.
			string method = "    private void " + name + "(" + string.Join(", ", e.EventType.GetMethod("Invoke").GetParameters().Select(p => p.ParameterType.FullName + " " + p.Name).ToArray()) + ")\r\n    {\r\n    }\r\n";
			var document = (WizardHost.DocumentStandIn)ModuleItem.Document;
			string path = ModuleItem.get_FileNames(1);
			string text = document != null ? document.TextDocument.Text : File.ReadAllText(path);
			if (!Regex.IsMatch(text, @"void\s+" + name + @"\s*\("))
			{
				// Before the class's closing brace.
				if (document == null)
					File.WriteAllText(path, text.Insert(text.LastIndexOf('}'), method));
				else
				{
					EnvDTE.EditPoint point = document.TextDocument.CreateEditPoint(null);
					point.MoveToAbsoluteOffset(text.Replace("\r\n", "\n").LastIndexOf('}') + 1);
					point.Insert(method);
				}
			}
			if (document == null)
				ModuleItem.Open(EnvDTE.Constants.vsViewKindCode);
			ModuleItem.Document.Activate();
			return true;
		}

		private static string Key(object component, EventDescriptor e)
		{
			return ((IComponent)component).Site.Name + "." + e.Name + "." + e.DisplayName;
		}

		/// <summary>The property of an event: its value is the handler's method name.</summary>
		public class EventPropertyDescriptor : PropertyDescriptor
		{
			private readonly EventBindingService service;
			private TypeConverter _converter;
			public readonly EventDescriptor Event;

			public EventPropertyDescriptor(EventDescriptor e, EventBindingService service) : base(e, null)
			{
				Event = e;
				this.service = service;
			}

			public override TypeConverter Converter
			{
				get { return _converter ?? (_converter = new EventConverter(Event)); }
			}

			public override Type ComponentType { get { return Event.ComponentType; } }
			public override Type PropertyType { get { return typeof(string); } }
			public override bool IsReadOnly { get { return false; } }
			public override bool CanResetValue(object component) { return GetValue(component) != null; }
			public override void ResetValue(object component) { SetValue(component, null); }
			public override bool ShouldSerializeValue(object component) { return GetValue(component) != null; }

			public override object GetValue(object component)
			{
				string name;
				return service.handlers.TryGetValue(Key(component, Event), out name) ? name : null;
			}

			/// <summary>Binds the handler (an empty name unbinds), adds its method to the module's class and raises the change.</summary>
			public override void SetValue(object component, object value)
			{
				string oldName = (string)GetValue(component);
				string name = string.IsNullOrEmpty((string)value) ? null : (string)value;
				if (oldName == name)
					return;
				IComponentChangeService changes = (IComponentChangeService)service.provider.GetService(typeof(IComponentChangeService));
				changes.OnComponentChanging(component, this);
				if (name == null)
					service.handlers.Remove(Key(component, Event));
				else
				{
					service.handlers[Key(component, Event)] = name;
					if (service.ModuleClass != null && !service.ModuleClass.Members.Cast<CodeTypeMember>().Any(m => m.Name == name))
						service.ModuleClass.Members.Add(new CodeMemberMethod { Name = name });
				}
				changes.OnComponentChanged(component, this, oldName, name);
			}
		}

		/// <summary>Lists the compatible methods of the event.</summary>
		private class EventConverter : TypeConverter
		{
			private readonly EventDescriptor e;
			public EventConverter(EventDescriptor e) { this.e = e; }
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return sourceType == typeof(string); }
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) { return value; }
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return false; }

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				IEventBindingService events = context == null ? null : (IEventBindingService)context.GetService(typeof(IEventBindingService));
				return new StandardValuesCollection(events == null ? new object[0] : new ArrayList(events.GetCompatibleMethods(e)).ToArray());
			}
		}
	}

	/// <summary>Writes an event that has a handler as an attach statement whose UserData holds the event's delegate type.</summary>
	public class EventMemberSerializer : MemberCodeDomSerializer
	{
		private static string Handler(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor)
		{
			IEventBindingService events = (IEventBindingService)manager.GetService(typeof(IEventBindingService));
			return events == null ? null : (string)events.GetEventProperty((EventDescriptor)descriptor).GetValue(value);
		}

		public override bool ShouldSerialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor)
		{
			return Handler(manager, value, descriptor) != null;
		}

		public override void Serialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor, CodeStatementCollection statements)
		{
			EventDescriptor e = (EventDescriptor)descriptor;
			CodeExpression target = SerializeToExpression(manager, value);
			CodeDelegateCreateExpression listener = new CodeDelegateCreateExpression(new CodeTypeReference(e.EventType), new CodeThisReferenceExpression(), Handler(manager, value, descriptor));
			CodeAttachEventStatement statement = new CodeAttachEventStatement(new CodeEventReferenceExpression(target, e.Name), listener);
			statement.UserData[typeof(Delegate)] = e.EventType;
			statements.Add(statement);
		}
	}

	/// <summary>Gives the event serializer above for events; everything else comes from the default providers.</summary>
	public class EventSerializationProvider : IDesignerSerializationProvider
	{
		public object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
		{
			return typeof(EventDescriptor).IsAssignableFrom(objectType) && serializerType == typeof(MemberCodeDomSerializer) ? new EventMemberSerializer() : null;
		}
	}
}
