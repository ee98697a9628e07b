/*
 * Drives the game through the test harness to check three popups, the help catalogue and the
 * analytics calls the game sends over its Android bridge. Each test starts a fresh game run; all
 * but the login test run without a server. The login test uses the local server this instance
 * starts and Dispose stops. The two helpers read the recorded list of AndroidJavaObject calls:
 * Events attaches the HashMap put calls to the logEventFlurry call that follows them, and
 * BridgeCalls keeps only calls on the bridge class. Tests take the call count before an action and
 * read only what came after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class PopupsHelpAndAnalyticsTests : IDisposable
{
	/// <summary>
	/// xUnit builds one instance per test, so each test gets a server of its own, stopped in
	/// Dispose.
	/// </summary>
	private readonly Server m_Server = Server.Start();

	public void Dispose()
	{
		m_Server.Stop();
	}

	/// <summary>The Flurry events sent through the Android bridge since i_From, each with the parameters put in its map.</summary>
	private static List<KeyValuePair<string, Dictionary<string, string>>> Events(int i_From = 0)
	{
		List<KeyValuePair<string, Dictionary<string, string>>> vEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();
		Dictionary<string, string> vParams = new Dictionary<string, string>();
		// i_From is a count taken earlier from AndroidJavaObject.Calls, so Skip drops every call
		// recorded before the action under test.
		foreach (AndroidCall vCall in AndroidJavaObject.Calls.Skip(i_From))
		{
			if (vCall.ClassName == "java.util.HashMap" && vCall.Method == "put")
			{
				// Parameters pile up until the next logEventFlurry call. A later put with the same
				// key overwrites the earlier value, and puts after the last event belong to no
				// returned event.
				vParams[vCall.Args[0].ToString()] = vCall.Args[1].ToString();
			}
			else if (vCall.Method == "logEventFlurry")
			{
				vEvents.Add(new KeyValuePair<string, Dictionary<string, string>>((string)vCall.Args[0], vParams));
				// A new map for each event, so an event keeps only the parameters put since the
				// previous one.
				vParams = new Dictionary<string, string>();
			}
		}
		return vEvents;
	}

	/// <summary>The calls of the game's Java bridge class (the one asked for the bridge object by InstanceMB) since i_From, as "method(args)".</summary>
	private static List<string> BridgeCalls(int i_From)
	{
		// The class is looked up among all recorded calls, not only those since i_From, so a
		// bridge created before the window still counts. First throws if InstanceMB was never
		// called.
		string vClass = AndroidJavaObject.Calls.First(c => c.Method == "InstanceMB").ClassName;
		// Cutting the class name and one more character turns each call's text into the
		// "method(args)" form the assertions compare against.
		return AndroidJavaObject.Calls.Skip(i_From).Where(c => c.ClassName == vClass).Select(c => c.ToString().Substring(vClass.Length + 1)).ToList();
	}

	[Fact]
	public void TheTutorialFriendAnswerAndEditorHelpPopupsShowAndCloseOnTheirButtons()
	{
		Game.NewRun(Game.NoServer);
		Game.RunToMainMenu();
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");

		bool vEnded = false;
		// m_CallbackEnd flips vEnded, so the assertion after the confirm tap proves the popup ran
		// it.
		PopupManager.MessageTutorial vStep = new PopupManager.MessageTutorial() { m_Description = "Link the blocks", m_Video = "Linking", m_CallbackEnd = () => vEnded = true };
		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.TutorialPopupAnimated).GetComponent<TutorialPopupAnimated>().SetInfosPopupTutorial(vStep);
		TutorialPopupAnimated vTutorial = Game.Popup<TutorialPopupAnimated>();
		Assert.Equal("Link the blocks", vTutorial.m_Desc.Text);
		// Two frames let the video animation finish and attach to the popup manager's camera,
		// which the next asserts check.
		Player.Run(2);
		StyleSheet vAnimation = vTutorial.m_AnimPos.GetComponentInChildren<StyleSheet>();
		Assert.True(vAnimation.DisplayComplete);
		Assert.Same(PopupManager.Instance.m_Camera, vAnimation.CameraSheet);
		Game.TapPopupButton(vTutorial, "ButtonConfirmOnTap");
		Assert.True(vEnded);
		Assert.Null(Game.Popup<TutorialPopupAnimated>());

		int vAnswers = 0;
		FriendAnswerPopup vAnswer = PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.FriendAnswerPopup).GetComponent<FriendAnswerPopup>();
		vAnswer.m_Title.Text = "ann";
		vAnswer.m_ListenerBtn1 = "Accept";
		vAnswer.m_ListenerBtn2 = "Refuse";
		vAnswer.m_ListenerBtn3 = "Later";
		// The weights 1, 10 and 100 make the sum tell which callback ran and how often: 10 means
		// only the second button's ran, once.
		vAnswer.m_CallbackBtn1 = () => vAnswers += 1;
		vAnswer.m_CallbackBtn2 = () => vAnswers += 10;
		vAnswer.m_CallbackBtn3 = () => vAnswers += 100;
		Messenger.AddListener("Accept", vAnswer.m_CallbackBtn1);
		Messenger.AddListener("Refuse", vAnswer.m_CallbackBtn2);
		Messenger.AddListener("Later", vAnswer.m_CallbackBtn3);
		Game.TapPopupButton(vAnswer, "Button2OnTap");
		Assert.Equal(10, vAnswers);
		Assert.Null(Game.Popup<FriendAnswerPopup>());
		// The count stays at 10 after these broadcasts, so closing the popup removed the Accept
		// and Refuse listeners added above.
		Messenger.Broadcast("Accept");
		Messenger.Broadcast("Refuse");
		Assert.Equal(10, vAnswers);

		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.HelpEditorPopup);
		Player.Run(2);
		HelpEditorPopup vHelp = Game.Popup<HelpEditorPopup>();
		Assert.Equal(Language.Get("500001"), vHelp.m_AddColor.Text);
		Assert.Equal(Language.Get("500008"), vHelp.m_SaveAndPublish.Text);
		Game.TapPopupButton(vHelp, "TapToQuit_OnClick");
		Assert.Null(Game.Popup<HelpEditorPopup>());
	}

	[Fact]
	public void TheHelpItemsComeByType()
	{
		Game.NewRun(Game.NoServer);
		Game.RunToMainMenu();

		List<HelpManager.HelpItem> vItems = HelpManager.Instance.m_ItemList;
		Assert.Equal(HelpManager.HelpScrollType.None, HelpManager.Instance.m_currentHelpScreen);
		// Enum.GetValues yields the values in order of their numbers, so the expected counts are
		// per type in that order. The last type has no items.
		Assert.Equal(new[] { 3, 5, 15, 9, 1, 0 }, Enum.GetValues(typeof(HelpManager.HelpScrollType)).Cast<HelpManager.HelpScrollType>().Select(t => vItems.Count(i => i.helpType == t)));
		HelpManager.HelpItem vFirst = vItems.First(i => i.helpType == HelpManager.HelpScrollType.HowToPlay);
		Assert.Equal("Help_LinkingBlocks", vFirst.texture);
		Assert.Equal(Language.Get("550002"), vFirst.title);
		Assert.Equal(Language.Get("550003"), vFirst.info);
		HelpManager.HelpItem vTerms = vItems.Single(i => i.helpType == HelpManager.HelpScrollType.TermsAndConditions);
		Assert.Equal(string.Empty, vTerms.title);
		Assert.Equal(Language.Get("740001"), vTerms.info);
	}

	[Fact]
	public void ALoginSendsItsEventAndUserIdAndPausesEndTheSessionWithTheTimeSpentSinceTheLastResume()
	{
		Account vAnn = m_Server.State.CreateAccount("ann", "ann@example.com", "pw");
		Game.NewRun(m_Server.HostName);
		Game.RunUntil(() => LoginManager.Instance.LoginFsmState == LoginManager.TLoginState.AtNoAccountScreen);
		Game.LogIn("ann@example.com", "pw");
		Game.RunToMainMenu();

		string vId = vAnn.UserId.ToString();
		// Single fails if the login event was sent more than once.
		Dictionary<string, string> vLogin = Events().Single(e => e.Key == "User Login").Value;
		Assert.Equal(vId, vLogin["P2"]);
		Assert.Equal("Normal", vLogin["P3"]);
		Assert.Contains("setUserIdFlurry(" + vId + ")", BridgeCalls(0));

		Player.RunSeconds(1f);
		// Read just before the pause, so the time SendTimeSpent sends matches it exactly in the
		// call text.
		float vPausedAt = Time.realtimeSinceStartup;
		int vFrom = AndroidJavaObject.Calls.Count;
		Player.SendApplicationPause(true);
		// Pausing sends the time spent first, then ends the session.
		Assert.Equal(new[] { "SendTimeSpent(" + vPausedAt + ")", "endSessionFlurry()" }, BridgeCalls(vFrom));

		vFrom = AndroidJavaObject.Calls.Count;
		Player.SendApplicationPause(false);
		// On resume the session starts before the user id is set again.
		Assert.Equal(new[] { "startSessionFlurry()", "setUserIdFlurry(" + vId + ")" }, BridgeCalls(vFrom));
		Player.RunSeconds(2f);
		vFrom = AndroidJavaObject.Calls.Count;
		Player.SendApplicationPause(true);
		// The first bridge call of the second pause carries about 2 seconds, to three decimals.
		// The time counts from the last resume, not from the start of the run.
		Assert.Equal(2f, (float)AndroidJavaObject.Calls[vFrom].Args[0], 3);
	}

	[Fact]
	public void AGuestSendsNoEventOfflineAndItsPauseEndsNoSession()
	{
		Game.NewRun(Game.NoServer);
		Game.RunToMainMenu();
		int vFrom = AndroidJavaObject.Calls.Count;
		FlurryManager.Instance.SendEvent(FlurryManager.shop_opened);
		Player.SendApplicationPause(true);
		// For a guest without a server, neither the event nor the pause reaches the bridge.
		Assert.Empty(BridgeCalls(vFrom));
		Player.SendApplicationPause(false);
		// Resuming still starts a session, but no user id is set, unlike after a login.
		Assert.Equal(new[] { "startSessionFlurry()" }, BridgeCalls(vFrom));
	}
}
