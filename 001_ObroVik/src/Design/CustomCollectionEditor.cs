/*
 * Collection editor for OBDELIXListView columns. EditValue runs the standard collection editor dialog
 * and then refreshes the list view that owns the columns. CreateInstance names each new column
 * "Column" followed by a counter. The counter belongs to this editor object and keeps increasing
 * across creations.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.Design
{
	/// <summary>
	/// Custom collection editor.
	/// </summary>
	internal class CustomCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// A unique integer so that we can name the columns
		/// from the designer.
		/// </summary>
		private int m_nUnique = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">The type of the collection element.</param>
		public CustomCollectionEditor(Type type)
			: base(type)
		{
		}

		/// <summary>
		/// You can edit the value using a user interface provided by an editor.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="isp">The service provider that the editor should use to obtain services. </param>
		/// <param name="value">The object to edit the value of.</param>
		/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider isp, object value)
		{	
			// context.Instance must be an OBDELIXListView; any other object makes this cast throw
			// before the dialog opens.
			OBDELIXListView lv = (OBDELIXListView)context.Instance;
			object obj = base.EditValue(context, isp, value);	// then allow the designer to manipulate the collection
			// Redraws the list view after the dialog closes, so changes made in the editor show at
			// once.
			lv.Refresh();
			return obj;
		}
		
		/// <summary>
		/// Creates a new column instance with a unique name.
		/// </summary>
		/// <returns>The new column.
		/// </returns>
		override protected object CreateInstance( System.Type itemType )
		{	
			object ret;
			string newString;
			
			object [] aItems;
			bool bClash;
			
			// The loop ends as soon as no existing column carries the candidate name.
			do	// collection elements must have unique names
			{
				// construct a new column name
				newString = "Column" + m_nUnique.ToString(); 
			
				// test the uniqueness of the current string
				aItems = GetItems(Context.PropertyDescriptor.GetValue(Context.Instance));	
				bClash = false;
				foreach (object item in aItems)
				{
					OBDELIXListViewColumn col = item as OBDELIXListViewColumn;
					if (col != null && col.Name == newString)
						bClash = true;
				}
				// The counter moves past the name just tried, so the first call yields "Column1"
				// and leaves 2, and the next yields "Column2".
				m_nUnique++;
			}
			while (bClash);

			// create the instance with the original method, passing only the item type
			// (to pass the item type is a requirement by the base class and by  the custom designer that we've used)
			ret = base.CreateInstance(itemType);	
			
			((OBDELIXListViewColumn)ret).Name = newString;	// fill the Name property, so that the new column is correctly identified in the editor
			// The cast assumes the base editor created an OBDELIXListViewColumn; any other item type
			// throws an InvalidCastException here.
			return ret;
		}	
	}
}
