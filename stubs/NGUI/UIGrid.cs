// Replacement for NGUI: lays its children out in fixed-size cells by index.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places its children in cells of <see cref="cellWidth"/> x <see cref="cellHeight"/>, left to right
/// and <see cref="maxPerLine"/> to a line, on start, on <see cref="Reposition"/>
/// and after <see cref="repositionNow"/> is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
    /// <summary>Order of the children in the grid.</summary>
    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
    }

    /// <summary>Order of the children: hierarchy order, by name (ordinal), or by current x or y.</summary>
    public Sorting sorting = Sorting.None;

    /// <summary>Cells per line; 0 puts every child on one line.</summary>
    public int maxPerLine;

    /// <summary>Cell width in UI units.</summary>
    public float cellWidth = 200f;

    /// <summary>Cell height in UI units.</summary>
    public float cellHeight = 200f;

    /// <summary>Leave inactive children out (they take no cell).</summary>
    public bool hideInactive;

    /// <summary>Set to lay the children out again on this frame's late update.</summary>
    public bool repositionNow;

    /// <summary>Lays the children out now.</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        if (sorting == Sorting.Alphabetic)
        {
            children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        }
        else if (sorting == Sorting.Horizontal)
        {
            children = children.OrderBy(t => t.localPosition.x).ToList();
        }
        else if (sorting == Sorting.Vertical)
        {
            children = children.OrderBy(t => -t.localPosition.y).ToList();
        }
        for (int i = 0; i < children.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            children[i].localPosition = new Vector3(cellWidth * along, -cellHeight * line, children[i].localPosition.z);
        }
    }

    private void Start()
    {
        Reposition();
    }

    private void LateUpdate()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }
}
