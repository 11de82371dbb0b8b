using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script, when attached to a container, will arrange its children in a table.
/// It's useful as an alternative to a grid for cases where cells vary in size,
/// or when the children are of different types (for example table cells in a table).
/// </summary>

[AddComponentMenu("NGUI/Interaction/Table")]
public class TableLayout : UIWidgetContainer
{
	public delegate void RepositionCallback ();

	public enum Direction2
	{
		Downward,
		Upward,
	}

	public enum SortType
	{
		None,
		ByName,
		Horizontal,
		Vertical,
		Custom,
	}

	/// <summary>
	/// Maximum number of elements per line.
	/// </summary>

	public int MaxPerLine = 0;
	
	/// <summary>
	/// Whether the rows are stacked downward or upward.
	/// </summary>

	public Direction2 StackDirection = Direction2.Downward;
	
	/// <summary>
	/// How the cells should be sorted.
	/// </summary>

	public SortType SortBy = SortType.None;
	
	/// <summary>
	/// Pivot the whole table is aligned to.
	/// </summary>

	public UIWidget.Pivot ContainerPivot;

	/// <summary>
	/// Pivot each cell is aligned to within its row and column.
	/// </summary>

	public UIWidget.Pivot ChildPivot;
	
	/// <summary>
	/// Whether the table should be kept within the bounds of its scroll view panel.
	/// </summary>

	public bool ClampToScrollView = false;
	
	/// <summary>
	/// Space between cells.
	/// </summary>

	public Vector2 Padding = Vector2.zero;
	
	/// <summary>
	/// Delegate invoked after the table has been repositioned.
	/// </summary>

	public RepositionCallback OnRepositioned;
	
	/// <summary>
	/// Custom sorting function, if the 'custom sorting' option is set.
	/// </summary>

	public System.Comparison<Transform> CustomSort;
	
	/// <summary>
	/// Whether the table will ignore children that are inactive.
	/// </summary>

	public bool OnlyActiveChildren = true;

	protected CanvasGroup ScrollPanel;
	protected bool Initialized;
	protected bool NeedsReposition;

	/// <summary>
	/// Request a reposition on the next update.
	/// </summary>

	public bool RepositionPending
	{
		set
		{
			if (value)
			{
				NeedsReposition = true;
				// Re-enabling the component makes LateUpdate run once more.
				enabled = true;
			}
		}
	}

	/// <summary>
	/// Reposition the children on start.
	/// </summary>

	protected virtual void Start () { Init(); Reposition(); enabled = false; }

	/// <summary>
	/// Cache the initialization time information.
	/// </summary>

	protected virtual void Init ()
	{
		Initialized = true;
		ScrollPanel = NGUITools.FindInParents<CanvasGroup>(gameObject);
	}
	
	/// <summary>
	/// Reposition in the editor when values change.
	/// </summary>

	void OnValidate ()
	{
		if (!Application.isPlaying && NGUITools.GetActive(this)) Reposition();
	}
	
	/// <summary>
	/// Reposition the children if it was requested.
	/// </summary>

	protected virtual void LateUpdate ()
	{
		if (NeedsReposition) Reposition();
		// The component stays disabled until a reposition is requested again.
		enabled = false;
	}

	/// <summary>
	/// Recalculate the position of all elements within the table, sort if necessary.
	/// </summary>
	
	[ContextMenu("Execute")]
	public virtual void Reposition ()
	{
		// Reposition may run before Start, so initialization happens here on demand.
		if (Application.isPlaying && !Initialized && NGUITools.GetActive(this)) Init();
		NeedsReposition = false;

		Transform myTrans = transform;
		List<Transform> list = GetChildList();

		// An empty table skips layout but still clamps and raises OnRepositioned.
		if (list.Count > 0) RepositionVariableSize(list);
		
		// Want to keep this table within bounds?
		if (ClampToScrollView && ScrollPanel != null)
		{
			ScrollPanel.ConstrainTargetToBounds(myTrans, true);
			UIScrollView drag = ScrollPanel.GetComponent<UIScrollView>();
			if (drag != null) drag.UpdateScrollbars(true);
		}
		if (OnRepositioned != null) OnRepositioned();
	}

	/// <summary>
	/// Returns an ordered list of objects associated with the table.
	/// </summary>

	public List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!OnlyActiveChildren || (t && NGUITools.GetActive(t.gameObject))) list.Add(t);
		}

		if (SortBy != SortType.None)
		{
			if (SortBy == SortType.ByName) list.Sort(UIGrid.SortByName);
			else if (SortBy == SortType.Horizontal) list.Sort(UIGrid.SortHorizontal);
			else if (SortBy == SortType.Vertical) list.Sort(UIGrid.SortVertical);
			else if (CustomSort != null) list.Sort(CustomSort);
			else Sort(list);
		}
		return list;
	}

	/// <summary>
	/// Default sorting used when no custom sorting function is set.
	/// </summary>

	protected virtual void Sort (List<Transform> list)
	{
		list.Sort(UIGrid.SortByName);
	}

	/// <summary>
	/// Arrange the children in rows and columns of variable size.
	/// </summary>

	protected void RepositionVariableSize (List<Transform> children)
	{
		float x = 0f;
		float y = 0f;

		// One row more than full rows is always allocated, e.g. 7 children at 3 per line gives 3
		// rows and 6 children also gives 3, so the last row may stay empty.
		int rows = MaxPerLine > 0 ? children.Count / MaxPerLine + 1 : 1;
		// With MaxPerLine 0 the table never wraps and every child sits in one row.
		int cols = MaxPerLine > 0 ? MaxPerLine : children.Count;

		Bounds[,] bounds = new Bounds[rows, cols];
		Bounds[] boundsRow = new Bounds[cols];
		Bounds[] boundsCol = new Bounds[rows];

		int x0 = 0;
		int y0 = 0;

		for (int i = 0, imax = children.Count; i < imax; ++i)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !OnlyActiveChildren);
			Vector3 scale = t.localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			bounds[y0, x0] = b;
			// boundsRow is indexed by column, so it collects each column's combined extent. A
			// default Bounds starts at the origin, so every extent includes zero.
			boundsRow[x0].Encapsulate(b);
			boundsCol[y0].Encapsulate(b);

			// Wrapping happens only when MaxPerLine is positive.
			if (++x0 >= MaxPerLine && MaxPerLine > 0)
			{
				x0 = 0;
				++y0;
			}
		}

		x0 = 0;
		y0 = 0;

		Vector2 pivotOffset = NGUIMath.GetPivotOffset(ChildPivot);

		for (int i = 0, imax = children.Count; i < imax; ++i)
		{
			Transform t = children[i];
			Bounds b = bounds[y0, x0];
			Bounds br = boundsRow[x0];
			Bounds bc = boundsCol[y0];
			Vector3 pos = t.localPosition;
			pos.x = x + b.extents.x - b.center.x;
			// The pivot spreads the gap between cell and column width. A 20-wide cell in a 40-wide
			// column at pivot x 0.5 moves right by 10 plus Padding.x.
			pos.x -= Mathf.Lerp(0f, (b.max.x - b.min.x) - (br.max.x - br.min.x), pivotOffset.x) - Padding.x;

			if (StackDirection == Direction2.Downward)
			{
				pos.y = -y - b.extents.y - b.center.y;
				pos.y += Mathf.Lerp(b.max.y - b.min.y - (bc.max.y - bc.min.y), 0f, pivotOffset.y) - Padding.y;
			}
			else
			{
				pos.y = y + b.extents.y - b.center.y;
				pos.y -= Mathf.Lerp(0f, (b.max.y - b.min.y) - (bc.max.y - bc.min.y), pivotOffset.y) - Padding.y;
			}

			// Each step skips the whole column width plus padding on both sides, so columns stay
			// aligned across rows.
			x += br.size.x + Padding.x * 2f;
			t.localPosition = pos;

			if (++x0 >= MaxPerLine && MaxPerLine > 0)
			{
				x0 = 0;
				++y0;
				x = 0f;
				// The next row starts below the tallest cell of the row just finished.
				y += bc.size.y + Padding.y * 2f;
			}
		}

		// Apply the origin offset
		if (ContainerPivot != UIWidget.Pivot.TopLeft)
		{
			pivotOffset = NGUIMath.GetPivotOffset(ContainerPivot);

			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
			float w = Mathf.Lerp(0, b.size.x, pivotOffset.x);
			// The top pivot (y 1) gives no vertical shift; the bottom pivot shifts up by the full
			// table height.
			float h = Mathf.Lerp(-b.size.y, 0f, pivotOffset.y);

			Transform myTrans = transform;

			// This walks every child, including ones GetChildList left out.
			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				SpringPosition sp = t.GetComponent<SpringPosition>();

				// Shifting the spring's target lets an animating child settle at the offset
				// position.
				if (sp != null)
				{
					sp.target.x -= w;
					sp.target.y -= h;
				}
				else
				{
					Vector3 pos = t.localPosition;
					pos.x -= w;
					pos.y -= h;
					t.localPosition = pos;
				}
			}
		}
	}
}
