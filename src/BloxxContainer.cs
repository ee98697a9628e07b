/*
 * Scatters blocks to random spots on a cylinder and reports when all have been placed. Blocks
 * queued through AddReadyBloxx widen the recorded position bounds. SetData fixes the expected
 * count, picks the cylinder size and measures its on-screen scale. Update drains the queue, all at
 * once or 15 per frame when a game manager exists, and once the placed count reaches the expected
 * count it recubes every block, calls the ready callback and disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloxxContainer : MonoBehaviour 
{
	//List of remaining blocks when we used cache
	List<Block> m_BloxxToPlace = new List<Block>();
	//List Of All Blocks need when we use jacky
	public List<Block> m_AllBloxx;

	//Dimensions
	public float m_Height;
	public float m_Radius;
	public float m_CamDist;
	
	//BackgroundColor
	public Color m_BackgroundColor;
	
	/// <summary>
	/// Spots already handed out; each new spot must be more than 1.3 units from all of them.
	/// </summary>
	List<Vector3> m_FramePlaced;
	
	//How many block ?
	int m_BloxxQTY;
	//How many block placed ?
	int m_Progress;
	
	//Boundaries
	public float m_TopLimit = float.NegativeInfinity;
	public float m_BotLimit = float.PositiveInfinity;
	public float m_MinLeft = float.PositiveInfinity;
	public float m_MinRight = float.NegativeInfinity;
	public float m_RealLeft = float.PositiveInfinity;
	public float m_RealRight = float.NegativeInfinity;
	public float m_RealBack = float.NegativeInfinity;
	public float m_RealFront = float.PositiveInfinity;
	
	//Callback when we finish destruct
	Callback m_ReadyCallback;

	//CalculateScreenSize
	Camera fakeCamera;
	public float m_BaseLinkSize;

	void Start() 
	{
		m_FramePlaced = new List<Vector3>();
	}

	void Update()
	{
		// The count is read once, so each loop removes exactly this many items from the front;
		// with a game manager, 40 queued blocks take three frames: 15, 15, 10.
		int toPlaceCount = m_BloxxToPlace.Count;

		if (MyGameManager.Instance == null)
		{
			//Tweaker
			for (int i = 0; i < toPlaceCount; i++)
			{
				PlaceBloxx(m_BloxxToPlace[0]);
				m_BloxxToPlace.RemoveAt(0);
				m_Progress++;
			}
		}
		else
		{
			//Jacky
			for (int i = 0; (i < 15) && (i < toPlaceCount); i++)
			{
				PlaceBloxx(m_BloxxToPlace[0]);
				m_BloxxToPlace.RemoveAt(0);
				m_Progress++;
			}
		}

		// Skipped while m_BloxxQTY is zero, so completion waits for SetData; disabling afterwards
		// stops Update, so the callback runs once unless the component is enabled again.
		if (m_BloxxQTY != 0 && m_Progress >= m_BloxxQTY)
		{
			int blockCount = m_AllBloxx.Count;
			for (int i = 0; i < blockCount; i++)
			{
				m_AllBloxx[i].Recube();
			}
			m_ReadyCallback();
			enabled = false;
		}
	}

	public void AddReadyBloxx(Block i_Bloxx)
	{
		m_BloxxToPlace.Add(i_Bloxx);
		m_AllBloxx.Add(i_Bloxx);

		float coordinate;
		
		coordinate = i_Bloxx.m_FinalPosition.y;
		if (coordinate > m_TopLimit)
			m_TopLimit = coordinate;
		if (coordinate < m_BotLimit)
			m_BotLimit = coordinate;
		
		// Both z and x feed m_MinLeft and m_MinRight, so those hold extremes over both axes, while
		// the Real fields keep each axis apart.
		coordinate = i_Bloxx.m_FinalPosition.z;
		if (coordinate > m_MinRight)
			m_MinRight = coordinate;
		if (coordinate < m_MinLeft)
			m_MinLeft = coordinate;
		if (coordinate > m_RealBack)
			m_RealBack = coordinate;
		if (coordinate < m_RealFront)
			m_RealFront = coordinate;
		
		coordinate = i_Bloxx.m_FinalPosition.x;
		if (coordinate > m_MinRight)
			m_MinRight = coordinate;
		if (coordinate < m_MinLeft)
			m_MinLeft = coordinate;
		if (coordinate > m_RealRight)
			m_RealRight = coordinate;
		if (coordinate < m_RealLeft)
			m_RealLeft = coordinate;
	}

	public void SetData(int i_BloxxQTY, Color i_BackgroundColor, Callback i_Ready)
	{
		m_BloxxQTY = i_BloxxQTY;
		m_BackgroundColor = i_BackgroundColor;
		m_ReadyCallback = i_Ready;
		// The size tier must be set first, since CalculateCamera reads m_Radius and m_CamDist.
		CalculateLevelSize();
		CalculateCamera();
	}

	void CalculateCamera()
	{
		GameObject go = new GameObject("FakeCamera");
		fakeCamera = go.AddComponent<Camera>();
		fakeCamera.gameObject.SetActiveRecursively(false);
		fakeCamera.transform.position = new Vector3(0, 0, m_CamDist);
		Vector3 coord1 = fakeCamera.WorldToScreenPoint(new Vector3(0, 0.5f, -m_Radius));
		Vector3 coord2 = fakeCamera.WorldToScreenPoint(new Vector3(0, -0.5f, -m_Radius));
		// The number of pixels covered by one world unit of height at depth -m_Radius, as seen
		// from a camera at (0, 0, m_CamDist).
		m_BaseLinkSize = coord1.y - coord2.y;
		Destroy(go);
	}

	void PlaceBloxx(Block i_Bloxx)
	{
		int counter = 0;
		Vector3 spot;
		do 
		{										
			counter++;
			spot = GetRandomPositionOnCylinder();
		}
		while (counter < 2000 && CheckForFramePlaced(spot));

		if (counter >= 2000)
		{
			Debug.Log("Echec");			
		}
			
		// The last spot drawn is used even when no free spot was found.
		m_FramePlaced.Add(spot);
		i_Bloxx.TemporaryDestruct(spot);
	}

	bool CheckForFramePlaced(Vector3 i_Pos)
	{
		foreach (Vector3 item in m_FramePlaced)
		{
			if (Vector3.SqrMagnitude(item - i_Pos) <= 1.69f)
				return true;
		}
		return false;
	}

	
	Vector3 GetRandomPositionOnCylinder()
	{
		Vector3 position = new Vector3();
		// Converts degrees to radians; x and z lie on a circle of radius m_Radius, and y is
		// uniform within ±m_Height.
		float angle = 0.0174532924f * Random.Range(0f, 360f);
		position.x = m_Radius * Mathf.Cos(angle);
		position.y = Random.Range(-m_Height, m_Height);
		position.z = m_Radius * Mathf.Sin(angle);
		return position;
	}

	void CalculateLevelSize()
	{
		// Counts under 100 keep this smallest tier; 275 blocks gives Large, and 400 or more gives
		// Huge.
		BasePuzzle.sizeType level = BasePuzzle.sizeType.Microscopic_50_to_100_blocks;
		
		//Calcul Level Select
		if (m_BloxxQTY >= 350)
		{
			level = BasePuzzle.sizeType.Huge_350_to_400_blocks;
		}
		else if (m_BloxxQTY >= 300)
		{
			level = BasePuzzle.sizeType.BigOne_300_to_350_blocks;
		}
		else if (m_BloxxQTY >= 250)
		{
			level = BasePuzzle.sizeType.Large_250_to_300_blocks;
		}
		else if (m_BloxxQTY >= 200)
		{
			level = BasePuzzle.sizeType.Medium_200_to_250_blocks;
		}
		else if (m_BloxxQTY >= 150)
		{
			level = BasePuzzle.sizeType.NotSoTiny_150_to_200_blocks;
		}
		else if (m_BloxxQTY >= 100)
		{
			level = BasePuzzle.sizeType.Tiny_100_to_150_blocks;
		}

		// The tier's int value indexes the per-tier arrays of whichever settings source exists.
		if (MyGameManager.Instance != null)
		{
			m_Radius = MyGameManager.Instance.m_PuzzleRadius[(int)level];
			m_Height = MyGameManager.Instance.m_PuzzleHeight[(int)level];        
			m_CamDist = MyGameManager.Instance.m_PuzzleCameraDist[(int)level] ;
		}
		else
		{
			m_Radius = Tweaker.Instance.m_PuzzleRadius[(int)level];
			m_Height = Tweaker.Instance.m_PuzzleHeight[(int)level];        
			m_CamDist = Tweaker.Instance.m_PuzzleCameraDist[(int)level] ;
		}
	}	
}
