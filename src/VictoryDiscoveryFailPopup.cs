/*
 * Shows a failed discovery level. Awake reads the playlist cost and the percent reached. The intro
 * state reports the failure and sets up the next-level button from the coin balance and privilege
 * 0, and a coroutine counts the shown percent down from 100. Next level, quit and shop each delete
 * the local level file when m_LevelDiscoveryExist is false, then leave. Next level fetches the
 * playlist behind a wait popup and charges the cost only in the success callback.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class VictoryDiscoveryFailPopup : AbstractPopup
{
	public SpriteText m_Percent;

	public SpriteText m_Fail;

	public SpriteText m_Completed;

	public SpriteText m_PlayerName;

	public SpriteText m_PlayerCoins;

	public GameObject m_PlayerInfos;

	public UIButton m_DisableAnim;

	public Animation m_Animation;

	public UIButton m_NextLevel;

	private uint m_Cost;

	private int m_PercentValue = 100;

	private int m_CurrentPercent = 100;

	protected override void OnDestroy()
	{
		m_DisableAnim = null;
		m_Animation = null;
		m_PlayerName = null;
		m_PlayerCoins = null;
		m_PlayerInfos = null;
		m_Percent = null;
		m_Fail = null;
		m_Completed = null;
		m_NextLevel = null;
		base.OnDestroy();
	}

	protected override void Awake()
	{
		base.Awake();
		// Cached once for the button setup in the intro; Callback_Discovery looks the cost up
		// again from the playlist when it charges.
		m_Cost = MyGameManager.Instance.m_Playlist[MyGameManager.Instance.m_IndexPlaylist].m_Cost;
		if (!LoginManager.Instance.LoggedInMode)
		{
			m_PlayerInfos.SetActiveRecursively(false);
		}
		else
		{
			m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
			m_PlayerCoins.Text = "^ " + ((uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]).ToString("###,###,###,##0");
		}
		m_PercentValue = RefManager.Instance.m_BasePuzzle.GetPercent;
		Debug.Log(m_PercentValue);
		m_Percent.Text = m_CurrentPercent.ToString();
		m_Completed.Text = Language.Get("372002");
		m_Fail.Text = Language.Get("372001");
	}

	protected override void ChangeEnterStateIntro()
	{
		if (LeaderboardManager.Instance != null)
		{
			// Reports with level id 0 and true as the last argument, unlike the daily fail popup,
			// which passes its daily level id and false.
			LeaderboardManager.Instance.FailDailyChallenge(0u, RefManager.Instance.m_BasePuzzle.GetTimePlayed, true);
		}
		// Disabled only when the cost is above the balance, so equal coins are enough: a cost of
		// 100 with 100 coins stays enabled. With privilege 0 set, the price label's parent is
		// hidden, which matches Callback_Discovery charging nothing in that case.
		if (m_Cost > (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin])
		{
			m_NextLevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		if (!InventoryManager.Instance.Privileges[0])
		{
			m_NextLevel.spriteText.Text = "^ " + m_Cost;
		}
		else
		{
			m_NextLevel.spriteText.transform.parent.gameObject.SetActiveRecursively(false);
		}
	}

	protected override void ProcessIntro()
	{
		m_PopupState.SetState(PopupState.OPEN);
	}

	protected override void ProcessOut()
	{
		base.ProcessOut();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void DisableAnimationOnTap()
	{
		// The FailOfficial clip jumps to 2.5 seconds, and the string-started countdown is stopped
		// by the same name before the final percent is written.
		m_Animation["FailOfficial"].time = 2.5f;
		StopCoroutine("PercentDown");
		m_Percent.Text = m_PercentValue + "%";
		AnimFinish();
	}

	public void AnimFinish()
	{
		m_DisableAnim.Hide(true);
	}

	public void NextLevelButton_OnClick()
	{
		if (!MyGameManager.Instance.m_LevelDiscoveryExist)
		{
			File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
		}
		// The fetch takes three callbacks: success charges the cost, the error one broadcasts
		// WaitPopupDone, and the offline one clears the play-center scroll type and goes back.
		MyGameManager.Instance.FetchLevelPlayList((ulong)MyGameManager.Instance.m_PlaylistSelect, Callback_Discovery, Callback_ErrorDiscoveryLevel, Callback_ErrorDiscoveryLevelOffline);
		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.WaitPopup);
		PlayButtonSfx();
	}

	public void Callback_Discovery()
	{
		if (!InventoryManager.Instance.Privileges[0])
		{
			CurrentUserManager.Instance.SpendCoins(MyGameManager.Instance.m_Playlist[MyGameManager.Instance.m_IndexPlaylist].m_Cost);
		}
	}

	public void Callback_ErrorDiscoveryLevel()
	{
		Messenger.Broadcast("WaitPopupDone");
	}

	public void Callback_ErrorDiscoveryLevelOffline()
	{
		MyGameManager.Instance.m_CurrentScreenPlayCenter = MyGameManager.TypeScroll.None;
		ApplicationManager.Instance.LoadPreviousScreen();
	}

	public void ButtonRestartOnClick()
	{
		MyGameManager.Instance.ReplayLevel();
		PlayButtonSfx();
	}

	public void ButtonQuitOnTap()
	{
		PopupManager.AskConfirmation(new PopupManager.MessageConfirm
		{
			s_Title = Language.Get("590001"),
			s_Message = Language.Get("590003"),
			s_TextBtnNo = string.Empty,
			s_TextBtnYes = string.Empty,
			s_MessageListenerConfirmYes = "ConfirmYes",
			s_MessageListenerConfirmNo = "ConfirmNo",
			s_CallBackYes = AnswerYesConfirmQuit,
			s_CallBackNo = AnswerNoConfirmQuit
		});
		PlayButtonSfx();
	}

	public void AnswerYesConfirmQuit()
	{
		// Analytics are prepared before the level file is removed and the discovery data is saved.
		MyGameManager.Instance.PrepareFlurryEvent();
		PlayButtonSfx();
		if (!MyGameManager.Instance.m_LevelDiscoveryExist)
		{
			File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
		}
		MyGameManager.Instance.SaveGameDiscovery();
		ApplicationManager.Instance.LoadPreviousScreen();
	}

	public void AnswerNoConfirmQuit()
	{
	}

	public void ButtonShopOnClick()
	{
		if (!MyGameManager.Instance.m_LevelDiscoveryExist)
		{
			File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
		}
		ShopManager.Instance.m_CurrentShopRegular = ShopManager.TypeShopRegular.Power;
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.PremiumShopScreenRevised);
		PlayButtonSfx();
	}

	public void DecrementPercent()
	{
		StartCoroutine("PercentDown");
	}

	private IEnumerator PercentDown()
	{
		float time = 0f;
		// Counts for about 0.6 seconds. With a target of 20, time 0.3 gives percent 0.5 and shows
		// (int)Lerp(100, 20, 0.5) = 60%. The line after the loop writes the exact target.
		for (float percent = 0f; percent <= 1f; time += Time.deltaTime, percent = time / 0.6f)
		{
			yield return 0;
			m_CurrentPercent = (int)Mathf.Lerp(100f, m_PercentValue, percent);
			m_Percent.Text = m_CurrentPercent + "%";
		}
		m_Percent.Text = m_PercentValue + "%";
	}
}
