/*
 * Lets the player place and remove units before a battle, either on a grid of cells or on a flat
 * plane, and keeps each team's cash and member-count labels in step. Each frame, Update raycasts
 * the mouse against Mask. A press turns into a placing or removal mode that lasts until release,
 * and each frame's hit goes to the per-cell or per-plane handler chosen by Placing. The placement
 * handlers check the sandbox or level limits, spawn the prefab GameManager currently holds, parent
 * it under the team's root, bump the team counter, call UpdateGUI and then
 * AssignCharacterProperties. The labels double as stored numbers: UpdateGUI parses them back on
 * every change, so they must keep the "current/max" and plain-integer forms that Start writes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class NPCSpawner : MonoBehaviour
{
    private enum UpdateGUIType { Increment, Decrement }
    public enum PlacingType { OnePlane, PerCell }
	public PlacingType Placing;
	private enum Team { TeamA, TeamB }

    /// <summary>
    /// Per-team counts of placed units whose character name is "Kamikaze". Cell placement refuses
    /// another one once a team's count reaches MeleeCapAmount.
    /// </summary>
    public int MeleePlacedA;
    public int MeleePlacedB;
    public int MeleeCapAmount;
    /// <summary>
    /// Set by the first instance to run Awake. Later instances leave it unchanged.
    /// </summary>
    public static NPCSpawner Instance { get; private set; }

    [Header("Team A Attributes")]
    public Transform TeamAObjects;
    /// <summary>
    /// Sandbox-only limit on team A units. It is compared against countA before each placement.
    /// </summary>
    public int sandboxNumberTeamA;
    private int countA; //set to 0
    public Text TeamA_Price;
    public Text TeamA_Members;
    public GameObject FullPanel;
    /// <summary>
    /// Added to the hit cell's position when spawning on a cell, so the unit stands relative to the
    /// cell's pivot rather than exactly on it.
    /// </summary>
    public Vector3 offset;

    [Header ("Team B Attributes")]
    public Transform TeamBObjects;   
    public int sandboxNumberTeamB;
    private int countB; //set to 0
    public Text TeamB_Price;
    public Text TeamB_Members;

    [Header ("Ignore Layer")]
    public LayerMask Mask;

    [Header("Levels Attributes")]
    public int[] LevelSpawnNumber;
    public int[] LevelCash;

    private bool CanAdd = true;
    private bool UsingUI = true;

    public GameObject SandboxModeTeamA;
    public GameObject SandboxModeTeamsTrack;
    public Text InstructionForSandBox;

    public Image AddRemoveButton;
    public Sprite Place;
    public Sprite Remove;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }


    /// <summary>
    /// Flips CanAdd and shows the matching sprite on AddRemoveButton: the Remove sprite while
    /// CanAdd is true, the Place sprite while it is false.
    /// </summary>
    public void ToggleAdd()
    {
        if (CanAdd)
        {
            AddRemoveButton.sprite = Place;
            CanAdd = false;
        }
        else
        {
            AddRemoveButton.sprite = Remove;
            CanAdd = true;
        }
    }
    /// <summary>
    /// UsingUI gates Update. While it is false, a mouse press starts neither placing nor removal.
    /// </summary>
    public void ToggleUI()
    {
        if (UsingUI)
        {
            UsingUI = false;
        }
        else
        {
            UsingUI = true;
        }
    }

    [Header("Attributes To Clear Screen While Placing")]
	public GameObject Specification;
	public GameObject InButton;
	public GameObject OutButton;
	public PopUpInfo Info;
	private UpdateGUIType UpdateType;

	// Use this for initialization
	void Start ()
    {
        // In sandbox mode both teams' labels are reset to zero cost and "0/limit". Otherwise the
        // team B labels are hidden, and team A gets the current level's cash and unit limit.
        if (GameManager.Instance.Sandbox)
        {
            SandboxModeTeamsTrack.SetActive(true);
            FullPanel.transform.SetParent(SandboxModeTeamA.transform);
            FullPanel.transform.localPosition = Vector3.zero;
            InstructionForSandBox.text = "沙盒模式";
			UpdateGUI(TeamA_Price, TeamA_Members, Team.TeamA);
			UpdateGUI(TeamB_Price, TeamB_Members, Team.TeamB);
        }
        else
        {
            TeamB_Price.gameObject.SetActive(false);
            TeamB_Members.gameObject.SetActive(false);
            // CurrentLevel must be at least 1 and within both level arrays, or this indexing
            // throws.
            UpdateGUI(TeamA_Price, TeamA_Members, LevelCash[GameManager.Instance.CurrentLevel - 1], LevelSpawnNumber[GameManager.Instance.CurrentLevel - 1]);
        }
    }

    /// <summary>
    /// Counts blocked Kamikaze placements. Each blocked call adds 0.01, so the pop-up fires after
    /// about fifteen consecutive blocked frames of holding, and the count restarts at 0.
    /// </summary>
    private float capWarningTime = 0;
    // Update is called once per frame
    void Update()
    {
        // Placement and removal are only possible before the battle starts.
        if (!GameManager.Instance.BattleStarted)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, Mask))
            {
                // A press on a cell chooses the mode from that cell's state: an empty cell starts
                // placing, an occupied one starts removal. This branch takes precedence over the
                // plane check below.
                if (Input.GetMouseButtonDown(0) && UsingUI && hit.collider.gameObject.GetComponent<CellInfo>())
				{
					if (!hit.collider.gameObject.GetComponent<CellInfo>().GetBoolOccupied())
						placing = true;
					else
						removal = true;
				}
				// On one plane a press on a unit removes it and a press anywhere else places.
				else if (Input.GetMouseButtonDown(0) && UsingUI && Placing == PlacingType.OnePlane)
				{
					removal = hit.collider.gameObject.layer == 10 || hit.collider.gameObject.layer == 11;
					placing = !removal;
				}
				
				if (Input.GetMouseButtonUp(0))
				{
					placing = false;
					removal = false;
				}

				// The mode flags persist while the button is held, so the handler runs every
				// frame. Dragging therefore fills or clears each cell passed over, and on a plane
				// it keeps spawning units until a limit stops it.
				if(placing)
				{
					if (Placing == PlacingType.PerCell) OnCellPlacing(hit); else OnPlanePlacing(hit);
				}

				if (removal)
				{
					if (Placing == PlacingType.PerCell) OnCellRemoval(hit); else OnPlaneRemoval(hit);
				}
            }
            // A release over nothing in Mask ends both modes too.
            else if (Input.GetMouseButtonUp(0))
            {
                placing = false;
                removal = false;
            }
        }
    }


	/// <summary>
	/// Press and drag state shared between Update and the handlers. Both flags are cleared on mouse
	/// release.
	/// </summary>
	private bool placing;
	private bool removal;
	void OnCellPlacing(RaycastHit hit)
	{
		// Team A cells only accept placement when the hit collider is not on layer 10 or 5 and the
		// cell is not already occupied.
		if (hit.collider.CompareTag("TeamA") && hit.collider.gameObject.layer != 10 && hit.collider.gameObject.layer != 5 && !hit.collider.gameObject.GetComponent<CellInfo>().GetBoolOccupied())
		{
			if (GameManager.Instance.Prefab_to_Instantiate != null)
			{
				// Runs before the limit checks, so the side panels are hidden even when the
				// placement is then refused.
				ClearScreen();

				if (GameManager.Instance.Sandbox)
				{
					if (countA >= sandboxNumberTeamA)
						return;
				}
				else
				{
					// In level mode the cash label is the budget. For example, with "40" showing,
					// a unit priced at 50 is refused, and so is any unit once the label reads 0 or
					// less.
					if (countA >= LevelSpawnNumber[GameManager.Instance.CurrentLevel - 1] || int.Parse(TeamA_Price.text) <= 0 || int.Parse(TeamA_Price.text) < GameManager.Instance.PriceOfObjectToInstantiate)
						return;
				}

				GameManager.Instance.isPlacing = true;

				// Only a Kamikaze selection is limited. Any other character passes this check
				// whatever the melee counters hold.
				if (MeleePlacedA < MeleeCapAmount || GameMeta.GetCharacterMeta(GameManager.Instance.characterId, GameManager.Instance.UpgradeId).CharacterName != "Kamikaze")
				{
					capWarningTime = 0;
                    GameObject Obj = Instantiate(GameManager.Instance.Prefab_to_Instantiate, hit.transform.position + offset, Quaternion.Euler(new Vector3(0, -180, 0)));
                    // If the spawned prefab has no NPCBehaviour, the error is printed and
                    // rethrown. The method then stops before the cell is marked occupied or any
                    // counter changes.
                    try
                    {
                        Obj.GetComponent<NPCBehaviour>().Team = NPCTeams.TeamA;

                    }
                    catch (System.Exception e)
                    {
                        System.Console.WriteLine(e);
                        throw;
                    }

                    // Marking the cell occupied and storing the unit lets a later press on the
                    // cell start removal, and lets OnCellRemoval find the unit to destroy.
                    hit.collider.gameObject.GetComponent<CellInfo>().SetBoolOccupied(true);
                    hit.collider.gameObject.GetComponent<CellInfo>().SetObjectOccupied(Obj);

                    Obj.transform.SetParent(TeamAObjects);
                    // Air units are lifted 8 units higher and have gravity turned off, so they
                    // stay at that height instead of falling onto the grid.
                    if (Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithContinueFire || Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithStaticFire)
                    {
                        Obj.transform.position = new Vector3(Obj.transform.position.x, Obj.transform.position.y + 8, Obj.transform.position.z);
                        Obj.GetComponent<Rigidbody>().useGravity = false;
                    }

                    countA++;
                    if (GameManager.Instance.MetaOfPlayer.CharacterName == "Kamikaze") MeleePlacedA++;
                    if (GameManager.Instance.Sandbox)
                    {
                        // In sandbox mode, placing adds the unit's price to a running total. In
                        // level mode, Decrement spends it from the remaining cash.
                        UpdateGUI(TeamA_Price, TeamA_Members, GameManager.Instance.MetaOfPlayer, UpdateGUIType.Increment, GameManager.Instance.Sandbox);
                    }
                    else
                    {
                        UpdateGUI(TeamA_Price, TeamA_Members, GameManager.Instance.MetaOfPlayer, UpdateGUIType.Decrement, GameManager.Instance.Sandbox);
                    }

                    AssignCharacterProperties(Obj, NPCTeams.TeamA);
                }
				else
                {
                    capWarningTime += 0.01f;
                    if (capWarningTime >= 0.15f)
                    {
                        Info.ScaleUp(2f);
                        capWarningTime = 0;
                    }
                }

            }
			else
            {
                Debug.LogError("No Prefab Found in Meta");
                Debug.Break();
            }
		}
		else if (hit.collider.CompareTag("TeamB") && hit.collider.gameObject.layer != 11 && hit.collider.gameObject.layer != 5 && !hit.collider.gameObject.GetComponent<CellInfo>().GetBoolOccupied())
		{
			// Team B cells take units only in sandbox mode. Outside sandbox, or without a prefab,
			// the else branch logs and pauses the editor through Debug.Break.
			if (GameManager.Instance.Prefab_to_Instantiate != null && GameManager.Instance.Sandbox)
			{
				ClearScreen();
				if (countB >= sandboxNumberTeamB)
					return;

				GameManager.Instance.isPlacing = true;
				if (MeleePlacedB < MeleeCapAmount || GameMeta.GetCharacterMeta(GameManager.Instance.characterId, GameManager.Instance.UpgradeId).CharacterName != "Kamikaze")
				{
                    capWarningTime = 0;
                    // Team B units spawn with no rotation, while team A units are turned by -180
                    // degrees around Y so that the two sides face each other.
                    GameObject Obj = Instantiate(GameManager.Instance.Prefab_to_Instantiate, hit.transform.position + offset, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
                    Obj.GetComponent<NPCBehaviour>().Team = NPCTeams.TeamB;

                    hit.collider.gameObject.GetComponent<CellInfo>().SetBoolOccupied(true);
                    hit.collider.gameObject.GetComponent<CellInfo>().SetObjectOccupied(Obj);

                    Obj.transform.SetParent(TeamBObjects);
                    if (Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithContinueFire || Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithStaticFire)
                    {
                        Obj.transform.position = new Vector3(Obj.transform.position.x, Obj.transform.position.y + 8, Obj.transform.position.z);
                        Obj.GetComponent<Rigidbody>().useGravity = false;
                    }

                    countB++;
                    if (GameManager.Instance.MetaOfPlayer.CharacterName == "Kamikaze") MeleePlacedB++;
                    UpdateGUI(TeamB_Price, TeamB_Members, GameManager.Instance.MetaOfPlayer, UpdateGUIType.Increment, GameManager.Instance.Sandbox);

                    AssignCharacterProperties(Obj, NPCTeams.TeamB);
                }
				else
                {
                    capWarningTime += 0.01f;
                    if (capWarningTime >= 0.15f)
                    {
                        Info.ScaleUp(2f);
                        capWarningTime = 0;
                    }
                }
            }
			else
            {
                Debug.LogError("No Prefab Found in Meta");
                Debug.Break();
            }
        }
    }

	void OnCellRemoval(RaycastHit hit)
	{
		if (GameManager.Instance.Sandbox)
		{
			if (hit.collider.gameObject.tag == "TeamA")
			{
				// The refund is looked up from the removed unit's own CharacterId and UpgradeId
				// rather than the current selection, so it matches what was actually spent. It is
				// read before RemoveNPC.
				CellInfo cellInfo = hit.collider.gameObject.GetComponent<CellInfo>();
				if (cellInfo.GetObjectOccupied() != null)
				{
					countA--;
					NPCBehaviour behaviour = cellInfo.GetObjectOccupied().GetComponent<NPCBehaviour>();
					CharacterMeta meta = GameMeta.GetCharacterMeta(behaviour.CharacterId, behaviour.UpgradeId);
					UpdateGUI(TeamA_Price, TeamA_Members, meta, UpdateGUIType.Decrement, GameManager.Instance.Sandbox);
					if (meta.CharacterName == "Kamikaze") MeleePlacedA--;
					behaviour.RemoveNPC();
					// Clearing both cell fields makes the cell accept a new unit on the next
					// press.
					cellInfo.SetBoolOccupied(false);
					cellInfo.SetObjectOccupied(null);
				}
			}
			else if (hit.collider.gameObject.tag == "TeamB")
			{
				CellInfo cellInfo = hit.collider.gameObject.GetComponent<CellInfo>();
				if (cellInfo.GetObjectOccupied() != null)
				{
					countB--;
					NPCBehaviour behaviour = cellInfo.GetObjectOccupied().GetComponent<NPCBehaviour>();
					CharacterMeta meta = GameMeta.GetCharacterMeta(behaviour.CharacterId, behaviour.UpgradeId);
					UpdateGUI(TeamB_Price, TeamB_Members, meta, UpdateGUIType.Decrement, GameManager.Instance.Sandbox);
					if (meta.CharacterName == "Kamikaze") MeleePlacedB--;
					behaviour.RemoveNPC();
					cellInfo.SetBoolOccupied(false);
					cellInfo.SetObjectOccupied(null);
				}
			}
		}
		else
		{
			// Outside sandbox mode, only team A units can be removed. Increment returns the unit's
			// price to the cash label and lowers the member count by one.
			if (hit.collider.gameObject.tag == "TeamA")
			{
				CellInfo cellInfo = hit.collider.gameObject.GetComponent<CellInfo>();
				if (cellInfo.GetObjectOccupied() != null)
                {
					countA--;
					NPCBehaviour behaviour = cellInfo.GetObjectOccupied().GetComponent<NPCBehaviour>();
					CharacterMeta meta = GameMeta.GetCharacterMeta(behaviour.CharacterId, behaviour.UpgradeId);
					UpdateGUI(TeamA_Price, TeamA_Members, meta, UpdateGUIType.Increment, GameManager.Instance.Sandbox);
					if (meta.CharacterName == "Kamikaze") MeleePlacedA--;
					behaviour.RemoveNPC();
					cellInfo.SetBoolOccupied(false);
					cellInfo.SetObjectOccupied(null);
				}
			}
		}
	}

	/// <summary>
	/// Plane placement spawns at the exact hit point and checks neither occupancy nor the Kamikaze
	/// limit. Only the team counts and, in level mode, cash limit how many units a held press
	/// creates.
	/// </summary>
	void OnPlanePlacing(RaycastHit hit)
	{
		if (hit.collider.CompareTag("TeamA") && hit.collider.gameObject.layer != 10 && hit.collider.gameObject.layer != 5)
		{
			if (GameManager.Instance.Prefab_to_Instantiate != null)
			{
				ClearScreen();

				if (GameManager.Instance.Sandbox)
				{
					if (countA >= sandboxNumberTeamA)
						return;
				}
				else
				{
					if (countA >= LevelSpawnNumber[GameManager.Instance.CurrentLevel - 1] || int.Parse(TeamA_Price.text) <= 0 || int.Parse(TeamA_Price.text) < GameManager.Instance.PriceOfObjectToInstantiate)
						return;
				}

				GameManager.Instance.isPlacing = true;
				GameObject Obj = Instantiate(GameManager.Instance.Prefab_to_Instantiate, hit.point, Quaternion.Euler(new Vector3(0, -180, 0)));
				Obj.transform.SetParent(TeamAObjects);
				// The spawned unit is raised 1.5 units above the hit point. Air units then get a
				// further 8 units, ending 9.5 above it.
				Obj.transform.position = new Vector3(Obj.transform.position.x, Obj.transform.position.y + 1.5f, Obj.transform.position.z);
				if (Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithContinueFire || Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithStaticFire)
				{
					Obj.transform.position = new Vector3(Obj.transform.position.x, Obj.transform.position.y + 8, Obj.transform.position.z);
					Obj.GetComponent<Rigidbody>().useGravity = false;
				}
				countA++;
				if (GameManager.Instance.Sandbox)
				{
					UpdateGUI(TeamA_Price, TeamA_Members, GameManager.Instance.MetaOfPlayer, UpdateGUIType.Increment, GameManager.Instance.Sandbox);
				}
				else
				{
					UpdateGUI(TeamA_Price, TeamA_Members, GameManager.Instance.MetaOfPlayer, UpdateGUIType.Decrement, GameManager.Instance.Sandbox);
				}
				Obj.GetComponent<NPCBehaviour>().Team = NPCTeams.TeamA;
				if (Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithContinueFire) { }
				AssignCharacterProperties(Obj, NPCTeams.TeamA);
			}
			else
			{
				Debug.LogError("No Prefab Found in Meta");
				Debug.Break();
			}
		}
		else if (hit.collider.CompareTag("TeamB") && hit.collider.gameObject.layer != 11 && hit.collider.gameObject.layer != 5)
		{
			if (GameManager.Instance.Prefab_to_Instantiate != null && GameManager.Instance.Sandbox)
			{
				ClearScreen();
				if (countB >= sandboxNumberTeamB)
					return;

				GameManager.Instance.isPlacing = true;
				GameObject Obj = Instantiate(GameManager.Instance.Prefab_to_Instantiate, hit.point, Quaternion.Euler(new Vector3(0f, 0f, 0f)));

                Obj.transform.SetParent(TeamBObjects);
				Obj.transform.position = new Vector3(Obj.transform.position.x, Obj.transform.position.y + 1.5f, Obj.transform.position.z);
				if (Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithContinueFire || Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithStaticFire)
				{
					Obj.transform.position = new Vector3(Obj.transform.position.x, Obj.transform.position.y + 8, Obj.transform.position.z);
					Obj.GetComponent<Rigidbody>().useGravity = false;
				}
				countB++;
				UpdateGUI(TeamB_Price, TeamB_Members, GameManager.Instance.MetaOfPlayer, UpdateGUIType.Increment, GameManager.Instance.Sandbox);
				Obj.GetComponent<NPCBehaviour>().Team = NPCTeams.TeamB;
				AssignCharacterProperties(Obj, NPCTeams.TeamB);
			}
			else
			{
				Debug.LogError("No Prefab Found in Meta");
				Debug.Break();
			}
		}
	}

	/// <summary>
	/// This is removal on a plane. The hit collider's layer tells which team the unit belongs to,
	/// and the refund uses the removed unit's own meta, as OnCellRemoval does.
	/// </summary>
	void OnPlaneRemoval(RaycastHit hit)
	{
		// The unit is taken from hit.transform, which is the rigidbody's object when the collider
		// has one. The team label to update follows the collider's layer.
		NPCBehaviour behaviour = hit.transform.gameObject.GetComponent<NPCBehaviour>();
		if (GameManager.Instance.Sandbox)
		{
			if (hit.collider.gameObject.layer == 10)
			{
				countA--;
				UpdateGUI(TeamA_Price, TeamA_Members, GameMeta.GetCharacterMeta(behaviour.CharacterId, behaviour.UpgradeId), UpdateGUIType.Decrement, GameManager.Instance.Sandbox);
				hit.transform.gameObject.GetComponent<NPCBehaviour>().RemoveNPC();
			}
			else if (hit.collider.gameObject.layer == 11)
			{
				countB--;
				UpdateGUI(TeamB_Price, TeamB_Members, GameMeta.GetCharacterMeta(behaviour.CharacterId, behaviour.UpgradeId), UpdateGUIType.Decrement, GameManager.Instance.Sandbox);
				hit.transform.gameObject.GetComponent<NPCBehaviour>().RemoveNPC();
			}
		}
		else
		{
			if (hit.collider.gameObject.layer == 10)
			{
				countA--;
				UpdateGUI(TeamA_Price, TeamA_Members, GameMeta.GetCharacterMeta(behaviour.CharacterId, behaviour.UpgradeId), UpdateGUIType.Increment, GameManager.Instance.Sandbox);
				hit.transform.gameObject.GetComponent<NPCBehaviour>().RemoveNPC();
			}
		}
	}

	/// <summary>
	/// Hides the specification panel and the In button, shows the Out button and tells NPCManager's
	/// info panel to move out, clearing the view while units are placed.
	/// </summary>
	void ClearScreen()
	{
		NPCManager.Instance.info.MoveOut();

		Specification.SetActive(false);
		InButton.SetActive(false);
		OutButton.SetActive(true);
	}

    void AssignCharacterProperties(GameObject Character, NPCTeams TeamFunc)
    {
        AttributesSetter attriGiver = Character.GetComponent<AttributesSetter>();
        Character.name = GameManager.Instance.MetaOfPlayer.CharacterName;
        // Health becomes 2.5 times the base value: a base of 100 gives 100 + 150 = 250. The other
        // stats are copied unchanged from the current selection's meta.
        attriGiver.att.Health = GameManager.Instance.MetaOfPlayer.CharacterAttributes.Health + (GameManager.Instance.MetaOfPlayer.CharacterAttributes.Health * 1.5f);
        attriGiver.att.AttackRange = GameManager.Instance.MetaOfPlayer.CharacterAttributes.AttackRange;
        attriGiver.att.AttackDelay = GameManager.Instance.MetaOfPlayer.CharacterAttributes.AttackDelay;
        attriGiver.att.Damage = GameManager.Instance.MetaOfPlayer.CharacterAttributes.Damage;
        attriGiver.characterID = GameManager.Instance.characterId;
        attriGiver.upgradeID = GameManager.Instance.UpgradeId;
        attriGiver.Team = TeamFunc;
        attriGiver.att.MoveTorque = GameManager.Instance.MetaOfPlayer.CharacterAttributes.Speed;
        // Called after every field is set, so OverwriteAttributes sees the final values for this
        // team.
        attriGiver.OverwriteAttributes();
    }


    /// <summary>
    /// In sandbox mode, reaching either team's limit clears CanAdd. Nothing in this method sets it
    /// back to true.
    /// </summary>
    void CheckCount()
	{
		if (GameManager.Instance.Sandbox)
		{
			if (countA >= sandboxNumberTeamA)
			{
				CanAdd = false;
			}
			else if (countB >= sandboxNumberTeamB)
			{

				CanAdd = false;
			}
		}
	}

	////-------------------------------------Update Number in GUI
	void UpdateGUI(Text Price, Text TeamMembers, CharacterMeta MetaOfPlayer, UpdateGUIType GUIType, bool SandboxMode)
	{
		// Splitting "3/10" on runs of non-digits gives ["3", "10"]. The text must start with a
		// digit and contain a second number, or the parses below throw.
		string[] val = Regex.Split(TeamMembers.text, @"\D+");

		int Max = int.Parse(val[1]);
		int Current = int.Parse(val[0]);
		int Cost = int.Parse(Price.text);

		// Outside sandbox mode, the member count moves against the cash. Starting at "100" and
		// "0/5", a Decrement for a unit priced at 30 gives "70" and "1/5", and an Increment refund
		// restores "100" and "0/5".
		if (SandboxMode)
		{
			if (GUIType == UpdateGUIType.Increment)
			{
				// Appending string.Empty turns the integer sum into the label text.
				Price.text = (Cost + MetaOfPlayer.CharacterAttributes.CoinsPrice) + string.Empty;
				TeamMembers.text = (Current + 1) + "/" + Max;
			}
			else if (GUIType == UpdateGUIType.Decrement)
			{
				Price.text = (Cost - MetaOfPlayer.CharacterAttributes.CoinsPrice) + string.Empty;
				TeamMembers.text = (Current - 1) + "/" + Max;
			}
		}
		else
		{
			if (GUIType == UpdateGUIType.Increment)
			{
				Price.text = (Cost + MetaOfPlayer.CharacterAttributes.CoinsPrice) + string.Empty;
				TeamMembers.text = (Current - 1) + "/" + Max;
			}
			else if (GUIType == UpdateGUIType.Decrement)
			{
				Price.text = (Cost - MetaOfPlayer.CharacterAttributes.CoinsPrice) + string.Empty;
				TeamMembers.text = (Current + 1) + "/" + Max;
			}
		}
	}
	
    /// <summary>
    /// Parses the labels even though it discards the numbers, so malformed text still throws here.
    /// It only changes anything in sandbox mode, resetting cost to 0 and members to "0/limit" for
    /// the given team.
    /// </summary>
    void UpdateGUI(Text Price, Text TeamMembers, Team team)
	{
		string[] val = Regex.Split(TeamMembers.text, @"\D+");

		int Max = int.Parse(val[1]);
		int Current = int.Parse(val[0]);
		int Cost = int.Parse(Price.text);

		if (GameManager.Instance.Sandbox)
		{
			Price.text = 0 + string.Empty;
            if (team == Team.TeamA)
				TeamMembers.text = 0 + "/" + sandboxNumberTeamA;
			else if (team == Team.TeamB)
				TeamMembers.text = 0 + "/" + sandboxNumberTeamB;
		}
	}
	
	/// <summary>
	/// Writes the level's starting cash and "0/limit". The existing labels must already be in the
	/// parseable "n/m" and integer forms, because they are parsed first.
	/// </summary>
	void UpdateGUI(Text Price, Text TeamMembers, int totalAmount, int totalTeam)
	{
		string[] val = Regex.Split(TeamMembers.text, @"\D+");

		int Max = int.Parse(val[1]);
		int Current = int.Parse(val[0]);
		int Cost = int.Parse(Price.text);

		Price.text = totalAmount + string.Empty;
		TeamMembers.text = 0 + "/" + totalTeam;
	}
    //------------------------------------- Update Number in GUI
}
