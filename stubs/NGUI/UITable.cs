// Replacement for NGUI: lays its children out in rows and columns sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its active children <see cref="columns"/> to a row (0: one row), each column as wide and
/// each row as tall as the largest active widget of the children in it, on start and after
/// <see cref="repositionNow"/> is set.
/// </summary>
public class UITable : MonoBehaviour
{
    /// <summary>Children per row; 0 puts every child on one row.</summary>
    public int columns;

    /// <summary>Space added around each cell.</summary>
    public Vector2 padding = Vector2.zero;

    /// <summary>Set to lay the children out again on this frame's late update.</summary>
    public bool repositionNow;

    /// <summary>Lays the active children out now.</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
        float[] widths = new float[cols];
        float[] heights = new float[(children.Count + cols - 1) / cols];
        for (int i = 0; i < children.Count; i++)
        {
            foreach (UIWidget widget in children[i].GetComponentsInChildren<UIWidget>())
            {
                widths[i % cols] = Mathf.Max(widths[i % cols], widget.width + 2f * padding.x);
                heights[i / cols] = Mathf.Max(heights[i / cols], widget.height + 2f * padding.y);
            }
        }
        float y = 0f;
        for (int row = 0; row < heights.Length; row++)
        {
            float x = 0f;
            for (int col = 0; col < cols && row * cols + col < children.Count; col++)
            {
                Transform child = children[row * cols + col];
                child.localPosition = new Vector3(x + padding.x, y - padding.y, child.localPosition.z);
                x += widths[col];
            }
            y -= heights[row];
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
