/*
 * Plain data holder describing one rival relative to an observer.
 */
using UnityEngine;

public class EnemyInfo
{
	public float angle;

	public float distance;

	public bool isApproaching;

	public float scale;
	public Vector2 enemyPosition;
}
