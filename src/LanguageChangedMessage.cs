/*
 * Message carrying a language, set by the constructor or the property. The parameterless
 * constructor leaves the default.
 */
using StarEngine;

public class LanguageChangedMessage
{
    public LanguageChangedMessage()
    {
    }

    public LanguageChangedMessage(GameDef.ELanguage language)
    {
        Language = language;
    }

    public GameDef.ELanguage Language {
        get;
        set;
    }
}
