using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// <para>Specifies whether the designer should update the Properties window once a property that the RefreshPropertiesListAttribute attribute is associated with is changed.</para> 
	/// </summary>
	/// <remarks>
	/// <para>Apply this attribute to a component property to specify whether the List property should refresh the Properties window to update other properties for the components selected in the visual designer.</para>
	/// </remarks>
	/// <example>
	/// Here is an example of applying the attribute:
	/// <code lang="cs">[RefreshPropertiesList("Enabled;Visible")]</code>
	/// <code lang="vb">&lt;RefreshPropertiesList("Enabled;Visible")&gt;</code>
	/// </example>
	[ComVisible(false)]public class RefreshPropertiesListAttribute : Attribute
	{
		/// <exclude/>
		public ArrayList Properties = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="RefreshPropertiesListAttribute"/> class.
		/// </summary>
		/// <param name="properties">List of properties.</param>
		public RefreshPropertiesListAttribute(String properties)

		{
			// Split by semicolon with no trimming and no removal of empty parts. "Enabled;Visible"
			// gives two names, "A; B" keeps the leading space in " B", and "" gives one empty
			// entry. A null argument throws here.
			String[] strArray = properties.Split(';');
			// Each attribute instance gets its own list copied from the split array.
			this.Properties = new ArrayList(strArray);
		}
	}
}
