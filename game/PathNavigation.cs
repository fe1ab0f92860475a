/*
 * Moves a column of player units along path nodes taken from PathManager and manages which unit
 * sits in which slot. Initialize builds one empty slot transform per saved equipped unit name,
 * lines the slots up behind the starting node and attaches a pooled unit to each; it must run
 * before FixedUpdate. On each Play-mode physics step, MoveUnit walks every slot toward a point in
 * its node's PathTravelled list, and the lead slot also advances the shared current node.
 * ReplaceUnit walks units that are changing slots until they reach their new slot and are
 * reparented. SortUnits, ShiftUnitUp and SwapUnitT reassign units between slots, and StopAllUnits
 * and ResumeAllUnits pause and restore movement through UnitMoveSpeed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PathNavigation : MonoBehaviour {

    /// <summary>
    /// One slot in the column: the transform that travels the path, the unit riding on it, and its
    /// progress as a node plus an index into that node's PathTravelled list.
    /// </summary>
    [Serializable]
    public class PathNavAgent
    {
        public Transform transform;
        public BaseUnit unit;
        public Node CurrentNode;
        public Vector3 TargetPosition;
        public int PathIndex;
        /// <summary>
        /// Set once the slot is within 0.1 * MovementSpeed of TargetPosition (0.2 at the default
        /// 2); cleared in the same step when the next target is picked.
        /// </summary>
        public bool ReachedPos;
        public float fMoveSpeed;
        /// <summary>
        /// Copies every field except fMoveSpeed, which stays 0; ReplaceUnit moves such copies at
        /// MovementSpeed and does not read it.
        /// </summary>
        public PathNavAgent(PathNavAgent agent)
        {
        	transform = agent.transform;
            CurrentNode = agent.CurrentNode;
            TargetPosition = agent.TargetPosition;
            unit = agent.unit;
            PathIndex = agent.PathIndex;
            ReachedPos = agent.ReachedPos;
        }

        public PathNavAgent(Transform transform, Node CurrentNode, 
                            Vector3 TargetPosition, float _fMoveSpeed)
        {
            this.transform = transform;
            this.CurrentNode = CurrentNode;
            this.TargetPosition = TargetPosition;
            this.unit = null;
            PathIndex = 0;
            ReachedPos = false;
            fMoveSpeed = _fMoveSpeed;
        }
    }

    /// <summary>
    /// A unit walking on its own toward slot targetSlotIndex. originalSlotIndex is set to the slot
    /// just behind, so if SetReplaceAgent later retargets the unit further forward (for example,
    /// created for slot 3 and then moved to slot 2), the gap of 2 switches ReplaceUnit to
    /// ReplaceSpeedMulti.
    /// </summary>
    [Serializable]
    class ReplaceAgent {
    	public int targetSlotIndex;
        public int originalSlotIndex;
        public PathNavAgent navAgent; 

        public ReplaceAgent(int slotIndex, PathNavAgent navAgent) {
            this.targetSlotIndex = slotIndex;
            this.navAgent = navAgent;
            this.originalSlotIndex = slotIndex + 1;
        }
    }

    PathNavAgent[] navAgents;
    /// <summary>
    /// targetNode becomes null once the lead slot passes a node with no NextNode, which stops
    /// MoveUnit; currentNode then stays on the last node.
    /// </summary>
    Node currentNode, targetNode;
    GameManager gameManager;
    PathManager pathManager;

    public static PathNavigation instance;

    public float MovementSpeed = 2f;
    private float OrgUnitMoveSpeed = 2f;
    /// <summary>
    /// Global multiplier on slot movement in MoveUnit; 0 freezes the column and skips walk
    /// animations, and OrgUnitMoveSpeed holds the value to restore.
    /// </summary>
    private float UnitMoveSpeed = 1f;
    public float RotationSpeed = 10f;
    public float ReplaceSpeedMulti = 2f;

    List<ReplaceAgent> replaceAgent = new List<ReplaceAgent>();


    // Use this for initialization
    void Awake () {

        // Set in Awake so lookups through instance work before Initialize; a later PathNavigation
        // would replace it.
        instance = this;
	}

    public void Initialize()
    {
        gameManager = GameManager.instance;
        pathManager = PathManager.instance;

        currentNode = pathManager.CurrentNode;
        targetNode = currentNode;

        //Unit
        GameObject unitsRoot = new GameObject("Units");
        unitsRoot.transform.localEulerAngles = Vector3.zero;

        // Initialize expects this saved count to equal the number of non-empty names among the
        // five keys below, since each such name fills the next array entry.
        int nUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, 0);
        navAgents = new PathNavAgent[nUnitCount];

        int nIndex = 0;
        // Keys run from SAVE_KEY_EQUIPEDUNIT + 1 to + 5; empty names are skipped and nIndex packs
        // the rest together, so names in keys 1, 3 and 4 fill slots 0, 1 and 2.
        for (int i = 0; i < 5; ++i) {
            string strKey = GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1);

            string strName = PlayerPrefs.GetString(strKey, string.Empty);

            if(strName.Length > 0) {
                GameObject slot = new GameObject("Slot " + (nIndex + 1));

                navAgents[nIndex] = new PathNavAgent(slot.transform, targetNode, targetNode.PathPositions[0], MovementSpeed);
                // Slot 0 sits 0.1 units behind the node and each later slot sits UnitSpacing
                // behind the one before, all along world -Z; the root is placed on the node so the
                // final rotation pivots there.
                if (nIndex == 0) {
                    unitsRoot.transform.position = currentNode.transform.position;
                    navAgents[nIndex].transform.position = currentNode.transform.position - 0.1f * Vector3.forward;
                } else {
                    Vector3 slotPos = navAgents[nIndex - 1].transform.position;
                    slotPos -= gameManager.UnitSpacing * Vector3.forward;
                    navAgents[nIndex].transform.position = slotPos ;
                }

                Unit newUnit = null;

                newUnit = CreateUnitForUnitPool(strName, nIndex);

                if(newUnit != null) {
                    //HP..
                    newUnit.HP = newUnit.TotalHP;
                    newUnit.UpgradeLevel = 1;

                    // The unit's keptalive attribute is read as text: 1 forces MustBeKeptAlive on,
                    // -1 forces it off, other numbers keep the unit's value, and non-numeric text
                    // makes int.Parse throw.
                    int nKeptAlive = int.Parse(AutoXmlParser.Instance.getAttributeFind(newUnit.strUnitType, "index", newUnit.name, "keptalive"));
                    if (nKeptAlive == 1) {
                        newUnit.MustBeKeptAlive = true;
                    } else if (nKeptAlive == -1) {
                        newUnit.MustBeKeptAlive = false;
                    }
                    
                    newUnit.IsSellable = false;
                }

                navAgents[nIndex].transform.parent = unitsRoot.transform;

                nIndex++;
            }
        }
        // Turning the root toward NextNode swings the whole line so the slots trail behind the
        // direction of travel; the start node must have a NextNode.
        unitsRoot.transform.rotation = Quaternion.LookRotation(currentNode.NextNode.transform.position - currentNode.transform.position);
    }

    public PathNavAgent getNavAgents(int _index) {
        if(_index >= navAgents.Length) {
            return null;
        }
        return navAgents[_index];
    }

    public int getNavAgentsCount() {
        return navAgents.Length;
    }

    /// <summary>
    /// Reuses the object stored in GameData.unitPool under strName instead of instantiating one,
    /// puts it on slot index with the slot's pose, activates it and hooks its MaterialSwap to
    /// GameManager.onTactical; strName must be a pool key.
    /// </summary>
    public Unit CreateUnitForUnitPool(string strName, int index) {
        Unit newUnit = GameData.unitPool[strName].GetComponent<Unit>();
        newUnit.transform.parent = navAgents[index].transform;
        newUnit.transform.position = navAgents[index].transform.position;
        newUnit.transform.rotation = navAgents[index].transform.rotation;

        navAgents[index].unit = newUnit;
        newUnit.Initialize(true);
        newUnit.gameObject.SetActive(true);

        GameManager.instance.onTactical += newUnit.GetComponent<MaterialSwap>().SwapMaterial;

        return newUnit;
    }

    /// <summary>
    /// Instantiates a fresh copy of Resources/Unit/strName on slot index; unlike the pool version,
    /// it leaves the active state alone and does not join onTactical.
    /// </summary>
    public Unit CreateUnitForName(string strName, int index) {
        GameObject newUnitAsset = Resources.Load("Unit/" + strName) as GameObject;
        
        Unit newUnit = Instantiate(newUnitAsset.GetComponent<Unit>(),
                                     navAgents[index].transform.position,
                                     navAgents[index].transform.rotation);
            // Naming the copy strName drops the "(Clone)" suffix that Instantiate adds, keeping
            // the name usable as a data key like the keptalive lookup in Initialize.
            newUnit.name = strName;
        newUnit.transform.parent = navAgents[index].transform;

        navAgents[index].unit = newUnit;

        newUnit.Initialize(true);

        return newUnit;
    }

    public Unit CreateUnit(Unit newUnit, int index) {
        Unit createdUnit = Instantiate(newUnit,
                                     navAgents[index].transform.position,
                                     navAgents[index].transform.rotation);
        createdUnit.name = newUnit.name;
        createdUnit.transform.parent = navAgents[index].transform;

        navAgents[index].unit = createdUnit;

        createdUnit.Initialize(true);

        return createdUnit;
    }

    void FixedUpdate()
    {
        if (Global.currentMode != GameMode.Play) return;

        // MoveUnit is skipped while the lead slot transform has no child, but ReplaceUnit runs on
        // every Play step; navAgents must already exist here.
        if (navAgents[0].transform.childCount != 0)
            MoveUnit();

        ReplaceUnit();
    }

    void MoveEnemyUnit() {

    }

    void MoveUnit() {
        // A null targetNode means the path ran out, so no slot moves.
        if (targetNode == null)
            return;

        for (int x = 0; x < navAgents.Length; x++)
        {
            Transform newUnitT = navAgents[x].transform;

            float speedMulti = 1f;
            if(navAgents[x].unit != null) {
                speedMulti = ((Unit)navAgents[x].unit).speed;
                // A colliding unit freezes its slot for this step: no move, turn or arrival check.
                if (((Unit)navAgents[x].unit).bIsCollision) {
                    continue;
                }
            
                if (UnitMoveSpeed > 0)
                    ((Unit)navAgents[x].unit).GetComponent<UnitAni>().SetWalk();
            }

            float fDistance = Vector3.Distance(navAgents[x].TargetPosition, newUnitT.position);
            if (fDistance < 0.1f * MovementSpeed) {
                navAgents[x].ReachedPos = true;
            }

            if (fDistance > 0) {
                Quaternion targetRotation = Quaternion.LookRotation(navAgents[x].TargetPosition - newUnitT.position);
                // Turn rate is RotationSpeed * 10 degrees per second, which is 100 at the default.
                newUnitT.rotation = Quaternion.RotateTowards(newUnitT.rotation, targetRotation, 
                                                             RotationSpeed * Time.fixedDeltaTime * 10);
            }

            // Following slots keep their spacing by straight-line distance to the slot ahead:
            // below 3 they stop, from 3 to 4 they move at half speed, above 4 at double speed, and
            // at exactly 4 at normal speed. With MovementSpeed 2, a gap of 3.5 gives 1 and a gap
            // of 5 gives 4.
            if (x > 0)
            {
                float fDistanceAhead = Vector3.Distance(navAgents[x - 1].transform.position, navAgents[x].transform.position);

                if (fDistanceAhead < 3f) {
                    navAgents[x].fMoveSpeed = 0f;
                    if (navAgents[x].unit != null)
                        navAgents[x].unit.GetComponent<UnitAni>().SetIdle();
                }
                else if (fDistanceAhead < 4f) {
                    navAgents[x].fMoveSpeed = MovementSpeed * 0.5f;
                }
                else if (fDistanceAhead > 4f) {
                    navAgents[x].fMoveSpeed = MovementSpeed * 2f;
                }
                else {
                    navAgents[x].fMoveSpeed = MovementSpeed;
                }
            }
            else {
                // The lead slot stops while its unit reports IsBreaked; slot 0 must hold a unit
                // here.
                if (navAgents[x].unit.IsBreaked()) {
                    navAgents[x].fMoveSpeed = 0f;
                    navAgents[x].unit.GetComponent<UnitAni>().SetIdle();
                }
                else {
                    navAgents[x].fMoveSpeed = MovementSpeed;
                }
            }

            Vector3 targetDirection = (navAgents[x].TargetPosition - newUnitT.position).normalized;
            // Step length is fMoveSpeed * dt * unit speed * UnitMoveSpeed * 1.2, capped at the
            // remaining distance so the slot cannot pass its target; for example 2 * 0.02 * 1 * 1
            // * 1.2 = 0.048 units.
            if (UnitMoveSpeed > 0)
                newUnitT.Translate(targetDirection * Mathf.Min(fDistance, navAgents[x].fMoveSpeed * Time.fixedDeltaTime * speedMulti * UnitMoveSpeed * 1.2f), Space.World);
        }

        // When the lead slot reaches point 0 of its node, the shared node advances: it records
        // NextNode in NodeTravelled for trailing slots, is hidden unless IsLoop (in which case it
        // goes to PathManager.AddLoopNode), and its successor becomes current.
        if (navAgents[0].ReachedPos && navAgents[0].PathIndex == 0)
        {
            currentNode.NodeTravelled = currentNode.NextNode;
            if (!currentNode.IsLoop)
                currentNode.gameObject.SetActive(false);
            else
                pathManager.AddLoopNode(currentNode);

            targetNode = targetNode.NextNode;
            if (targetNode != null)
            {
                currentNode = targetNode;
                pathManager.CurrentNode = currentNode;
            }
        }

        // Each arrived slot aims at the next point of its node's PathTravelled, or, after the last
        // point, at point 0 of the node in NodeTravelled; with three points, arriving at index 2
        // moves the slot to index 0 of the next node.
        for (int x = 0; x < navAgents.Length; x++)
        {
            if (navAgents[x].ReachedPos)
            {
                navAgents[x].ReachedPos = false;
                
                if ((navAgents[x].CurrentNode.PathTravelled.Count) == navAgents[x].PathIndex + 1)
                {
                    if (x == 0)
                    {
                        // The lead slot first rebuilds the shared current node's PathTravelled
                        // from PathPositions, as UpdatePath does.
                        currentNode.PathTravelled = new List<Vector3>(currentNode.PathPositions);
                    }

                    // With no NodeTravelled yet, the slot stays on its node and restarts at point
                    // 0.
                    if (navAgents[x].CurrentNode.NodeTravelled != null)
                        navAgents[x].CurrentNode = navAgents[x].CurrentNode.NodeTravelled;

                    navAgents[x].TargetPosition = navAgents[x].CurrentNode.PathTravelled[navAgents[x].PathIndex = 0];
                }
                else
                {
                    navAgents[x].TargetPosition =
                        navAgents[x].CurrentNode.PathTravelled[++navAgents[x].PathIndex];
                }
            }
        }
    }

    void ReplaceUnit() {
        // Each entry walks toward its own path target, while its distance to the target slot sets
        // both the step cap and the hand-over.
        for(int i = 0; i < replaceAgent.Count; i++) {
            PathNavAgent thisUnit = replaceAgent[i].navAgent;

            Transform unitTrans = thisUnit.transform;

            // Destroyed Unity objects compare equal to null, so the entry for a destroyed unit is
            // dropped.
            if(unitTrans == null) {
                replaceAgent.Remove(replaceAgent[i]);
                continue;
            }

            float fDistance = Vector3.Distance(thisUnit.TargetPosition, unitTrans.position);
            if (fDistance < 0.1f * MovementSpeed) {
                thisUnit.ReachedPos = true;
            }

            float fTargetDistance = Vector3.Distance(navAgents[replaceAgent[i].targetSlotIndex].transform.position, 
                                                     unitTrans.position);

            // The speed multiplier is 1 while the lead slot has no child and ReplaceSpeedMulti
            // otherwise; a catch-up of two or more slots always uses ReplaceSpeedMulti.
            float replaceSpeedMulti = navAgents[0].transform.childCount == 0 ? 1f : ReplaceSpeedMulti;
            if (replaceAgent[i].originalSlotIndex - replaceAgent[i].targetSlotIndex >= 2) {
                replaceSpeedMulti = ReplaceSpeedMulti;
            }

            Quaternion targetRotation = Quaternion.LookRotation(thisUnit.TargetPosition - unitTrans.position);
            unitTrans.rotation = Quaternion.RotateTowards(unitTrans.rotation, targetRotation,
                                                        RotationSpeed * Time.fixedDeltaTime * 10 * replaceSpeedMulti);

            Vector3 targetDirection = (thisUnit.TargetPosition - unitTrans.position).normalized;
            // The step is capped by the distance to the target slot, not to TargetPosition; at the
            // defaults a step is 2 * 0.02 * 2 = 0.08 units.
            unitTrans.Translate(targetDirection * Mathf.Min(fTargetDistance,
                                    MovementSpeed * Time.fixedDeltaTime * replaceSpeedMulti), Space.World);

            // Hand-over happens when the slot is within one double-speed step (0.08 at the
            // defaults): the unit is parented to its target slot and is no longer moved here.
            if(Mathf.Min(fTargetDistance, MovementSpeed * Time.fixedDeltaTime * 2) == fTargetDistance) {
                replaceAgent[i].navAgent.transform.parent = navAgents[replaceAgent[i].targetSlotIndex].transform;
                replaceAgent.Remove(replaceAgent[i]);
                continue;
            }
        }

        for (int i = 0; i < replaceAgent.Count; i++) {
            PathNavAgent thisUnit = replaceAgent[i].navAgent;

            if (thisUnit.ReachedPos) {
                thisUnit.ReachedPos = false;

                if ((thisUnit.CurrentNode.PathTravelled.Count) == thisUnit.PathIndex + 1) {
                    if (thisUnit.CurrentNode.NodeTravelled != null)
                        thisUnit.CurrentNode = thisUnit.CurrentNode.NodeTravelled;

                    thisUnit.TargetPosition = thisUnit.CurrentNode.PathTravelled[thisUnit.PathIndex = 0];
                }
                else {
                    thisUnit.TargetPosition = thisUnit.CurrentNode.PathTravelled[++thisUnit.PathIndex];
                }
            }
        }
    }

    public void ShiftEnemyUnitUp(EnemyUnit unit) {
        
    }    

    /// <summary>
    /// Swaps the first dead unit with the first living one behind it,
    /// then puts the dead unit in the next empty slot. Only one dead unit is handled per call.
    /// </summary>
    public void SortUnits() {
        for (int i = 0; i < navAgents.Length; i++) {
            // Scanning stops at the first empty slot, so only the filled front of the column is
            // sorted.
            if(navAgents[i].unit == null) {
                break;
            }

            if(navAgents[i].unit.HP <= 0) {
                BaseUnit backUnit = null;

                for(int j = i + 1; j < navAgents.Length; j++) {
                    if (navAgents[j].unit == null) {
                        break;
                    }

                    if (navAgents[j].unit.HP > 0) {
                        backUnit = navAgents[i].unit;

                        navAgents[i].unit = navAgents[j].unit;
                        // Moved units keep their world position, are reparented with zero local
                        // rotation and get IsOffsetMove set.
                        navAgents[i].unit.transform.parent = navAgents[i].transform;
                        navAgents[i].unit.transform.localEulerAngles = Vector3.zero;
                        ((Unit)navAgents[i].unit).IsOffsetMove = true;

                        navAgents[j].unit = null;
                        break;
                    }
                }

                // The first empty slot after i is the one just vacated, since every slot in
                // between held a dead unit.
                if (backUnit != null) {
                    for (int j = i + 1; j < navAgents.Length; j++) {
                        if (navAgents[j].unit == null) {
                            navAgents[j].unit = backUnit;
                            navAgents[j].unit.transform.parent = navAgents[j].transform;
                            navAgents[j].unit.transform.localEulerAngles = Vector3.zero;
                            ((Unit)navAgents[j].unit).IsOffsetMove = true;

                            break;
                        }
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Moves unit to the back of the filled slots: each unit behind it shifts up one slot and unit
    /// fills the first empty slot after its old one, so A,B,C,D shifting B gives A,C,D,B. A unit
    /// found in no slot changes nothing.
    /// </summary>
    public void ShiftUnitUp(Unit unit) {
        for (int i = 0; i < navAgents.Length; i++) {
            if (navAgents[i].unit == unit) {
                BaseUnit backUnit = navAgents[i].unit;

                for (int j = i + 1; j < navAgents.Length; j++) {
                    if (navAgents[j].unit != null) {
                        navAgents[j - 1].unit = navAgents[j].unit;
                        navAgents[j - 1].unit.transform.parent = navAgents[j - 1].transform;
                        navAgents[j - 1].unit.transform.localEulerAngles = Vector3.zero;
                        ((Unit)navAgents[j - 1].unit).IsOffsetMove = true;

                        navAgents[j].unit = null;
                    }
                }

                for (int j = i + 1; j < navAgents.Length; j++) {
                    if (navAgents[j].unit == null) {
                        navAgents[j].unit = backUnit;
                        navAgents[j].unit.transform.parent = navAgents[j].transform;
                        navAgents[j].unit.transform.localEulerAngles = Vector3.zero;
                        ((Unit)navAgents[j].unit).IsOffsetMove = true;

                        break;
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Starts or retargets a unit's walk to slot nIndex. An entry whose transform is this unit's is
    /// retargeted; otherwise a copy of agent is queued with the unit itself as its transform and no
    /// unit set, so ReplaceUnit moves the unit along the path from agent's node and point.
    /// </summary>
    public void SetReplaceAgent(int nIndex, PathNavAgent agent) {
        ReplaceAgent replaceAgt = null;

        for (int i = 0; i < replaceAgent.Count; i++) {
            if(replaceAgent[i].navAgent.transform == agent.unit.transform) {
                replaceAgt = replaceAgent[i];
            }
        }
		
		if(replaceAgt == null) {
	        replaceAgt = new ReplaceAgent(nIndex, new PathNavAgent(agent));
	        replaceAgt.navAgent.transform = replaceAgt.navAgent.unit.transform;
	        replaceAgt.navAgent.unit = null;
	
	        replaceAgent.Add(replaceAgt);
		} else {
			replaceAgt.targetSlotIndex = nIndex;
		}
    }

    /// <summary>
    /// Replaces the current node's PathTravelled with a fresh copy of PathPositions; slots on that
    /// node pick their later points from the new list.
    /// </summary>
    public void UpdatePath()
    {
        currentNode.PathTravelled = new List<Vector3>(currentNode.PathPositions);
    }

    public int GetTotalUnits() {
        int nCount = 0;
        for (int i = 0; i < navAgents.Length; i++) {
            if(navAgents[i].unit != null && navAgents[i].unit.HP > 0) {
                nCount++;
            }
        }

        return nCount;
    }

    /// <summary>
    /// Before Initialize builds the slots, this method and the transform lookups below fall back to
    /// PathManager's current node transform.
    /// </summary>
    public Transform GetFirstSlotT() {
        if (navAgents == null) {
            return PathManager.instance.CurrentNode.transform;
        }

        return navAgents[0].transform;
    }

    /// <summary>
    /// Returns the first living unit from the front, or null when none is alive.
    /// </summary>
    public Transform GetFirstUnitT() {
        if (navAgents == null) {
            return PathManager.instance.CurrentNode.transform;
        }

        for (int i = 0; i < navAgents.Length; i++) {
            if(navAgents[i].unit == null) {
                continue;
            }

            if(navAgents[i].unit.HP <= 0) {
                continue;
            }

            return navAgents[i].unit.transform;
        }

        return null;
    }

    /// <summary>
    /// Returns unit's transform only when it holds a slot and is alive; otherwise returns null.
    /// </summary>
    public Transform GetUnitT(Unit unit) {
        if (navAgents == null) {
            return PathManager.instance.CurrentNode.transform;
        }

        for (int i = 0; i < navAgents.Length; i++) {
            if (navAgents[i].unit == null) {
                continue;
            }

            if (navAgents[i].unit.HP <= 0) {
                continue;
            }

            if(navAgents[i].unit == unit) {
                return navAgents[i].unit.transform;
            }
        }

        return null;
    }

    public Unit GetUnit(int index) {
        return (Unit)navAgents[index].unit;
    }

    public void SetUnit(int index, Unit unit) {
        navAgents[index].unit = unit;
    }

    public void ReverseUnit(Unit unit) {
    }

    /// <summary>
    /// Exchanges two slots' units along with each unit's world pose and parent, so each takes the
    /// other's place at once; replace entries moving either unit switch to the other. Both slots
    /// must hold units.
    /// </summary>
    public void SwapUnitT(int firstIndex, int secondIndex, bool verifyShield = true) {
        Unit firstUnit = (Unit)navAgents[firstIndex].unit;
        Unit secondUnit = (Unit)navAgents[secondIndex].unit;

        Vector3 fuPos = navAgents[firstIndex].unit.transform.position;
        Quaternion fuRot = navAgents[firstIndex].unit.transform.rotation;
        Transform fuParent = navAgents[firstIndex].unit.transform.parent;
        Transform fuT = firstUnit.transform;

        Vector3 suPos = navAgents[secondIndex].unit.transform.position;
        Quaternion suRot = navAgents[secondIndex].unit.transform.rotation;
        Transform suParent = navAgents[secondIndex].unit.transform.parent;
        Transform suT = secondUnit.transform;

        navAgents[firstIndex].unit = secondUnit;
        navAgents[secondIndex].unit = firstUnit;

        fuT.position = suPos;
        fuT.rotation = suRot;
        fuT.parent = suParent;

        suT.position = fuPos;
        suT.rotation = fuRot;
        suT.parent = fuParent;

        for(int i = 0; i < replaceAgent.Count; i++) {
            if(replaceAgent[i].navAgent.transform == fuT) {
                replaceAgent[i].navAgent.transform = suT;
            }
            else if (replaceAgent[i].navAgent.transform == suT) {
                replaceAgent[i].navAgent.transform = fuT;
            }
        }

        // Shields are set up again only when verifyShield is true and either unit is a shield unit
        // or has a shield; the camera refocuses in every case.
        if (verifyShield && (navAgents[firstIndex].unit.IsShieldUnit || navAgents[secondIndex].unit.IsShieldUnit ||
            navAgents[firstIndex].unit.HasShield || navAgents[secondIndex].unit.HasShield)) {
            gameManager.SetupShield();
        }

        gameManager.RefocusCameraOnUnit(false, null);
    }

    public int GetFirstIndex() {
        if (navAgents == null) {
            return 0;
        }

        return navAgents[0].PathIndex;
    }

    public List<int> GetShieldUnitIndex()
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < navAgents.Length; i++) {
            if (navAgents[i].unit != null && navAgents[i].unit.IsShieldUnit && navAgents[i].unit.isActiveAndEnabled) {
                indexes.Add(i);
            }
        }

        return indexes;
    }

    /// <summary>
    /// Units in slots whose index is a key get their shield turned on with the mapped value; every
    /// other filled slot gets it turned off with 0.
    /// </summary>
    public void ActivateShield(Dictionary<int, float> activeUnitIndex) {
        for (int i = 0; i < navAgents.Length; i++) {
            if(navAgents[i].unit != null) {
                if (activeUnitIndex.ContainsKey(i)) {
                    ((Unit)navAgents[i].unit).ActivateShield(true, activeUnitIndex[i]);
                }
                else {
                    ((Unit)navAgents[i].unit).ActivateShield(false, 0);
                }
            }
        }
    }

    public void StopAllUnitAni() {
        for (int i = 0; i < navAgents.Length; i++) {
            if (navAgents[i].unit != null && navAgents[i].unit.isActiveAndEnabled) {
                ((Unit)navAgents[i].unit).GetComponent<UnitAni>().SetIdle();
            }
        }
    }

    public void StopAllUnits() {
        // The guard keeps a repeated stop from saving 0 over OrgUnitMoveSpeed.
        if(UnitMoveSpeed > 0) {
            OrgUnitMoveSpeed = UnitMoveSpeed;
            UnitMoveSpeed = 0f;

            StopAllUnitAni();
        }
    }

    public void ResumeAllUnits() {
        // Acts only after a stop: restores the saved speed and sets living units walking.
        if (UnitMoveSpeed <= 0) {
            UnitMoveSpeed = OrgUnitMoveSpeed;
            for (int i = 0; i < navAgents.Length; i++) {
                if (navAgents[i].unit != null && navAgents[i].unit.HP > 0 && navAgents[i].unit) {
                    ((Unit)navAgents[i].unit).GetComponent<UnitAni>().SetWalk();
                }
            }
        }
    }

    /// <summary>
    /// Moves every slot's unit under the GameData object and hides it; each slot must hold a unit.
    /// </summary>
    public void ReleaseAllUnits() {
        for (int i = 0; i < navAgents.Length; i++) {
            BaseUnit unit = navAgents[i].unit;

            unit.transform.parent = GameData.Instance.transform;
            unit.gameObject.SetActive(false);
        }
    }
}
