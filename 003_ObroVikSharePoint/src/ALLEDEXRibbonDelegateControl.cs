/*
 * Hands this web control's page lifecycle to the static ALLEDEXRibbon helper, passing the module
 * type it was built with and that type's GUID. Load calls Initialize, pre-render calls PreRender
 * with a reset flag, and unload calls UnLoad. A postback aimed at the control sets that flag,
 * parses its argument into an id and a parameter list, and forwards both to RaisePostBackEvent.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;

namespace ObroVik.SharePoint
{
	[System.Runtime.InteropServices.ComVisible(false)]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ALLEDEXRibbonDelegateControl : WebControl, IPostBackEventHandler
	{
		private Type moduleType = null;
		private Guid receiverGuid = Guid.Empty;
		private bool resetUIState = false;
		//
		internal ALLEDEXRibbon RibbonDesigner = null;

		public ALLEDEXRibbonDelegateControl(Type moduleType): base()
		{
			this.moduleType = moduleType;
			// The GUID is read from the type here, so a null moduleType fails in the constructor.
			this.receiverGuid = this.moduleType.GUID;
		}

		protected override void OnLoad(EventArgs e)
		{
			this.EnsureChildControls();
			//
			base.OnLoad(e);
			ALLEDEXRibbon.Initialize(this, this.moduleType);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ALLEDEXRibbon.PreRender(this, this.moduleType, this.resetUIState);
		}

		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload(e);
			ALLEDEXRibbon.UnLoad(this, this.receiverGuid);
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
		}

		#region IPostBackEventHandler Members

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			// Postback events are raised before OnPreRender, so PreRender sees this flag on the
			// same request.
			this.resetUIState = true;
			eventArgument = eventArgument.Replace("\"id\"", string.Empty);
			eventArgument = eventArgument.Replace("\"args\"", string.Empty);
			eventArgument = eventArgument.Replace("{", string.Empty);
			eventArgument = eventArgument.Replace("}", string.Empty);

			// Example: {"id":"Save","args":["a","b"]} becomes :"Save",:["a","b"] after stripping,
			// so the split gives the id Save and the parameters a and b.
			string[] rg = eventArgument.Split(':');

			if (rg.Length > 1)
			{
				string[] arParams = null;
				string sId, sParams;
				//
				sId = rg[1].Replace("\"", string.Empty).Replace(",", string.Empty);
				//
				if (rg.Length > 2)
				{
					sParams = rg[2].Replace("[", string.Empty);
					sParams = sParams.Replace("]", string.Empty);
					rg = sParams.Split(',');
					//
					if (rg.Length > 0)
					{
						arParams = new string[rg.Length];
						for (int i = 0; i < rg.Length; ++i)
						{
							arParams[i] = rg[i].Replace("\"", string.Empty);
						}
					}
				}

				ALLEDEXRibbon.RaisePostBackEvent(this, this.moduleType, this.receiverGuid, sId, arParams);
			}
		}

		#endregion
	}
}
