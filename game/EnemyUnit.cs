/*
 * Drives a hostile unit that loads its stats and drop reward from the mob XML table on Start, then
 * roams or chases on each physics step. FixedUpdate walks the unit around its romingNodes in a
 * loop until lastTargetObj is set, and then steers it toward the roaming node nearest that target.
 * A raycast along the last movement, or contact with the Unit layer, freezes it for a second at a
 * time through bIsCollision and ReleaseCollision. Shield visuals follow the SP setter and
 * ActivateShield, and a MustBeDestroyed unit adds to the level's destroy counter on Start and
 * removes itself when ApplyDamage kills it.
 */
using UnityEngine;
using System.Globalization;

public class EnemyUnit : BaseUnit
{

	/// <summary>
	/// Start can also switch this on from the mob table's destroyed column, but the table never
	/// switches it off.
	/// </summary>
	[Tooltip("Used for escort objective")]
	public bool MustBeDestroyed;

	/// <summary>
	/// Pooled shield effect parented to this unit. It is null whenever no effect is shown, and the
	/// SP setter and ActivateShield check that before spawning another.
	/// </summary>
	private Transform ShieldEffect;
	public float speed = 1.0f;
	/// <summary>
	/// Waypoints are walked in order and wrap around, and roaming needs at least two of them. Start
	/// reparents them so they stay put while the unit moves.
	/// </summary>
	public Node[] romingNodes;
	/// <summary>
	/// Index of the waypoint being walked to; it advances only on arrival.
	/// </summary>
	private int targetRomingNodeIndex = 0;
	public Node chaseTargetNode;
	/// <summary>
	/// Set by a blocked raycast or by a Unit-layer collision. While it is true, FixedUpdate does
	/// nothing until ReleaseCollision clears it.
	/// </summary>
	private bool bIsCollision = false;
	public bool IsSellable = true;
	/// <summary>
	/// Position at the previous IsMoveCollision call; its difference from the current position
	/// gives the ray direction.
	/// </summary>
	public Vector3 oldPos = Vector3.zero;
	/// <summary>
	/// Point ahead of the turret; the vector from turret to this point is the facing that Aiming
	/// uses.
	/// </summary>
	public Transform fowardObj;

	public override float SP
	{
		get { return CurrentSP; }
		// Besides storing the value, keeps the shield effect in step: at zero or below it is
		// removed, and above zero one is spawned if HasShield is set and none exists.
		set
		{
			SetSP(value);
			if (value <= 0)
				DespawnShield();
			else if (HasShield && ShieldEffect == null)
				ShieldEffect = PoolManager.instance.Spawn(GameManager.instance.ShieldEfect, transform.position, Quaternion.identity, transform);
		}
	}
	/// <summary>
	/// Shared by every EnemyUnit and looked up once by object name. Its MovementSpeed scales both
	/// roaming and chasing.
	/// </summary>
	static PathNavigation pathNavigation = null;
	protected override void Start()
	{
		if(pathNavigation == null)
		{
			pathNavigation = GameObject.Find("Path Manager").GetComponent<PathNavigation>();
		}
		base.Start();
		base.Initialize(true);

		// The mob key is the object name after the first ']', trimmed. With no ']', IndexOf
		// returns -1 and the whole name is used.
		string _mobIndex = gameObject.name.Substring(gameObject.name.IndexOf("]") + 1);
		_mobIndex = _mobIndex.Trim();

		HP = TotalHP = int.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "totalhp"));
		// Floats are parsed with the invariant culture, so a value like 1.5 reads the same under
		// any device locale; the int columns use the current culture.
		Damage = float.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "damage"), CultureInfo.InvariantCulture);
		Defence = float.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "defense"), CultureInfo.InvariantCulture);
		AttackRange = float.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "attackrange"), CultureInfo.InvariantCulture);
		FireRate = float.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "firerate"), CultureInfo.InvariantCulture);
		TotalAmmo = int.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "totalammo"));
		currentAmmo = TotalAmmo;
		speed = float.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "speed"), CultureInfo.InvariantCulture);
		int _reqReloading = int.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "requirereloading"));
		if (_reqReloading == 1)
		{
			RequireReloading = true;
		}
		else
		{
			RequireReloading = false;
		}
		ReloadDuration = float.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "reloadduration"), CultureInfo.InvariantCulture);
		int _mustDestroy = int.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "destroyed"));
		if (_mustDestroy == 1 && !MustBeDestroyed)
		{
			MustBeDestroyed = true;
		}

		// This increment is undone in ApplyDamage when the unit dies, so the two must stay paired.
		if (MustBeDestroyed && gameManager.LevelObjective == Objective.Destroy)
		{
			gameManager.TotalObjectsToDestroy++;
			UIManager.instance.CreateIndicator(transform, Color.red);
		}

		foreach (Node node in romingNodes)
		{
			if (node != null)
			{
				// Moving the waypoints to the unit's own parent detaches them from this transform,
				// so they no longer travel with the unit.
				node.transform.parent = transform.parent;
			}
		}

		gameObject.GetComponent<UnitAni>().SetIdle();
		GoldReward = 0;
		DiaReward = 0;
		FuelReward = 0;
		// All three rewards start at zero and at most one is set. An unmatched dropelement leaves
		// the unit without a reward.
		string dropElement = AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "dropelement");
		switch (dropElement)
		{
			case "gold":
				GoldReward = int.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "dropsize"));
				break;
			case "fuel":
				FuelReward = int.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "dropsize"));
				break;
			case "diamond":
				DiaReward = int.Parse(AutoXmlParser.Instance.getAttributeFind("mob", "index", _mobIndex, "dropsize"));
				break;
			default:
				//nothing
				break;
		}

	}

	void FixedUpdate()
	{
		//YN : freeze if unit is colliding
		if (bIsCollision)
		{
			return;
		}
		if(Global.currentMode == GameMode.Tactic)
		{
			return;
		}
		// IsMoveCollision also updates oldPos, and the early returns above skip it, so steps that
		// are frozen or in Tactic mode don't advance oldPos here.
		if (IsMoveCollision())
		{
			return;
		}
		// Stun takes precedence over both roaming and chasing; the unit only plays its idle
		// animation.
		if (stunAmount > 0f)
		{
			GetComponent<UnitAni>().SetIdle();
		}
		else if (lastTargetObj == null && romingNodes.Length >= 2)
		{
			Node targetNode = romingNodes[targetRomingNodeIndex];
			
			// A null entry at the current index leaves the unit standing, since the index advances
			// only on arrival.
			if (targetNode != null)
			{
				float moveSpeed = pathNavigation.MovementSpeed;
				Transform _transform = transform;
				float elementSpeed = this.speed;

				float dist = Vector3.Distance(targetNode.transform.position, _transform.position);
				// The arrival radius grows with MovementSpeed: at 2 it is 0.2 units. On arrival
				// the index wraps to 0 after the last node, and the unit does not move in that
				// step.
				if (dist < 0.1f * moveSpeed)
				{
					targetRomingNodeIndex++;
					if (targetRomingNodeIndex >= romingNodes.Length)
					{
						targetRomingNodeIndex = 0;
					}
					targetNode = romingNodes[targetRomingNodeIndex];
				}
				else
				{
					Quaternion rotation = Quaternion.LookRotation(targetNode.transform.position - _transform.position);
					// Turn per step is MovementSpeed × step time × 150 degrees, e.g. 2 × 0.02 ×
					// 150 = 6 degrees.
					_transform.rotation = Quaternion.RotateTowards(_transform.rotation, rotation, moveSpeed * Time.fixedDeltaTime * 150.0f);
					Vector3 direction = (targetNode.transform.position - _transform.position).normalized;
					// Step length is MovementSpeed × speed × step time, capped at the remaining
					// distance so the node is never passed, e.g. 2 × 1.5 × 0.02 = 0.06 units.
					_transform.Translate(direction * Mathf.Min(dist, moveSpeed * Time.fixedDeltaTime * elementSpeed), Space.World);

					GetComponent<UnitAni>().SetWalk();
				}
			}

		}
		else if (lastTargetObj != null)
		{
			float moveSpeed = pathNavigation.MovementSpeed;
			Transform _transform = transform;
			float elementSpeed = 0.0f;
			float dist = Vector3.Distance(lastTargetObj.transform.position, _transform.position);
			// The unit moves only while the target is beyond attackRangeX and no targetObj is set.
			// Otherwise it idles within 4 units and keeps its current animation beyond that.
			if (dist > attackRangeX && targetObj == null)
			{
				Vector3 nearPos = Vector3.zero;
				// Candidates are nodes no nearer to this unit than to the target, and of these the
				// one nearest the target is picked. Vector3.zero marks that none has been found
				// yet.
				for (int i = 0; i < romingNodes.Length; i++)
				{
					Node _node = romingNodes[i];
					if (_node == null)
					{
						continue;
					}

					float _dist = Vector3.Distance(lastTargetObj.transform.position, _node.transform.position);
					float _bDist = Vector3.Distance(base.transform.position, _node.transform.position);
					if (_bDist < _dist)
					{
						continue;
					}
					if (nearPos == Vector3.zero)
					{
						nearPos = _node.transform.position;
					}
					else
					{
						float _nearDist = Vector3.Distance(lastTargetObj.transform.position, nearPos);
						if (_dist < _nearDist)
						{
							nearPos = _node.transform.position;
						}
					}
				}

				if (nearPos != Vector3.zero)
				{
					// Chase speed ignores the unit's own speed: it is twice MovementSpeed per
					// second, with turning at 100 degrees per second.
					elementSpeed = moveSpeed * 2f;
					Debug.Log("EnemyUnits.cs 153 fAgentSpeed=" + elementSpeed);
					Vector3 direction = (nearPos - _transform.position).normalized;
					Vector3 step = direction * Mathf.Min(dist, Time.fixedDeltaTime * elementSpeed);
					Quaternion rotation = Quaternion.LookRotation(nearPos - _transform.position);
					_transform.rotation = Quaternion.RotateTowards(_transform.rotation, rotation, Time.fixedDeltaTime * 100f);
					_transform.Translate(step, Space.World);
					Debug.Log("EnemyUnits.cs 157 pos=" + _transform.position);
					GetComponent<UnitAni>().SetWalk();
				}
				else
				{
					GetComponent<UnitAni>().SetIdle();
				}
			}
			else if (dist < 4f)
			{
				GetComponent<UnitAni>().SetIdle();
			}

		}

		// Runs after every branch above, the stunned one included, whenever there is neither a
		// last target nor a current one.
		if (lastTargetObj == null && target == null)
		{
			gameObject.SendMessage("ResetRotation", RotateSpeed);
		}
	}

	protected override bool ResetTurretRotation()
	{
		return true;
	}


	bool IsMoveCollision()
	{
		// Casts a 4-unit ray from CenterPoint along the movement since the last call, against
		// targets and obstacles. Only a hit on an object carrying a Unit component freezes the
		// unit and schedules a retry one second later.
		Vector3 direction = base.transform.position - oldPos;
		oldPos = base.transform.position;
		if (Physics.Raycast(CenterPoint.transform.position, direction, out RaycastHit raycastMovement, 4f, (int)TargetMask + (int)ObstacleMask))
		{
			Unit _unit = raycastMovement.transform.gameObject.GetComponent<Unit>();
			if (_unit != null)
			{
				bIsCollision = true;
				GetComponent<UnitAni>().SetIdle();
				Invoke("ReleaseCollision", 1f);
				return true;
			}
		}

		return false;
	}

	Node SearchNearNode(Node[] nodes)
	{
		Node nearObj = null;
		float dist = 9999f;

		for (int i = 0; i < nodes.Length; i++)
		{
			if (nodes[i] == null)
			{
				continue;
			}

			float _dist = Vector3.Distance(nodes[i].transform.position, lastTargetObj.transform.position);
			if (_dist < dist)
			{
				nearObj = nodes[i];
				dist = _dist;
			}
		}

		return nearObj;

	}

	public override void ApplyDamage(float damage)
	{
		// Returns early once destroyed is set, so hits after death don't count the unit off the
		// destroy objective again.
		if (destroyed)
			return;

		base.ApplyDamage(damage);

		if (HP <= 0.0f)
		{
			if (MustBeDestroyed && gameManager.LevelObjective == Objective.Destroy)
			{
				gameManager.TotalObjectsToDestroy--;
			}
			DestroyUnit();
		}
	}
	public void ActivateShield(bool active, float extraSP = 0)
	{
		// If active is true and an effect already exists, the else branch removes it. The SP = SP
		// line below then respawns one when SP is above zero.
		if (active && ShieldEffect == null)
			ShieldEffect = PoolManager.instance.Spawn(GameManager.instance.ShieldEfect, transform.position, Quaternion.identity, transform);
		else
			DespawnShield();

		if (!IsShieldUnit) //Not a sheild unit, only boost sp
		{
			// Swaps the previous bonus for the new one while keeping the fill ratio. For example,
			// TotalSP 100 with an old bonus of 20, CurrentSP 60 and a new bonus of 50 gives
			// TotalSP 130 and CurrentSP 78.
			float spRatio = CurrentSP / TotalSP;
			TotalSP -= this.extraSP;
			TotalSP += extraSP;
			CurrentSP = TotalSP * spRatio;
			this.extraSP = extraSP;
		}

		HasShield = active;
		SP = SP; //make sure shield level is updated
	}

	void DespawnShield()
	{
		if (ShieldEffect != null)
		{
			PoolManager.instance.Despawn(ShieldEffect);
			ShieldEffect = null;
		}
	}
	public int SellUnit()
	{
		DestroyUnit();
		DespawnShield();
		return UnitValue();
	}

	public int UnitValue()
	{
		// Price is scaled by HP over TotalHP, and the int cast truncates the result toward zero.
		return (int)(Price * (HP / TotalHP));
	}

	void OnDrawGizmos()
	{
		for (int i = 0; i < romingNodes.Length; i++)
		{
			Node node = romingNodes[i];

			if (node != null)
			{
				Gizmos.DrawLine(transform.position, node.transform.position);
			}
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		// Touching anything on the Unit layer freezes the unit just as a blocked raycast does,
		// with a release check one second later.
		if (collision.gameObject.layer == LayerMask.NameToLayer("Unit"))
		{
			bIsCollision = true;
			Invoke("ReleaseCollision", 1f);
			gameObject.GetComponent<Animator>().SetTrigger("Idle");
		}
	}

	private void ReleaseCollision()
	{
		//YN : when unit starts to move again
		if (!IsMoveCollision())
		{
			bIsCollision = false;
		}
	}

	public override bool Aiming(Vector3 targetPos)
	{
		// Only the target is flattened to height zero; the unit's own position keeps its height.
		Vector3 flatTargetPos = new Vector3(targetPos.x, 0.0f, targetPos.z);
		Vector3 directionToTarget = flatTargetPos - transform.position;
		Vector3 localDirection = (fowardObj.position - TurretObject.transform.position).normalized;

		float sign = 0.0f;
		// With the facing (0,0,1), cross is (-1,0,0) and left is (1,0,0). The turn sign goes
		// positive when the target lies more along left.
		Vector3 cross = Vector3.Cross(localDirection, Vector3.up);
		Vector3 left = cross * -1.0f;


		float dot = Vector3.Dot(localDirection, directionToTarget.normalized);
		float dotRight = Vector3.Dot(cross, directionToTarget.normalized);
		float dotLeft = Vector3.Dot(left, directionToTarget.normalized);


		if (RotateSpeed > 1.0f)
			RotateSpeed = 1.0f;

		// A dot above 0.95 counts as aimed, which is within about 18 degrees of the facing.
		if (dot > 0.95f)
		{
			sign = 0.0f;
		}
		else
		{
			if (dotRight < dotLeft)
				sign = RotateSpeed;
			else if (dotRight > dotLeft)
				sign = -RotateSpeed;
		}
		if (sign != 0.0f)
			gameObject.SendMessage("SetRotate", sign);
		else
			gameObject.SendMessage("SetRotate", 0.0f); //YN : for ideal mobs

		// True means aimed, and SetRotate has then received 0.
		return sign == 0.0f;
	}
}
