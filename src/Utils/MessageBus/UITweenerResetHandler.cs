namespace Utils.MessageBus
{
    /// <summary>
    /// Plays a posted UITweenerResetMsg: restarts the tweens of its object and calls OnFinished when
    /// the main tween ends (at once when there is none). The message goes back to ObjectPool.
    /// </summary>
    public class UITweenerResetHandler : IHandleMessage<UITweenerResetMsg>
    {
        public void Handle(UITweenerResetMsg message)
        {
            EventDelegate.Callback onFinished = message.OnFinished;
            float delay;
            UITweener main;
            Utility.ResetUITweeners(message.gameObj, out delay, out main);
            ObjectPool.Delete(message);
            if (main == null)
            {
                if (onFinished != null)
                {
                    onFinished();
                }
                return;
            }
            main.FastFinishCallback = () =>
            {
                if (onFinished != null)
                {
                    onFinished();
                }
            };
        }
    }
}
