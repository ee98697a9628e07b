/*
 * \file FabricManagerExt.cs
 * \brief Contains definition of FabricManagerExt class.
 */
using UnityEngine;

/*! \class FabricManagerExt
 *  \brief The game's audio front: music, stingers and sound effects by event.
 *
 * Audio is a device that this build has not: each call is logged, so that the game's calls can be followed; a music
 * already playing is not started again.
 */
public class FabricManagerExt : MonoBehaviour
{
	public enum SoundEvent
	{
		None, BloxLink_1, BloxLink_2, BloxLink_3, BloxLink_4, BloxLink_5, BloxLink_6, BloxLink_7, BloxLink_8, BloxLink_9, BloxLink_10, BloxLink_11, BloxLink_12, BloxLink_13, BloxLink_14, BloxLink_15, BloxLink_16, BloxLink_17, BloxLink_18, BloxLink_19, BloxLink_20, BloxLink_21, BloxLink_22, BloxLink_23, BloxLink_24, BloxLink_25, BloxAttach, BloxGoldLink, ChainBroke, ChainSuccess, LastTurn, LastTurnWarning, LevelFail, LevelSuccess, LvlEdClic, LvlEdOk, MusicGame, MusicGoldDigger, MusicLast, MusicRainbow, MusicUI, MusicWin, NewRecord, PwrExplode, PwrFreeze, PwrGoldRampWarn, PwrGoldZap, PwrRainbow, PwrScoreMult, PwrSpawn, ScoreAdd, ScoreIn, StartExplosion, SuccessCoins, SuccessPopUp, SuccessPuzzle, SuccessStats, TurnWarning, ButtonClick
	}

	private static FabricManagerExt m_Instance;

	private SoundEvent m_CurrentMusic = SoundEvent.None;

	#region Properties
	public static FabricManagerExt Instance
	{
		get { return m_Instance; }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}
	#endregion

	/*! \brief Starts a music; i_Restart plays it again from its start when it is already playing. */
	public void PlayMusic(SoundEvent i_Music, bool i_Restart = false)
	{
		if (m_CurrentMusic != i_Music || i_Restart)
		{
			m_CurrentMusic = i_Music;
			Debug.Log("Music: " + i_Music);
		}
	}

	/*! \brief Plays a stinger, then the next music. */
	public void PlayStinger(SoundEvent i_Stinger, SoundEvent i_NextMusic)
	{
		PlaySFX_2D(i_Stinger);
		PlayMusic(i_NextMusic, true);
	}

	public void PlaySFX_2D(SoundEvent i_Sfx)
	{
		Debug.Log("Sfx: " + i_Sfx);
	}

	public void PlaySFX_3D(SoundEvent i_Sfx, GameObject i_Source)
	{
		PlaySFX_2D(i_Sfx);
	}

	public void StopSFX_2D(SoundEvent i_Sfx)
	{
		Debug.Log("Sfx stop: " + i_Sfx);
	}

	public void ChangePitchMusic(float i_Pitch, float i_Duration)
	{
		Debug.Log("Music pitch: " + i_Pitch);
	}

	/*! \brief Puts back what ChangePitchMusic changed. */
	public void ResetAllRunningChange()
	{
		Debug.Log("Music pitch: 1");
	}

	public void SwitchAudioListener(AudioListener i_Listener)
	{
		Debug.Log("Audio listener: " + i_Listener);
	}
}
