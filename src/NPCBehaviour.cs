/*
 * Drives one battlefield unit through public per-state handlers: search, chase, strafe, attack,
 * retreat, fly, take damage and die. Each call does one small step and then picks the next state
 * through NPCStateManager.ChangeNPCState. InitializeNPCBehaviour must run first: it caches the
 * sibling components, registers the unit with NPCManager under its team, trims and recolors the
 * upgrade meshes, and starts a coroutine that re-queries the manager for the nearest enemy. The
 * handlers read the shared TargetAI_T and TargetAI_B and fall back to Search when these are gone.
 * Timers such as AttackTime, IdleTime, moveUptime and the retreat cooldown grow by 0.1 per call
 * rather than by elapsed time, so their limits count calls.
 */
using System.Collections.Generic;
using System.Collections;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add any missing listed component when this one is added, so the
/// GetComponent calls for them in InitializeNPCBehaviour find an instance; bl_Hud, CarCreating,
/// NPCHealer and BoxCollider are looked up without being required.
/// </summary>
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(NPCBehaviourType))]
[RequireComponent(typeof(NPCEvents))]
[RequireComponent(typeof(NPCWeapon))]
[RequireComponent(typeof(NPCAnimator))]
[RequireComponent(typeof(NPCMovement))]
[RequireComponent(typeof(NPCStateManager))]
public class NPCBehaviour : MonoBehaviour
{
    [Header("MainMenu")]
    public bool IsForMainMenu;
    /// <summary>
    /// Loop flag for the UpdateTarget coroutine; the attack handlers set it false, which ends the
    /// loop at its next check. Chase handlers set it true again, but that alone does not restart a
    /// finished coroutine; only InitializeNPCBehaviour starts it.
    /// </summary>
    private bool updateTargetBool = true;
    [Header("NPC Attributes")]
    //Basic Attributes
    public int ID;
    /// <summary>
    /// Chooses the facing (TeamA yaw 0, TeamB yaw 180), the team material, and the team list the
    /// unit is registered in with NPCManager.
    /// </summary>
    public NPCTeams Team;
    [Header("Base Attributes")]
    public float Health = 100;
    public float Damage = 100;
    public AudioClip Clip;
    public AudioClip defaultIdle;
    /// <summary>
    /// Index into GameMeta.GetMetaList() used to pick the team materials, so it must lie within
    /// that list's range.
    /// </summary>
    public int CharacterId;
    /// <summary>
    /// Must equal the integer name of one entry in Levels for that mesh to survive; it is also
    /// passed to the HUD.
    /// </summary>
    public int UpgradeId;
    private float TotalHealth;

    [Header("AI Attributes")]
    public Transform TargetAI_T;
    /// <summary>
    /// Component of the current target. This class only ever clears it, so any non-null value comes
    /// from other code; the chase, strafe and attack handlers need it set before they close in or
    /// fire.
    /// </summary>
    public NPCBehaviour TargetAI_B;
    public float SearchDelay;
    [Header("Attack Attributes")]
    [Range(0, 20000)] public float AttackRange = 50;
    /// <summary>
    /// Also squared: chase switches to strafe at or below this, and strafe then closes in until
    /// AttackRange. With StrafeRange 400 and AttackRange 50, the unit strafes from 20 units down to
    /// about 7.07.
    /// </summary>
    [Range(0, 25000)] public float StrafeRange = 50;
    /// <summary>
    /// Threshold on the dot product returned by LookAtTarget, which is the cosine of the angle
    /// between Self's forward and the direction to the target. A value of 0.5 lets attacks start
    /// within about 60 degrees; values near 1 demand almost exact facing.
    /// </summary>
    public float AttackerAngle = 0.5f;
    [Tooltip("For Air without delay set it to approach to zero")]
    public float AttackDelay = 2;
    /// <summary>
    /// IdleTime doubles as Idle's counter: starting at 0.5, the first Idle call transitions at
    /// once, and after that roughly five calls pass per transition. lookAtSpeed times
    /// Time.deltaTime is the Lerp factor for turning. Mathf.Lerp clamps that factor to 1, so 200 at
    /// 0.02 seconds per frame (a factor of 4) turns fully in one call.
    /// </summary>
    public float IdleTime = 0.5f, lookAtSpeed = 200;
    public int Distance = 50;
    bool pauseRoutine;

    [Header("Updrage Mesh")]
    public GameObject[] Levels;


    [Header("Ships Attribute")]
    public List<NPCBehaviour> PlaneStoppingPoint;

    //Private
    Vector3 directionToTarget;
    /// <summary>
    /// Transform used for distance and facing. It starts as the root and becomes
    /// NPC_BehaviourType.ChildThrowing when one is set, so turning then rotates that child instead
    /// of the whole unit; ChaseCars switches it back and forth.
    /// </summary>
    Transform Self;
    AudioSource Source;
    /// <summary>
    /// MoveSpeed captured at init; the chase and fly handlers restore it after strafing lowered it.
    /// </summary>
    float speed;
    /// <summary>
    /// Half of the initial MoveSpeed (for example, 10 gives 5), applied while strafing.
    /// </summary>
    float strafespeed;

    bl_Hud HUD;
    /// <summary>
    /// AttackDelay plus 4, counted in the same 0.1-per-call steps: an AttackDelay of 2 gives 6, so
    /// a car retreats after about 60 calls in range and facing.
    /// </summary>
    float retreatdelay;
    float retreatdelaycounter;
    List<SkinnedMeshRenderer> skin_mesh;
    List<MeshRenderer> mesh_renderer;
    /// <summary>
    /// Climb counter for Fly, compared with NPC_BehaviourType.moveUpTime.
    /// </summary>
    float moveUptime;
    float moveDowntime;
    [HideInInspector]
    public BoxCollider boxCol;

    /// <summary>
    /// Optional child sound component found at init; every use of it here is null-checked.
    /// </summary>
    public AirPlaneMoveSound SOund;

    private NPCStateManager NPC_State;
    private NPCAnimator NPC_Anim;
    private NPCMovement NPC_Mover;
    private NPCWeapon NPC_Weapon;
    private NPCEvents NPC_Events;
    private NPCBehaviourType NPC_BehaviourType;
    /// <summary>
    /// Looked up only for car units, to gather wheel rotators.
    /// </summary>
    private CarCreating Car;

    /// <summary>
    /// Counter kept beside NPCAttackers: AssignAttacker increments it, RemoveAttacker decrements
    /// it, DecreaseAttacker clamps it at zero and ClearAttackerList resets it.
    /// </summary>
    public int CurrentAttackers;
    /// <summary>
    /// Units that registered themselves as attacking this one. Entries are not checked for
    /// duplicates, and the search and retreat handlers empty the list.
    /// </summary>
    public List<NPCs> NPCAttackers;

    public float AttackTime;

    /// <summary>
    /// Public copies of the last squared distance from DistanceToTarget and the last dot product
    /// from LookAtTarget, updated as side effects of those calls.
    /// </summary>
    public float distanceToTarget, angleToTarget;

    public bool debug = false;

    /// <summary>
    /// Must run before any handler, because it fills every cached component field the handlers use.
    /// No Unity callback in this class calls it, so the caller decides when the unit starts.
    /// </summary>
    public void InitializeNPCBehaviour()
    {
        skin_mesh = new List<SkinnedMeshRenderer>();
        mesh_renderer = new List<MeshRenderer>();
        // Deactivating the other upgrade meshes first means the GetComponentsInChildren calls
        // below, which skip inactive objects, do not collect their renderers for recoloring. The
        // Destroy calls later in this method only take effect at the end of the frame.
        SwapingMeshForUpgrade();


        HUD = GetComponent<bl_Hud>();
        NPC_State = GetComponent<NPCStateManager>();
        NPC_Anim = GetComponent<NPCAnimator>();
        NPC_Mover = GetComponent<NPCMovement>();
        NPC_Weapon = GetComponent<NPCWeapon>();
        NPC_Weapon.Init(this);
        NPC_Anim.Init();
        NPC_Mover.Init();
        ID = this.GetInstanceID();
        NPC_Events = GetComponent<NPCEvents>();
        NPC_BehaviourType = GetComponent<NPCBehaviourType>();
        if (GetComponent<BoxCollider>())
        {
            boxCol = GetComponent<BoxCollider>();
        }

        Self = transform;

        // Registered with the root transform, because Self has not yet been switched to
        // ChildThrowing at this point.
        NPCManager.Instance.AddToNPCList(Team, this, Self);
        if (NPC_BehaviourType.Type == NPCTypes.Cars)
        {
            Car = GetComponent<CarCreating>();
            // Wheel rotators are gathered from CarCreating.Wheels only if none were assigned; a
            // wheel without an ObjectRotator leaves a null slot.
            if (NPC_BehaviourType.WheelRotation.Length == 0)
            {
                NPC_BehaviourType.WheelRotation = new ObjectRotator[Car.Wheels.Length];
                for (int i = 0; i < Car.Wheels.Length; i++)
                {
                    NPC_BehaviourType.WheelRotation[i] =
                        Car.Wheels[i].GetComponent<ObjectRotator>();
                }
            }
        }
        // Without a ChildThrowing object, Self stays the root; with one, distance and turning use
        // that child.
        if (NPC_BehaviourType.ChildThrowing == null)
        {
            ChangeLookAtTargetAccordingToObjectAndAssigning(this.gameObject);
        }
        else
        {
            ChangeLookAtTargetAccordingToObjectAndAssigning(NPC_BehaviourType.ChildThrowing);
        }
        DeleteExtraUpgradeMesh();
        // Sets the root's facing by team; teams other than TeamA and TeamB keep their current
        // rotation.
        RotationAccordingToTeamType();
        Source = GetComponent<AudioSource>();
        speed = NPC_Mover.MoveSpeed;
        strafespeed = NPC_Mover.MoveSpeed / 2;
        retreatdelay = AttackDelay + 4;
        // Only active children are collected, after the other upgrade levels were deactivated.
        GetComponentsInChildren<SkinnedMeshRenderer>(skin_mesh);
        GetComponentsInChildren<MeshRenderer>(mesh_renderer);
        ChangeMaterial(mesh_renderer, skin_mesh, CharacterId);
        if (HUD != null)
        {
            HUD.HudInfo.m_Target = this.transform;
            HUD.HudInfo.m_UpgradeNumber = UpgradeId;
        }

        // Starts the periodic target search; it stops once an attack handler clears
        // updateTargetBool.
        StartCoroutine(UpdateTarget(SearchDelay));
        AttackTime = AttackDelay;

        // Recorded once here as the cap that ReceiveHeal tops up to and that GetHealth returns.
        TotalHealth = Health;
        if (GetComponent<NPCHealer>() != null)
        {
            GetComponent<NPCHealer>().HealingRadiusUpdate();
        }

        // A looping idle sound is created only when defaultIdle is set.
        if (defaultIdle != null)
        {

            CreateSound();
        }

        if (GetComponentInChildren<AirPlaneMoveSound>())
        {
            SOund = GetComponentInChildren<AirPlaneMoveSound>();
        }
    }

    /// <summary>
    /// Destroys every Levels entry whose integer name differs from UpgradeId. With UpgradeId 2 and
    /// levels named 1, 2 and 3, only level 2 survives.
    /// </summary>
    private void DeleteExtraUpgradeMesh()
    {

        for (int i = 0; i < Levels.Length; i++)
        {
            if (UpgradeId != int.Parse(Levels[i].name))
            {

                if (Levels[i] != null)
                {

                    Destroy(Levels[i]);
                }
            }
        }
    }
    /// <summary>
    /// Uses the same filter as DeleteExtraUpgradeMesh but only deactivates, so unwanted levels are
    /// hidden before renderers are collected and destroyed afterward.
    /// </summary>
    private void SwapingMeshForUpgrade()
    {

        for (int i = 0; i < Levels.Length; i++)
        {
            if (UpgradeId != int.Parse(Levels[i].name))
            {

                if (Levels[i] != null)
                {
                    Levels[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Builds a child GameObject with its own looping, fully 3D AudioSource (spatialBlend 1) that
    /// plays defaultIdle at the unit's origin. It plays separately from the unit's own AudioSource.
    /// </summary>
    void CreateSound()
    {
        GameObject s = new GameObject();
        s.AddComponent<AudioSource>();
        s.GetComponent<AudioSource>().clip = defaultIdle;
        s.GetComponent<AudioSource>().loop = true;
        s.GetComponent<AudioSource>().spatialBlend = 1.0f;
        s.GetComponent<AudioSource>().Play();
        s.transform.SetParent(this.transform);
        s.transform.localPosition = Vector3.zero;
        s.name = "SFX_Idle";
    }
    /// <summary>
    /// Only reassigns Self; the transform registered with the manager is not updated.
    /// </summary>
    private void ChangeLookAtTargetAccordingToObjectAndAssigning(GameObject NewLookAtObject)
    {
        Self = NewLookAtObject.transform;
    }

    private void RotationAccordingToTeamType()
    {
        switch (Team)
        {
            case NPCTeams.TeamA:
                this.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
                break;
            case NPCTeams.TeamB:
                this.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
                break;
        }
    }

    //Getters--------------------------------------------------
    public NPCBehaviourType GetBehaviouType()
    {
        return NPC_BehaviourType;
    }
    public NPCStateManager GetStateMachine()
    {
        return NPC_State;
    }
    public NPCAnimator GetAnimator()
    {
        return NPC_Anim;
    }
    public NPCMovement GetNPCMovement()
    {
        return NPC_Mover;
    }

    /// <summary>
    /// Returns the maximum recorded at initialization, not the current Health field.
    /// </summary>
    public float GetHealth()
    {
        return TotalHealth;
    }
    //---------------------------------------------------------


    public void StartWheelRotation()
    {
        // Enables each ObjectRotator in WheelRotation, which for cars was filled from the car's
        // wheels during init.
        for (int i = 0; i < NPC_BehaviourType.WheelRotation.Length; i++)
        {
            NPC_BehaviourType.WheelRotation[i].enabled = true;
        }
    }
    public void StopWheelRotation()
    {
        for (int i = 0; i < NPC_BehaviourType.WheelRotation.Length; i++)
        {
            NPC_BehaviourType.WheelRotation[i].enabled = false;
        }
    }
    /// <summary>
    /// Each call adds 0.1 to moveUptime while moving. Once it reaches moveUpTime (for example, 3
    /// after about 30 calls), the counter resets and the unit goes Idle with InAir still true.
    /// </summary>
    public void Fly()
    {
        moveUptime += 0.1f;
        NPC_Mover.MoveSpeed = speed;
        if (SOund)
        {
            SOund.CallSound();
        }
        // Fly passes true only in the third flag, FlyDown only in the fourth, and the chase and
        // retreat paths in the second.
        NPC_Mover.StartMovement(TargetAI_T, false, true, false);

        NPC_BehaviourType.InAir = true;
        if (moveUptime >= NPC_BehaviourType.moveUpTime)
        {
            moveUptime = 0.0f;
            NPC_State.ChangeNPCState(NPCStates.Idle);
        }
    }
    /// <summary>
    /// Starts a descent toward TargetAI_T and marks the unit as grounded at once, before the
    /// movement finishes.
    /// </summary>
    public void FlyDown()
    {
        NPC_Mover.StartMovement(TargetAI_T, false, false, true);
        NPC_BehaviourType.InAir = false;
    }

    /// <summary>
    /// Outside the main menu, the target is dropped and, once the counter reaches 0.5, a healer
    /// goes straight to Attack while other units Search. In the main menu the unit only attacks a
    /// target that was already set.
    /// </summary>
    public void Idle()
    {
        if (!IsForMainMenu)
        {
            TargetAI_T = null;
            TargetAI_B = null;
        }
        NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
        NPC_State.ChangeNPCState(NPCStates.Idle);
        IdleTime += 0.1f;
        if (IdleTime >= 0.5f)
        {
            IdleTime = 0.0f;
            if (!IsForMainMenu)
            {
                if (NPC_Weapon.Weapon != NPCWeapons.HEALER)
                {
                    NPC_State.ChangeNPCState(NPCStates.Search);
                }
                else
                {
                    NPC_State.ChangeNPCState(NPCStates.Attack);
                }
            }
            else
            {
                if (TargetAI_B == null)
                {
                    NPC_State.ChangeNPCState(NPCStates.Idle);
                }
                else
                {
                    print("here");
                    NPC_State.ChangeNPCState(NPCStates.Attack);
                }
            }
        }
    }

    /// <summary>
    /// Drops the current target and removes attackers whose AI reference compares equal to null, as
    /// Unity reports for destroyed objects, lowering the counter for each removal.
    /// </summary>
    void RefreshAttackersList()
    {
        TargetAI_T = null;
        TargetAI_B = null;
        for (int i = 0; i < NPCAttackers.Count; i++)
        {
            if (NPCAttackers[i].AI == null)
            {
                NPCAttackers.RemoveAt(i);
                DecreaseAttacker();
            }
        }
    }
    /// <summary>
    /// Clamps at zero so this path cannot take the counter below zero.
    /// </summary>
    void DecreaseAttacker()
    {
        if (CurrentAttackers <= 0)
        {
            CurrentAttackers = 0;
            return;
        }
        else
        {
            CurrentAttackers--;
        }
    }

    /// <summary>
    /// Replaces the target with the manager's nearest enemy for this team, measured from Self. The
    /// last argument is true only when attackers are recorded, but Search, SearchAir and
    /// UpdateTarget clear the list first, so their calls pass false. Returns whether a transform
    /// was found; TargetAI_B stays null.
    /// </summary>
    bool LookForTarget()
    {
        TargetAI_T = null;
        TargetAI_B = null;

        if (NPCAttackers.Count == 0)
        {
            TargetAI_T = NPCManager.Instance.FindNearestNPC(Team, Self, this, false);
        }
        else
        {
            TargetAI_T = NPCManager.Instance.FindNearestNPC(Team, Self, this, true);
        }

        return TargetAI_T != null;
    }

    /// <summary>
    /// With no target component, looks for a new target: healers go straight to Attack, other units
    /// start moving and Chase, and if nothing is found the unit stops and goes Idle. An existing
    /// TargetAI_B skips the lookup.
    /// </summary>
    public void Search()
    {
        NPC_Events.OnStartSearching.Invoke();
        ClearAttackerList();
        // Fire-thrower flame and smoke are switched off in every non-attacking handler; Attack
        // switches them back on.
        if (GetBehaviouType().Era == NPCEra.FireThrower)
        {
            GetBehaviouType().Flame.gameObject.SetActive(false);
            GetBehaviouType().Smoke.gameObject.SetActive(false);
        }

        if (TargetAI_B == null)
        {
            NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
            if (LookForTarget())
            {
                if (NPC_Weapon.Weapon == NPCWeapons.HEALER)
                {
                    NPC_State.ChangeNPCState(NPCStates.Attack);
                }
                else
                {
                    NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                    NPC_State.ChangeNPCState(NPCStates.Chase);
                }
            }
            else
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Idle);
            }
        }
        else
        {
            if (NPC_Weapon.Weapon == NPCWeapons.HEALER)
            {
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }
            else
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
    }
    /// <summary>
    /// Unlike Search, a failed lookup leaves the state unchanged, so the unit searches again on the
    /// next call; there is also no healer branch.
    /// </summary>
    public void SearchAir()
    {
        NPC_Events.OnStartSearching.Invoke();
        ClearAttackerList();
        if (TargetAI_B == null)
        {
            NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
            if (LookForTarget())
            {
                if (SOund)
                {
                    SOund.CallSound();
                }
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }

        }
        else
        {

            NPC_Mover.StartMovement(TargetAI_T, true, false, false);
            NPC_State.ChangeNPCState(NPCStates.Chase);

        }
    }
    /// <summary>
    /// Compares squared distance with StrafeRange: beyond it the unit keeps full speed and stays in
    /// Chase, and at or inside it the unit moves to Strafe. Without TargetAI_B it stops and
    /// searches.
    /// </summary>
    public void Chase()
    {
        pauseRoutine = true;
        updateTargetBool = true;
        if (GetBehaviouType().Era == NPCEra.FireThrower)
        {
            GetBehaviouType().Flame.gameObject.SetActive(false);
            GetBehaviouType().Smoke.gameObject.SetActive(false);
        }
        if (TargetAI_B != null)
        {
            // For example, a target offset of (10, 0, 20) gives 500, so with StrafeRange 400 the
            // unit keeps chasing; an offset of (10, 0, 15) gives 325 and switches it to Strafe.
            if (DistanceToTarget() > StrafeRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = speed;
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
            else if (DistanceToTarget() <= StrafeRange && TargetAI_B != null)
            {
                NPC_State.ChangeNPCState(NPCStates.Strafe);
            }
            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    /// <summary>
    /// Cavalry skips strafing and goes straight to Attack once the squared distance reaches
    /// AttackRange.
    /// </summary>
    public void ChaseCavalry()
    {
        pauseRoutine = true;
        updateTargetBool = true;

        if (TargetAI_B != null)
        {
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = speed;
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }
            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    /// <summary>
    /// Air variant of Chase: units of type AirWithContinueFire turn at AttackRotateSpeed while
    /// closing in, and RetreatForward later sets them back to rotatespeed.
    /// </summary>
    public void ChaseAir()
    {
        pauseRoutine = true;
        updateTargetBool = true;
        if (TargetAI_B != null)
        {
            if (DistanceToTarget() > StrafeRange && TargetAI_B != null)
            {
                if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
                {
                    NPC_Mover.RotateSpeed = NPC_BehaviourType.AttackRotateSpeed;
                }
                NPC_Mover.MoveSpeed = speed;
                NPC_Mover.ChangeRotation(true);
                if (SOund)
                {
                    SOund.CallSound();
                }
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
            else if (DistanceToTarget() <= StrafeRange && TargetAI_B != null)
            {

                NPC_State.ChangeNPCState(NPCStates.Strafe);
            }
            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }

    /// <summary>
    /// Every delaytime seconds, clears the attacker list and re-queries the nearest enemy, which
    /// overwrites TargetAI_T even mid-chase. The loop condition is read again after each wait, so
    /// clearing updateTargetBool ends the loop at the next check.
    /// </summary>
    IEnumerator UpdateTarget(float delaytime)
    {
        while (updateTargetBool)
        {
            ClearAttackerList();
            LookForTarget();
            yield return new WaitForSeconds(delaytime);
        }
    }

    /// <summary>
    /// While driving, Self is the root, so distance is measured from the car. Once in AttackRange,
    /// Self switches to ChildThrowing so the attack turns only that child, and the wheels stop.
    /// </summary>
    public void ChaseCars()
    {
        if (NPC_BehaviourType.ChildThrowing != null)
        {
            ChangeLookAtTargetAccordingToObjectAndAssigning(this.gameObject);
        }
        if (TargetAI_B != null)
        {
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = speed;
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
                StartWheelRotation();
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                if (NPC_BehaviourType.ChildThrowing != null)
                {
                    ChangeLookAtTargetAccordingToObjectAndAssigning(NPC_BehaviourType.ChildThrowing);
                }
                NPC_State.ChangeNPCState(NPCStates.Attack);
                StopWheelRotation();
            }
            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
                StopWheelRotation();
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
            StopWheelRotation();
        }
    }

    /// <summary>
    /// Returns sqrMagnitude, which avoids a square root, so every range it is compared with is
    /// squared; it returns 0 when both target fields are null.
    /// </summary>
    float DistanceToTarget()
    {
        if (TargetAI_T != null || TargetAI_B != null)
        {
            directionToTarget = TargetAI_T.position - Self.position;
            distanceToTarget = directionToTarget.sqrMagnitude;
            return distanceToTarget;
        }
        else
        {
            return 0f;
        }
    }
    /// <summary>
    /// Moves at half speed with the strafe animation until within AttackRange, then stops and
    /// attacks.
    /// </summary>
    public void Strafe()
    {
        if (GetBehaviouType().Era == NPCEra.FireThrower)
        {
            GetBehaviouType().Flame.gameObject.SetActive(false);
            GetBehaviouType().Smoke.gameObject.SetActive(false);
        }
        if (TargetAI_B != null)
        {
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {

                NPC_Mover.MoveSpeed = strafespeed;
                NPC_Anim.UpdateAnimator(NPC_Anim.StrafeState);
                NPC_State.ChangeNPCState(NPCStates.Strafe);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }
            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }

    /// <summary>
    /// Like Strafe, but the unit keeps moving when it switches to Attack.
    /// </summary>
    public void StrafeAir()
    {
        if (TargetAI_B != null)
        {
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = strafespeed;
                NPC_Anim.UpdateAnimator(NPC_Anim.StrafeState);
                NPC_State.ChangeNPCState(NPCStates.Strafe);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {

                NPC_State.ChangeNPCState(NPCStates.Attack);
            }
            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }

    /// <summary>
    /// Turns Self about the vertical axis toward the target and returns the dot product of the full
    /// normalized direction with Self's forward. A level target straight ahead gives 1, and one at
    /// 90 degrees gives 0. Because the attack handlers call this inside their condition, each call
    /// both turns the unit and tests its facing.
    /// </summary>
    private float LookAtTarget()
    {
        Quaternion rotation = Quaternion.LookRotation(TargetAI_T.position - Self.position);
        float NewRotationY = Mathf.Lerp(Self.rotation.eulerAngles.y, rotation.eulerAngles.y, Time.deltaTime * lookAtSpeed);
        Self.rotation = Quaternion.Euler(new Vector3(0.0f, NewRotationY, 0.0f));
        Vector3 targetDir = (TargetAI_T.position - Self.position).normalized;
        angleToTarget = Vector3.Dot(targetDir, Self.forward);
        return angleToTarget;
    }

    /// <summary>
    /// Per call: confirm a target transform, light fire-thrower effects and stop the target
    /// coroutine. Then, in range, turn and test facing; when facing and TargetAI_B is set, advance
    /// AttackTime and fire when it reaches AttackDelay. Out of range the unit chases; in range but
    /// not yet facing, it only turns.
    /// </summary>
    public void Attack()
    {

        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            if (GetBehaviouType().Era == NPCEra.FireThrower)
            {
                GetBehaviouType().Flame.gameObject.SetActive(true);
                GetBehaviouType().Smoke.gameObject.SetActive(true);
            }

            pauseRoutine = false;
            updateTargetBool = false;

            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        // Worked cycle with AttackDelay 2: AttackTime goes 0.1, 0.2 and so on,
                        // passes 1.7 (85 percent) around the 18th call, when an attack animation
                        // is chosen, and fires around the 20th call before resetting to 0.
                        AttackTime += 0.1f;
                        float percentComplete = AttackTime / AttackDelay;

                        if (percentComplete > 0.85f)
                        {
                            // Random.Range with int bounds excludes the upper bound, so this
                            // yields 1 or 2 and picks one of the two attack animations with equal
                            // chance.
                            int random = UnityEngine.Random.Range(1, 3);
                            switch (random)
                            {
                                case 1:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                    break;
                                case 2:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                    break;
                                default: break;
                            }
                        }

                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0.0f;
                            NPC_Weapon.FireWeapon();

                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }
                        }
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }

    /// <summary>
    /// Fires once per AttackDelay cycle, then places a retreat point and switches to Retreat;
    /// RetreatForwardCavalry relies on this point existing.
    /// </summary>
    public void AttackCavalry()
    {
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();

            pauseRoutine = false;
            updateTargetBool = false;

            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        AttackTime += 0.1f;

                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0.0f;
                            NPC_Weapon.FireWeapon();

                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }

                            // The point is instantiated under Self's parent and placed
                            // RetreatPointOffset further along local z from Self's local position;
                            // local (2, 0, 5) with offset 10 gives (2, 0, 15). An existing point
                            // is reused.
                            if (NPC_BehaviourType.RetreatPoint == null)
                            {
                                Vector3 RetreatPos = new Vector3(Self.localPosition.x,
                                Self.localPosition.y, Self.localPosition.z + NPC_BehaviourType.RetreatPointOffset);
                                NPC_BehaviourType.RetreatPoint =
                                Instantiate(NPCManager.Instance.offsetPoint, Self.parent).transform;
                                NPC_BehaviourType.RetreatPoint.localPosition = RetreatPos;
                            }
                            NPC_State.ChangeNPCState(NPCStates.Retreat);
                        }
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }

    /// <summary>
    /// Healers clear their attackers, reassert Attack, and never chase or search from here. Other
    /// units pick an attack animation only at the moment of firing, and Kamikaze units enter Dead
    /// right after firing through FilterKamikaze.
    /// </summary>
    public void AttackRanged()
    {
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            pauseRoutine = false;
            updateTargetBool = false;


            if (NPC_Weapon.Weapon == NPCWeapons.HEALER)
            {
                ClearAttackerList();
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }
            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        AttackTime += 0.1f;

                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0.0f;
                            int random = UnityEngine.Random.Range(1, 3);
                            switch (random)
                            {
                                case 1:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                    break;
                                case 2:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                    break;
                                default: break;
                            }

                            NPC_Weapon.FireWeapon();
                            FilterKamikaze();

                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }
                        }
                    }
                    else
                    {
                        if (NPC_Weapon.Weapon != NPCWeapons.HEALER)
                        {
                            NPC_Mover.StopMovement();
                            NPC_State.ChangeNPCState(NPCStates.Search);
                        }
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange && NPC_Weapon.Weapon != NPCWeapons.HEALER)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            if (NPC_Weapon.Weapon != NPCWeapons.HEALER)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
    }

    /// <summary>
    /// Has no firing cycle: each call in range and facing fires and moves to Retreat.
    /// </summary>
    public void AttackAir()
    {
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            pauseRoutine = false;
            updateTargetBool = false;

            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {

                        AttackTime += 0.1f;
                        // AttackTime is reset to 0 on every firing call, so here it is 0.1 and
                        // percentComplete equals 0.1 / AttackDelay. The attack animation therefore
                        // plays only when AttackDelay is below about 0.118 (0.1 / 0.85).
                        float percentComplete = AttackTime / AttackDelay;
                        if (percentComplete > 0.85f)
                        {
                            int random = UnityEngine.Random.Range(1, 3);
                            switch (random)
                            {
                                case 1:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                    break;
                                case 2:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                    break;
                                default: break;
                            }
                        }

                        AttackTime = 0.0f;
                        NPC_Weapon.FireWeapon();

                        if (Clip != null)
                        {
                            Source.PlayOneShot(Clip);
                        }

                        NPC_State.ChangeNPCState(NPCStates.Retreat);
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }

    /// <summary>
    /// Besides the firing cycle, a second counter advances on every call in range and facing; when
    /// it reaches retreatdelay, the car retreats with its wheels turning.
    /// </summary>
    public void AttackCars()
    {

        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();

            pauseRoutine = false;
            updateTargetBool = false;

            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {

                        AttackTime += 0.1f;
                        retreatdelaycounter += 0.1f;
                        float percentComplete = AttackTime / AttackDelay;

                        if (percentComplete > 0.85f)
                        {
                            int random = UnityEngine.Random.Range(1, 3);
                            switch (random)
                            {
                                case 1:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                    break;
                                case 2:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                    break;
                                default: break;
                            }
                        }

                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0.0f;
                            NPC_Weapon.FireWeapon();
                            // Each shot plays a random clip from the manager and sets a random
                            // source pitch between 0.4 and 1.0.
                            Source.PlayOneShot(NPCManager.Instance.GetRandomClip());
                            Source.pitch = UnityEngine.Random.Range(0.4f, 1.0f);

                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }
                        }

                        if (retreatdelaycounter >= retreatdelay)
                        {
                            retreatdelaycounter = 0.0f;
                            NPC_State.ChangeNPCState(NPCStates.Retreat);
                            StartWheelRotation();
                        }
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                        StopWheelRotation();

                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
                StartWheelRotation();
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
            StopWheelRotation();
        }
    }



    /// <summary>
    /// Only the Kamikaze era changes anything: the unit enters Dead right after firing.
    /// </summary>
    public void FilterKamikaze()
    {
        switch (NPC_BehaviourType.Era)
        {
            case NPCEra.Kamikaze:
                NPC_State.ChangeNPCState(NPCStates.Dead);
                break;

        }
    }

    /// <summary>
    /// Each call clears attackers and adds 0.1 to the cooldown. A missing retreat point is made
    /// RetreatPointOffset ahead on the parent's local z and then detached, and movement toward it
    /// starts only then. When cooldown reaches retreatCoolDown (for example, 3 after about 30
    /// calls), the point is destroyed and the next call builds a new one from the current position.
    /// The state is not changed here.
    /// </summary>
    public void RetreatForward()
    {
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
        NPC_BehaviourType.cooldown += 0.1f;
        if (NPC_BehaviourType.RetreatPoint == null)
        {

            Vector3 RetreatPos = new Vector3(Self.localPosition.x,
            Self.localPosition.y, Self.localPosition.z + NPC_BehaviourType.RetreatPointOffset);
            NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint,
            Self.parent).transform;
            NPC_BehaviourType.RetreatPoint.localPosition = RetreatPos;
            // Setting parent to null keeps the world position computed under the parent, so the
            // point stays put while the unit moves.
            NPC_BehaviourType.RetreatPoint.parent = null;
            NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
            NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, true, false, false);
            if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
            {
                NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
            }
        }
        if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
        {
            NPC_BehaviourType.cooldown = 0f;
            NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
            NPC_BehaviourType.RetreatPoint = null;
        }
    }

    /// <summary>
    /// Heads for the manager's Center point, restores the normal turn speed for continuous-fire air
    /// units, resets nawaz_cd and returns to Search in the same call.
    /// </summary>
    void MoveCenter()
    {
        print("FENVIMEX CHUSSAR");
        NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
        NPC_Mover.StartMovement(NPCManager.Instance.Center, true, false, false);
        if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
        {
            NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
        }
        print("LOL I Hate you");
        NPC_BehaviourType.nawaz_cd = 0.0f;
        NPC_State.ChangeNPCState(NPCStates.Search);
    }


    /// <summary>
    /// Needs the RetreatPoint that AttackCavalry created; it detaches the point and restarts
    /// movement toward it on every call. At the cooldown limit the unit returns to Search and the
    /// point is destroyed.
    /// </summary>
    public void RetreatForwardCavalry()
    {
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
        NPC_BehaviourType.cooldown += 0.1f;
        NPC_BehaviourType.RetreatPoint.parent = null;
        NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
        NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, true, false, false);
        if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
        {
            NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
        }
        if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
        {
            NPC_BehaviourType.cooldown = 0f;
            NPC_State.ChangeNPCState(NPCStates.Search);
            NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
            NPC_BehaviourType.RetreatPoint = null;
        }
    }
    /// <summary>
    /// Heads for LandingPoint and switches to FlyDown once the unit is horizontally over it; height
    /// is not compared.
    /// </summary>
    public void RetreatForwardGoesDown()
    {
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
        NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
        NPC_Mover.StartMovement(NPC_BehaviourType.LandingPoint, true, false, false);
        if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
        {
            NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
        }
        if (NPC_BehaviourType.LandingPoint != null)
        {
            // Both axes must be within 0.2 of the landing point, on either side, before the unit
            // lands.
            if (Mathf.Abs(NPC_BehaviourType.LandingPoint.position.x - Self.position.x) < 0.2f)
            {
                if (Mathf.Abs(NPC_BehaviourType.LandingPoint.position.z - Self.position.z) < 0.2f)
                {
                    NPC_State.ChangeNPCState(NPCStates.FlyDown);
                }
            }
        }
    }
    /// <summary>
    /// Mirror of RetreatForward: the point is 10 to the side on local x and RetreatPointOffset
    /// behind on local z, so local (0, 0, 20) with offset 8 gives (10, 0, 12). Movement passes
    /// false in the second flag, and the unit returns to Search at the cooldown limit.
    /// </summary>
    public void RetreatBackward()
    {
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
        NPC_BehaviourType.cooldown += 0.1f;
        if (NPC_BehaviourType.RetreatPoint == null)
        {
            Vector3 RetreatPos = new Vector3(Self.localPosition.x + 10,
            Self.localPosition.y, Self.localPosition.z - NPC_BehaviourType.RetreatPointOffset);
            NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint, Self.parent).transform;
            NPC_BehaviourType.RetreatPoint.localPosition = RetreatPos;
            NPC_BehaviourType.RetreatPoint.parent = null;
            NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
            NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, false, false, false);
        }
        if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
        {
            NPC_BehaviourType.cooldown = 0f;
            NPC_State.ChangeNPCState(NPCStates.Search);
            NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
            NPC_BehaviourType.RetreatPoint = null;
        }
    }

    /// <summary>
    /// Moves the unit to the StayInAir tier and restarts the state manager's battle loop after
    /// stopping the coroutines running on that component; UpdateTarget runs on this component and
    /// is not stopped here.
    /// </summary>
    public void ChangeRetreatType()
    {
        NPC_BehaviourType.Tier = AirForceTier.StayInAir;
        NPC_State.StopAllCoroutines();
        NPC_State.StartBattle();
    }
    //Receive Damage
    public void ReceiveDamage(float DamageAmount)
    {
        // Flames go out whenever the unit is hit.
        if (GetBehaviouType().Era == NPCEra.FireThrower)
        {
            GetBehaviouType().Flame.gameObject.SetActive(false);
            GetBehaviouType().Smoke.gameObject.SetActive(false);
        }

        NPC_Events.OnRecieveDamage.Invoke();

        // A unit already at zero health or below only re-enters Dead, and no damage is applied.
        if (Health <= 0)
        {
            NPC_State.ChangeNPCState(NPCStates.Dead);
            return;
        }
        // Only strictly positive remaining health survives: Health 100 with 30 damage leaves 70
        // and plays the hurt animation, while exactly 100 damage falls to the else branch, which
        // sets 0 and kills. The blood effect is pooled and returned after 0.5 seconds.
        if (Health - DamageAmount > 0)
        {
            if (NPC_BehaviourType.EffectPoint != null)
            {
                Transform trans = PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.BloodEffect, NPC_BehaviourType.EffectPoint.transform.position, NPC_BehaviourType.BloodEffect.transform.rotation);
                PoolManager.Pools["Projectiles"].Despawn(trans, 0.5f);
            }

            Health -= DamageAmount;
            NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
        }
        else
        {

            Health = 0;
            NPC_State.ChangeNPCState(NPCStates.Dead);
        }
    }

    /// <summary>
    /// Adds the full amount if the result stays within TotalHealth, otherwise tops up to
    /// TotalHealth: with a maximum of 100, health 90 and a heal of 20, health ends at 100. At full
    /// health nothing changes and no effect spawns.
    /// </summary>
    public void ReceiveHeal(float HealAmount, GameObject HealEffect)
    {
        if (HealAmount + Health <= TotalHealth)
        {
            Health = HealAmount + Health;
            PoolManager.Pools["Projectiles"].Spawn(HealEffect, this.transform.position, Quaternion.identity);
            if (debug)
            {
                print(Health);
            }
        }
        else if (Health < TotalHealth)
        {
            Health = TotalHealth;
            PoolManager.Pools["Projectiles"].Spawn(HealEffect, this.transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Uses the same thresholds as ReceiveDamage, but also checks BloodEffect for null, adds a
    /// one-second hit particle for AirWithStaticFire units, and leaves fire-thrower effects
    /// untouched.
    /// </summary>
    public void ReceiveDamageDragon(float DamageAmount)
    {
        NPC_Events.OnRecieveDamage.Invoke();

        if (Health <= 0)
        {
            NPC_State.ChangeNPCState(NPCStates.Dead);
            return;
        }
        if (Health - DamageAmount > 0)
        {

            if (NPC_BehaviourType.EffectPoint != null)
            {
                if (NPC_BehaviourType.BloodEffect != null)
                {
                    Transform trans = PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.BloodEffect, NPC_BehaviourType.EffectPoint.transform.position, NPC_BehaviourType.BloodEffect.transform.rotation);
                    PoolManager.Pools["Projectiles"].Despawn(trans, 0.5f);
                }

                if (NPC_BehaviourType.Type == NPCTypes.AirWithStaticFire)
                {
                    Transform trans2 = PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.DragonHitEffectParticle, NPC_BehaviourType.EffectPoint.transform.position, Quaternion.identity);
                    PoolManager.Pools["Projectiles"].Despawn(trans2, 1.0f);
                }
            }

            Health -= DamageAmount;
            NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
        }
        else
        {
            Health = 0;
            NPC_State.ChangeNPCState(NPCStates.Dead);
        }
    }

    /// <summary>
    /// Uses the same thresholds as ReceiveDamage; units of the Giant era take damage without the
    /// hurt animation.
    /// </summary>
    public void ReceiveDamageGiant(float DamageAmount)
    {
        NPC_Events.OnRecieveDamage.Invoke();

        if (Health <= 0)
        {
            NPC_State.ChangeNPCState(NPCStates.Dead);
            return;
        }
        if (Health - DamageAmount > 0)
        {

            if (NPC_BehaviourType.EffectPoint != null)
            {
                Transform trans = PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.BloodEffect, NPC_BehaviourType.EffectPoint.transform.position, NPC_BehaviourType.BloodEffect.transform.rotation);
                PoolManager.Pools["Projectiles"].Despawn(trans, 0.5f);

            }

            Health -= DamageAmount;
            if (NPC_BehaviourType.Era != NPCEra.Giant)
            {
                NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
            }

        }
        else
        {
            Health = 0;
            NPC_State.ChangeNPCState(NPCStates.Dead);
        }
    }

    /// <summary>
    /// Hides every given renderer without destroying it.
    /// </summary>
    void DeactiveMesh(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed)
    {
        for (int i = 0; i < mesh_render.Count; i++)
        {
            mesh_render[i].enabled = false;
        }
        for (int i = 0; i < skin_meshed.Count; i++)
        {
            skin_meshed[i].enabled = false;
        }
    }
    //DEATH
    public void Dead()
    {
        //Dead Reset
        NPC_Events.OnDead.Invoke();
        // The target is told to drop this unit from its attacker list, keeping that target's count
        // in step.
        if (TargetAI_B)
        {
            TargetAI_B.RemoveAttacker(this);
        }
        Source.Stop();
        if (NPC_BehaviourType.Particle != null)
        {
            // Stored in the Particle field so DeathMovement can receive it below; the field is
            // left unchanged when no particle prefab is set.
            Particle = PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.Particle, this.transform.position, Quaternion.identity);

        }

        // Only the matching death presentation runs; a DeadEffect not listed here adds nothing
        // before the shared cleanup below.
        switch (NPC_BehaviourType.DeadEffect)
        {
            case DeadType.ByAnimation:
                NPC_Anim.UpdateAnimator(NPC_Anim.DeathState);
                this.gameObject.AddComponent<DeathMovement>();
                this.gameObject.GetComponent<DeathMovement>().time = 3f;
                this.gameObject.GetComponent<DeathMovement>().body = NPC_Mover.GetBody();
                this.gameObject.GetComponent<DeathMovement>().Particle = Particle;
                break;
            case DeadType.ByRagdoll:
                NPC_BehaviourType.RagDollScript.ActiveRagdoll();
                break;
            case DeadType.ByThrowingChild:
                // The child is detached before physics is added, so it falls on its own with an
                // impulse up and back of (0, 1, -1) × 5, a spin of (1, 0, 1) × 5 and a tiny
                // constant downward force; its new collider is disabled straight away.
                NPC_BehaviourType.ChildThrowing.transform.SetParent(null);
                NPC_BehaviourType.ChildThrowing.AddComponent<Rigidbody>();
                NPC_BehaviourType.ChildThrowing.AddComponent<BoxCollider>();
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, 1f, -1f) * 5f, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddTorque(new Vector3(1f, 0.0f, 1f) * 5f, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.gameObject.AddComponent<ConstantForce>();
                NPC_BehaviourType.ChildThrowing.GetComponent<ConstantForce>().force = new Vector3(0.0f, -0.00000001f, 0.0f);
                NPC_BehaviourType.ChildThrowing.GetComponent<BoxCollider>().enabled = false;
                this.gameObject.AddComponent<DeathMovement>();
                break;
            case DeadType.ByReplacingObject:
                // The replacement is painted with the same team material as the unit.
                GameObject objOfDead = Instantiate(NPC_BehaviourType.DeadReplacement, this.transform.position, this.transform.rotation);
                List<SkinnedMeshRenderer> skin_mesh = new List<SkinnedMeshRenderer>();
                List<MeshRenderer> mesh_renderer = new List<MeshRenderer>();
                objOfDead.GetComponentsInChildren<SkinnedMeshRenderer>(skin_mesh);
                objOfDead.GetComponentsInChildren<MeshRenderer>(mesh_renderer);
                ChangeMaterial(mesh_renderer, skin_mesh, CharacterId);
                this.gameObject.AddComponent<DeathMovement>();
                break;
        }
        // Shared cleanup: unregister from the manager using Self, call EndBattle for this unit,
        // stop the mover, and hand all components to the state manager.
        NPCManager.Instance.RemoveFromNPCList(Team, this, Self);
        NPCManager.Instance.EndBattle(this);
        NPC_Mover.MoverDead();
        NPC_State.NPCDead(NPC_State, this, NPC_Mover, NPC_Anim, NPC_Weapon, NPC_BehaviourType, NPC_Events);
    }

    /// <summary>
    /// Air death: stops the air sound and, for ByReplacingObject, throws a physics-driven
    /// replacement (impulse 5, optional torque 1000) and hides this object. The particle spawns at
    /// the death position.
    /// </summary>
    public void DeadAir()
    {
        NPC_Events.OnDead.Invoke();
        if (TargetAI_B)
        {
            TargetAI_B.RemoveAttacker(this);
        }
        if (SOund)
        {
            SOund.EndSound();
        }
        Source.Stop();
        switch (NPC_BehaviourType.DeadEffect)
        {
            case DeadType.ByReplacingObject:
                GameObject objOfDead = Instantiate(NPC_BehaviourType.DeadReplacement,
                this.transform.position, this.transform.rotation);
                List<SkinnedMeshRenderer> skin_mesh = new List<SkinnedMeshRenderer>();
                List<MeshRenderer> mesh_renderer = new List<MeshRenderer>();
                objOfDead.GetComponentsInChildren<SkinnedMeshRenderer>(skin_mesh);
                objOfDead.GetComponentsInChildren<MeshRenderer>(mesh_renderer);

                ChangeMaterial(mesh_renderer, skin_mesh, CharacterId);

                objOfDead.AddComponent<Rigidbody>();
                objOfDead.AddComponent<BoxCollider>();
                objOfDead.GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, 1f, -1f) * 5f,
                    ForceMode.Impulse);
                if (NPC_BehaviourType.ApplyTorqueOnDead)
                {
                    objOfDead.GetComponent<Rigidbody>().AddTorque(new Vector3(1f, 0.0f, 1f) * 1000f,
                    ForceMode.Impulse);
                }
                // Deactivating stops this object's rendering and updates, but the rest of this
                // method still runs.
                this.gameObject.SetActive(false);
                break;
        }
        if (NPC_BehaviourType.Particle != null)
        {
            PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.Particle, this.transform.position, Quaternion.identity);

        }
        NPCManager.Instance.RemoveFromNPCList(Team, this, Self);
        NPCManager.Instance.EndBattle(this);
        NPC_Mover.MoverDead();
        NPC_State.NPCDeadAirPlaneDragon(NPC_State, this, NPC_Mover, NPC_Anim, NPC_Weapon, NPC_BehaviourType, NPC_Events);
    }

    /// <summary>
    /// Wheels are detached and given their own rigidbodies before the Wheels child is destroyed, so
    /// they survive it. Each wheel gets an impulse of 5 up and back, a random spin direction and a
    /// 2-second auto-destroy.
    /// </summary>
    public void DeadCar()
    {
        NPC_Events.OnDead.Invoke();
        if (TargetAI_B)
        {
            TargetAI_B.RemoveAttacker(this);
        }
        CarCreating CC = this.GetComponent<CarCreating>();
        for (int i = 0; i < CC.Wheels.Length; i++)
        {
            CC.Wheels[i].GetComponent<ObjectRotator>().enabled = false;
            CC.Wheels[i].transform.SetParent(null);
            CC.Wheels[i].gameObject.AddComponent<Rigidbody>();

            CC.Wheels[i].GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, 1f, -1f) * 5f,
            ForceMode.Impulse);

            // Range(0, 2) yields 0 or 1, choosing the spin sign with equal chance.
            int random = UnityEngine.Random.Range(0, 2);
            switch (random)
            {
                case 0:
                    CC.Wheels[i].GetComponent<Rigidbody>().AddTorque(new Vector3(1f, 0.0f, 1f) * 5f,
                    ForceMode.Impulse);
                    break;
                case 1:
                    CC.Wheels[i].GetComponent<Rigidbody>().AddTorque(new Vector3(-1f, 0.0f,- 1f) * 5f,
                    ForceMode.Impulse);
                    break;

            }
            AddAutoDestroy(CC.Wheels[i].gameObject, 2f);
        }
        // Transform.Find returns null when no child named Wheels exists, so car prefabs need that
        // child for this step.
        GameObject WheelsParent = transform.Find("Wheels").gameObject;
        Destroy(WheelsParent);
        switch (NPC_BehaviourType.DeadEffect)
        {
            case DeadType.ByThrowingChild:
                NPC_BehaviourType.ChildThrowing.transform.SetParent(null);
                NPC_BehaviourType.ChildThrowing.AddComponent<Rigidbody>();
                NPC_BehaviourType.ChildThrowing.AddComponent<BoxCollider>();
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, 1f, -1f) * 5f, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddTorque(new Vector3(1f, 0.0f, 1f) * 5f, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.gameObject.AddComponent<ConstantForce>();
                NPC_BehaviourType.ChildThrowing.GetComponent<ConstantForce>().force = new Vector3(0.0f, -0.00000001f, 0.0f);
                NPC_BehaviourType.ChildThrowing.GetComponent<BoxCollider>().enabled = false;
                this.gameObject.AddComponent<DeathMovement>();
                break;
        }
        // Needs a Rigidbody on this object; enabling gravity lets the hull drop after death.
        this.GetComponent<Rigidbody>().useGravity = true;
        if (NPC_BehaviourType.Particle != null)
        {
            // Parented to the car so it follows the falling hull, and kept in the particle field
            // for the state manager.
            particle = PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.Particle, this.transform.position, Quaternion.identity, this.transform);
        }
        // The hull is removed after 5 seconds, later than the wheels' 2 seconds.
        AddAutoDestroy(this.gameObject, 5f);
        NPCManager.Instance.RemoveFromNPCList(Team, this, Self);
        NPCManager.Instance.EndBattle(this);
        NPC_Mover.MoverDead();
        NPC_State.NPCDeadCar(NPC_State, this, NPC_Mover, NPC_Anim, NPC_Weapon, NPC_BehaviourType, NPC_Events, CC, particle);

    }

    /// <summary>
    /// Adds a destroyMe component, sets its timer to the given seconds, and sets its two flags.
    /// </summary>
    void AddAutoDestroy(GameObject obj, float time)
    {
        obj.AddComponent<destroyMe>();
        obj.GetComponent<destroyMe>().deathtimer = time;
        obj.GetComponent<destroyMe>().SetActive = true;
        obj.GetComponent<destroyMe>().wheels = true;
    }
    /// <summary>
    /// Replaces the material of every renderer with the team material from the meta entry at index
    /// num, except materials whose name contains _Edit, which are left as they are. Teams other
    /// than TeamA and TeamB are untouched. Reading renderer.material gives each renderer its own
    /// instance.
    /// </summary>
    void ChangeMaterial(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed, int num)
    {
        for (int i = 0; i < mesh_render.Count; i++)
        {
                if (Team == NPCTeams.TeamA)
                {
                    if (!mesh_render[i].material.name.Contains("_Edit"))
                    {
                        mesh_render[i].material = GameMeta.GetMetaList()[num].TeamA;
                    }
                }
                else if (Team == NPCTeams.TeamB)
                {
                    if (!mesh_render[i].material.name.Contains("_Edit"))
                    {
                        mesh_render[i].material = GameMeta.GetMetaList()[num].TeamB;
                    }
                }
            
        }
        for (int i = 0; i < skin_meshed.Count; i++)
        {

                if (Team == NPCTeams.TeamA)
                {
                    if (!skin_meshed[i].material.name.Contains("_Edit"))
                    {
                        skin_meshed[i].material = GameMeta.GetMetaList()[num].TeamA;
                    }
                }
                else if (Team == NPCTeams.TeamB)
                {
                    if (!skin_meshed[i].material.name.Contains("_Edit"))
                    {
                        skin_meshed[i].material = GameMeta.GetMetaList()[num].TeamB;
                    }
                }
           
        }
    }
    /// <summary>
    /// Same rule, but takes materials from GameManager.Instance.MetaOfPlayer instead of an indexed
    /// meta entry.
    /// </summary>
    void ChangeMaterial(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed)
    {
        for (int i = 0; i < mesh_render.Count; i++)
        {
            
                if (Team == NPCTeams.TeamA)
                {
                    if (!mesh_render[i].material.name.Contains("_Edit"))
                    {
                        mesh_render[i].material = GameManager.Instance.MetaOfPlayer.TeamA;
                    }
                }
                else if (Team == NPCTeams.TeamB)
                {
                    if (!mesh_render[i].material.name.Contains("_Edit"))
                    {
                        mesh_render[i].material = GameManager.Instance.MetaOfPlayer.TeamB;
                    }
                }
            
        } 
        for (int i = 0; i < skin_meshed.Count; i++)
        {
            
                if (Team == NPCTeams.TeamA)
                {
                    if (!skin_meshed[i].material.name.Contains("_Edit"))
                    {
                        skin_meshed[i].material = GameManager.Instance.MetaOfPlayer.TeamA;
                    }
                }
                else if (Team == NPCTeams.TeamB)
                {
                    if (!skin_meshed[i].material.name.Contains("_Edit"))
                    {
                        skin_meshed[i].material = GameManager.Instance.MetaOfPlayer.TeamB;
                    }
                }
            
        }
    }
    /// <summary>
    /// Like LookAtTarget for any target and speed, but keeps Self's current x and z tilt and
    /// returns no facing value.
    /// </summary>
    public void LookAtCustom(float LookSpeed, Transform target)
    {
        Quaternion rotation = Quaternion.LookRotation(target.position - Self.position);
        float NewRotationY = Mathf.Lerp(Self.rotation.eulerAngles.y, rotation.eulerAngles.y, Time.deltaTime * LookSpeed);
        Self.rotation = Quaternion.Euler(new Vector3(Self.rotation.eulerAngles.x, NewRotationY, Self.rotation.eulerAngles.z));
    }
    /// <summary>
    /// Does not check for duplicates: assigning the same attacker twice adds two entries and counts
    /// 2.
    /// </summary>
    public void AssignAttacker(Transform Attacker_Transform, NPCBehaviour Attacker_Behaviour)
    {
        NPCAttackers.Add(new NPCs(Attacker_Behaviour, Attacker_Transform));
        CurrentAttackers++;
    }
    /// <summary>
    /// Matches entries by Equals on the stored AI and decrements the counter for each removal,
    /// without clamping.
    /// </summary>
    public void RemoveAttacker(NPCBehaviour Attacker)
    {
        for (int i = 0; i < NPCAttackers.Count; i++)
        {
            if (NPCAttackers[i].AI.Equals(Attacker))
            {
                NPCAttackers.RemoveAt(i);
                CurrentAttackers--;
            }
        }
    }
    /// <summary>
    /// Unregisters with the current Self and destroys the whole GameObject, without any death
    /// effects.
    /// </summary>
    public void RemoveNPC()
    {
        NPCManager.Instance.RemoveFromNPCList(Team, this, Self);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Empties the list and zeroes the counter together, keeping the two consistent.
    /// </summary>
    public void ClearAttackerList()
    {
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
    }

    /// <summary>
    /// Particle is set in Dead and passed to DeathMovement; particle is set in DeadCar and passed
    /// to the state manager.
    /// </summary>
    Transform Particle, particle;
}
