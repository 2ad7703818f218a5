/*
 * The events DesignerPaneManager raises to its host (VisualDesigner) when the user acts in the
 * bottom pane.
 */
using System.ComponentModel.Design;

namespace ObroVik.Design
{
    public delegate void OnCreateDelegate(string controlType, int parentId, string parentCollectionName);

    public delegate void OnRemoveDelegate(int controlId);

    public delegate void OnChangeParentDelegate(int parentId, int controlId, string controlCollectionName,
        int newParentId, string newParentCollectionName, int index);

    public delegate void OnSelectDelegate(int controlId, string collectionName, int index, SelectionTypes mode);

    public delegate void OnShowPropertiesDelegate(int controlId);

    public delegate void OnDefaultActionDelegate(int controlId);

    public delegate void OnBeforeStateChangeDelegate(DesignerPaneManager.DPState newState);
}
