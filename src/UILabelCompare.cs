/*
 * Each LateUpdate parses both labels as integers, compares A with B according to CompareType and
 * passes the result to DoEffect, which acts only when the result changes. True gives LabelA its
 * effect color and activates the listed nodes, calling Utility.ResetUITweeners on each, while
 * false restores the normal color and deactivates them.
 */
using UnityEngine;

public class UILabelCompare : MonoBehaviour
{
    public NGUILabelEx LabelA;
    public UILabel LabelB;

    public Utility.ECompareType CompareType;

    public Transform[] ActiveNodeList;
    public Color LabelA_EffectColor = Color.white;
    public Color LabelA_NormalColor = Color.white;

    private bool mPrevState;


	// Use this for initialization
	void Start ()
    {
        // Starting from false means nothing changes until the comparison first turns true, so the
        // initial colors and node states come from the scene.
        mPrevState = false;
	}
	
	void LateUpdate ()
    {

        if(LabelA == null || LabelB == null)
        {
            return;
        }
        // int.Parse throws on text that is not a plain integer, empty text included; the ints are
        // then held as floats.
        float a = int.Parse(LabelA.text);
        float b = int.Parse(LabelB.text);

        // A CompareType outside these cases calls no DoEffect.
        switch(CompareType)
        {
            case Utility.ECompareType.Greater:
                DoEffect(a > b);
                break;
            case Utility.ECompareType.Equal:
                DoEffect(a == b);
                break;
            case Utility.ECompareType.Less:
                DoEffect(a < b);
                break;
            case Utility.ECompareType.Greater_And_Equal:
                DoEffect(a >= b);
                break;
            case Utility.ECompareType.Less_And_Equal:
                DoEffect(a <= b);
                break;
        }
	}

    private void DoEffect(bool show)
    {
        if(mPrevState == show)
        {
            return;
        }


        if(show)
        {
            LabelA.color = LabelA_EffectColor;

            if(ActiveNodeList != null)
            {
                for(int i=0; i<ActiveNodeList.Length; i++)
                {
                    Transform node = ActiveNodeList[i];
                    if(node == null)
                    {
                        continue;
                    }

                    node.gameObject.SetActive(true);
                    Utility.ResetUITweeners(node.gameObject);
                }
            }
        }
        else
        {
            LabelA.color = LabelA_NormalColor;

            if (ActiveNodeList != null )
            {
                for(int i=0; i<ActiveNodeList.Length; i++)
                {
                    Transform node = ActiveNodeList[i];
                    if (node == null)
                    {
                        continue;
                    }

                    node.gameObject.SetActive(false);
                }
            }
        }

        mPrevState = show;
    }
}
