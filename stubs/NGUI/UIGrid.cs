// Stand-in for NGUI's UIGrid: lays out its (active) children in cells of cellWidth x cellHeight, row by
// row (or column by column), maxPerLine to a line, the first cell at the grid's origin, lines going down
// (or right). Lays out on Start and, after repositionNow is set, on the next Update.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	private bool mReposition = false;

	public bool repositionNow
	{
		set
		{
			if (value) mReposition = true;
		}
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	public List<Transform> GetChildList()
	{
		Transform tTrans = transform;
		List<Transform> tList = new List<Transform>();
		for (int i = 0; i < tTrans.childCount; ++i)
		{
			Transform tChild = tTrans.GetChild(i);
			if (!hideInactive || tChild.gameObject.activeSelf) tList.Add(tChild);
		}

		System.Comparison<Transform> tCompare = null;
		switch (sorting)
		{
			case Sorting.Alphabetic: tCompare = (a, b) => string.Compare(a.name, b.name); break;
			case Sorting.Horizontal: tCompare = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
			case Sorting.Vertical: tCompare = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
		}
		if (tCompare != null) StableSort(tList, tCompare);
		return tList;
	}

	public void Reposition()
	{
		mReposition = false;
		List<Transform> tList = GetChildList();

		int tX = 0;
		int tY = 0;
		int tMaxX = 0;
		int tMaxY = 0;
		foreach (Transform tChild in tList)
		{
			float tZ = tChild.localPosition.z;
			Vector3 tPos = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * tX, -cellHeight * tY, tZ) :
				new Vector3(cellWidth * tY, -cellHeight * tX, tZ);
			tChild.localPosition = tPos;
			tMaxX = Mathf.Max(tMaxX, tX);
			tMaxY = Mathf.Max(tMaxY, tY);
			if (++tX >= maxPerLine && maxPerLine > 0)
			{
				tX = 0;
				++tY;
			}
		}

		if (pivot == UIWidget.Pivot.TopLeft) return;
		// Other pivots put that point of the laid-out block at the origin.
		Vector2 tPivot = NGUIMath.GetPivotOffset(pivot);
		float tCols = (arrangement == Arrangement.Horizontal) ? tMaxX : tMaxY;
		float tRows = (arrangement == Arrangement.Horizontal) ? tMaxY : tMaxX;
		float tShiftX = Mathf.Lerp(0f, tCols * cellWidth, tPivot.x);
		float tShiftY = Mathf.Lerp(-tRows * cellHeight, 0f, tPivot.y);
		foreach (Transform tChild in tList)
		{
			Vector3 tPos = tChild.localPosition;
			tPos.x -= tShiftX;
			tPos.y -= tShiftY;
			tChild.localPosition = tPos;
		}
	}

	private static void StableSort(List<Transform> list, System.Comparison<Transform> compare)
	{
		for (int i = 1; i < list.Count; ++i)
		{
			Transform tItem = list[i];
			int j = i - 1;
			while (j >= 0 && compare(list[j], tItem) > 0)
			{
				list[j + 1] = list[j];
				--j;
			}
			list[j + 1] = tItem;
		}
	}
}
