/*
 * Keeps the child ribbon controls of one owning control. The Add overloads put a control in the
 * list; the insert hook then links it to this collection and to the owner's design-time ribbon,
 * and listeners hear of the change unless BeginUpdate has locked them out until EndUpdate. Clear
 * and RemoveAt dispose controls, while Remove unlinks one control and reports its old index.
 */
using System;

namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public class ALLEDEXRibbonControlCollection : System.Collections.CollectionBase, IDisposable {
	internal delegate void OBDELIXOnCollectionChanged_EventHandler(int index, Object value, Action action);
	
	internal enum Action 
	{
		Added,
		Removed
	}
	
	private bool disposed = false;
	private ALLEDEXRibbonCustomControl owner = null;
	private bool protect = true;
	/// <summary>
	/// Maximum child count, enforced only outside design mode; 0 or less means no limit. With 3, a
	/// fourth Add returns null.
	/// </summary>
	private int restrict = 0;
	private string collectionName = string.Empty;
	/// <summary>
	/// Set by BeginUpdate and cleared by EndUpdate; while true, CollectionChanged raises nothing.
	/// It is not a counter, so one EndUpdate ends nested updates.
	/// </summary>
	private bool lockUpdates = false;
	
	public ALLEDEXRibbonControlCollection(ALLEDEXRibbonCustomControl owner, int restrict, string collectionName) 
	{
		this.owner = owner;
		this.restrict = restrict;
		this.collectionName = collectionName;
	}
	
	public void Dispose()
	{
		if (!disposed)
		{
			disposed = true;
			this.Clear();
		}
		GC.SuppressFinalize(this);
	}
	
	public int Restricted
	{
		get 
		{
			return restrict;
		}
	}
	
	internal bool IsProtected
	{
		get 
		{
			return protect;
		}
		set 
		{
			protect = value;
		}
	}
	
	public ALLEDEXRibbonCustomControl Owner 
	{
		get 
		{
			return owner;
		}
	}
	
	public ALLEDEXRibbonCustomControl this[int index] 
	{
		get 
		{
			return (ALLEDEXRibbonCustomControl)(base.List[index]);
		}
	}
	
	/// <summary>
	/// Skips the count limit, the allowed check and the duplicate check, and sets the scopes only
	/// after the insert hook has linked the control.
	/// </summary>
	public ALLEDEXRibbonCustomControl Add(ALLEDEXRibbonCustomControl control, ALLEDEXRibbons ribbons) 
	{		
		int index = base.List.Add(control);
		if ((index >= 0)) {
			control.AsRibbon.Ribbons = ribbons;
			CollectionChanged(index, control, Action.Added);
			return control;
		}
		return null;
	}

	public ALLEDEXRibbonCustomControl Add(ALLEDEXRibbonCustomControl control) 
	{		
		int index = -1;
		
		if (!this.owner.IsDesignMode)
		{
			if (this.restrict > 0)
			{
				if (this.Count >= this.restrict)
					return null;
			}
			
			if (!this.Owner.AsRibbon.IsControlAllowed(control, this.collectionName))
				return null;
		}
		
		// A control already present is returned as it is, with no event raised.
		if (base.List.Contains(control))
			return control;
		
		index = base.List.Add(control);
		if ((index >= 0)) {
			CollectionChanged(index, control, Action.Added);
			return control;
		}
		return null;
	}

	public void Clear() 
	{
		// The count must drop on each pass, so each control's Dispose has to take it out of this
		// list for the loop to end.
		while (this.Count > 0)
		{
			this[0].Dispose();
		}
	}

	public void RemoveAt(int index) 
	{
		if (((index < 0) 
						|| (index >= this.Count))) 
		{
			return;
		}
		this[index].Dispose();
	}

	public int IndexOf(ALLEDEXRibbonCustomControl control) 
	{
		return base.List.IndexOf(control);
	}

	public bool Contains(object control) 
	{
		return base.List.Contains(control);
	}

	public void Remove(ALLEDEXRibbonCustomControl control) 
	{
		int index = base.List.IndexOf(control);
		if ((index != -1)) 
		{
			control.AsRibbon.SetCollection(null);
			List.Remove(control);
			CollectionChanged(index, control, Action.Removed);
		}
	}
	
	public ALLEDEXRibbonControlCollection Copy() 
	{
		ALLEDEXRibbonControlCollection result = new ALLEDEXRibbonControlCollection(this.owner, this.restrict, this.collectionName);
		foreach (ALLEDEXRibbonCustomControl control in this.List)
		{
			// Going through Add applies the limit and allowed checks again, and the insert hook
			// moves each control's collection link to the copy.
			result.Add(control);
		}
		return result;
	}
	
	protected override void OnInsert(int index, Object value) 
	{
		base.OnInsert(index, value);
	}

	protected override void OnInsertComplete(int index, Object value) 
	{
		base.OnInsertComplete(index, value);
		// Runs for every insert through List, so both Add overloads link the control here; values
		// that are not components are left as they are.
		IADXSPRibbonComponent comp = value as IADXSPRibbonComponent;
		if (comp != null)
		{
			comp.SetCollection(this);
			comp.RibbonDesigner = this.owner.AsRibbon.RibbonDesigner;
		}
	}

	internal 
		event EventHandler OnBeginUpdate;

	internal 
		event EventHandler OnEndUpdate;

	internal 
		event OBDELIXOnCollectionChanged_EventHandler OnCollectionChanged;

	public void BeginUpdate() 
	{
		this.lockUpdates = true;
		if (OnBeginUpdate != null)
		{
			try 
			{
				OnBeginUpdate(this, new EventArgs());
			}
			catch
			{}
		}
	}

	public void EndUpdate() 
	{
		this.lockUpdates = false;
		if (OnEndUpdate != null)
		{
			try 
			{
				OnEndUpdate(this, new EventArgs());
			}
			catch
			{}
		}
	}

	private void CollectionChanged(int index, object value, Action action) 
	{
		if (!this.lockUpdates)
		{
			if (OnCollectionChanged != null)
			{
				try 
				{
					OnCollectionChanged(index, value, action);
				}
				catch
				{}
			}
		}
	}
}
}
