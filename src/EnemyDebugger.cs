/*
 * After a one-second delay, finds the Player whose playerID equals id, which GameManager.SpawnAI
 * sets, and draws a 5-unit white gizmo line along that player's direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyDebugger : MonoBehaviour {

	public int id;
	Player p;
	public bool xx;
	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(1f);
		p = GameManager.instance.myPlayer;
		p = GameManager.instance.GetPlayerWithID(id);
	}
	
	private void OnDrawGizmos()
	{
		if(p == null)
		{
			return;
		}
		Gizmos.color = Color.white;
		Gizmos.DrawLine(transform.position, transform.position + p.direction.normalized * 5f);
	}

}
