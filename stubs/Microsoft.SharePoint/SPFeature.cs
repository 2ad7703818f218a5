// A stand-in for SharePoint features and feature receivers (Microsoft.SharePoint), not the real thing.
using System;
using System.Collections.Generic;

namespace Microsoft.SharePoint
{
    public class SPFeature
    {
        /// <summary>parent is the SPSite or SPWeb the feature is scoped to.</summary>
        public SPFeature(object parent)
        {
            Parent = parent;
        }
        public object Parent { get; private set; }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeatureReceiverProperties(SPFeature feature)
        {
            Feature = feature;
        }
        public SPFeature Feature { get; private set; }
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureInstalled(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureUninstalling(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureUpgrading(SPFeatureReceiverProperties properties, string upgradeActionName, IDictionary<string, string> parameters) { }
    }
}
