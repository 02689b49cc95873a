/*
 * Shows a confirmation panel for the current challenge and runs a callback supplied by the caller
 * when the player confirms. OnOpen stores the callback from the first parameter, then fills the
 * labels and textures from the ChallengeDataManage current challenge. Challenge type 1 reads
 * monster data and shows fame and character; any other type reads item data and hides those two
 * labels. Confirm runs the callback once, clears it and closes; cancel only closes.
 */
using UnityEngine;

public class ChallengeTipsWindow : SingletonWindow<ChallengeTipsWindow>
{
    protected override void OnOpen(params object[] Parameters)
    {
        // With no parameters the method returns before base.OnOpen, before the callback is stored
        // and before any label is filled.
        if (Parameters.Length < 1)
        {
            return;
        }

        base.OnOpen(Parameters);

        // If the first parameter is not a Utility.VoidDelegate, the as cast gives null, and
        // confirm then only closes the window.
        m_handle = Parameters[0] as Utility.VoidDelegate;

        OnRefresh();
    }

    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_confirm");
        RegisterComponent("btn_cancel");
    }

    private Utility.VoidDelegate  m_handle;

    private void OnRefresh()
    {
        //设置属性显示
        data_Challenge info = Singleton<ChallengeDataManage>.instance.CurChallengeData;
        OnRefreshMonster(info);

    }

    private void OnRefreshMonster(data_Challenge info)
    {
        // Both lookups use typeTargetID, but only the one that matches info.type is read: type 1
        // takes the monster description and every other type takes the item tips.
        data_Monster value = data_MonsterManager.instance.Find(info.typeTargetID);
        data_ItemBase itemInfo = data_ItemBaseManager.instance.Find(info.typeTargetID);

        UILabel label = GetComponent<UILabel>("Panel1/lab_name");
        label.text = string.Format("{0}", Utility.GetWordString( info.nameIndex));

        UILabel lab = GetComponent<UILabel>("Panel1/lab_stunt");
        lab.text = string.Format("特技描述：{0}", info.type == 1 ? Utility.GetWordString(value.descriptionIndex) : Utility.GetWordString(itemInfo.itemTipsIndex));

        //声望
        UILabel fameLab = GetComponent<UILabel>("Panel1/lab_fame");
      
        //性格
        UILabel characterLab = GetComponent<UILabel>("Panel1/lab_character");
        // The labels are switched on or off on every refresh, so a window reopened for an item
        // target does not show the fame and character of an earlier monster.
        if (info.type == 1)
        {
            fameLab.gameObject.SetActive(true);
            characterLab.gameObject.SetActive(true);
            fameLab.text = string.Format("名声：{0}", Singleton<ChallengeDataManage>.instance.GetPrestigeStr(value.prestigeType));
            characterLab.text = string.Format("性格：{0}", Singleton<ChallengeDataManage>.instance.GetCharacterStr( value.characterType));
        }
        else
        {
            fameLab.gameObject.SetActive(false);
            characterLab.gameObject.SetActive(false);
        }

        UILabel costLab = GetComponent<UILabel>("Panel1/lab_money");
        costLab.text = string.Format("X {0}", info.costItemDt.count);

        UITexture uiTexture = GetComponent<UITexture>("Panel1/Texture");
        // Forces the icon to draw unflipped whatever the texture's current flip setting is.
        uiTexture.flip = UIBasicSprite.Flip.Nothing;
        Utility.SetUITex(uiTexture, info.iconDt.icon, false);

        //背景图片
        UITexture bgTexture = GetComponent<UITexture>("Panel1/tex_background");
        Utility.SetUITex(bgTexture, info.fightScnIcon, false);
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path == "btn_confirm")
        {
            if (m_handle != null)
            {
                m_handle();
                // Cleared after the call so that a second confirm click before the close cannot
                // run it again.
                m_handle = null;
            }

            Close();
        }
        else if (path == "btn_cancel")
        {
            Close();
        }
    }


}
