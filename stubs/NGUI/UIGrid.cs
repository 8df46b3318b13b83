// Stand-in for NGUI's UIGrid: lays out its active children in cells of cellWidth x cellHeight, row by
// row, maxPerLine to a line, the first cell at the grid's origin, lines going down. Lays out on Start
// and, after repositionNow is set, on the next Update.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic }

	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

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

	private void Reposition()
	{
		mReposition = false;
		int tX = 0;
		int tY = 0;
		foreach (Transform tChild in GetChildList())
		{
			tChild.localPosition = new Vector3(cellWidth * tX, -cellHeight * tY, tChild.localPosition.z);
			if (++tX >= maxPerLine && maxPerLine > 0)
			{
				tX = 0;
				++tY;
			}
		}
	}

	private List<Transform> GetChildList()
	{
		Transform tTrans = transform;
		List<Transform> tList = new List<Transform>();
		for (int i = 0; i < tTrans.childCount; ++i)
		{
			Transform tChild = tTrans.GetChild(i);
			if (tChild.gameObject.activeSelf) tList.Add(tChild);
		}
		if (sorting == Sorting.Alphabetic) StableSort(tList);
		return tList;
	}

	// Insertion sort by name, keeping the order of equal names.
	private static void StableSort(List<Transform> list)
	{
		for (int i = 1; i < list.Count; ++i)
		{
			Transform tItem = list[i];
			int j = i - 1;
			while (j >= 0 && string.Compare(list[j].name, tItem.name) > 0)
			{
				list[j + 1] = list[j];
				--j;
			}
			list[j + 1] = tItem;
		}
	}
}
