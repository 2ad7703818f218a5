using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
    /// <summary>
	    /// <para>Specifies whether a corresponding event for the control is bi-directional.</para> 
	    /// </summary>
	    /// <remarks>
	    /// <para>Apply this attribute to a JavaScript event class to specify whether the event arguments are bi-directional.</para>
	    /// </remarks>
	    [ComVisible(false)]public class JavaScriptEventAttribute : Attribute
	    {
            /// <summary>
		    /// True if IsJavaScriptEvent property of the corresponding event is set to True to indicate that the arguments are bi-directional; otherwise False.
		    /// </summary>
		    public bool IsJavaScriptEvent = false;

		    /// <summary>
		    /// Initializes a new instance of the <see cref="JavaScriptEventAttribute"/> class.
		    /// </summary>
		    /// <param name="IsJavaScriptEvent">True if IsJavaScriptEvent property of the corresponding event is set to True to indicate that the arguments are bi-directional; otherwise False.</param>
		    public JavaScriptEventAttribute(Boolean IsJavaScriptEvent)
		    {
			    // The parameter shares the field's name, so the this qualifier is needed. Without
			    // it the value would be assigned to itself and the field would stay false.
			    this.IsJavaScriptEvent = IsJavaScriptEvent;
		    }
	    }

}
