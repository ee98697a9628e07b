// Stand-in for the Spline Trail Renderer component (no rendering): keeps the positions its object passes through until clear().
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SplineTrailRenderer : MonoBehaviour
{
	// Per instance, outside the component, so a copy made by Instantiate starts without points.
	static readonly ConditionalWeakTable<SplineTrailRenderer, List<Vector3>> s_Points = new ConditionalWeakTable<SplineTrailRenderer, List<Vector3>>();

	List<Vector3> Points
	{
		get { return s_Points.GetOrCreateValue(this); }
	}

	void LateUpdate()
	{
		List<Vector3> vPoints = Points;
		Vector3 vPosition = transform.position;
		if (vPoints.Count == 0 || !vPoints[vPoints.Count - 1].Equals(vPosition))
			vPoints.Add(vPosition);
	}

	/// <summary>Forgets the trail.</summary>
	public void clear()
	{
		Points.Clear();
	}
}
