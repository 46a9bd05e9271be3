/*
 * List of mission rows laid out by a UITable. AddMission creates the row prefab as a child named
 * after the level's lineNumber (e.g. Mission_7) and loads it. Selecting a row also broadcasts its
 * LevelInfo as OnLoadLevelInfo.
 */
using UnityEngine;


public class LevelsListView : GenericListView {
	
	UITable uiTable;
	
	protected override void Start() {
		base.Start();
		
		uiTable = gameObject.GetComponent<UITable>();
		
		rowSelected = null;
		
		uiTable.repositionNow = true;
	}
	
	public void AddMission(LevelInfo info) {
		GameObject aux = NGUITools.AddChild(gameObject,ListViewRowPrefab);
		
		aux.name = "Mission_" + info.lineNumber;
		
		LevelListViewRow row = aux.GetComponent<LevelListViewRow>();
		
		row.LoadRow(info);
	}
	
	public override void SelectRow(ListViewRow row) {
		base.SelectRow(row);
		
		// The cast assumes every row in this list is a LevelListViewRow.
		Notifications<LevelInfo>.Invoke("OnLoadLevelInfo",((LevelListViewRow)row).info);
	}
	
}
