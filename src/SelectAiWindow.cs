/*
 * Lets the player pick one of four AI opponents for the selected scene and then enters battle.
 * OnOpen looks up the scene from Global.SelectedInfo. A click on slot N passes the scene's enemyN
 * to _EnterGame, which records that enemy's ID and AI tree before switching to the battle stage.
 */
using ProtoTable = Table;
using ProtoModel;

public class SelectAiWindow : SingletonWindow<SelectAiWindow>
{
    SceneBase mselectScene;        
    bool mselected;

    protected override void OnInit()
    {
        RegisterComponent("slot1/AI");
        RegisterComponent("slot2/AI");
        RegisterComponent("slot3/AI");
        RegisterComponent("slot4/AI");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
       
        mselected = false;
        
        mselectScene = SceneBaseManager.instance.Find((uint)Global.SelectedInfo.SelectedSceneID);
        // For an unknown ID the error is logged and mselectScene stays null, so OnClick ignores
        // every slot.
        if (mselectScene == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误的场景ID ：{0}!\n", Global.SelectedInfo.SelectedSceneID);
            return;
        }
    }

    protected override void OnClick(string path, UnityEngine.GameObject gameObj)
    {
        if (mselectScene == null)
            return;

        if (path == "slot1/AI")
        {
            _EnterGame((int)mselectScene.enemy1);
        }
        else if (path == "slot2/AI")
        {
            _EnterGame((int)mselectScene.enemy2);
        }
        else if (path == "slot3/AI")
        {
            _EnterGame((int)mselectScene.enemy3);
        }
        else if (path == "slot4/AI")
        {
            _EnterGame((int)mselectScene.enemy4);
        }

        base.OnClick(path, gameObj);
    }

    void _EnterGame(int aiid)
    {
        // Only the first pick after each opening enters the game; OnOpen resets the flag.
        if (mselected)
            return;

        Global.SelectedInfo.EnemyCharacterID = aiid;
        var roleBase = ProtoTable.data_RoleBaseManager.instance.Find((uint)aiid);
        Global.SelectedInfo.EnemyAITreeName = roleBase.aI;

        Global.ChangeGameStage(GameDef.EGameStage.battle_stage, true, null);
        mselected = true;
    }
}
