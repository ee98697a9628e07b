/*
 * Drives one puzzle block through a small state machine (Cubed, Cylinder, Linked, Construction,
 * Placed) and swaps its visible front mesh between gameplay, gray, trophy, gold and pooled
 * power-up models. Destruct pushes the block out to a stored position. From then on it sits in
 * Cylinder, and each frame FixCamera compares its position with a reference rotation to pick its
 * front/back layer and to register it with the puzzle manager as linkable. Outside code calls Link
 * and Unlink. Linking a special block fires its power-up callback, which may rebuild neighbours
 * through Construct or turn them gold through MakeGold. Construct and Replaced move a block back
 * to its final position, and Reset returns it to Cubed. Destruct must run before FixCamera,
 * AddToLinkable, Link, Reset or the power-up actions, because it is the only place the puzzle
 * manager, reference manager and pool fields are assigned.
 */
using UnityEngine;
using Fabric;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This script manage the behavior of the blocks (special bloxx - like bomb)
/// </summary>
public class Block : MonoBehaviour
{
	#region Members

    #region Public Fields

    public GameObject mExplosionRef;
    /// <summary>
    /// Colour applied to the trophy meshes in Start.
    /// </summary>
    public Color mColor;
    /// <summary>
    /// Colour applied to the gameplay meshes. UpdateAffinity and GoldTimer also compare it with the
    /// puzzle's chosen colour.
    /// </summary>
    public Color mColorGameplay;
    
	/// <summary>
	/// Prefab instantiated as the trophy model under m_MeshActions.
	/// </summary>
	public GameObject m_Mesh;
	/// <summary>
	/// Prefab instantiated as the gameplay front model under m_MeshActions.
	/// </summary>
	public GameObject m_MeshGameplay;
    /// <summary>
    /// Holds the prefab until Start, which replaces the reference with the instance it creates and
    /// parents.
    /// </summary>
    public GameObject m_MeshGray;
    /// <summary>
    /// Holder whose children are the front, trophy and gray models. Front swaps for gold and
    /// power-ups go through its m_BlockFront.
    /// </summary>
    public ControllerMesh m_MeshActions;
    /// <summary>
    /// Pooled flare effect attached by AddToLinkable. The reference is dropped once the pooled
    /// object has been deactivated, so a new one can spawn.
    /// </summary>
    private Transform m_Flare;
    /// <summary>
    /// Pooled reflect effect. AddToLinkable spawns it at random, and Link spawns a green one while
    /// the multiplier is active.
    /// </summary>
    private Transform m_Reflect;

    public MeshRenderer m_Outline;
	/// <summary>
	/// Shown while the block is linked and on the front side. FixCamera, BloxxLinked and
	/// RevertMeshFront toggle it.
	/// </summary>
	public MeshRenderer m_OutlineSelected;
	public MeshRenderer m_OutlineTrophy;

	/// <summary>
	/// Child transform kept aligned to the reference rotation. Pooled effects are parented here so
	/// they turn with the block.
	/// </summary>
	public Transform m_RotationTransform;
	#endregion
    #region HideField
    [HideInInspector]
	public Transform m_Transform;
	[HideInInspector]
	public Collider m_Collider;
	/// <summary>
	/// Assigned in Destruct.
	/// </summary>
	private BasePuzzle PuzzleManager;
	private RefManager m_refManager;
	private PowerUpPool m_powerUpPool;
	/// <summary>
	/// Created in Start. State ids are the BlockState values cast to int.
	/// </summary>
	private StateMachine m_State;
	private MoverScript m_Mover;

	[HideInInspector]
	public Vector3 m_FinalPosition;
	[HideInInspector]
	public Quaternion m_FinalRotation;
	private Vector3 m_LastPosition;
	private float m_LastTime;
	/// <summary>
	/// Destruct moves the block here. TemporaryDestruct and Recube swap it with the current
	/// position.
	/// </summary>
	private Vector3 m_DestructPos;
    /// <summary>
    /// Side the block was on at the last FixCamera call. Layer and power-up changes run only when
    /// the side flips. It starts false.
    /// </summary>
    private bool m_LastDotFront;
    /// <summary>
    /// Set at the start of MakeGold. isGoldMeshChanged becomes true only after MakeGold's wait,
    /// once the gold mesh is in place.
    /// </summary>
    private bool isGold;
	private bool isGoldMeshChanged;

	//PowerUp
	private BlockType m_BlockType;
    /// <summary>
    /// Chosen in GoSpecial and invoked by Link, or by a chained ActionExplosive. Base and
    /// SurprisePower leave it unchanged.
    /// </summary>
    private Callback<int> m_BlockTypeCallback;
    private PowerUpController m_PowerUpController;
	/// <summary>
	/// Position passed to Link. It is handed to the power-up action as its size, so the boost tiers
	/// compare this value.
	/// </summary>
	private int m_LinkPosition;
    /// <summary>
    /// Gameplay front saved while a power-up or gold front is shown. RevertMeshFront restores it.
    /// </summary>
    private GameObject m_OldBlockFront;

	private FabricManagerExt m_AudioManager;
	private Transform m_RotationRefTransform;
	#endregion
	#endregion

	#region Properties

    #region Enum
    /// <summary>
    /// Values double as the StateMachine ids registered in Start.
    /// </summary>
    public enum BlockState { Cubed, Cylinder, Linked, Construction, Placed };
    public enum BlockType { Base, Explosive, GoldZap, TimeFreeze, Rainbow, Multiplier, SurprisePower };
    #endregion

    #region Fields
    private static bool m_GoldDigMusicPlaying = false;
    #endregion

    #region PublicProperty
    /// <summary>
    /// Casts the state machine's current int id back to BlockState.
    /// </summary>
    public BlockState GetState
    {
        get
        {
            return (BlockState)m_State.GetCurrentState();
        }
    }

    public bool GetIsSpecial
    {
        get
        {
            return m_BlockType != BlockType.Base;
        }
    }
    /// <summary>
    /// True only for Explosive blocks.
    /// </summary>
    public bool GetChainBreaker
    {
        get
        {
            return m_BlockType == BlockType.Explosive;
        }
    }

    /// <summary>
    /// Position saved by TemporaryDestruct and updated by Recube.
    /// </summary>
    public Vector3 ExplodePos
    {
        get { return m_DestructPos; }
    }

    public bool IsGold
    {
        get { return isGold; }
    }

	public bool GetIsGoldMeshChanged {
		get {return isGoldMeshChanged;}
	}
    #endregion
    #endregion

	#region Methods

	#region UnityMethods
	/// <summary>
	/// Caches components. The collider stays off until DestructEnd, so physics overlap queries
	/// can't find the block before it reaches Cylinder.
	/// </summary>
	private void Awake()
	{		
		m_Transform = transform;
		
		m_Mover = GetComponent<MoverScript>();
		
		m_Collider = collider;
		m_Collider.enabled = false;

        m_AudioManager = FabricManagerExt.Instance;
	}

    // Use this for initialization
    void Start()
    {
        // INIT DONE IN EDITOR
        if (m_MeshActions.m_BlockFront == null)
        {
            // Builds the front and trophy models at runtime only when no editor setup left a
            // front. Here the two mesh lists are stored separately, while InitEditor merges them
            // into m_MeshQuality.
            m_MeshActions.m_BlockFront = Instantiate(m_MeshGameplay, Vector3.zero, Quaternion.identity) as GameObject;
            m_MeshActions.m_BlockFront.transform.parent = m_MeshActions.transform;
            m_MeshActions.m_BlockFront.transform.localPosition = Vector3.zero;

            m_MeshActions.m_BlockTrophy = Instantiate(m_Mesh, Vector3.zero, Quaternion.identity) as GameObject;
            m_MeshActions.m_BlockTrophy.transform.parent = m_MeshActions.transform;
            m_MeshActions.m_BlockTrophy.transform.localPosition = Vector3.zero;

            MeshFilter[] frontMeshes = m_MeshActions.m_BlockFront.GetComponent<MeshInfos>().m_Meshs;
            MeshFilter[] trophyMeshes = m_MeshActions.m_BlockTrophy.GetComponent<MeshInfos>().m_Meshs;

            m_MeshActions.m_MeshQuality = frontMeshes;
            m_MeshActions.m_MeshQualityTrophy = trophyMeshes;
        }

		// Init the array of mesh.
		m_MeshActions.InitMeshs();

		// Create the gray model.
		m_MeshGray = Instantiate(m_MeshGray, Vector3.zero, Quaternion.identity) as GameObject;
		// The gray instance becomes a sibling of the front and trophy under the mesh holder, at
		// its local origin.
		m_MeshGray.transform.parent = m_MeshActions.transform;
        m_MeshGray.transform.localPosition = Vector3.zero;

		// Enable only the not colored model.
		m_MeshActions.EnableGameplayMesh(false);

		// Disable the outline mesh.
        m_Outline.enabled = false;
        m_OutlineSelected.enabled = false;
		// The gray model appears later, in Replaced.
		m_MeshGray.active = false;

		// Init mesh colors.
		m_MeshActions.ChangeColor(mColorGameplay);
		m_MeshActions.ChangeColorTrophy(mColor);

		// State.
		m_State = new StateMachine();

		// Cubed State
		m_State.AddState((int)BlockState.Cubed);

		// Cylinder State
		m_State.AddState((int)BlockState.Cylinder);
		// Only Cylinder and Linked get an update callback, so FixCamera runs per frame in just
		// those two states.
		m_State.AddCallback((int)BlockState.Cylinder, StateMachine.callback_update, new Callback(FixCamera));
		
		// Linked State
		m_State.AddState((int)BlockState.Linked);
		m_State.AddCallback((int)BlockState.Linked, StateMachine.callback_update, new Callback(FixCamera));
		// Entering Linked shows the outline and selection effect, and leaving it hides the outline
		// again.
		m_State.AddCallback((int)BlockState.Linked, StateMachine.callback_state_load, new Callback(BloxxLinked));
		m_State.AddCallback((int)BlockState.Linked, StateMachine.callback_state_unload, new Callback(BloxxUnLinked));

		// Construction State
		m_State.AddState((int)BlockState.Construction);

		// Placed Block State
		m_State.AddState((int)BlockState.Placed);

		// Set first state.
		m_State.SetState((int)BlockState.Cubed);
    }

    // Update is called once per frame
    void Update()
    {
        // Dispatches the current state's update callback, if any.
        m_State.OnUpdate();
    }

	private void OnDestroy()
	{
	}
	#endregion


	#region Destruct

	// The bloxx is go out of the column to allow the shuffle.
	public void Destruct()
	{
		// Fetches the singletons that the other methods depend on afterwards.
		m_refManager = RefManager.Instance;
		m_powerUpPool = PowerUpPool.Instance; 

		PuzzleManager = m_refManager.m_BasePuzzle;

		m_MeshActions.EnableTrophyMesh(false);
		m_MeshActions.EnableGameplayMesh(true);
		m_OutlineTrophy.enabled = false;
		
		// Aligns the block to the reference rotation and records the reference position used by
		// FixCamera's dot products.
		m_RotationTransform.rotation = m_refManager.m_RotationRefQuaternion;	
		FixCameraPosition = m_refManager.m_RotationRefTransform.position;
		
		// Elastic move to m_DestructPos over 0.5 s. DestructEnd runs when it arrives.
		m_Mover.DoElasticMove(m_DestructPos, 0.5f, new Callback(DestructEnd));
	}


	// The destruct state is finish, the bloxx can rebuild.
	private void DestructEnd()
	{
		// Cylinder starts the per-frame FixCamera, and enabling the collider makes the block
		// findable by power-up overlap spheres.
		m_State.SetState((int)BlockState.Cylinder);
		m_Collider.enabled = true;

		// The block's position is captured only here. Later moves don't update it, so FixCamera
		// keeps testing where the destruct ended.
		FixCameraMyPos = m_Transform.position;
		// Called right away so the layer and linkable status are set without waiting a frame.
		FixCamera();
	}
	#endregion

	#region FixCamera
	private Vector3 FixCameraForward = Vector3.zero;
	private Vector3 FixCameraPosition = Vector3.zero;
	private Vector3 FixCameraMyPos = Vector3.zero;

	private Vector3 WorldForward = Vector3.forward;

	/// <summary>
	/// Point half a puzzle radius in front of the reference, used as the linkable threshold.
	/// </summary>
	private Vector3 FixCameraTierPos = Vector3.zero;

	// Check if the bloxx is in a good position. Fix the position if she is not "visible" by the camera. Enoble the linkable if need.
	private void FixCamera()
	{
		// The dot of the reference forward with (reference - block) is negative when the block
		// lies further along forward than the reference. Example: forward (0,0,1), reference at
		// the origin, block at z=2 gives -2, so the block is in front.
		m_RotationTransform.rotation = m_refManager.m_RotationRefQuaternion;
        FixCameraForward = m_refManager.m_RotationRefQuaternion * WorldForward;
		
		float l_resultDot = Vector3.Dot(FixCameraForward, FixCameraPosition - FixCameraMyPos);

        // Because m_LastDotFront starts false, this branch runs only after the block has once been
        // seen on the back side.
        if (m_LastDotFront && l_resultDot < 0.0f)
        {
            // The outline is shown only if the block is currently linked.
            m_OutlineSelected.enabled = (m_State.GetCurrentState() == (int)BlockState.Linked);
            if (m_BlockType != BlockType.Base)
            {
                m_PowerUpController.OnFront();
            }
			m_MeshActions.SetLayer(LayerMask.NameToLayer("FrontBlock"));
            m_LastDotFront = false;
        }
        else if (!m_LastDotFront && l_resultDot > 0.0f)
        {
            m_LastDotFront = true;
			m_MeshActions.SetLayer(LayerMask.NameToLayer("BackBlock"));
			if (m_BlockType != BlockType.Base)
            {
                m_PowerUpController.OnBack();
            }
			m_OutlineSelected.enabled =  false;
        }

		// Fix the position and add to the linkable list
		if (l_resultDot < 0.0f)
		{
			// Example: Radius 4, reference at the origin, forward +z puts the threshold at z=2. A
			// block at z=3 gives a dot of -1 and is linkable, while a block at z=1 gives +1 and is
			// not.
			FixCameraTierPos = FixCameraPosition + PuzzleManager.Radius/2.0f * FixCameraForward;
			l_resultDot = Vector3.Dot(FixCameraForward, FixCameraTierPos - FixCameraMyPos);
			
			// Linked blocks are not re-added, only Cylinder ones.
			if ((m_State.GetCurrentState() == (int)BlockState.Cylinder) && (l_resultDot < 0.0f))
            {
                AddToLinkable();
            }
        }
	}
    #endregion

    #region AddToLinkable

    // Add the block to the linkable list.
    private void AddToLinkable()
    {
		// Called on every qualifying FixCamera frame, passing the block's screen position and
		// current affinity.
		PuzzleManager.AddCube(m_refManager.m_Camera.WorldToScreenPoint(m_Transform.position), m_CurrentAffinity, this);

        // FLARE FX
        if (QualityManager.Instance.CurrentQuality == QualityManager.QualitySet.highQuality)
        {
            // While quality is high, each call has a 0.1% chance to spawn a flare if none is
            // attached.
            if (m_Flare == null && Random.value < 0.001f)
            {
                m_Flare = m_powerUpPool.GetObjectForType("FX_Flare").transform;
                m_Flare.parent = m_RotationTransform;
                m_Flare.localPosition = new Vector3(0.35f, 0.5f, 0.55f);

                m_Flare.rotation = Quaternion.identity;
                m_Flare.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }
            else
            {
                if (m_Flare != null)
                {
                    if (!m_Flare.gameObject.active)
                    {
                        m_Flare = null;
                    }
                }
            }

            // Same pattern for the reflect effect, with a 0.3% chance per call.
            if (m_Reflect == null && Random.value < 0.003f)
            {
                m_Reflect = m_powerUpPool.GetObjectForType("FX_Reflect").transform;
                m_Reflect.parent = m_RotationTransform;
                m_Reflect.localPosition = new Vector3(0.0f, 0.0f, 0.8f);

                m_Reflect.rotation = Quaternion.identity;
                m_Reflect.localRotation = Quaternion.identity;
            }
            else
            {
                if (m_Reflect != null)
                {
                    if (!m_Reflect.gameObject.active)
                    {
                        m_Reflect = null;
                    }
                }
            }
        }
    }
    #endregion

	#region CheckColor
    /// <summary>
    /// Affinity handed to AddCube. 1.0 is neutral, and UpdateAffinity, MakeGold and GoldTimer
    /// change it.
    /// </summary>
    private float m_CurrentAffinity = 1.0f;

	// Update the affinity if the column is connected to another column.
	public void UpdateAffinity(Color ColorAffinity)
	{
        // Special or gold blocks get the average of m_AffinityUp and 1.15; with m_AffinityUp 1.5
        // that is 1.325. Other blocks get m_AffinityUp on a colour match and m_AffinityDown
        // otherwise.
        m_CurrentAffinity = 1.15f;
        if (m_BlockType != BlockType.Base || isGold)
        {
            m_CurrentAffinity = (PuzzleManager.m_AffinityUp + m_CurrentAffinity) / 2.0f; ;
        }
		else
		{
			if (mColorGameplay == ColorAffinity || m_BlockType != BlockType.Base || isGold)
			{				
				m_CurrentAffinity = PuzzleManager.m_AffinityUp;
			}
            else
            {
                m_CurrentAffinity = PuzzleManager.m_AffinityDown;
            }
		}
	}

	// Reset the affinity if the bloxx is in the Linked state and lose the connection.
	public void ResetAffinity()
	{
		// Restores the neutral value of 1.0.
		m_CurrentAffinity = 1.0f;
	}
	#endregion

	#region BecomeInvisible
	public void BecomeInvisible()
	{
		// Placed has no update callback, so FixCamera stops for this block.
		m_State.SetState((int)BlockState.Placed);

		if (m_BlockType != BlockType.Base)
		{
			// if bloxx is special, revert mesh front.
			RevertMeshFront();
		}

        
		m_MeshActions.EnableGameplayMesh(false);
        m_OutlineSelected.enabled = false;
	}
	#endregion

	#region Link
    /// <summary>
    /// The link position is stored before the state change so the power-up callback below receives
    /// it.
    /// </summary>
    public void Link(int i_Pos)
    {		
		m_LinkPosition = i_Pos;
		m_State.SetState((int)BlockState.Linked);

		if (m_BlockType != BlockType.Base)
        {
			// Counts each special block that is linked before its power-up fires.
			PuzzleManager.m_PowerUpUsed++;
            m_BlockTypeCallback(m_LinkPosition);
        }

        // Stopping the timer keeps a linked gold block from reverting mid-chain. The block also
        // stops counting toward the gold total, even before MakeGold has applied its mesh.
        if (isGold)
        {
            // Stopping by name works here because GoldTimer is only ever started with its string
            // name.
            StopCoroutine("GoldTimer");
			if (isGoldMeshChanged)
			{
				// Gold blocks get the linked gold material only if MakeGold has already swapped in
				// the gold front.
				m_MeshActions.m_BlockFront.renderer.material = RefManager.Instance.m_GoldLinked;
			}
			PuzzleManager.GoldCount(false);
		}

        // AnimMultiplier
        if (PuzzleManager.IsMultiplier && QualityManager.Instance.CurrentQuality == QualityManager.QualitySet.highQuality)
        {
            // Replaces any reference already in m_Reflect with a fresh pooled effect tinted green.
            // This only happens while the multiplier is on and quality is high.
            m_Reflect = m_powerUpPool.GetObjectForType("FX_Reflect").transform;
            m_Reflect.parent = m_RotationTransform;
            m_Reflect.localPosition = new Vector3(0.0f, 0.0f, 0.8f);

            m_Reflect.rotation = Quaternion.identity;
            m_Reflect.localRotation = Quaternion.identity;
            m_Reflect.GetComponent<PackedSprite>().Color = Color.green;
        }
	}

	private void BloxxLinked()
	{
		// Load callback of the Linked state: shows the selection outline and, at high quality, a
		// pooled selection effect.
		m_OutlineSelected.enabled = true;
        if (QualityManager.Instance.CurrentQuality == QualityManager.QualitySet.highQuality)
        {
            // Selected FX
            Transform l_SelectedFX = m_powerUpPool.GetObjectForType("FX_Selected").transform;
            l_SelectedFX.parent = m_RotationTransform;
            l_SelectedFX.localPosition = Vector3.zero;

            l_SelectedFX.rotation = Quaternion.identity;
            l_SelectedFX.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);

            if (PuzzleManager.IsMultiplier)
            {
                // The selection effect is tinted green while the multiplier is active.
                l_SelectedFX.GetComponent<PackedSprite>().Color = Color.green;
            }
        }
    }


    public void Unlink()
	{
		// Back to Cylinder, so FixCamera resumes and may register the block as linkable again. The
		// shake is cosmetic.
		m_State.SetState((int)BlockState.Cylinder);
        m_Mover.DoShake(new Vector3(0.5f, 0.5f, 0.5f), 0.5f);

        // Unlinking removes gold and also demotes a special block to Base, so its power-up is lost
        // without firing. A pending MakeGold is stopped, since Link already took the block out of
        // the gold total.
        if (isGold)
        {
            isGold = false;
            if (isGoldMeshChanged)
            {
                RevertMeshFront();
            }
            else
            {
                // MakeGold can be stopped by name because ActionGoldZap starts it with its string
                // name.
                StopCoroutine("MakeGold");
            }
        }

        if (GetIsSpecial)
        {
            m_BlockType = BlockType.Base;
            RevertMeshFront();
        }
	}

	/// <summary>
	/// The count argument is ignored; the block rebuilds immediately.
	/// </summary>
	public void Rebuild(int i_NbBloxx)
	{
		StartCoroutine(Construct(0.0f));
	}

    #endregion

    #region DestructCoroutine

    /// <summary>
    /// Unload callback of the Linked state.
    /// </summary>
    private void BloxxUnLinked()
	{ 
        m_OutlineSelected.enabled = false;
	}

    /// <summary>
    /// StartCoroutine runs this body synchronously up to the wait, so the Construction state and
    /// BlockRemaining take effect at once. That keeps an overlapping power-up from catching the
    /// block again.
    /// </summary>
    IEnumerator Construct(float f_TimeToWait)
    {
		m_State.SetState((int)BlockState.Construction);
		PuzzleManager.BlockRemaining(this);

		yield return new WaitForSeconds(f_TimeToWait);
        
        // Gold is cleared after the wait. A pending MakeGold is stopped, or a gold front is
        // reverted and its timer stopped.
        if (isGold)
        {
            isGold = false;
            if (isGoldMeshChanged)
            {
                StopCoroutine("GoldTimer");
                RevertMeshFront();
            }
            else
            {
                StopCoroutine("MakeGold");
            }
        }
        
		if (GetIsSpecial)
        {
            RevertMeshFront();
        }

        // Moves the child's visible rotation onto the root and zeroes the child, so the block
        // keeps its on-screen orientation while the move eases it to m_FinalRotation.
        m_Transform.rotation = m_RotationTransform.rotation;
        m_RotationTransform.localRotation = Quaternion.identity;
        // Removes the block from overlap queries during the move.
        m_Collider.enabled = false;

        // 0.25 s linear move. Replaced runs at the end.
        m_Mover.DoLinearMove(m_FinalPosition, m_FinalRotation, 0.25f, new Callback(Replaced));
    }

    // Current bloxx is replace in the column. Update states & count.
    private void Replaced()
    {
        // Shows the gray model and lowers the puzzle's BlockInTrophy once per replaced block.
        m_State.SetState((int)BlockState.Placed);
        m_MeshActions.EnableGameplayMesh(false);
		m_MeshGray.SetActiveRecursively(true);
        m_OutlineSelected.enabled = false;
        PuzzleManager.BlockInTrophy--;
    }
    #endregion

    #region WinAnimation

    // Launch the win animation after your win !
    public void PlayWinAnim()
    {
        m_OutlineTrophy.enabled = true;
        // Started by name so PlayWinAnimStepTwo can stop it.
        StartCoroutine("WaitForColoration", 0.5f);
    }

	private IEnumerator WaitForColoration(float i_TimeToWait)
	{
        float l_Time = 0.0f;

		// Each axis of the drift step lies in [-0.2, 0.2) and is added once per frame for 0.5 s.
		// The distance therefore depends on frame rate: about 30 steps at 60 fps.
		Vector3 l_Direction = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * 0.4f;
        
		while (l_Time < i_TimeToWait)
		{
			yield return 0;
		
			l_Time += Time.deltaTime;

			m_Transform.position += l_Direction;
			m_Transform.Rotate(new Vector3(Random.value, Random.value, Random.value) * 5.0f);	
		}

		l_Time = 0.0f;

		// After the drift, the block jitters forever around where it stopped, offset by up to 0.5
		// on each positive axis, until stopped.
		l_Direction = m_Transform.position;
		while (true)
		{
			yield return 0;
		
			m_Transform.position = l_Direction + new Vector3(Random.value, Random.value, Random.value) * 0.5f;
		}
	}

    public void PlayWinAnimStepTwo()
    {
        // Ends the jitter, shows the trophy, hides the gray model and moves back to the final pose
        // in 0.5 s with no callback.
        StopCoroutine("WaitForColoration");

		m_MeshActions.EnableTrophyMesh(true);
		m_MeshGray.SetActiveRecursively(false);

        m_Mover.DoLinearMove(m_FinalPosition, m_FinalRotation, 0.5f);
    }
    #endregion

    #region FailAnimation
    public void PlayFailAnim()
    {
        // Shakes with a 3-unit amplitude for a random 0.8 to 1.4 s, then ShakeEnd sends the block
        // falling.
        m_Mover.DoShake(new Vector3(3.0f, 3.0f, 3.0f), Random.Range(0.8f, 1.4f), new Callback(ShakeEnd));
    }

    public void ShakeEnd()
    {
        // Each axis of the fall direction is random in [-1, 1].
        StartCoroutine(Fall(new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f))));
    }

    /// <summary>
    /// Never ends on its own. It moves at 20 units per second along the direction and tumbles the
    /// child. It is not started by name, so only StopAllCoroutines, as in Reset, halts it.
    /// </summary>
    public IEnumerator Fall(Vector3 i_Direction)
    {
        while (true)
        {
            yield return 0;

            m_Transform.position += i_Direction * Time.deltaTime * 20.0f;
            m_RotationTransform.Rotate(new Vector3(Random.value, Random.value, Random.value), Space.Self);
        }
    }
    #endregion

	#region Motion

	// Launch the bloxx in outline position.
	public void TemporaryDestruct(Vector3 explodePos)
	{
		// Example: at A, TemporaryDestruct(B) stores A and jumps to B. Recube then returns to A
		// and stores B, so a later Destruct moves the block out to B.
		m_DestructPos = transform.position;
		transform.position = explodePos;
	}

	// Replace the bloxx in her initial position.
	public void Recube()
	{
		Vector3 l_TmpPos = m_DestructPos;
		m_DestructPos = transform.position;
		
		transform.position = l_TmpPos;
	}
	#endregion

	#region EditorMethod

	/// <summary>
	/// Inspector context-menu action. DestroyImmediate is used because this runs in edit mode, and
	/// walking backwards keeps the remaining child indices valid as children vanish.
	/// </summary>
	[ContextMenu("UpdateBloxx")]
	public void InitEditor()
	{
		for (int i = m_MeshActions.transform.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(m_MeshActions.transform.GetChild(i).gameObject);
		}

		m_MeshActions.m_BlockFront = Instantiate(m_MeshGameplay, Vector3.zero, Quaternion.identity) as GameObject;
		m_MeshActions.m_BlockFront.transform.parent = m_MeshActions.transform;
		m_MeshActions.m_BlockFront.transform.localPosition = Vector3.zero;

		m_MeshActions.m_BlockTrophy = Instantiate(m_Mesh, Vector3.zero, Quaternion.identity) as GameObject;
		m_MeshActions.m_BlockTrophy.transform.parent = m_MeshActions.transform;
		m_MeshActions.m_BlockTrophy.transform.localPosition = Vector3.zero;

		MeshFilter[] frontMeshes = m_MeshActions.m_BlockFront.GetComponent<MeshInfos>().m_Meshs;
		MeshFilter[] trophyMeshes = m_MeshActions.m_BlockTrophy.GetComponent<MeshInfos>().m_Meshs;

		// Front and trophy meshes are merged into one quality list, front first. The gray model is
		// not recreated here.
		m_MeshActions.m_MeshQuality = new MeshFilter[frontMeshes.Length + trophyMeshes.Length];

		frontMeshes.CopyTo(m_MeshActions.m_MeshQuality, 0);
		trophyMeshes.CopyTo(m_MeshActions.m_MeshQuality, frontMeshes.Length);

		m_MeshActions.EnableGameplayMesh(false);
		m_OutlineSelected.enabled = false;
	}

	/// <summary>
	/// Runtime version of InitEditor. Destroy is deferred to the end of the frame, so the old
	/// children remain until then alongside the new ones.
	/// </summary>
	public void InitInGame()
	{
		Transform l_Transform = m_MeshActions.transform;
		for (int i = l_Transform.childCount - 1; i >= 0; --i)
		{
			Destroy(l_Transform.GetChild(i).gameObject);
		}

		m_MeshActions.m_BlockFront = Instantiate(m_MeshGameplay, Vector3.zero, Quaternion.identity) as GameObject;
		m_MeshActions.m_BlockFront.transform.parent = m_MeshActions.transform;
		m_MeshActions.m_BlockFront.transform.localPosition = Vector3.zero;
       
        m_MeshActions.m_BlockTrophy = Instantiate(m_Mesh, Vector3.zero, Quaternion.identity) as GameObject;
		m_MeshActions.m_BlockTrophy.transform.parent = m_MeshActions.transform;
		m_MeshActions.m_BlockTrophy.transform.localPosition = Vector3.zero;

		MeshFilter[] frontMeshes = m_MeshActions.m_BlockFront.GetComponent<MeshInfos>().m_Meshs;
		MeshFilter[] trophyMeshes = m_MeshActions.m_BlockTrophy.GetComponent<MeshInfos>().m_Meshs;

		m_MeshActions.m_MeshQuality = new MeshFilter[frontMeshes.Length + trophyMeshes.Length];

		frontMeshes.CopyTo(m_MeshActions.m_MeshQuality, 0);
		trophyMeshes.CopyTo(m_MeshActions.m_MeshQuality, frontMeshes.Length);

		m_MeshActions.EnableGameplayMesh(false);
        m_OutlineSelected.enabled = false;
	}
	#endregion

	#region PowerUp
	/// <summary>
	/// Returns the block to Cubed with the trophy shown. StopAllCoroutines cancels any MakeGold,
	/// GoldTimer, Construct, Fall or win animation still running.
	/// </summary>
	public void Reset()
	{
		// The gold total is lowered for every gold block, since MakeGold raised it before its wait.
		if (isGold && isGoldMeshChanged)
		{
			RevertMeshFront();
			isGold = isGoldMeshChanged = false;
			PuzzleManager.GoldCount(false);
		}
		else if (isGold)
		{
			isGold = false;
			PuzzleManager.GoldCount(false);
		}

		m_MeshActions.EnableTrophyMesh(true);
		m_MeshActions.EnableGameplayMesh(false);
		m_OutlineSelected.enabled = false;
		m_OutlineTrophy.enabled = true;
		m_MeshGray.active = false;

		m_BlockType = BlockType.Base;

		// Clears both the local and world rotation of the child.
		m_RotationTransform.localRotation = Quaternion.identity;
		m_RotationTransform.rotation = Quaternion.identity;

		StopAllCoroutines();
		m_State.SetState((int)BlockState.Cubed);
	}

    /// <summary>
    /// Returns the current front to the pool and reinstates m_OldBlockFront. This relies on
    /// GoSpecial or MakeGold having saved it first, and it keeps the layer the old front was on.
    /// </summary>
    private void RevertMeshFront()
    {
		int layer = m_MeshActions.m_BlockFront.layer;
		m_powerUpPool.PoolObject(m_MeshActions.m_BlockFront);

		m_MeshActions.m_BlockFront = m_OldBlockFront;
		m_MeshActions.m_BlockFront.active = true;
        // Restores the selection outline when a linked block on the front side gets its normal
        // mesh back.
        if (layer == LayerMask.NameToLayer("FrontBlock") && m_State.GetCurrentState() == (int)BlockState.Linked)
        {
            m_OutlineSelected.enabled = true;
        }
        m_MeshActions.m_MeshQuality = m_MeshActions.m_BlockFront.GetComponent<MeshInfos>().m_Meshs;
       
        m_MeshActions.InitMeshs();
        m_MeshActions.EnableGameplayMesh(true);
        m_MeshActions.SetLayer(layer);

		// The front is the normal mesh again, so the gold mesh flag is cleared.
		isGoldMeshChanged = false;
    }

    /// <summary>
    /// Any gold state is cancelled and uncounted first, so a block is never gold and special at
    /// once.
    /// </summary>
    public void GoSpecial(BlockType i_BlockType)
    {
        if (isGold)
        {
            isGold = false;
            if (isGoldMeshChanged)
            {
                RevertMeshFront();
                StopCoroutine("GoldTimer");
            }
            else
            {
                StopCoroutine("MakeGold");
            }
            PuzzleManager.GoldCount(false);
        }

        // If the block was already special, only the power-up front goes back to the pool.
        // m_OldBlockFront keeps the original gameplay front for a later revert.
        if (m_BlockType != BlockType.Base)
        {
            m_powerUpPool.PoolObject(m_MeshActions.m_BlockFront);
        }
        else
        {
            m_MeshActions.EnableGameplayMesh(false);
            m_OldBlockFront = m_MeshActions.m_BlockFront;
        }

        m_BlockType = i_BlockType;

        switch (m_BlockType)
        {
            case BlockType.Explosive:
                m_BlockTypeCallback = new Callback<int>(ActionExplosive);
                break;
            case BlockType.GoldZap:
                m_BlockTypeCallback = new Callback<int>(ActionGoldZap);
                break;
            case BlockType.TimeFreeze:
                m_BlockTypeCallback = new Callback<int>(ActionTimeFreeze);
                break;
            case BlockType.Rainbow:
                m_BlockTypeCallback = new Callback<int>(ActionRainbow);
                break;
            case BlockType.Multiplier:
                m_BlockTypeCallback = new Callback<int>(ActionMultiplier);
                break;
        }
		
		int layer = m_MeshActions.m_BlockFront.layer;

		// The pool key is the enum name, for example "Explosive".
		m_MeshActions.m_BlockFront = m_powerUpPool.GetObjectForType(m_BlockType.ToString());
		Transform newBlock = m_MeshActions.m_BlockFront.transform;
		newBlock.parent = m_MeshActions.transform;
		newBlock.localPosition = Vector3.zero;
		newBlock.localRotation = Quaternion.identity;
		newBlock = null;

        m_PowerUpController = m_MeshActions.m_BlockFront.GetComponent<PowerUpController>();
        // The controller is activated and the spawn effect emitted only while the puzzle is
        // playing. The effect goes 1.5 units ahead of the block on its layer.
        if (PuzzleManager.IsPlaying)
        {
            m_PowerUpController.Activate();

            Transform l_FXPowerUp = PowerUpPool.Instance.GetObjectForType("FX_PowerUpSpawn").transform;
            l_FXPowerUp.gameObject.layer = layer;
            l_FXPowerUp.position = m_Transform.position + m_RotationTransform.forward * 1.5f;
            l_FXPowerUp.localRotation = Quaternion.identity;
            l_FXPowerUp.rotation = m_RotationTransform.rotation;
            l_FXPowerUp.particleEmitter.emit = true;

            l_FXPowerUp = null;
        }
		m_MeshActions.SetLayer(layer);

		// Tells the controller which side the block faces, mirroring FixCamera's layer choice.
		if (layer == LayerMask.NameToLayer("BackBlock"))
		{
			m_PowerUpController.OnBack();
		}
		else
		{
			m_PowerUpController.OnFront();
		}
    }

    /// <summary>
    /// The first bomb of a chain sets m_bombChain to 1. Chained bombs fire synchronously inside
    /// this call and each adds 1, so when the first returns the count covers the whole chain. Three
    /// or more reports the achievement, and the chain is then reset to 0.
    /// </summary>
    private void ActionExplosive(int i_Size)
    {
        bool l_First = false;
        if (PuzzleManager.m_bombChain == 0)
        {
            l_First = true;
            PuzzleManager.m_bombChain = 1;
        }
        else { PuzzleManager.m_bombChain++; }


        int l_LayerMask = 1 << LayerMask.NameToLayer("LinkableBlock");
        List<Block> l_BombBlocks = new List<Block>();

        // Base radius 4. Above the max boost it becomes 6; above the min boost but not the max it
        // becomes 8.
        float l_Radius = 4.0f;
        if (i_Size > Tweaker.Instance.m_PowerUpMaxBoost)
        {
            l_Radius += 2.0f;
        }
        else if (i_Size > Tweaker.Instance.m_PowerUpMinBoost)
        {
            l_Radius += 4.0f;
        }


        // Only colliders on the LinkableBlock layer are found, and only Cylinder blocks other than
        // this one are affected.
        Collider[] col = Physics.OverlapSphere(transform.position, l_Radius, l_LayerMask);

        int length = col.Length;
        for (int i = 0; i < length; ++i)
        {
            Block l_BloxxScript = col[i].gameObject.GetComponent<Block>();
            if (l_BloxxScript != null && l_BloxxScript != this)
            {
                if (l_BloxxScript.GetState == Block.BlockState.Cylinder)
                {
                    float l_Delay = Vector3.Distance(m_Transform.position, l_BloxxScript.m_Transform.position);

                    // Rebuild delay of 0.03 s per unit of distance; a block 5 units away waits
                    // 0.15 s.
                    l_Delay *= 0.03f;

                    if (l_BloxxScript.GetIsSpecial)
                    {
                        // Special neighbours are collected and fired after the loop, once their
                        // Construct has already put them in Construction.
                        l_BombBlocks.Add(l_BloxxScript);
                    }

                    l_BloxxScript.StartCoroutine(l_BloxxScript.Construct(l_Delay));
                    PuzzleManager.BombGet(l_BloxxScript);
					
                    ComboManager.Instance.AddCube(false, 1);
                }
            }
        }

        int sizeArray = l_BombBlocks.Count;
        for (int i = 0; i < sizeArray; ++i)
        {
            // Chained power-ups receive this block's link position as their size.
            l_BombBlocks[i].m_BlockTypeCallback(m_LinkPosition);
        }

        m_MeshActions.m_BlockFront.GetComponent<PowerUpController>().Launch(i_Size);
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.PwrExplode);

        if (l_First)
        {
            if (PuzzleManager.m_bombChain >= 3)
            {
                AchievementsManager.Instance.ReportAchievement(AchievementsManager.BombAwayId, 100.0f);
                PuzzleManager.m_bombChain = 0;
            }
            else
            {
                PuzzleManager.m_bombChain = 0;
            }
        }
    }

    private void ActionGoldZap(int i_Size)
    {
        int l_LayerMask = 1 << LayerMask.NameToLayer("LinkableBlock");
        
        // Base radius 6. Above the max boost it becomes 8 and above the min boost 10, and the
        // matching gold timer duration is applied to all gold blocks.
        float l_Radius = 6.0f;
        if (i_Size > Tweaker.Instance.m_PowerUpMaxBoost)
        {
            PuzzleManager.ResetAllGoldTimer(Tweaker.Instance.m_goldTimerBoostMax);
            l_Radius += 2.0f;
        }
        else if (i_Size > Tweaker.Instance.m_PowerUpMinBoost)
        {
            PuzzleManager.ResetAllGoldTimer(Tweaker.Instance.m_goldTimerBoostMin);
            l_Radius += 4.0f;
        }
        else
        {
            PuzzleManager.ResetAllGoldTimer(Tweaker.Instance.m_goldTimer);
        }

        Collider[] col = Physics.OverlapSphere(transform.position, l_Radius, l_LayerMask);
        int length = col.Length;

        for (int i = 0; i < length; ++i)
        {
            Block l_BloxxScript = col[i].gameObject.GetComponent<Block>();
            if (l_BloxxScript != null && l_BloxxScript != this)
            {
                // Only plain Cylinder blocks are gilded, never special ones.
                if (l_BloxxScript.GetState == Block.BlockState.Cylinder && !l_BloxxScript.GetIsSpecial)
                {
                    float l_Delay = Vector3.Distance(m_Transform.position, l_BloxxScript.m_Transform.position);

                    l_Delay *= 0.03f;

                    if (!l_BloxxScript.isGold)
                    {
                        // Started by name so it can later be stopped by name. The delay is twice
                        // the explosion rate, 0.06 s per unit of distance.
                        l_BloxxScript.StartCoroutine("MakeGold", l_Delay * 2.0f);
                    }
                }
            }
        }

        m_MeshActions.m_BlockFront.GetComponent<PowerUpController>().Launch(i_Size);
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.PwrGoldZap);
    }


    /// <summary>
    /// Freeze duration follows the same max/min/base tiers, and the music pitch change accompanies
    /// it.
    /// </summary>
    private void ActionTimeFreeze(int i_Size)
    {
        if (i_Size > Tweaker.Instance.m_PowerUpMaxBoost)
        {
            PuzzleManager.FreezeLevel(Tweaker.Instance.m_freezeBoostMaxDuration);
        }
        else if (i_Size > Tweaker.Instance.m_PowerUpMinBoost)
        {
            PuzzleManager.FreezeLevel(Tweaker.Instance.m_freezeBoostMinDuration);
        }
        else
        {
            PuzzleManager.FreezeLevel(Tweaker.Instance.m_freezeDuration);
        }

        m_MeshActions.m_BlockFront.GetComponent<PowerUpController>().Launch(1);
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.PwrFreeze);
        m_AudioManager.ChangePitchMusic(0.6f, 0.7f);
    }


    /// <summary>
    /// Rainbow has no size tiers; the puzzle's rainbow power and music do the work.
    /// </summary>
    private void ActionRainbow(int i_Size)
    {
        PuzzleManager.RainbowPower();
        m_MeshActions.m_BlockFront.GetComponent<PowerUpController>().Launch(1);
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.PwrRainbow);
        PuzzleManager.AddMusicPowerUp(FabricManagerExt.SoundEvent.MusicRainbow);
    }

    private void ActionGoldDigger(int i_Size)
    {
    }

    /// <summary>
    /// Multiplier of 4, 3 or 2 by tier. The controller is launched with the puzzle's resulting
    /// multiplier value, truncated to an int.
    /// </summary>
    private void ActionMultiplier(int i_Size)
    {
        if (i_Size > Tweaker.Instance.m_PowerUpMaxBoost)
        {
            PuzzleManager.MultiplierOn(4.0f);
        }
        else if (i_Size > Tweaker.Instance.m_PowerUpMinBoost)
        {
            PuzzleManager.MultiplierOn(3.0f);
        }
        else
        {
            PuzzleManager.MultiplierOn(2.0f);
        }
        m_MeshActions.m_BlockFront.GetComponent<PowerUpController>().Launch((int)PuzzleManager.MultiplierValue);
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.PwrScoreMult);
    }

    /// <summary>
    /// Counting the block as gold, setting isGold and raising affinity all happen before the wait.
    /// During the delay the block already scores as gold while still showing its normal mesh.
    /// </summary>
    public IEnumerator MakeGold(float f_TimeToWait)
    {
        PuzzleManager.GoldCount(true);
        isGold = true;
        m_CurrentAffinity = PuzzleManager.m_AffinityUp;

        yield return new WaitForSeconds(f_TimeToWait);
        m_MeshActions.EnableGameplayMesh(false);
		// Saves the gameplay front so RevertMeshFront can restore it, then swaps in a pooled
		// "Gold" front on the same layer.
		m_OldBlockFront = m_MeshActions.m_BlockFront;
		int layer = m_MeshActions.m_BlockFront.layer;

		m_MeshActions.m_BlockFront = m_powerUpPool.GetObjectForType("Gold");
		Transform newFront = m_MeshActions.m_BlockFront.transform;
		newFront.parent = m_MeshActions.transform;
		newFront.localPosition = Vector3.zero;
		newFront.localRotation = Quaternion.identity;
		newFront = null;
		
        m_MeshActions.SetLayer(layer);
        isGoldMeshChanged = true;
        // A block linked during the wait gets the linked gold material and no timer, because
        // Link's stop of GoldTimer ran before the timer existed.
        if (GetState != BlockState.Linked)
        {
            StartCoroutine("GoldTimer");
        }
        else
        {
            m_MeshActions.m_BlockFront.renderer.material = RefManager.Instance.m_GoldLinked;
        }
    }

    private IEnumerator GoldTimer()
    {
        // The two waits add up to the puzzle's GoldTimer; for example, 10 s splits into 8.5 s plus
        // 1.5 s.
        yield return new WaitForSeconds(PuzzleManager.GoldTimer - 1.5f);
        yield return new WaitForSeconds(1.5f);
        isGold = false;

        RevertMeshFront();
        PuzzleManager.GoldCount(false);

        // With no colour chosen the affinity returns to neutral, and a mismatched colour drops it.
        // A matching colour keeps the raised value MakeGold set.
        if (!PuzzleManager.GetCurrentColorChoosed)
        {
            m_CurrentAffinity = 1.0f;
        }
        else if (PuzzleManager.GetCurrentColor != mColorGameplay)
        {
            m_CurrentAffinity = PuzzleManager.m_AffinityDown;
        }
    }
    #endregion

	#region Debug

	/// <summary>
	/// Demotes a special block and restores its saved gameplay front.
	/// </summary>
	public void GoToNormal()
	{
		m_BlockType = BlockType.Base;
		RevertMeshFront();
	}

	/// <summary>
	/// Only Cylinder blocks are counted as a combo cube and rebuilt immediately.
	/// </summary>
	public void GoToCenter()
	{
		if (m_State.GetCurrentState() == (int)BlockState.Cylinder)
		{
			ComboManager.Instance.AddCube(false, 1);
			StartCoroutine(Construct(0.0f));
		}
	}
	
	#endregion
	#endregion
}
