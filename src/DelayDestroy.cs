/*
 * Destroys or hands off its GameObject Time milliseconds after each enable. It also listens on the
 * game message bus for FxDelaySetMsg messages aimed at this object's instance ID. Once onDestroy
 * is set, for example by a matching message, the object goes to that callback with mResName
 * instead of being destroyed.
 */
using UnityEngine;
using System.Collections;

public class DelayDestroy : MonoBehaviour , Utils.MessageBus.IHandleMessage<FxDelaySetMsg>
{
    public string mResName;
    public int Time = 1000;
    public delegate void OnDestroyCallBack(string resName, GameObject obj);
    /// <summary>
    /// 如果为null需要挂在脚本并实现OnDestroyCallBack方法
    /// </summary>
    public OnDestroyCallBack onDestroy;

    #region 消息回调
    private void OnEnable()
    {
        StartCoroutine(StartTime());
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Subscribe<FxDelaySetMsg>(this);
    }
    private void OnDisable()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Unsubscribe<FxDelaySetMsg>(this);
    }

    private void OnDestroy()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Unsubscribe<FxDelaySetMsg>(this);
    }
    #endregion

    IEnumerator StartTime()
    {
        // Time is in milliseconds, so the default 1000 waits one second. The coroutine restarts on
        // every OnEnable.
        yield return new WaitForSeconds(Time / 1000f);
        if (onDestroy == null)
        {
            Utility.Destroy(gameObject);
        }
        else
        {
            onDestroy(mResName, gameObject);
        }
    }

    public void Handle(FxDelaySetMsg message)
    {
        if (message.InstanceID.Equals(gameObject.GetInstanceID()))
        {
            // A StopMode of 16 only deactivates the object. Deactivation also stops this
            // coroutine, so the delayed callback does not run.
            if (message.StopMode == 16)
            {
                gameObject.SetActive(false);
            }
            else
            {
                mResName = message.ResName;
                onDestroy = Singleton<GameEventManager>.instance.DestroyEffect;
            }
        }

    }
}
