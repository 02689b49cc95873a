// Replacement for NGUI: reveals the text of the label on its object a few characters at a time.
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// From enable or <see cref="ResetToBeginning"/>, takes the label's text and shows it growing by
/// <see cref="charsPerSecond"/> on real time; an NGUI tag such as "[ff0000]" appears whole.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
    private static readonly Regex sTag = new Regex(@"\G\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[a-z]{1,3})\]");

    /// <summary>Characters shown per second.</summary>
    public int charsPerSecond = 20;

    private UILabel mLabel;
    private string mFullText = "";
    private float mBudget;
    private int mShown;
    private bool mActive;
    private bool mReset = true;

    /// <summary>Whether the text is still being revealed.</summary>
    public bool isActive
    {
        get { return mActive; }
    }

    /// <summary>Reveals the label's current text again from the start.</summary>
    public void ResetToBeginning()
    {
        mReset = true;
        mActive = true;
    }

    /// <summary>Shows the whole text at once and stops.</summary>
    public void Finish()
    {
        if (mReset)
        {
            Begin();
        }
        if (!mActive)
        {
            return;
        }
        mActive = false;
        mShown = mFullText.Length;
        Label().text = mFullText;
    }

    private void OnEnable()
    {
        ResetToBeginning();
    }

    private void Update()
    {
        if (mReset)
        {
            Begin();
        }
        if (!mActive)
        {
            return;
        }
        mBudget += charsPerSecond * Time.unscaledDeltaTime;
        while (mBudget >= 1f && mShown < mFullText.Length)
        {
            Match tag = sTag.Match(mFullText, mShown);
            mShown += tag.Success ? tag.Length : 1;
            mBudget -= 1f;
        }
        Label().text = mFullText.Substring(0, mShown);
        mActive = mShown < mFullText.Length;
    }

    private void Begin()
    {
        mReset = false;
        mActive = true;
        mFullText = Label().text ?? "";
        mShown = 0;
        mBudget = 0f;
        Label().text = "";
    }

    private UILabel Label()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
        }
        return mLabel;
    }
}
