// Replacement for NGUI: marks the root object of the UI hierarchy.
using UnityEngine;

/// <summary>The root of the NGUI hierarchy (no screen scaling: nothing is rendered).</summary>
public class UIRoot : MonoBehaviour
{
}
