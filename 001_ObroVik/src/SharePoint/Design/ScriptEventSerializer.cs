/*
 * Round-trips script event bindings between the designer's event-binding service and plain
 * property assignments in generated code. On serialize, the default component serializer runs
 * first. Each attach statement for the dummy event is then replaced in place by an assignment of
 * the listener name to the member named by the JavaScriptMemberAttribute carried in the
 * statement's TypeAlias, and matching stale assignments are removed. On deserialize, the default
 * deserializer runs first. Assignments to script-event properties are then pulled out of the
 * statement collection and written back as event-property values through IEventBindingService.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.CodeDom;
using System.Collections.Generic;

namespace ObroVik.SharePoint.Design {
	/// <summary>
	/// Wraps a delegate type together with a JavaScriptMemberAttribute, so that events sharing one
	/// delegate type still differ by the script member they stand for.
	/// </summary>
	internal sealed class TypeAlias : TypeDelegator {
		private readonly JavaScriptMemberAttribute enumMember;

		public TypeAlias(System.Type type, JavaScriptMemberAttribute enumMember)
			: base(type)
		{
			this.enumMember = enumMember;
		}

		public JavaScriptMemberAttribute EnumMember {
			get { return enumMember; }
		}

		/// <summary>
		/// Two aliases are equal only when both the wrapped type and the attribute compare equal; a
		/// non-alias argument falls back to the base comparison.
		/// </summary>
		public override bool Equals(object obj) {
			TypeAlias ta = obj as TypeAlias;
			if (ta != null) {
				return ta.typeImpl == typeImpl && ta.enumMember == enumMember;
			}
			return base.Equals(obj);
		}
		public override int GetHashCode() {
			// Mixes the attribute's hash into the base hash, matching Equals, which also compares
			// the attribute.
			return base.GetHashCode() ^ enumMember.GetHashCode();
		}
	}

	/// <summary>
	/// Reports a TypeAlias as its event type and accepts no runtime handlers: add and remove both
	/// throw, and the event is marked design-time only and multicast.
	/// </summary>
	internal sealed class JavaScriptEventDescriptor : EventDescriptor {
		private readonly TypeAlias eventTypeAlias;
		private readonly System.Type componentType;

		public JavaScriptEventDescriptor(EventDescriptor descr, JavaScriptMemberAttribute enumMember, System.Attribute[] attrs)
			: base(descr, attrs)
		{
			// ComponentType is abstract on EventDescriptor, so the source descriptor's value is
			// kept here to be returned.
			componentType = descr.ComponentType;
			eventTypeAlias = new TypeAlias(descr.EventType, enumMember);
		}

		public override System.Type ComponentType {
			get { return componentType; }
		}

		public override System.Type EventType {
			get { return eventTypeAlias; }
		}

		public override bool IsMulticast {
			get { return true; }
		}

		public override bool DesignTimeOnly {
			get { return true; }
		}

		public override void AddEventHandler(object component, System.Delegate value) {
			throw new System.NotSupportedException();
		}

		public override void RemoveEventHandler(object component, System.Delegate value) {
			throw new System.NotSupportedException();
		}
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public class ScriptEventSerializer : CodeDomSerializer {
		/// <summary>
		/// Event name that marks attach statements standing for script bindings; it is also
		/// stripped from handler method names, so "DummyEvent_onLoad" yields the listener "onLoad".
		/// </summary>
		private const string DummyEventHandlerName = "DummyEvent_";

		/// <summary>
		/// Looks up whatever serializer the manager has registered for Component; subclasses may
		/// override this to supply another.
		/// </summary>
		protected virtual CodeDomSerializer GetDefaultCodeDomSerializer(IDesignerSerializationManager manager) {
			return (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
		}

		public override object Deserialize(IDesignerSerializationManager manager, object codeObject) {
			CodeDomSerializer s = GetDefaultCodeDomSerializer(manager);
			object instance = s.Deserialize(manager, codeObject);

			// With no instance from the default deserializer, the value of a current RootContext,
			// if one is on the context stack, is used instead.
			if (instance == null) {
				if (manager.Context != null && manager.Context.Current != null &&
					manager.Context.Current is RootContext) {
					RootContext context = manager.Context.Current as RootContext;
					instance = context.Value;
				}
			}

			// The default deserializer has already consumed the statements, so the matching
			// assignments are only removed from the collection afterwards and replayed as event
			// bindings.
			if (instance != null) {
				IEnumerable<CodeAssignStatement> l = modifyDeserializeStatements(codeObject, instance);
				setEventProperties(manager, instance, l);
			}

			return instance;
		}

		/// <summary>
		/// Returns an empty list unless codeObject is a CodeStatementCollection; removal runs over
		/// a separate list, so the collection is not changed while it is being searched.
		/// </summary>
		private static IEnumerable<CodeAssignStatement> modifyDeserializeStatements(object codeObject, object instance) {
			List<CodeAssignStatement> l = new List<CodeAssignStatement>();
			CodeStatementCollection statements = codeObject as CodeStatementCollection;
			if (statements != null) {
				foreach (CodeAssignStatement statement in findMethodInvokeExpressions(statements, instance)) {
					statements.Remove(statement);
					l.Add(statement);
				}
			}
			return l;
		}

		/// <summary>
		/// Two shapes match. "x.P.m = v" matches when P is a flagged script-event property. "this.P
		/// = v", or the same on a variable or field target, matches when P itself is flagged. Any
		/// other assignment is ignored.
		/// </summary>
		private static IEnumerable<CodeAssignStatement> findMethodInvokeExpressions(CodeStatementCollection statements, object instance) {
			List<CodeAssignStatement> retval = new List<CodeAssignStatement>();
			if (instance != null) {
				List<string> jsNames = new List<string>();
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(instance)) {
					JavaScriptEventAttribute attr = pd.Attributes[typeof(JavaScriptEventAttribute)] as JavaScriptEventAttribute;
					if (attr != null && attr.IsJavaScriptEvent) {
						jsNames.Add(pd.Name);
					}
				}
				foreach (CodeStatement statement in statements) {
					CodeAssignStatement assignStatement = statement as CodeAssignStatement;
					if (assignStatement != null) {
						CodePropertyReferenceExpression propertyExpression = assignStatement.Left as CodePropertyReferenceExpression;
						if (propertyExpression != null) {
							if (propertyExpression.TargetObject is CodePropertyReferenceExpression) {
								if (jsNames.Contains((propertyExpression.TargetObject as CodePropertyReferenceExpression).PropertyName)) {
									retval.Add(assignStatement);
								}
							}
							else if (propertyExpression.TargetObject is CodeThisReferenceExpression || propertyExpression.TargetObject is CodeVariableReferenceExpression ||
								propertyExpression.TargetObject is CodeFieldReferenceExpression) {
								if (jsNames.Contains(propertyExpression.PropertyName)) {
									retval.Add(assignStatement);
								}
							}
						}
					}
				}
			}
			return retval;
		}

		private void setEventProperties(IDesignerSerializationManager manager, object instance, IEnumerable<CodeAssignStatement> list) {
			// Only design-only events are fetched, which is the set the dummy script events are
			// looked up in.
			EventDescriptorCollection eds = TypeDescriptor.GetEvents(instance, new System.Attribute[] { new DesignOnlyAttribute(true) });
			IEventBindingService service = (IEventBindingService)manager.GetService(typeof(IEventBindingService));
			foreach (CodeAssignStatement cas in list) {
				// The assigned member name is matched against each descriptor's JSName, and the
				// right side's primitive value becomes the listener (handler method) name.
				object enumValue = (cas.Left as CodePropertyReferenceExpression).PropertyName;
				string listenerName = (cas.Right as CodePrimitiveExpression).Value.ToString();
				// Assignments with no matching dummy-event descriptor are dropped without binding.
				JavaScriptEventDescriptor ed = findEventDescriptor(eds, DummyEventHandlerName, enumValue);
				if (ed != null) {
					setEventProperty(service, ed, instance, listenerName);
				}
			}
		}

		private static void setEventProperty(IEventBindingService service, EventDescriptor ed, object instance, string listenerName) {
			// Setting the event property to a method name binds that handler in the designer.
			PropertyDescriptor pd = service.GetEventProperty(ed);
			pd.SetValue(instance, listenerName);
		}

		/// <summary>
		/// Matches on both the event name and JSName equality; a match that is not a
		/// JavaScriptEventDescriptor yields null.
		/// </summary>
		private static JavaScriptEventDescriptor findEventDescriptor(EventDescriptorCollection eventDescriptors, string eventName, object enumValue) {
			foreach (EventDescriptor d in eventDescriptors) {
				if (d.Name == eventName) {
					JavaScriptMemberAttribute attr = (JavaScriptMemberAttribute)d.Attributes[typeof(JavaScriptMemberAttribute)];
					if (attr != null && enumValue.Equals(attr.JSName)) {
						return d as JavaScriptEventDescriptor;
					}
				}
			}
			return null;
		}

		public override object Serialize(IDesignerSerializationManager manager, object value) {
			CodeDomSerializer s = GetDefaultCodeDomSerializer(manager);
			object serialized = s.Serialize(manager, value);
			CodeStatementCollection statements = serialized as CodeStatementCollection;
			if (statements != null) {
				List<string> jsPropertyNames = new List<string>();
				IEventBindingService service = (IEventBindingService)manager.GetService(typeof(IEventBindingService));
				EventDescriptorCollection eds = TypeDescriptor.GetEvents(value, new System.Attribute[] { new DesignOnlyAttribute(true) });
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value)) {
					JavaScriptEventAttribute attr = pd.Attributes[typeof(JavaScriptEventAttribute)] as JavaScriptEventAttribute;
					if (attr != null && attr.IsJavaScriptEvent) {
						jsPropertyNames.Add(pd.Name);
					}
				}
				// The statements to change are gathered into a separate list first, so inserting
				// and removing here is safe. For example, [A, attach, B] becomes [A, assign,
				// attach, B] after the insert and then [A, assign, B].
				foreach (CodeStatement cs in findAttachEventStatements(service, statements, DummyEventHandlerName, eds, jsPropertyNames, value)) {
					if (cs is CodeAttachEventStatement) {
						int index = statements.IndexOf(cs);
						if (index >= 0) {
							// add property set expression before attach event
							statements.Insert(index, createPropertySetExpression(manager, (CodeAttachEventStatement)cs));
							// get rid of attach event
							statements.Remove(cs);
						}
					}
					else if (cs is CodeAssignStatement) {
						// These are script-event assignments that are either unbound or about to
						// be replaced by an assignment rebuilt from an attach statement.
						statements.Remove(cs);
					}
				}
			}
			return serialized;
		}

		private static CodeAssignStatement createPropertySetExpression(IDesignerSerializationManager manager, CodeAttachEventStatement cas) {
			CodeExpression targetObject = cas.Event.TargetObject;
			// The alias in UserData tells which script member, and so which property name, this
			// attach statement belongs to.
			TypeAlias ta = (TypeAlias)cas.UserData[typeof(System.Delegate)];
			CodeDomSerializer s = (CodeDomSerializer)manager.GetSerializer(ta.EnumMember.JSType, typeof(CodeDomSerializer));
			// For this or variable targets, the property is written straight on that target; for field
			// targets, it is written on "this.field".
			if (targetObject is CodeThisReferenceExpression || targetObject is CodeVariableReferenceExpression) {
				CodePropertyReferenceExpression property = new CodePropertyReferenceExpression(targetObject, ta.EnumMember.JSName);
				CodeAssignStatement assignStatement = new CodeAssignStatement(property,
					new CodePrimitiveExpression((cas.Listener as CodeDelegateCreateExpression).MethodName.Replace(DummyEventHandlerName, string.Empty)));
				return assignStatement;
			}
			if (targetObject is CodeFieldReferenceExpression) {
				// The field reference is rebuilt on "this", so any other target object of the
				// original field reference is not carried over.
				CodeFieldReferenceExpression field = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), (targetObject as CodeFieldReferenceExpression).FieldName);
				CodePropertyReferenceExpression property = new CodePropertyReferenceExpression(field, ta.EnumMember.JSName);
				CodeAssignStatement assignStatement = new CodeAssignStatement(property, new CodePrimitiveExpression((cas.Listener as CodeDelegateCreateExpression).MethodName.Replace(DummyEventHandlerName, string.Empty)));
				return assignStatement;
			}
			return null;
		}

		/// <summary>
		/// Attach statements for the dummy event are collected first, so that CheckNewValue can see
		/// all of them while assignments are filtered in the second pass.
		/// </summary>
		private static IEnumerable<CodeStatement> findAttachEventStatements(IEventBindingService service, CodeStatementCollection statements, string dummyEventName, EventDescriptorCollection eventDescriptors, List<string> propEventNames, object instance) {
			List<CodeStatement> l = new List<CodeStatement>();
			foreach (CodeStatement statement in statements) {
				if (statement is CodeAttachEventStatement) {
					CodeAttachEventStatement attatchStatement = statement as CodeAttachEventStatement;
					if (attatchStatement.Event != null && dummyEventName == attatchStatement.Event.EventName) {
						l.Add(attatchStatement);
					}
				}
			}
			foreach (CodeStatement statement in statements) {
				if (statement is CodeAssignStatement) {
					CodePropertyReferenceExpression propertyExpression = (statement as CodeAssignStatement).Left as CodePropertyReferenceExpression;
					if (propertyExpression != null) {
						if (propertyExpression.TargetObject is CodePropertyReferenceExpression) {
							if (propEventNames.Contains((propertyExpression.TargetObject as CodePropertyReferenceExpression).PropertyName)) {
								JavaScriptEventDescriptor ed = findEventDescriptor(eventDescriptors, DummyEventHandlerName, propertyExpression.PropertyName);
								if (ed != null) {
									PropertyDescriptor epd = service.GetEventProperty(ed);
									// An assignment to member "onClick" is marked for removal when
									// its event property holds no handler, or when an attach
									// statement for "onClick" will produce a fresh assignment;
									// otherwise it stays.
									if ((epd.GetValue(instance) == null) || (CheckNewValue(l, DummyEventHandlerName, propertyExpression.PropertyName))) {
										l.Add(statement);
									}
								}
							}
						}
						else if (propertyExpression.TargetObject is CodeThisReferenceExpression || propertyExpression.TargetObject is CodeVariableReferenceExpression ||
							propertyExpression.TargetObject is CodeFieldReferenceExpression) {
							if (propEventNames.Contains(propertyExpression.PropertyName)) {
								JavaScriptEventDescriptor ed = findEventDescriptor(eventDescriptors, DummyEventHandlerName, propertyExpression.PropertyName);
								if (ed != null) {
									PropertyDescriptor epd = service.GetEventProperty(ed);
									// Same test as for nested targets, applied when the flagged
									// property is assigned directly.
									if ((epd.GetValue(instance) == null) || (CheckNewValue(l, DummyEventHandlerName, propertyExpression.PropertyName))) {
										l.Add(statement);
									}
								}
							}
						}
					}
				}
			}
			return l;
		}

		/// <summary>
		/// True when the list already holds a dummy-event attach statement whose alias JSName
		/// equals the given property name; only attach statements are inspected.
		/// </summary>
		private static bool CheckNewValue(List<CodeStatement> list, string dummyEventName, string propertyName) {
			foreach (CodeStatement statement in list) {
				if (statement is CodeAttachEventStatement) {
					CodeAttachEventStatement attatchStatement = statement as CodeAttachEventStatement;
					if (attatchStatement.Event != null && dummyEventName == attatchStatement.Event.EventName) {
						TypeAlias ta = (TypeAlias)attatchStatement.UserData[typeof(System.Delegate)];
						if (ta.EnumMember.JSName == propertyName) {
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
