// Replacement for NGUI: a vertical list of reused item objects that asks the caller to fill each one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stacks its children downwards every <see cref="itemSize"/> units and reports each through
/// <see cref="onInitializeItem"/> (nothing scrolls, so every child is shown).
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    /// <summary>Fills an item: its object, its slot among the children, and its row (0, -1, -2... downwards).</summary>
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>Distance between two items.</summary>
    public int itemSize = 100;

    /// <summary>Called for each item to fill it.</summary>
    public OnInitializeItem onInitializeItem;

    /// <summary>Orders the children top to bottom by position, stacks them again and fills each.</summary>
    public void SortBasedOnScrollMovement()
    {
        List<Transform> children = Children().OrderBy(t => -t.localPosition.y).ToList();
        Place(children);
        for (int i = 0; i < children.Count; i++)
        {
            if (onInitializeItem != null)
            {
                onInitializeItem(children[i].gameObject, i, (int)System.MathF.Round(children[i].localPosition.y / itemSize));
            }
        }
    }

    /// <summary>Stacks the children in hierarchy order from the top.</summary>
    public void ResetChildPositions()
    {
        Place(Children());
    }

    private List<Transform> Children()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i));
        }
        return children;
    }

    private void Place(List<Transform> children)
    {
        for (int i = 0; i < children.Count; i++)
        {
            children[i].localPosition = new Vector3(0f, -i * itemSize, 0f);
        }
    }
}
