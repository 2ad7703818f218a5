/*
 * Event data for list-view change notifications. ChangedType tells what kind of change happened,
 * and Column, Item and SubItem carry the affected objects.
 */
using System;
using ObroVik.Design;
// ReSharper disable once CheckNamespace

namespace ObroVik.Design
{
	/// <summary>
	/// Event arguments.
	/// </summary>
	internal class OBDELIXListviewChangedEventArgs: EventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ctType">Changed event types.</param>
		/// <param name="column">A column to be changed.</param>
		/// <param name="item">An item to be changed.</param>
		/// <param name="subItem">A subitem to be changed.</param>
		public OBDELIXListviewChangedEventArgs(
			OBDELIXListViewChangedTypes ctType, 
			OBDELIXListViewColumn column, 
			OBDELIXListViewItem item, 
			OBDELIXListViewSubItem subItem 
			)
		{
			// The values are stored exactly as passed, so any of the three objects may be null
			// when a change does not involve it.
			m_Column = column;
			m_Item = item;
			m_SubItem = subItem;
			m_ctType = ctType;
		}
		private OBDELIXListViewColumn m_Column;
		private ObroVik.Design.OBDELIXListViewItem m_Item;
		private ObroVik.Design.OBDELIXListViewSubItem m_SubItem;
		private OBDELIXListViewChangedTypes m_ctType;

		/// <summary>
		/// Column.
		/// </summary>
		public OBDELIXListViewColumn Column
		{
			get {return m_Column;}
			set {m_Column = value;}
		}

		/// <summary>
		/// Item.
		/// </summary>
		public ObroVik.Design.OBDELIXListViewItem Item
		{
			get {return m_Item;}
			set {m_Item = value;}
		}

		/// <summary>
		/// SubItem.
		/// </summary>
		public ObroVik.Design.OBDELIXListViewSubItem SubItem
		{
			get {return m_SubItem;}
			set {m_SubItem = value;}
		}

		/// <summary>
		/// Changed types.
		/// </summary>
		public ObroVik.Design.OBDELIXListViewChangedTypes ChangedType
		{
			// ChangedType has no setter, so the kind of change is fixed at construction. Column,
			// Item and SubItem can still be reassigned afterwards.
			get {return m_ctType;}
		}
	}
}
