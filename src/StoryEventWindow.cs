/*
 * Runs one story event as a series of stages. OnInit looks up the panels and labels and registers
 * one stage object per EStage. OnOpen takes the event table row and event object, turns off camera
 * drag, scroll and touch input, plays the event's sound and music, and enters either the Note or
 * the Process stage. Clicks and per-frame updates go to whichever stage is active, and stages
 * share state through the window's public members, such as the reward list, the panels and
 * ReplaceRoleID. OnClose restores the scene music, reopens the main window and turns camera input
 * back on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoryEventWindow : SingletonWindow<StoryEventWindow>
{
	public struct RewardUIData
	{
		public enum Type : int
		{
			Normal = 0,//文本
			Role = 1,//武将
			Item = 2,//道具
			Lose = 3,//损失
		}

		public uint						TextId;
		public string					Context;
		public Type						RewardType;
		public GameObject				LinkGo;
		public uint						RewardTypeId;
		public string                  FlagAsset;

		UILabel				_labText;		//文本
		UISprite			_sprFlag;		//武将头像
		UITexture			_texIcon;		//道具图片
		/// <summary>
		/// Finds the label, head sprite and item texture under LinkGo, so LinkGo must already be
		/// set; root is only used as the new parent of LinkGo.
		/// </summary>
		public void InitData(GameObject root)
		{
			_labText = Utility.FindNode<UILabel>(LinkGo, "lab");
			_sprFlag = Utility.FindNode<UISprite>(LinkGo, "head_icon");
			_texIcon = Utility.FindNode<UITexture>(LinkGo, "item_icon");
			Utility.SetIdentityChild(root, LinkGo);
		}
		/// <summary>
		/// The label shows only when Context is non-empty. Normal and Lose both show the FlagAsset
		/// texture, Item loads its icon from the item table, and Role shows the head sprite
		/// instead.
		/// </summary>
		public void ResetData()
		{
			if (LinkGo)
			{
				LinkGo.SetActive(true);
			}

			if (_labText)
			{
				if (!string.IsNullOrEmpty(Context))
				{
					_labText.gameObject.SetActive(true);
					_labText.text = Context; 
				}
				else
				{
					_labText.gameObject.SetActive(false);
				}
			}

			//根据不同的状态产生的不同显示
			if (RewardType == Type.Normal || RewardType == Type.Lose)
			{
				if (_sprFlag)
				{
					_sprFlag.gameObject.SetActive(false);
				}

				if (_texIcon)
				{
					_texIcon.gameObject.SetActive(true);
					_texIcon.mainTexture = null;

					Utility.SetUITex(_texIcon, FlagAsset, false);
				}
			}
			else if(RewardType == Type.Item)
			{
				if (_sprFlag)
				{
					_sprFlag.gameObject.SetActive(false);
				}

				if (_texIcon)
				{
					data_ItemBase dt = data_ItemBaseManager.instance.Find(RewardTypeId);
					if (dt == null)
					{
						// A failed lookup returns early: the head sprite is already hidden and the
						// texture keeps whatever it showed before.
						return;
					}

					_texIcon.gameObject.SetActive(true);
					_texIcon.mainTexture = null;

					Utility.SetUITex(_texIcon, dt.icon, false);
				}
			}
			else if(RewardType == Type.Role)
			{
				if (_texIcon)
				{
					_texIcon.gameObject.SetActive(false);
				}

				if (_sprFlag)
				{
					data_RoleBase dt = data_RoleBaseManager.instance.Find(RewardTypeId);
					if (dt == null)
					{
						return;
					}

					_sprFlag.gameObject.SetActive(true);
					// The sprite name is built from the role's headPic, so a headPic of 12 gives
					// "role_12".
					_sprFlag.spriteName = "role_" + dt.headPic;
				}
			}
		}
		/// <summary>
		/// Drops the cached widget references and destroys the row's GameObject through
		/// Utility.Destroy.
		/// </summary>
		public void Clear()
		{
			_labText = null;
			_sprFlag = null;
			_texIcon = null;

			Utility.Destroy(LinkGo);
		}
	}

	/// <summary>
	/// These values index _panels, and Max sets the array size, so new panel types must go before
	/// Max.
	/// </summary>
	public enum EPanelType
	{
		Note = 0,
		Dialog = 1,
		Settlement = 2,
		Click = 3,
		Kick = 4,
		Max,
	}

	/// <summary>
	/// Keys for _stageMgr; each stage object reports its own key through its Stage property.
	/// </summary>
	public enum EStage
	{
		Note = 0,
		Dialog,
		RoleDialog,
		Settlement,
		Comfirm,
		Shop,
		Process,
		ChangePartner,
		Max,
	}

	public const string				COMMON_CLICK_PATH = "clickPanel/clicksprite";
	public const int                SP_ID = 3020501;

	readonly List<RewardUIData>		_rewardUiDatas = new List<RewardUIData>(32);
	public List<RewardUIData>		RewardUiDatas { get { return _rewardUiDatas; } }

	readonly GameObject[]			_panels = new GameObject[(int)EPanelType.Max];
	public GameObject[]				Panels { get { return _panels; } }

	/// <summary>
	/// Holds one stage per key; Dictionary.Add throws if two registered stages report the same
	/// Stage.
	/// </summary>
	readonly Dictionary<EStage, StoryEventStageBase>
									_stageMgr = new Dictionary<EStage, StoryEventStageBase>((int)EStage.Max);
	/// <summary>
	/// Stays null until the first ChangeStage, which is why OnClick and OnUpdate check it.
	/// </summary>
	StoryEventStageBase				_activeStage;

	public int						ReplaceRoleID { get; set; }
	public data_StoryEvent			EventTable { get; private set; }
	public StoryEventBase			EventLink { get; private set; }

	GameObject						_evGo;
	UILabel							_labGold;
	UILabel							_labSolier;

	public int						AddRoleID { get; set; }

	/// <summary>
	/// OnClick hands the path string of these click targets to the active stage.
	/// </summary>
	protected override void OnRegisterComponents()
	{
		RegisterComponent("event_panel/common_event/event_confirm_button (1)/m_comfirm");
		RegisterComponent("event_panel/common_event/event_confirm_button (1)/m_cancel");
		RegisterComponent(COMMON_CLICK_PATH);
		RegisterComponent("kick_panel/kick_confirm_button/m_comfirm");
		RegisterComponent("kick_panel/kick_confirm_button/m_cancel");
	}

	protected override void OnInit()
	{
		_panels[(int)EPanelType.Note] = GetComponent("event_panel/common_event");
		_panels[(int)EPanelType.Dialog] = GetComponent("dialogue_panel");
		_panels[(int)EPanelType.Settlement] = GetComponent("reward_panel");
		_panels[(int)EPanelType.Click] = GetComponent("clickPanel");
		_panels[(int)EPanelType.Kick] = GetComponent("kick_panel");

		_evGo = GetComponent("event_panel");
		_labGold = GetComponent<UILabel>("event_panel/gold/gold_num");
		_labSolier = GetComponent<UILabel>("event_panel/force/force_num");

		//其他处理 
		if (_evGo)
		{
			_evGo.SetActive(true);
		}

		// Clearing first lets OnInit run again without Add throwing on keys that are already
		// there.
		_stageMgr.Clear();
		_RegisterStage(new NoteStoryEventStage());
		_RegisterStage(new DialogStoryEventStage());
		_RegisterStage(new RoleDialogStoryEventStage());
		_RegisterStage(new SettlementStoryEventStage());
		_RegisterStage(new ComfirmStoryEventStage());
		_RegisterStage(new ShopStoryEventStage());
		_RegisterStage(new ProcessStoryEventStage());
		_RegisterStage(new ChangePartnerStoryEventStage());
	}

	protected override void OnOpen(params object[] Parameters)
	{
		// Parameters[0] must be a data_StoryEvent and Parameters[1] a StoryEventBase, or the casts
		// below throw.
		StoryMainWindow.Get().Close();
        Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseDragControl(false);
        Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseScrollControl(false);
        Singleton<StoryManager>.instance.CameraRoot.RtsCamera.TouchControl(false);
		Global.SetFps(30);

		ReplaceRoleID = 0;
		EventTable = (data_StoryEvent)Parameters[0];
		EventLink = (StoryEventBase)Parameters[1];
		RewardUiDatas.Clear();

		//events sound.
		if (!string.IsNullOrEmpty(EventTable.eventSound))
		{
			FMOD_StudioSystem.instance.PlayOneShot(EventTable.eventSound, WindowObject.transform.position);
		}

		if (!string.IsNullOrEmpty(EventTable.eventMusic))
		{
			Singleton<FModAudioManager>.instance.PlayBgm(EventTable.eventMusic);
		}

		// The camera follows the event's city only when the table asks for it and the event has a
		// city id above zero.
		if (EventTable.isCamera > 0 && EventLink.CityID > 0)
		{
			Singleton<StoryManager>.instance.CameraRoot.RtsCamera.Follow(EventLink.City.transform);
		}

		//检查处理
		bool chk = true;
		EStoryTargetType type = (EStoryTargetType)EventTable.targetTypeDt.type;
		if (type == EStoryTargetType.Battle)
		{
			if (!EventLink.Processed)
			{
				chk = true;
			}
			else
			{
				if (EventLink.SetSuccess)
				{
					chk = false;
				}
				else
				{
					chk = true;
				}
			}
		}

		if (chk)
		{
			ChangeStage(EStage.Note);
		}
		else
		{
			ChangeStage(EStage.Process);
		}
	}

	protected override void OnClick(string path, GameObject gameObj)
	{
		if (_activeStage != null)
		{
			_activeStage.OnClick(path);
		}
	}

	protected override void OnUpdate(float deltaTime)
	{
		if (_activeStage != null)
		{
			_activeStage.OnUpdate(deltaTime);
		}

		// Runs every frame, so the gold and troop labels track user data while the window is open.
		RefreshAssets();
	}

	protected override void OnDestory()
	{
		Array.Clear(_panels, 0, _panels.Length);
		_stageMgr.Clear();
	}

	protected override void OnClose()
	{
		Global.SetFps(30);
		
		// The scene's music is put back only if the event replaced it on open.
		if (!string.IsNullOrEmpty(EventTable.eventMusic))
		{
			Singleton<FModAudioManager>.instance.PlayBgm(Singleton<StoryManager>.instance.Scene.table.bgm);
		}

		// AddRoleID is reset here, while ReplaceRoleID is reset in OnOpen.
		AddRoleID = 0;

		if (StoryMainWindow.Get () != null) {
			StoryMainWindow.Get().Open();
			StoryMainWindow.Get ().OpenPanel (StoryMainWindow.EPanelType.hud);
			if (EventTable.isCamera > 0)
			{
				Singleton<StoryManager>.instance.CameraRoot.RtsCamera.Follow(Singleton<StoryManager>.instance.LocalPlayer.transform);
			}
		}
        Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseDragControl(true);
        Singleton<StoryManager>.instance.CameraRoot.RtsCamera.MouseScrollControl(true);
        Singleton<StoryManager>.instance.CameraRoot.RtsCamera.TouchControl(true);
	}

	public void RefreshAssets()
	{
		if (_labGold)
		{
			_labGold.text = Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold.ToString();
		}

		if (_labSolier)
		{
			_labSolier.text = Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops.ToString();
		}
	}

	public void ClearRewardList()
	{
		for (int i = 0; i < RewardUiDatas.Count; ++i)
		{
			RewardUiDatas[i].Clear();
		}

		RewardUiDatas.Clear();
	}

	/// <summary>
	/// New entries have no LinkGo, and InitData reads LinkGo, so it must be set on the entry before
	/// InitData runs.
	/// </summary>
	public void AddRewardData(uint id, string context, string flagAsset, RewardUIData.Type type = RewardUIData.Type.Normal, uint linkId = 0)
	{
		RewardUIData data = new RewardUIData();
		data.TextId = id;
		data.RewardType = type;
		data.RewardTypeId = linkId;
		data.Context = context;
		data.LinkGo = null;
		data.FlagAsset = flagAsset;

		RewardUiDatas.Add(data);
	}

	void _RegisterStage(StoryEventStageBase stage)
	{
		_stageMgr.Add(stage.Stage, stage);
		// Window is set before the stage's OnInit so that the stage can reach the window from
		// there.
		stage.Window = this;
		stage.OnInit();
	}

	/// <summary>
	/// For battles, DoEvent runs when the event is unprocessed or has no result yet. Once a result
	/// is set the window goes to Process, showing a failure tip first if the battle was lost. Shop
	/// events go to the Shop stage, and any other type goes to Process.
	/// </summary>
	public void CheckAndChangeStage()
	{
		EStoryTargetType type = (EStoryTargetType)EventTable.targetTypeDt.type;
		if (type == EStoryTargetType.Battle)
		{
			if (!EventLink.Processed)
			{
				EventLink.DoEvent();
			}
			else
			{
				if (EventLink.SetSuccess)
				{
					if (EventLink.Success)
					{
						ChangeStage(EStage.Process);
					}
					else
					{
                        TipsWindow.ShowTips(Utility.GetWordString("战斗失败!"), Utility.GetWordString("战斗失败!"), 1);
						ChangeStage(EStage.Process);
					}
				}
				else
				{
					EventLink.DoEvent();
				}
			}
		}
		else if (type == EStoryTargetType.Shop)
		{
			ChangeStage(EStage.Shop);
		}
		else 
		{
			ChangeStage(EStage.Process);
		}
	}

	public GameObject GetPanel(EPanelType type)
	{
		return Panels[(int)type];
	}

	/// <summary>
	/// OnExit on the old stage always runs before OnEnter on the new one, even when the same stage
	/// is entered again. A key with no registered stage, such as EStage.Max, makes the indexer
	/// throw.
	/// </summary>
	public void ChangeStage(EStage stage)
	{
		if (_activeStage != null)
		{
			_activeStage.OnExit();
		}

		SingletonMonoBehavior<Logger>.instance.Log("enter stage {0}\n", stage);
		_activeStage = _stageMgr[stage];
		_activeStage.OnEnter();
	}

	/// <summary>
	/// Casting through object allows a generic cast. It throws InvalidCastException if the active
	/// stage is not a T, and returns null before any stage has been entered.
	/// </summary>
	public T GetActiveStage<T>() where T : StoryEventStageBase
	{
		return (T)(object)_activeStage;
	}
}
