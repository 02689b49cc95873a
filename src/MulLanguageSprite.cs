/*
 * Swaps a UISprite's sprite name to match the current language, picking from sprNames by language
 * value minus one, both at Start from UserSettings.LanguageType and on each LanguageChangedMessage
 * from the game message bus.
 */
using UnityEngine;
using Gameconfig;

public class MulLanguageSprite : MonoBehaviour, Utils.MessageBus.IHandleMessage<LanguageChangedMessage>
{
    public string[] sprNames;
    private UISprite _sprite;
    
    void Start()
    {
        _sprite = GetComponent<UISprite>();
        if (_sprite == null)
        {
            return;
        }
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Subscribe(this);
        _ChangeLanguage(UserSettings.LanguageType);
    }

    public void Handle(LanguageChangedMessage message)
    {
        _ChangeLanguage(message.Language);
    }
    
    private void _ChangeLanguage(GameDef.ELanguage language)
    {
        if (_sprite == null)
        {
            return;
        }
        var idx = (int)language;
        // Language values map from 1, so value 1 selects sprNames[0]; value 0 gives -1, and any
        // out-of-range index is logged and leaves the sprite unchanged.
        --idx;
        if (idx >= 0 && idx < sprNames.Length)
        {
            _sprite.spriteName = sprNames[idx];
        }
        else
        {
            Debug.LogError(string.Format("error idx  : {0}\n", idx));
        }
    }
    
    void OnDestroy()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Unsubscribe(this);
    }
    
    void OnEnable()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Subscribe(this);
    }
    
    void OnDisable()
    {
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Unsubscribe(this);
    }
}
