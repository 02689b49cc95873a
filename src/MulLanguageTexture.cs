/*
 * Does the same per-language swap as the sprite version, but sets a UITexture's mainTexture from
 * Textures; it subscribes only in Start and unsubscribes in OnDestroy, so it stays subscribed
 * while disabled.
 */
using UnityEngine;
using Gameconfig;

public class MulLanguageTexture : MonoBehaviour,Utils.MessageBus.IHandleMessage<LanguageChangedMessage>
{
	public Texture[] Textures;
	private UITexture _texture;

	void Start ()
	{
		_texture = GetComponent<UITexture> ();
		if (_texture == null) {
			return;
		}
		Singleton<Utils.MessageBus.GameMessageBus>.instance.Subscribe (this);
		_ChangeLanguage (UserSettings.LanguageType);
	}

    public void Handle(LanguageChangedMessage message)
    {
        _ChangeLanguage(message.Language);
    }

    private void _ChangeLanguage (GameDef.ELanguage language)
	{
		if (_texture == null) {
			return;
		}
		var idx = (int)language;
		// Language value 1 picks Textures[0]; indices outside the array are logged and ignored.
		--idx;
		if (idx >= 0 && idx < Textures.Length) {
			_texture.mainTexture = Textures [idx];
		} else {
			Debug.LogError (string.Format ("error idx  : {0}\n", idx));
		}
	}

	void OnDestroy ()
	{
		Singleton<Utils.MessageBus.GameMessageBus>.instance.Unsubscribe (this);
	}
}
