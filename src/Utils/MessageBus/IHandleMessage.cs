namespace Utils.MessageBus
{
    /// <summary>
    /// Receives the messages of type T posted on GameMessageBus after it subscribes.
    /// </summary>
    public interface IHandleMessage<T>
    {
        void Handle(T message);
    }
}
