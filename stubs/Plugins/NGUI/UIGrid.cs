// Stand-in for NGUI (Tasharen Entertainment's UI package): UIGrid and UITable lay their active
// children out in cells; UIDraggablePanel, the scrolled panel of a list.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Cells per row; 0 puts every child in one row.
	public int maxPerLine = 0;
	public bool repositionNow = false;

	protected void Start() { Reposition(); }

	protected void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		int cell = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.active) continue;
			int column = maxPerLine > 0 ? cell % maxPerLine : cell;
			int row = maxPerLine > 0 ? cell / maxPerLine : 0;
			child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
			cell++;
		}
	}
}

// A table of one column: rows one under another.
public class UITable : UIGrid
{
	public UITable()
	{
		maxPerLine = 1;
		cellHeight = 50f;
	}
}

public class UIDraggablePanel : MonoBehaviour
{
}
