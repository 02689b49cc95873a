/*
 * Holds an alpha value and a color as public fields, with no behavior.
 */
using UnityEngine;

public class ChangeAlpha : MonoBehaviour
{
    public float alpha;
    public Color color;
}
