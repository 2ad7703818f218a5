#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SharePoint;
#endregion Using directives

namespace ObroVik.SharePoint {
  /// <summary>
  /// Represents a Ribbon feature.
  /// Override members to manage when an object is installed, upgraded, or uninstalled.
  /// </summary>
  public class ALLEDEXRibbonFeature : SPFeatureReceiver {
    private Type moduleType = null;
    private Guid receiverGuid = Guid.Empty;
    
    internal ALLEDEXRibbon RibbonDesigner = null;

    /// <summary>
    /// Creates a new feature receiver.
    /// </summary>
    /// <param name="moduleType">Must correspond to your add-in main class.</param>
    public ALLEDEXRibbonFeature(Type moduleType) {
      // The type's GUID becomes the receiver identity passed to every resource call, so changing
      // the module type changes which resources are matched.
      this.moduleType = moduleType;
      this.receiverGuid = this.moduleType.GUID;
    }
    /// <summary>
    /// Occurs after a feature is activated.
    /// </summary>
    /// <param name="properties">SPFeatureReceiverProperties object.</param>
    public override void FeatureActivated(SPFeatureReceiverProperties properties) {
      List<SPWeb> webs = new List<SPWeb>();
      if (properties.Feature.Parent is SPSite) {
        webs.Add((properties.Feature.Parent as SPSite).RootWeb);
        // Subsites are added only when the process runs in an application domain whose name
        // contains "Sandbox"; otherwise a site-scoped feature touches the root web alone.
        if (AppDomain.CurrentDomain.FriendlyName.IndexOf("Sandbox") > -1) {
          SPSite currentSite = (properties.Feature.Parent as SPSite);
          foreach (SPWeb web in currentSite.AllWebs) {
            // The root web was added already, so it is skipped here to avoid listing it twice.
            if (web.Exists && !web.IsRootWeb)
              webs.Add(web);
            else
              web.Dispose();
          }
        }
      }
      else if (properties.Feature.Parent is SPWeb) {
        webs.Add(properties.Feature.Parent as SPWeb);
      }
      // A parent that is neither a site nor a web leaves the list empty, and nothing is uploaded.
      if (webs.Count > 0) {
        try {
          ALLEDEXRibbon.UploadResources(this, webs, moduleType, receiverGuid, properties);
        }
        finally {
          // Webs after the first were opened from AllWebs and are released here.
          for (int i = 1; i < webs.Count; i++)
            webs[i].Dispose();
        }
      }
    }
    /// <summary>
    /// Occurs when a feature is being deactivated.
    /// </summary>
    /// <param name="properties">SPFeatureReceiverProperties object.</param>
    public override void FeatureDeactivating(SPFeatureReceiverProperties properties) {
      List<SPWeb> webs = new List<SPWeb>();
      if (properties.Feature.Parent is SPSite) {
        webs.Add((properties.Feature.Parent as SPSite).RootWeb);
        // The web list is built the same way as on activation, so removal reaches the same webs
        // that received resources.
        if (AppDomain.CurrentDomain.FriendlyName.IndexOf("Sandbox") > -1) {
          SPSite currentSite = (properties.Feature.Parent as SPSite);
          foreach (SPWeb web in currentSite.AllWebs) {
            if (web.Exists && !web.IsRootWeb)
              webs.Add(web);
            else
              web.Dispose();
          }
        }
      }
      else if (properties.Feature.Parent is SPWeb) {
        webs.Add(properties.Feature.Parent as SPWeb);
      }
      if (webs.Count > 0) {
        try {
          ALLEDEXRibbon.RemoveResources(this, webs, moduleType, receiverGuid, properties);
        }
        finally {
          // Webs after the first were opened from AllWebs and are released here.
          for (int i = 1; i < webs.Count; i++)
            webs[i].Dispose();
        }
      }
    }
    /// <summary>
    /// Occurs after the feature is installed.
    /// </summary>
    /// <param name="properties"/>
    public override void FeatureInstalled(SPFeatureReceiverProperties properties) {
      // Install errors are not caught here, unlike uninstall and upgrade.
      ALLEDEXRibbon.FeatureInstalled(this, moduleType, properties);
    }
    /// <summary>
    /// Occurs when a feature is uninstalling.
    /// </summary>
    /// <param name="properties"/>
    public override void FeatureUninstalling(SPFeatureReceiverProperties properties) {
      // Any exception during uninstall is swallowed, so the uninstall goes ahead even if cleanup
      // fails.
      try {
        ALLEDEXRibbon.FeatureUninstalling(this, moduleType, properties);
      }
      catch (Exception) {

      }
    }
    /// <summary>
    /// Occurs when the feature has been upgraded.
    /// </summary>
    /// <param name="properties">SPFeatureReceiverProperties object.</param>
    /// <param name="upgradeActionName">Name of custom upgrade action.</param>
    /// <param name="parameters">A list of feature upgrade parameters.</param>
    public override void FeatureUpgrading(SPFeatureReceiverProperties properties, string upgradeActionName, IDictionary<string, string> parameters) {
      // Upgrade errors are also swallowed, so a failed upgrade action does not stop the feature
      // upgrade.
      try {
        ALLEDEXRibbon.FeatureUpgrading(this, moduleType, properties, upgradeActionName, parameters);
      }
      catch (Exception) {

      }
    }
  }
}
