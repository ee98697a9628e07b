/*
 * \file MoverScript.cs
 * \brief Contains definition of MoverScript class.
 */
using System.Collections;
using UnityEngine;

/*! \class MoverScript
 *  \brief Moves its object in world space over a time (scaled: a pause stops it): an elastic move, a linear move
 *  with a rotation, or a shake around the place where it starts. A new move replaces the running one; the end
 *  callback runs when a move ends.
 */
public class MoverScript : MonoBehaviour
{
	private delegate void Step(float i_Progress);

	public void DoElasticMove(Vector3 i_Target, float i_Time, Callback i_OnDone = null)
	{
		Vector3 vStart = transform.position;
		Begin(i_Time, delegate(float p) { transform.position = p < 1f ? vStart + (i_Target - vStart) * Elastic(p) : i_Target; }, i_OnDone);
	}

	public void DoLinearMove(Vector3 i_Target, Quaternion i_Rotation, float i_Time, Callback i_OnDone = null)
	{
		Vector3 vStart = transform.position;
		Quaternion vStartRotation = transform.rotation;
		Begin(i_Time, delegate(float p)
		{
			transform.position = p < 1f ? Vector3.Lerp(vStart, i_Target, p) : i_Target;
			transform.rotation = p < 1f ? Quaternion.Slerp(vStartRotation, i_Rotation, p) : i_Rotation;
		}, i_OnDone);
	}

	/*! \brief Random offsets up to i_Amount on each axis, fading out, then back to the start. */
	public void DoShake(Vector3 i_Amount, float i_Time, Callback i_OnDone = null)
	{
		Vector3 vStart = transform.position;
		Begin(i_Time, delegate(float p)
		{
			Vector3 vOffset = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f);
			transform.position = p < 1f ? vStart + Vector3.Scale(vOffset, i_Amount) * (1f - p) : vStart;
		}, i_OnDone);
	}

	private void Begin(float i_Time, Step i_Step, Callback i_OnDone)
	{
		StopAllCoroutines();
		StartCoroutine(Move(i_Time, i_Step, i_OnDone));
	}

	private IEnumerator Move(float i_Time, Step i_Step, Callback i_OnDone)
	{
		for (float vTime = 0f; vTime < i_Time; )
		{
			yield return null;
			vTime += Time.deltaTime;
			i_Step(Mathf.Clamp01(vTime / i_Time));
		}
		i_Step(1f);
		if (i_OnDone != null)
		{
			i_OnDone();
		}
	}

	// Overshoots the target and settles on it: 0 at 0, about 1 at 1.
	private static float Elastic(float i_Progress)
	{
		return Mathf.Pow(2f, -10f * i_Progress) * Mathf.Sin((10f * i_Progress - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
	}
}
