/*
 * Attribute that can be applied once per class and is inherited; it holds a script member's type,
 * value, name and description as read-only values set in the constructor. The event converter
 * reads JSName and appends it to generated handler names.
 */
using System;

namespace ObroVik.SharePoint.Design
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    internal sealed class JavaScriptMemberAttribute : Attribute
    {
        private readonly object value;
        private readonly string name;
        private readonly Type type;
        private readonly string description;

        /// <summary>
        /// No argument is checked. A null name or description is stored and later returned as null.
        /// </summary>
        public JavaScriptMemberAttribute(Type type, object value, string name, string description)
        {
            this.type = type;
            this.value = value;
            this.name = name;
            this.description = description;
        }

        public object JSValue
        {
            get
            {
                return value;
            }
        }

        public string JSName
        {
            get
            {
                return name;
            }
        }

        public Type JSType
        {
            get
            {
                return type;
            }
        }

        public string JSDescription
        {
            get
            {
                return description;
            }
        }
    }
}
