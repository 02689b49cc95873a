/*
 * Switches UI panels on click while remembering the last instance that switched, in static fields
 * shared by every UIActiveObject. DoAnimation is ignored while State is play; otherwise any
 * previous instance is rolled back first. This instance's panel is then shown either at once or
 * after the previous instance's Delay, through a coroutine that returns State to normal. Showing
 * hides DeActiveList and restarts ActiveList with its tweens, and rolling back does the reverse.
 */
using UnityEngine;
using System.Collections;

public class UIActiveObject : MonoBehaviour
{
    public GameObject[] ActiveList;                 //要开启的游戏物件list
    public GameObject[] DeActiveList;               //要关闭的游戏物件list

    public enum EState
    {
        normal,
        play
    }
    public static EState State = EState.normal;

    public float Delay = 0.3f;
    public static UIActiveObject PrevScript = null;

    public void DoAnimation()
    {
        if (State != EState.normal) { return; }

        float delayTime = 0f;
        if(PrevScript != null)
        {
            PrevScript._OnDeActive();
            State = EState.play;
            // The wait comes from the previous instance's Delay, not this one's.
            delayTime = PrevScript.Delay;
        }
        else
        {
            State = EState.normal;
        }

        if(delayTime>0)
        {
            StartCoroutine( WaitAndPlay( delayTime ) );

        } else
        {
            _OnActive();
        }

        // Recorded right away, before any delayed show, so the next click rolls back this
        // instance.
        PrevScript = this;
    }

    //WaitAndPlay
    //----------------------------------

    IEnumerator WaitAndPlay ( float waitTime)
    {
        yield return new WaitForSeconds( waitTime );
        _OnActive();
        State = EState.normal;
    }

    // 動作
    //----------------------------------

    void OnClick()
    {
        DoAnimation();
    }

    void _OnActive()
    {
        if(DeActiveList != null)
        {
            for(int i=0; i<DeActiveList.Length; i++)
            {
                DeActiveObject( DeActiveList[i] );
            }
        }

        if(ActiveList != null)
        {
            for(int  i=0; i<ActiveList.Length; i++)
            {
                // Switching off before on makes an already active object go through a disable and
                // enable again.
                DeActiveObject(ActiveList[i]);
                ActiveObject(ActiveList[i]);
                PlayUITweenAnimation(ActiveList[i]);
            }
        }
    }

    void _OnDeActive()
    {
        if(ActiveList!=null)
        {
            for(int i=0; i<ActiveList.Length; i++)
            {
                DeActiveObject(ActiveList[i]);
            }
        }

        // This if has no braces and covers the loop below.
        if(DeActiveList!=null)

        for(int i=0; i<DeActiveList.Length; i++)
        {
            // Rolling back shows the previous panel's DeActiveList again and replays its tweens.
            DeActiveObject(DeActiveList[i]);
            ActiveObject(DeActiveList[i]);
            PlayUITweenAnimation(DeActiveList[i]);
        }
    }

    public void ActiveObject ( GameObject go )
    {
        if(go == null)
        {
            return;
        }

        go.SetActive(true);

    }

    public void DeActiveObject (GameObject go)
    {
        if(go == null)
        {
            return;
        }
        go.SetActive(false);
    }

    /// <summary>
    /// 統一播放 UITweenAnimation 的效果
    /// </summary>
    /// <param name="go"></param>
    public void PlayUITweenAnimation(GameObject go)
    {
        if(go == null)
        {
            return;
        }

        // GetComponentsInChildren includes the object itself but skips inactive children.
        UITweener[] tweenLst = go.GetComponentsInChildren<UITweener>();
        foreach (UITweener tween in tweenLst)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

}
