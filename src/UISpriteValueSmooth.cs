using UnityEngine;

/// <summary>
/// Trailing fill for a filled sprite (the pale bar behind a health bar): SetValue raises the fill at
/// once, while a drop is followed smoothly so the part just lost stays visible for a moment.
/// </summary>
public class UISpriteValueSmooth : MonoBehaviour
{
    /// <summary>Fill lost per second while trailing down.</summary>
    public float speed = 0.5f;

    private UISprite mSprite;
    private float mTarget = 1f;

    private UISprite Sprite
    {
        get
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite;
        }
    }

    public void SetValue(float value)
    {
        mTarget = value;
        if (Sprite.fillAmount < value)
        {
            Sprite.fillAmount = value;
        }
    }

    private void Update()
    {
        if (Sprite.fillAmount > mTarget)
        {
            Sprite.fillAmount = Mathf.Max(mTarget, Sprite.fillAmount - speed * Time.deltaTime);
        }
    }
}
