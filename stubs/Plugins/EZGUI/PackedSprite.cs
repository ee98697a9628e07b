// Stand-in for the EZ GUI PackedSprite (no rendering): a sprite whose tint colour is kept, and whose animation,
// when it has one, plays once from each activation and then runs its end action.
using System;
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
	/// <summary>What the sprite does when its animation ends.</summary>
	public enum AnimEndAction
	{
		Nothing,
		Deactivate
	}

	public Color color = Color.white;
	/// <summary>Seconds the animation plays from each activation; 0: no animation.</summary>
	public float animLength;
	public AnimEndAction onAnimEnd = AnimEndAction.Nothing;

	float m_AnimTime;

	/// <summary>Reads and writes the field color.</summary>
	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	void OnEnable()
	{
		m_AnimTime = 0f;
	}

	void Update()
	{
		if (animLength <= 0f || m_AnimTime >= animLength)
			return;
		m_AnimTime += Time.deltaTime;
		if (m_AnimTime >= animLength && onAnimEnd == AnimEndAction.Deactivate)
			gameObject.SetActiveRecursively(false);
	}
}
