using UnityEngine;

/// <summary>
/// The human's snake. It keeps playerID 0, turns toward MoveJoystick.direction, fires while the fire
/// joystick is held, and shows its score and best-so-far in the round.
/// </summary>
public class PlayerControl : Player
{
	public override void MyStart()
	{
		isDead = false;
		bodySize = 1f;
	}

	public override void MyUpdate()
	{
		if (MoveJoystick.direction != Vector2.zero)
			setPlayerDirection(MoveJoystick.direction);
		if (FireJoystick.isDown != isOnAttack)
		{
			if (FireJoystick.isDown)
				StartFireJoystick();
			else
				EndFireJoystick();
		}

		// Moves as EnemyControl does: smoothed turn, body first, then the head, kept on the map.
		_direction = (_direction + tempDirection * Time.deltaTime * 10).normalized;
		RepositionBodyParts();
		Vector3 next = bodyParts[0].Position + _direction * bodySize * 0.01f * speedScale;
		head.Position = new Vector3(Mathf.Clamp(next.x, 0f, 100f), Mathf.Clamp(next.y, 0f, 100f), 0f);
		previousPosition = bodyParts[0].Position;
		currentPath.AddPartToHead(head.Position);
		ForwardAngle = mod((Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg) - 90f, 360f);

		GUiManager gui = GameManager.instance.guiManager;
		gui.scoreInGameTxt.text = score.ToString();
		gui.maxScoreInGameTxt.text = maxScore.ToString();
	}
}
