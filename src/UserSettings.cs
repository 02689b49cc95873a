/*
 * Static settings shared across the game: a global battle buff list, granting of purchases from
 * recharge rows, and the language preference stored in PreviewLabs.PlayerPrefs under "ELanguage".
 * InitLanguage derives a language from the system language and writes it through the setter,
 * replacing any stored choice. The getter derives and stores one only when the stored value is
 * zero or less.
 */
using UnityEngine;
using System.Collections.Generic;
using PreviewLabs;
using ProtoBuf;

public static class UserSettings
{
    public static List<BattleBuff> GlobalBuffList = new List<BattleBuff>();
    /// <summary>
    /// Grants a paid order of recharge row orderID: the value pack (money 1) gives its award, any
    /// other row its currency.
    /// </summary>
    public static void DoPay(int orderID, float money)
    {
        // The id is cast to ushort for the lookup, so values above 65535 wrap: 70000 looks up row
        // 4464.
        data_Recharge row = data_RechargeManager.instance.Find((ushort)orderID);
        if (row.money == 1)
        {
            Singleton<AwardManage>.instance.GetAward(row.conditionDt.awardID);
        }
        else
        {
            // The currency count is cast to int before it is added.
            Singleton<MainPackage>.instance.AddItem(row.gameCurrencyDt.itemID, (int)row.gameCurrencyDt.count);
        }
    }

    /// <summary>
    /// Unknown and every unlisted system language fall back to English.
    /// </summary>
    public static void InitLanguage()
    {
        SystemLanguage language = Application.systemLanguage;
        if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified)
        {
            LanguageType = GameDef.ELanguage.ChineseSimplified;
        }
        else if (language == SystemLanguage.ChineseTraditional)
        {
            LanguageType = GameDef.ELanguage.ChineseTraditional;
        }
        else if (language == SystemLanguage.Russian)
        {
            LanguageType = GameDef.ELanguage.Russian;
        }
        else if (language == SystemLanguage.Japanese)
        {
            LanguageType = GameDef.ELanguage.Japanese;
        }
        else if (language == SystemLanguage.Vietnamese)
        {
            LanguageType = GameDef.ELanguage.Vietnamese;
        }
        else if (language == SystemLanguage.Danish)
        {
            LanguageType = GameDef.ELanguage.Hindi;
        }
        else if (language == SystemLanguage.Indonesian)
        {
            LanguageType = GameDef.ELanguage.Indonesian;
        }
        else if (language == SystemLanguage.Thai)
        {
            LanguageType = GameDef.ELanguage.Thai;
        }
        else if (language == SystemLanguage.Unknown)
        {
            LanguageType = GameDef.ELanguage.English;
        }
        else
        {
            LanguageType = GameDef.ELanguage.English;
        }
    }

    public static GameDef.ELanguage LanguageType
    {
        get
        {
            // A stored value of zero or less counts as unset.
            int language = PreviewLabs.PlayerPrefs.GetInt("ELanguage");
            if (language <= 0)
            {
                SystemLanguage systemLanguage = Application.systemLanguage;
                // Maps the system language to a stored number; unknown and unlisted languages get
                // 3.
                if (systemLanguage == SystemLanguage.Chinese || systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    language = 1;
                }
                else if (systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    language = 2;
                }
                else if (systemLanguage == SystemLanguage.Russian)
                {
                    language = 4;
                }
                else if (systemLanguage == SystemLanguage.Japanese)
                {
                    language = 5;
                }
                else if (systemLanguage == SystemLanguage.Vietnamese)
                {
                    language = 6;
                }
                else if (systemLanguage == SystemLanguage.Danish)
                {
                    language = 7;
                }
                else if (systemLanguage == SystemLanguage.Indonesian)
                {
                    language = 8;
                }
                else if (systemLanguage == SystemLanguage.Thai)
                {
                    language = 9;
                }
                else if (systemLanguage == SystemLanguage.Unknown)
                {
                    language = 3;
                }
                else
                {
                    language = 3;
                }
                // Persisted so later reads return it without checking the system language again.
                PreviewLabs.PlayerPrefs.SetInt("ELanguage", language);
            }
            return (GameDef.ELanguage)language;
        }
        set
        {
            // Stores the enum's int value, which the getter casts back.
            PreviewLabs.PlayerPrefs.SetInt("ELanguage", (int)value);
        }
    }

}
