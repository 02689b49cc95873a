/*
 * Updates a hit definition that lands only on a dodging target. Each frame it waits out its delay,
 * expires after mDuration or without an owner, then moves and tests itself. On contact it calls
 * the target's OnDodgeEx and expires.
 */
using UnityEngine;

public class WarningHitDefinition : HitDefinition
{
    public override void Update()
    {
        if (!mLiving)
        {
            return;
        }

        float DeltaTime = Time.deltaTime;

        // Lifetime keeps growing during the delay.
        mLifeTime += DeltaTime;

        // 延迟判定
        if (mDelayTime > DeltaTime)
        {
            mDelayTime -= DeltaTime;
            return;
        }

        if (this.mOwner == null || mLifeTime >= mDuration)
        {
            mOutofDate = true;
        }

        if (mOutofDate)
        {
            if (mData.SeflEffectNT == 0)
            {
            }
            else
            {
                Destroy();
            }
            return;
        }

        UpdateScale();
        // Progress is passed in percent: 0.5 s into a 2 s duration gives 25.
        UpdatePosition(mLifeTime * 100.0f / mDuration);
        MakeAttackMatrix();

        CheckSelfEffect(DeltaTime);
        
        if (TestingHit())
        {
            mOutofDate = true;
        }

        if (HitDefinition.ShowAttackFrame)
        {
            UpdateDebugFrame();
        }
        else if (mAttackFrame != null)
        {
            Utility.Destroy(mAttackFrame);
        }
    }

    /// <summary>
    /// Only the owner's locked target is tested, and only while its action controller reports
    /// IsDodgeEx.
    /// </summary>
    public override bool TestingHit()
    {
        GameActor target = mOwner.LockedTarget;

        if (target == null)
        {
            return false;
        }

        ActionController ctrl = target.OwnActionController;
        if (ctrl == null)
        {
            return false;
        }

        if (!ctrl.IsDodgeEx)
        {
            return false;
        }

        if (CheckPhysicsHit(mOwner, target))
        {
            target.OnDodgeEx(mOwner, this);
            return true;
        }

        return false;
    }

}
