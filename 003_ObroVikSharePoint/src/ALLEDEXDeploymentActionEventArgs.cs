/*
 * Bundles what a deployment handler receives: the feature receiver properties, an upgrade action
 * name, a parameter dictionary and the deployment action, all read-only after construction.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXDeploymentActionEventArgs : EventArgs {
        private SPFeatureReceiverProperties properties;
        private string upgradeActionName;
        private IDictionary<string, string> parameters;
        private ALLEDEXDeploymentAction deploymentAction;

        internal ALLEDEXDeploymentActionEventArgs(SPFeatureReceiverProperties properties, string upgradeActionName, IDictionary<string, string> parameters, ALLEDEXDeploymentAction deploymentAction) {
            this.properties = properties;
            this.upgradeActionName = upgradeActionName;
            // The dictionary is kept by reference, not copied, so changes a handler makes through
            // Parameters are seen by whoever passed it in; if null was passed, Parameters is null.
            this.parameters = parameters;
            this.deploymentAction = deploymentAction;
        }

        public SPFeatureReceiverProperties Properties {
            get { return properties; }
        }

        public string UpgradeActionName {
            get { return upgradeActionName; }
        }

        public IDictionary<string, string> Parameters {
            get { return parameters; }
        }

        public ALLEDEXDeploymentAction DeploymentAction {
            get { return deploymentAction; }
        }
    }
}
