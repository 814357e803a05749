/*
 * Drives a computer-controlled rival each frame. Three countdown timers for attack, escape and
 * eating each start a periodic scan of nearby objects or rays, and any of them may steer through
 * setPlayerDirection. MyUpdate then advances the head, clamps it to the 0–100 square and eases the
 * facing angle toward the heading. Each timer is redrawn at random when it fires, so rivals decide
 * at staggered moments. A successful escape sets isEscape, which holds back eating decisions, and
 * the attack and eating scans share the nearObjects buffer and the whichDirection field. Firing
 * switches on and off on its own random countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyControl : Player
{
	private float randomPointTime;
	private Vector3 randomPoint;
	private float eatingDecisionTime;
	private float escapeDecisionTime;
	private float attackDecisionTime;
	private bool isEscape;
	private bool isEject;
	private Vector3 inputVectorForMove;
	private Vector3 whichDirection;
	private float sideViewAngle;
	/// <summary>
	/// Reused scan buffer; each decision clears it before GetNearObjects fills it, so results from
	/// an earlier scan never mix in.
	/// </summary>
	private List<ColInfo> nearObjects;

	/// <summary>
	/// Maximum degrees per second that ForwardAngle may rotate toward TargetForward; at 60 fps this
	/// is 12.5 degrees per frame.
	/// </summary>
	private float TurnRate = 750f;
	/// <summary>
	/// Seconds until the fire state next flips.
	/// </summary>
	private float randomFire;
	private bool isFire;

	/// <summary>
	/// Each instance takes the next value of the shared Items.IDs counter as its playerID, which
	/// GetPlayerWithID and EnemyDebugger look up. The side-ray angle of 25–50 degrees is drawn once
	/// per rival.
	/// </summary>
	public EnemyControl()
	{
		playerID = ++Items.IDs;
		eatingDecisionTime = Random.Range(0.3f, 0.7f);
		escapeDecisionTime = Random.Range(0.1f, 0.3f);
		attackDecisionTime= Random.Range(0.2f, 0.4f);
		nearObjects = new List<ColInfo>();
		sideViewAngle = Random.Range(25f, 50f);
	}
	/// <summary>
	/// Resets per-life state. attackDecisionTime is drawn again here from a wider range than the
	/// constructor's, and the first fire toggle comes after 3–5 seconds.
	/// </summary>
	public override void MyStart()
	{
		isDead = false;
		attackDecisionTime = Random.Range(0.3f, 0.7f);
		bodySize = 1f;
		isFire = false;
		randomFire = Random.Range(3f, 5f);
	}

	public override void MyUpdate()
	{

		// Order matters: escape runs after attack and may call setPlayerDirection again. Eating
		// runs last and returns early while isEscape or isOnAttack is set.
		MakeAttackDecision();
		MakeEscapeDecision();
		MakeEatingDecision();

		// While firing, the burst ends and the next one waits 6–25 s; while idle, firing starts
		// and lasts 0.2–1 s. For example, randomFire 0.01 with deltaTime 0.016 drops below zero,
		// so isFire flips.
		randomFire -= Time.deltaTime;
		if (randomFire <= 0)
		{
			if (isFire)
			{
				EndFireJoystick();
				randomFire = Random.Range(6f, 25f);
			}
			else
			{
				StartFireJoystick();
				randomFire = Random.Range(0.2f, 1f);
			}
			isFire = !isFire;
		}

		// Adds tempDirection scaled by 10 × deltaTime and renormalizes, so a new tempDirection
		// turns the heading over several frames instead of at once.
		_direction = (_direction + tempDirection * Time.deltaTime * 10).normalized;
		RepositionBodyParts();
		// The step ignores deltaTime. With bodySize 1 and speedScale 1, the head moves 0.01 units
		// ahead of bodyParts[0] each frame.
		head.Position = bodyParts[0].Position + _direction * bodySize * 0.01f * speedScale;
		// Leaving the 0–100 square zeroes randomPointTime before the position is clamped back
		// inside.
		if (head.Position.x < 0 || head.Position.y < 0 || head.Position.x > 100 || head.Position.y > 100)
		{
			randomPointTime = 0;
		}
		head.Position = new Vector3(Mathf.Clamp(head.Position.x, 0f, 100f), Mathf.Clamp(head.Position.y, 0f, 100f), 0f);
		previousPosition = bodyParts[0].Position;
		currentPath.AddPartToHead(head.Position);
		// Subtracting 90 makes an upward direction (0,1) map to 0 degrees, matching the z rotation
		// that GameManager.SetPlayers applies from ForwardAngle.
		TargetForward = (Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg) - 90f;
		if (ForwardAngle != mod(TargetForward, 360f))
		{
			// DeltaAngle takes the shorter way round, and the step is capped at TurnRate ×
			// deltaTime. For example, going from 350 toward 10 gives delta +20, and at 60 fps the
			// step is capped at 12.5.
			float delta = Mathf.DeltaAngle(ForwardAngle, TargetForward);
			float step = Mathf.Min(Mathf.Abs(delta), TurnRate * Time.deltaTime) * Mathf.Sign(delta);
			ForwardAngle += step;
			ForwardAngle = mod(ForwardAngle, 360f);
		}
	}

	/// <summary>
	/// Every 0.4–0.9 s, finds the nearest deadEatable within radius 5 and within 90 degrees of the
	/// heading. Any active booster within 10 units may then replace it if it lies at a smaller
	/// angle. A booster is wrapped in a new ColInfo so both kinds share the steering code. When a
	/// target is found, the next decision is pushed back by another 0.3–0.6 s.
	/// </summary>
	private void MakeAttackDecision()
	{
		attackDecisionTime -= Time.deltaTime;
		if (attackDecisionTime > 0)
		{
			return;
		}
		else
		{
			attackDecisionTime = Random.Range(0.4f,0.9f);
			nearObjects.Clear();
			CollisionSystem.instance.GetNearObjects(head.Position, nearObjects, 5);
			float currentMinDist = 5f;
			float currentMinAngle = 90f;
			ColInfo currentColInfo = null;
			whichDirection = Vector3.zero;
			foreach (ColInfo colInfo in nearObjects)
			{
				var toVector2 = colInfo.Position - (Vector2)head.Position;
				var angle = Mathf.Abs(Vector3.Angle(toVector2, this.direction));
				float distance = toVector2.magnitude;
				// Distance and angle must both beat the current best, so a closer item at a wider
				// angle is skipped.
				if (colInfo.eateabType == EatableType.deadEatable && (distance < currentMinDist && angle < currentMinAngle))
				{
					currentColInfo = colInfo;
					currentMinDist = distance;
					currentMinAngle = angle;
				}
			}
			foreach (Booster booster in BoosterManager.instance.activeBoosters)
			{
				var toVector2 = new Vector2(booster.Position.x, booster.Position.y) - (Vector2)head.Position;
				var angle = Mathf.Abs(Vector3.Angle(toVector2, this.direction));
				float distance = toVector2.magnitude;
				// Boosters compete on angle alone, since currentMinDist is not updated here. A
				// booster can therefore beat a nearer dead eatable that lies at a wider angle.
				if (distance < 10f && angle < currentMinAngle)
				{
					currentColInfo = new ColInfo(1f, null, EatableType.deadEatable, booster.Position);
					currentMinAngle = angle;
				}
			}
			if(currentColInfo != null && WillGoEjected(currentColInfo))
			{
				whichDirection = currentColInfo.Position - (Vector2)head.Position;
			}
			if (whichDirection != Vector3.zero)
			{
				attackDecisionTime += Random.Range(0.3f, 0.6f);
				setPlayerDirection(whichDirection);
			}
		}
	}
	private void MakeMoveDecision()
	{
		if (isOnAttack)
		{
			return;
		}
		randomPointTime -= Time.deltaTime;
		if (randomPointTime <= 0)
		{
			randomPointTime = Random.Range(1f, 3f);
		}
		this.inputVectorForMove = randomPoint.normalized;
	}

	/// <summary>
	/// Every 0.1–0.3 s, unless isOnAttack, clears isEscape and whichDirection and lets EscapeCheck
	/// fill in a direction. A nonzero result steers away and sets isEscape, which blocks eating
	/// until a later check finds nothing.
	/// </summary>
	private void MakeEscapeDecision()
	{
		escapeDecisionTime -= Time.deltaTime;
		if (escapeDecisionTime > 0)
		{
			return;
		}
		else
		{
		escapeDecisionTime = Random.Range(0.1f, 0.3f);
		if (isOnAttack)
		{
			return;
		}
		isEscape = false;
		this.whichDirection = Vector3.zero;
		EscapeCheck();
		if (this.whichDirection != Vector3.zero)
		{

				setPlayerDirection(whichDirection);
				isEscape = true;
		}
		}
	}

	/// <summary>
	/// Every 0.5–1 s, scans radius 15 and picks a target by priority. First comes the nearest dead
	/// eatable within 30 degrees of the heading, then the nearest object within 45 degrees, then
	/// the nearest object in any direction. With nothing nearby, whichDirection stays zero and the
	/// heading is left alone.
	/// </summary>
	private void MakeEatingDecision()
	{
		eatingDecisionTime -= Time.deltaTime;
		if (eatingDecisionTime > 0)
		{
			return;
		}
		eatingDecisionTime = Random.Range(.5f, 1f);
		if (isEscape || isOnAttack)
		{
			return;
		}
		nearObjects.Clear();
		CollisionSystem.instance.GetNearObjects(head.Position, nearObjects, 15);
		// 10000 is a sentinel larger than any distance within scan radius 15.
		float minDistForward = 10000f;
		float minDistAll = 10000f;
		ColInfo closestForward = null;
		ColInfo closestAll = null;
		float currentDeadEatableMinDist = 10000f;
		float currentDeadEatableMinAngle = 30f;
		ColInfo closestDeadEatable = null;
		whichDirection = Vector3.zero;
		foreach (ColInfo current in nearObjects)
		{
			var toVector2 = current.Position - (Vector2)head.Position;
			var angle = Mathf.Abs(Vector3.Angle(toVector2, this.direction));
			float distance = toVector2.magnitude;
			if (angle < 45f && distance < minDistForward)
			{
				minDistForward = distance;
				closestForward = current;
			}
			if (distance < minDistAll)
			{
				minDistAll = distance;
				closestAll = current;
			}
			if (current.eateabType == EatableType.deadEatable && (distance < currentDeadEatableMinDist && angle < currentDeadEatableMinAngle))
			{
				closestDeadEatable = current;
				currentDeadEatableMinDist = distance;
				currentDeadEatableMinAngle = angle;
			}
		}

		

		if (closestDeadEatable != null && WillGoEjected(closestDeadEatable))
		{
			whichDirection = closestDeadEatable.Position - (Vector2)head.Position;
		}
		else if (closestForward != null)
		{
			whichDirection = closestForward.Position - (Vector2)head.Position;
		}
		else if (closestAll != null)
		{
			whichDirection = closestAll.Position - (Vector2)head.Position;
		}
		if (whichDirection != Vector3.zero)
		{
			setPlayerDirection(whichDirection);
		}
	}

	private bool WillGoEjected(ColInfo ejectItem)
	{
		return true;
	}


	/// <summary>
	/// Casts three rays of length 15 from the head: straight ahead and sideViewAngle to each side.
	/// When something is close, it sets whichDirection to a rotated copy of direction; otherwise
	/// whichDirection keeps the value the caller set.
	/// </summary>
	private void EscapeCheck()
	{
		int distto = 15;
		int forwardDistance = CollisionSystem.instance.RayCast(head.Position, direction, distto, this);
		int sideDistance = CollisionSystem.instance.RayCast(head.Position, Quaternion.AngleAxis(-sideViewAngle, Vector3.forward) * direction, distto, this);
		int side2Distance = CollisionSystem.instance.RayCast(head.Position, Quaternion.AngleAxis(sideViewAngle, Vector3.forward) * direction, distto, this);
		// Something ahead is nearer than 10, so the rival turns toward the side whose ray reaches
		// farther, by 90 minus the other side's distance. For example, side distances 15 and 4
		// give a turn of -(90 - 4) = -86 degrees. Equal sides pick a random turn from -45 to 44.
		if (forwardDistance < distto - 5)
		{
			if (sideDistance > side2Distance)
			{
				whichDirection = Quaternion.AngleAxis(-(90 - side2Distance), Vector3.forward) * direction;
			}
			else if (sideDistance < side2Distance)
			{
				whichDirection = Quaternion.AngleAxis(90 - sideDistance, Vector3.forward) * direction;
			}
			else
			{
				whichDirection = Quaternion.AngleAxis(Random.Range(-45, 45), Vector3.forward) * direction;
			}
		}
		else
		{
			// The path ahead is clear, so the side rays are recast at length 10. If either one
			// hits closer than 5, the rival turns away by 50 minus the nearer hit; equal distances
			// leave whichDirection unchanged.
			distto -= 5;
			sideDistance = CollisionSystem.instance.RayCast(head.Position, Quaternion.AngleAxis(-sideViewAngle, Vector3.forward) * direction, distto, this);
			side2Distance = CollisionSystem.instance.RayCast(head.Position, Quaternion.AngleAxis(sideViewAngle, Vector3.forward) * direction, distto, this);
			if (sideDistance < (distto - 5) || side2Distance < (distto - 5))
			{
				if (sideDistance > side2Distance)
				{
					whichDirection = Quaternion.AngleAxis(-(50 - side2Distance), Vector3.forward) * direction;
				}
				else if (sideDistance < side2Distance)
				{
					whichDirection = Quaternion.AngleAxis(50 - sideDistance, Vector3.forward) * direction;
				}
			}
		}
	}
}
