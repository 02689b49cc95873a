/*
 * Replays a prepared set of UI tweens and particle effects when a panel is shown. Start rewinds
 * every listed tweener. SetActiveScale(true) restarts tweeners whose objects are active, plays the
 * particles and asks the grids to reposition, while SetActiveScale(false) only stops the
 * particles.
 */
using UnityEngine;
public class SetActiveAgent : MonoBehaviour
{
    public UITweener[] Tweeners;
    public ParticleSystem[] Particles;
    public UITweener LastTweener;
    public UIGrid[] Grids;
    void Start()
    {
        foreach(UITweener tweener in Tweeners)
        {
            if(tweener)
            {
                tweener.ResetToBeginning(); 
            }         
        }
    }
    
    public void SetActiveScale(bool b)
    {
        if(b)
        {
            float curMaxDelay = 0;
            foreach (UITweener tweener in Tweeners)
            {                
                if (tweener&& tweener.gameObject.activeSelf)
                {
                    tweener.ResetToBeginning();
                    tweener.PlayForward();

                    // LastTweener ends up as the tweener that finishes latest, e.g. delay 0.2 +
                    // duration 0.5 beats 0 + 0.6; ties keep the earlier one, and with no candidate
                    // it keeps its old value.
                    float time = tweener.delay + tweener.duration;
                    if (curMaxDelay < time)
                    {
                        curMaxDelay = time;
                        LastTweener = tweener;
                    }
                }
            }
            foreach (ParticleSystem ps in Particles)
            {
                if (ps)
                {
                    ps.Play();
                }
            }
            foreach(UIGrid grid in Grids)
            {
                if (grid)
                {
                    grid.repositionNow = true;
                }
            }
        }
        else
        {
            foreach (ParticleSystem ps in Particles)
            {
                if (ps)
                {
                    ps.Stop();
                }
            }
        }
    }
    
}
