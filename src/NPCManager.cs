/*
 * Central scene controller for battles, reached through the static Instance. Units register
 * through AddToNPCList into two pairs of per-team lists with matching counters. While GameManager
 * reports a battle in progress, this class's FixedUpdate drives every registered unit's movement.
 * StartBattle needs both teams populated and records the starting totals. EndBattle must be called
 * after each death to refresh the counts and, once a side is wiped out, show the result panel with
 * kill and loss figures. Start also builds the checkerboard placement grids and loads the level
 * outside sandbox mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class NPCManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake only while still empty; a second NPCManager never replaces it and is not
    /// destroyed.
    /// </summary>
    public static NPCManager Instance
    {
        get; private set;
    }

    public bool forMainMenu;

    public GameObject offsetPoint;

    public Transform PoolManager;

    /// <summary>
    /// TeamA_NPC and TeamA_NPCManager are parallel lists: AddToNPCList appends to both together,
    /// and RemoveFromNPCList relies on a unit and its NPCStateManager sharing one index. The same
    /// holds for the team B pair.
    /// </summary>
    public List<NPCs> TeamA_NPC;
    public List<NPCs> TeamB_NPC;

    public List<NPCStateManager> TeamA_NPCManager;
    public List<NPCStateManager> TeamB_NPCManager;

    #region ManageMaterials
    [System.Serializable]
    public class NPCMaterials
    {
        public NPCTypes Type;
        public Material NPCMaterial;
    }

    public NPCMaterials[] TeamAMaterials;
    public NPCMaterials[] TeamBMaterials;
    #endregion

    /// <summary>
    /// Kept in step with the team lists by AddToNPCList and RemoveFromNPCList. FixedUpdate loops up
    /// to these counts rather than the list sizes, so they must match the list lengths.
    /// </summary>
    public int TeamACount;
    public int TeamBCount;

    public ActiveDeactiveBattleStarted Reference;

    #region UIText

    public GameObject GridA;
    public GameObject GridB;

    public GameObject BattleCompleted;
    public GameObject BattleLoose;

    public GameObject camm;

    public GameObject Pause;

    public int TeamATotal;
    public int TeamBTotal;

    public Text CompleteGameTotalTeamA;
    public Text CompleteGameKilledTeamA;
    public Text CompleteGameDeadTeamA;

    public Text CompleteGameTotalTeamB;
    public Text CompleteGameKilledTeamB;
    public Text CompleteGameDeadTeamB;

    public Text FailGameTotalTeamA;
    public Text FailGameKilledTeamA;
    public Text FailGameDeadTeamA;

    public Text FailGameTotalTeamB;
    public Text FailGameKilledTeamB;
    public Text FailGameDeadTeamB;

    public Text SandBoxWinText;

    public GameObject Play;

    public AudioSource Source;
    public AudioSource NormalGameplay;
    public AudioSource FightGameplay;

    public Text CurrentTeamA;
    public Text CurrentTeamB;

    public PopUpInfo info;

    public GameObject HudSystem;

    #endregion

    public AudioClip[] MeleeClips;

    /// <summary>
    /// Camera Control
    /// </summary>
    public PlacementCamera Cam;
    public CameraMovement CamMove;
    public Transform Center;

    public GameObject Qabar;
    /// <summary>
    /// Grid Control
    /// </summary>
    #region Grid Control
    [Space(5)]
    [Header("Grid Cell Info")]
    public float Rows;
    public float Columns;
    public float CellOffset;
    public float CellOffsetZ;
    public GameObject Cell;
    public Material TeamAM1;
    public Material TeamAM2;

    public GameObject ParentA;
    public GameObject ParentB;

    #endregion



    void Awake()
    {
        // vSync is turned off so that the 300 frame-rate target is not overridden by the display
        // refresh rate.
        Application.targetFrameRate = 300;
        QualitySettings.vSyncCount = 0;


        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start () {

        // The main-menu scene skips grids, panels and level loading and simply starts every unit
        // already registered.
        if (!forMainMenu)
        {
            GameManager.Instance.BattleStarted = false;

            // Both grids are built only when both grid roots are assigned. Cells are placed under
            // ParentA and ParentB, and the same two materials are used for each side.
            if (GridA != null && GridB != null)
            {
                GenerateGrid(ParentA.transform, true, TeamAM1, TeamAM2);
                GenerateGrid(ParentB.transform, true, TeamAM1, TeamAM2);
            }


            // Outside sandbox mode the enemy grid is hidden and LevelManager spawns the selected
            // level.
            if (!GameManager.Instance.Sandbox && GridB != null)
            {
                GridB.SetActive(false);
            }
            Reference.HideBattlePanel(false);

            // Instantiate Level Which is currently selected
            if(!GameManager.Instance.Sandbox)
            {
                LevelManager.Instance.InstantiateLevel(); 
            }
        }
        else
        {
            StartBattleForMainMenu();
        }
    }
	
	void FixedUpdate ()
    {
        if (GameManager.Instance.BattleStarted)
        {
            // Units do their physics movement here, team A first and then team B, through
            // FixedUpdateMe instead of their own FixedUpdate.
            for (int i = 0; i < TeamACount; i++)
            {
                TeamA_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }

            for (int i = 0; i < TeamBCount; i++)
            {
                TeamB_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }
        }
    }

    #region Royal_Battle

    /// <summary>
    /// Only NPCTeams.TeamA counts as the player team; any other team value is filed under team B.
    /// </summary>
    public void AddToNPCList(NPCTeams Team , NPCBehaviour AI, Transform Self)
    {
        if (IsPlayerNPC(Team))
        {
            TeamA_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamA_NPC.Add(new NPCs(AI, Self));
            TeamACount++;
        }
        else
        {
            TeamB_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamB_NPC.Add(new NPCs(AI, Self));
            TeamBCount++;
        }
    }

    /// <summary>
    /// Matches entries by ID and removes the NPCStateManager at the same index before the NPCs
    /// entry, which keeps the parallel lists aligned and lowers the counter once per match.
    /// </summary>
    public void RemoveFromNPCList(NPCTeams Team, NPCBehaviour AI, Transform Self)
    {
        if (IsPlayerNPC(Team))
        {
            for (int i = 0; i < TeamA_NPC.Count; i++)
            {
                if (TeamA_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamA_NPCManager.Remove(TeamA_NPCManager[i]);
                    TeamA_NPC.Remove(TeamA_NPC[i]);
                    TeamACount--;
                }
            }
        }
        else
        {
            for (int i = 0; i < TeamB_NPC.Count; i++)
            {
                if (TeamB_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamB_NPCManager.Remove(TeamB_NPCManager[i]);
                    TeamB_NPC.Remove(TeamB_NPC[i]);
                    TeamBCount--;
                }
            }
        } 
    }

    /// <summary>
    /// The attacker's own team picks the lists: a team A attacker searches team B's units, and any
    /// other team searches team A's.
    /// </summary>
    public Transform FindNearestNPC(NPCTeams Team , Transform Attacker_T, NPCBehaviour Attacker_NPC, bool GetFromCurrentAttackers)
    {
        Vector3 currentPosition = Attacker_T.position;

        Transform Target;
        if (IsPlayerNPC(Team))
        {
            Target = SearchForTargetNPC(TeamA_NPC, TeamB_NPC, currentPosition, Attacker_NPC);
        }
        else
        {
            Target = SearchForTargetNPC(TeamB_NPC, TeamA_NPC, currentPosition, Attacker_NPC);
        }
        return Target;
    }

    /// <summary>
    /// The outer loop raises a cap on the target's current attacker count from 0 up to
    /// Attackers.Count. Each pass accepts any target nearer than the best so far whose count is
    /// within the cap. Because the best distance carries over between passes, the final result is
    /// the nearest target whose attacker count does not exceed Attackers.Count. Example: X is at
    /// squared distance 25 with 0 attackers and Y is at 9 with 2 attackers; pass 0 picks X, and
    /// pass 2 replaces it with Y.
    /// </summary>
    private Transform SearchForTargetNPC(List<NPCs> Attackers, List<NPCs> Targets_POI, Vector3 CurrentPos , NPCBehaviour Attacker_NPC)
    {
        Transform Target = null;
        float distance = Mathf.Infinity;

        for (int attackers = 0; attackers < Attackers.Count + 1; attackers++)
        {
            for (int pois = 0; pois < Targets_POI.Count; pois++)
            {
                if (Targets_POI[pois].AITransform != null)
                {
                    // Squared distance keeps the same ordering as real distance without a square
                    // root.
                    float temp = (Targets_POI[pois].AITransform.position - CurrentPos).sqrMagnitude;
                    NPCBehaviour Target_Init = Targets_POI[pois].AI;
                    if (temp < distance && GetAttackersCount(Target_Init) <= attackers && Target_Init != null)
                    {
                        // A melee weapon passes over an air unit and keeps scanning, so a farther
                        // ground unit can still be its target.
                        if ((Targets_POI[pois].AI.GetBehaviouType().Type == NPCTypes.AirWithContinueFire && Attacker_NPC.GetComponent<NPCWeapon>().Weapon == NPCWeapons.MELEE)
                            || (Targets_POI[pois].AI.GetBehaviouType().Type == NPCTypes.AirWithStaticFire && Attacker_NPC.GetComponent<NPCWeapon>().Weapon == NPCWeapons.MELEE))
                        {
                            continue;
                        }

                        // Every candidate accepted during the scan, not only the final one, is
                        // written to the attacker's TargetAI_B and TargetAI_T fields and passed to
                        // AssignAttacker. The last accepted candidate is what remains set.
                        distance = temp;
                        Target = Targets_POI[pois].AITransform;
                        Attacker_NPC.TargetAI_B = Target_Init;
                        Attacker_NPC.TargetAI_T = Targets_POI[pois].AITransform;
                        Attacker_NPC.AssignAttacker(Target, Target_Init);
                    }
                }
            }
        }

        return Target;
    }

    private int GetAttackersCount(NPCBehaviour TargetAI)
    {
        return TargetAI.CurrentAttackers;
    }

    public bool IsPlayerNPC(NPCTeams Team)
    {
        return Team.Equals(NPCTeams.TeamA);
    }

    /// <summary>
    /// Get Random Clips
    /// </summary>
    public AudioClip GetRandomClip()
    {
        // The int overload of Random.Range excludes its upper bound, so idx runs from 0 to Length
        // - 1.
        int idx = UnityEngine.Random.Range(0, MeleeClips.Length);

        return MeleeClips[idx];
    }

    #endregion

    #region Battle Controls

    public void StartBattle()
    {
        // The battle starts only if both teams have at least one NPCStateManager; otherwise the
        // info popup is scaled up instead.
        if (TeamA_NPCManager.Count != 0 && TeamB_NPCManager.Count != 0)
        {
            CurrentTeamA.text = TeamACount.ToString();
            CurrentTeamB.text = TeamBCount.ToString();

            for (int i = 0; i < TeamA_NPCManager.Count; i++)
            {
                TeamA_NPCManager[i].StartBattle();
            }

            for (int i = 0; i < TeamB_NPCManager.Count; i++)
            {
                TeamB_NPCManager[i].StartBattle();
            }
            // This flag opens the FixedUpdate movement loop above.
            GameManager.Instance.BattleStarted = true;

            NormalGameplay.Stop();
            FightGameplay.Play();


            GridA.SetActive(false);

            if (GridB != null)
            {
                GridB.SetActive(false);
            }

            Pause.SetActive(true);

            Reference.HideBattlePanel(true);

            // Control switches from the placement camera to the free battle camera, and the
            // placement UI group is made invisible and non-interactive.
            Cam.enabled = false;
            CamMove.enabled = true;

            /// Camera Init
            Cam.Group.alpha = 0;
            Cam.Group.interactable = false;
            Cam.Group.blocksRaycasts = false;

            // These snapshots are the baselines EndBattle uses to work out kills and losses.
            TeamATotal = TeamACount;
            TeamBTotal = TeamBCount;

            GameManager.Instance.isPlacing = false;

            HudSystem.SetActive(false);
        }
        else
        {
            info.ScaleUp(2);
        }
    }

    public void MoveOut()
    {
        info.MoveOut();
    }
    public void MoveIn()
    {
        info.MoveIn();
    }

    /// <summary>
    /// Unlike StartBattle, this has no team-size check and touches no UI or GameManager flags.
    /// </summary>
    public void StartBattleForMainMenu()
    {
        for (int i = 0; i < TeamA_NPCManager.Count; i++)
        {
            TeamA_NPCManager[i].StartBattle();
        }

        for (int i = 0; i < TeamB_NPCManager.Count; i++)
        {
            TeamB_NPCManager[i].StartBattle();
        }
    }
    /// <summary>
    /// Called after a unit dies; DeadNPC is that unit, and the action camera follows it.
    /// </summary>
    public void EndBattle(NPCBehaviour DeadNPC)
    {

        // The live counters are redrawn on every call, even when the battle has not ended.
        CurrentTeamA.text = TeamACount.ToString();
        CurrentTeamB.text = TeamBCount.ToString();

        if (GameManager.Instance.Sandbox)
        {
            // In sandbox mode the battle ends as soon as either side reaches zero. The win awards
            // 10 gems, saved to PlayerPrefs under the "fenshu" key, and the action camera follows
            // the dead unit.
            if(TeamACount == 0 || TeamBCount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.TaskComplete();
                SaveData.Instance.Gems += 10;
                PlayerPrefs.SetInt("fenshu", SaveData.Instance.Gems);
                ActivateActionCam(DeadNPC.transform);

                StartCoroutine(FadeActive(BattleCompleted, 1));


                CompleteGameTotalTeamA.text = TeamATotal.ToString();
                // A's kills equal B's losses: with TeamBTotal 8 and TeamBCount 3, both show 5. The
                // same symmetry applies to B's kills and A's losses below.
                CompleteGameKilledTeamA.text = (TeamBTotal - TeamBCount).ToString();
                CompleteGameDeadTeamA.text = (TeamATotal - TeamACount).ToString();

                CompleteGameTotalTeamB.text = TeamBTotal.ToString();
                CompleteGameKilledTeamB.text = (TeamATotal - TeamACount).ToString();
                CompleteGameDeadTeamB.text = (TeamBTotal - TeamBCount).ToString();

                // Within this branch one count is already zero, so the two are equal only when
                // both teams are wiped out at once.
                if (TeamACount == TeamBCount)
                {
                    print("DRAW");
                    SandBoxWinText.text = "平局";


                }
                else if (TeamACount == 0)
                {
                    print("TeamBWin");
                    SandBoxWinText.text = "B获胜";
                }
                else if (TeamBCount == 0)
                {
                    print("TEAmAwin");

                    SandBoxWinText.text = "A获胜";
                }
            }
        }
        else
        {
            // Team B being empty is checked first, so if both teams reach zero together the
            // campaign counts it as a win. The action camera is only used when the dead unit
            // belongs to the side that was wiped out.
            if (TeamBCount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.TaskComplete();
                if (DeadNPC.Team == NPCTeams.TeamB)
                {
                    ActivateActionCam(DeadNPC.transform);
                }
                StartCoroutine(FadeActive(BattleCompleted, 1));


                CompleteGameTotalTeamA.text = TeamATotal.ToString();
                CompleteGameKilledTeamA.text = (TeamBTotal - TeamBCount).ToString();
                CompleteGameDeadTeamA.text = (TeamATotal - TeamACount).ToString();

                CompleteGameTotalTeamB.text = TeamBTotal.ToString();
                CompleteGameKilledTeamB.text = (TeamATotal - TeamACount).ToString();
                CompleteGameDeadTeamB.text = (TeamBTotal - TeamBCount).ToString();

            }
            else if (TeamACount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.GameLoose(1);

                if (DeadNPC.Team == NPCTeams.TeamA)
                {
                    ActivateActionCam(DeadNPC.transform);
                }
                StartCoroutine(FadeActive(BattleLoose, 1));
                FailGameTotalTeamA.text = TeamATotal.ToString();
                FailGameKilledTeamA.text = (TeamBTotal - TeamBCount).ToString();
                FailGameDeadTeamA.text = (TeamATotal - TeamACount).ToString();

                FailGameTotalTeamB.text = TeamBTotal.ToString();
                FailGameKilledTeamB.text = (TeamATotal - TeamACount).ToString();
                FailGameDeadTeamB.text = (TeamBTotal - TeamBCount).ToString();
            }
        }
    }

    /// <summary>
    /// Does no fading: it waits `time` seconds and then activates the object.
    /// </summary>
    IEnumerator FadeActive(GameObject obj , float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(true);
    }

    /// <summary>
    /// The camera root is moved onto the target first, then the ActionCamera found in its children
    /// is told to follow it.
    /// </summary>
    public void ActivateActionCam(Transform Target)
    {
        camm.SetActive(true);

        camm.transform.position = Target.position;

        camm.GetComponentInChildren<ActionCamera>().SetTarget(Target);
    }

    #endregion

    #region FOR GENERATION OF GRID
    /// <summary>
    /// Builds a checkerboard of Cell copies in the parent's local space: rows step along x by
    /// CellOffset and columns step along z by CellOffsetZ. The column loop stops at Columns *
    /// CellOffset, not Columns * CellOffsetZ, so with Columns 4, CellOffset 2 and CellOffsetZ 1
    /// each row gets 8 cells. Both offsets must be positive, or the loops never end.
    /// </summary>
    private void GenerateGrid(Transform ParentObj , bool isPlayer , Material M1 , Material M2)
    {
        float currentWidth = 0;
        int rowIndex = 0;
        while (currentWidth < Rows * CellOffset)
        {
            float currentHeight = 0;
            int columnIndex = 0;
            while (currentHeight < Columns * CellOffset)
            {
                GameObject G = Instantiate(Cell, Vector3.zero, ParentObj.transform.rotation);

                G.tag = ParentObj.tag;
                // Odd row+column parity gets M1 and even parity gets M2, so neighbouring cells
                // always alternate.
                if (((rowIndex + columnIndex) & 1) == 1)
                {
                    //Odd
                    G.GetComponent<MeshRenderer>().material = M1;

                }
                else
                {
                    //Even
                    G.GetComponent<MeshRenderer>().material = M2;
                }


                G.transform.SetParent(ParentObj);
                G.transform.localPosition = new Vector3(currentWidth, 0, currentHeight);

                G.layer = ParentObj.gameObject.layer;

                G.tag = ParentObj.gameObject.tag;

                // In OnePlane placing mode the cells are still created but start hidden.
                if (NPCSpawner.Instance.Placing == NPCSpawner.PlacingType.OnePlane)
                {
                    G.SetActive(false);
                }


                currentHeight += CellOffsetZ;
                columnIndex++;
            }
            currentWidth += CellOffset;
            rowIndex++;
        }
    } 
    #endregion
}
