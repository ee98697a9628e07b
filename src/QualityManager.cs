/*
 * \file QualityManager.cs
 * \brief Contains definition of QualityManager class.
 */
using UnityEngine;

/*! \class QualityManager
 *  \brief The graphic quality the effects follow, and the device's processing time measured at start.
 */
public class QualityManager : MonoBehaviour
{
	public enum QualitySet
	{
		lowQuality,
		highQuality
	}

	/*! \brief Above this processing time (ms) the device gets the low quality. */
	public float m_LowQualityTime = 200f;

	private static QualityManager m_Instance;
	private QualitySet m_CurrentQuality = QualitySet.highQuality;
	private float m_TimeProcess;

	#region Properties
	public static QualityManager Instance
	{
		get { return m_Instance; }
	}

	public QualitySet CurrentQuality
	{
		get { return m_CurrentQuality; }
	}

	public float TimeProcess
	{
		get { return m_TimeProcess; }
	}
	#endregion

	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
		m_TimeProcess = MeasureProcess();
		m_CurrentQuality = m_TimeProcess > m_LowQualityTime ? QualitySet.lowQuality : QualitySet.highQuality;
	}

	/*! \brief Milliseconds taken by a fixed amount of vector maths. */
	private float MeasureProcess()
	{
		System.Diagnostics.Stopwatch vWatch = System.Diagnostics.Stopwatch.StartNew();
		Vector3 vSum = Vector3.zero;
		for (int i = 0; i < 100000; ++i)
		{
			vSum += Quaternion.Euler(0f, i, 0f) * Vector3.forward;
		}
		vWatch.Stop();
		Debug.Log("Quality bench: " + vSum.magnitude);
		return Mathf.Round((float)vWatch.Elapsed.TotalMilliseconds);
	}
}
