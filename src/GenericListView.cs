/*
 * Base list view that caches its draggable panel on Start and tracks one selected row. SelectRow
 * unselects the previous row before recording the new one, unless the same row is selected again.
 */
using UnityEngine;

public class GenericListView : MonoBehaviour {

	public GameObject ListViewRowPrefab; // Prefab of ListViewRow
	
	public GameObject draggablePanelObject;
	protected Transform myTransform;
	protected UIDraggablePanel draggablePanel;
	
	protected ListViewRow rowSelected;
	
	// Use this for initialization
	protected virtual void Start () {
		
		myTransform = transform;
		draggablePanel = draggablePanelObject.GetComponent<UIDraggablePanel>();
		
	}
	
	public virtual void SelectRow(ListViewRow row) {
		
		if(rowSelected != null && rowSelected != row) {
			rowSelected.UnSelect();
		}

		rowSelected = row;
	}
}
