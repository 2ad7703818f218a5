using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// <para>Specifies whether a control is supported in sandboxed solutions.</para> 
	/// </summary>
	/// <remarks>
	/// <para>Apply this attribute to a control class to specify whether the control is supported in sandboxed solutions.</para>
	/// </remarks>
	[ComVisible(false)]public class SupportedInSandboxedSolutionsAttribute : Attribute
	{
        /// <summary>
		/// True if the control to which this attribute is applied, is supported in sandboxed solutions; otherwise False.
		/// </summary>
		public bool Supported = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="SupportedInSandboxedSolutionsAttribute"/> class.
		/// </summary>
		/// <param name="supported">True if the control is supported in sandboxed solutions; otherwise False.</param>
		public SupportedInSandboxedSolutionsAttribute(Boolean supported)
		{
			// There is no parameterless constructor, so every use of the attribute states support
			// explicitly. The field default of false only shows when the field is read without
			// being set.
			Supported = supported;
		}
	}
}
