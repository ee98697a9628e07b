// Temporary (Challenge): the game's own members that a later issue writes for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

public class ChallengePanel : MonoBehaviour
{
	public UIButton m_BtnChallengeAction;
	public string m_facebookID;
	public string m_IdFreinds;
	public GameObject m_LineBot;
	public StyleSheet m_SSBackground;
	public void ChallengeSend(bool complete) { throw new NotImplementedException(); }
	public void SetInfos(string nickname, string bestScore, string timeLeft, string friendId) { throw new NotImplementedException(); }
	public void SetInfosFacebook(string nickname, string facebookId) { throw new NotImplementedException(); }
}
