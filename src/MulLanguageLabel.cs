/*
 * Keeps a UILabel's text in step with the game language: the text for TextID is fetched through
 * Utility.GetWordString on Start, on each enable, and whenever a LanguageChangedMessage arrives
 * through the game message bus.
 */
using UnityEngine;

public class MulLanguageLabel : MonoBehaviour, Utils.MessageBus.IHandleMessage<LanguageChangedMessage>
{
    public int TextID;
    private UILabel _label;

    void Start()
    {
        _label = GetComponent<UILabel>();
        if (_label == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误，没有UILabel组件 {0} !\n", gameObject.name);
            return;
        }
        // On first activation OnEnable runs before Start, so it has already subscribed but found
        // _label null; this call is what first sets the text.
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Subscribe(this);
        _ResetText();
    }

    public void Handle(LanguageChangedMessage message)
    {
        _ResetText();
    }

    void OnDestroy()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Unsubscribe(this);
    }

    void OnEnable()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Subscribe(this);
        _ResetText();
    }

    void OnDisable()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Unsubscribe(this);
    }

    private void _ResetText()
    {
        if (_label == null)
        {
            return;
        }

        _label.text = Utility.GetWordString((uint) TextID);
    }
}
