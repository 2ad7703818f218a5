/*
 * Lets the designer serializer write code for an OBDELIXListViewColumn by describing the column as a
 * call to its parameterless constructor.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace ObroVik.Design {

	internal class OBDELIXListViewColumnConverter: TypeConverter {

		public override bool CanConvertTo(ITypeDescriptorContext context, 
			Type destinationType) {
			if (destinationType == typeof(InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, 
			object value, 
			Type destinationType) {
			if (destinationType == typeof(InstanceDescriptor) 
				&& value is OBDELIXListViewColumn)
			{
				OBDELIXListViewColumn column = (OBDELIXListViewColumn)value;

				// isComplete is false, so the serializer still writes the column's properties
				// after the constructor call. When the constructor is missing or the value isn't a
				// column, the base conversion is used.
				ConstructorInfo ci = typeof(OBDELIXListViewColumn).GetConstructor(new Type[0]{});
				if (ci != null) 
					return new InstanceDescriptor(ci, null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
    }
}
