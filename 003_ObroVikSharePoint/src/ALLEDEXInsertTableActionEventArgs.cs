/*
 * Carries the row count, column count and custom data into a table-insertion handler. The handler
 * sends its table HTML back through Result, whose setter reshapes the markup.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// Provides data for the RibbonInsertTableAction event.
	/// </summary>
	[ComVisible(false)]
	public class ALLEDEXInsertTableActionEventArgs : EventArgs
	{
		private int rows;
		private int columns;
		private string customData;
		/// <summary>
		/// Starts empty, so a handler that never sets Result yields an empty string rather than
		/// null.
		/// </summary>
		private string result = string.Empty;

		internal ALLEDEXInsertTableActionEventArgs(string customData, int rows, int columns)
		{
			this.rows = rows;
			this.columns = columns;
			this.customData = customData;
		}

		/// <summary>
		/// Returns the number of table rows.
		/// </summary>
		public int Rows { get { return rows; } }
		/// <summary>
		/// Returns the number of table columns.
		/// </summary>
		public int Columns { get { return columns; } }
		/// <summary>
		/// Returns an arbitrary data of the ALLEDEXInsertTableAction object.
		/// </summary>
		public string CustomData { get { return customData; } }
		/// <summary>
		/// Gets or sets the HTML code that represents the table to be inserted in the document.
		/// </summary>
		public string Result
		{
			get { return result; }
			set
			{
				result = value;
				// Null or empty values are stored unchanged. For example, "<td class=\"a\">\r\nx"
				// becomes "<td class='a'> x". Only "\r\n" pairs are replaced, and a lone "\n"
				// stays.
				if (!string.IsNullOrEmpty(result))
				{
					result = result.Replace("\r\n", " ");
					result = result.Replace("\"", "'");
				}
			}
		}
	}
}
