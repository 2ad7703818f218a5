using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// <para>When applied to a control class, this attribute specifies whether the control is supported in the visual designer.</para> 
	/// </summary>
	/// <remarks>
	/// <para>Apply this attribute to a control class to specify whether the control is supported in the visual designer. Set the <see cref="Visible"/> property to false to hide the control.</para>
	/// </remarks>
	[ComVisible(false)]public class SupportedInVisualDesignerAttribute : Attribute
	{	
		/// <summary>
		/// Defaults to true, so applying the attribute with no argument marks the control as
		/// supported.
		/// </summary>
		private bool visible = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="SupportedInVisualDesignerAttribute"/> class.
		/// </summary>
		public SupportedInVisualDesignerAttribute()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SupportedInVisualDesignerAttribute"/> class.
		/// </summary>
		/// <param name="visible">Indicates whether the control is supported or not.</param>
		public SupportedInVisualDesignerAttribute(Boolean visible)
		{
			// Passing false is the only way to mark a control as not supported in the designer.
			this.visible = visible;
		}

		/// <summary>
		/// Indicates whether the control is supported.
		/// </summary>
		public Boolean Visible
		{
			// The property is read-only, so the value is fixed once the attribute is constructed.
			get
			{
				return this.visible;
			}
		}
	}
}
