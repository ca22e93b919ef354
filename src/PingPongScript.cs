/*
 * An enemy that zeroes its body's inertia on Awake. When switched to the Action state, it sets its
 * Rigidbody2D velocity to initialVelocity. Other states only run the base handling.
 */
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;

public class PingPongScript : BaseEnemy
{
    public Vector2 initialVelocity;
    
	private void Awake()
	{
		GetComponent<Rigidbody2D>().inertia = 0f;
	}

	public override void SetState(EnemyState state)
	{
        base.SetState(state);
        switch (state)
        {
            case EnemyState.IDLE:
                break;
            case EnemyState.Action:
                GetComponent<Rigidbody2D>().velocity = initialVelocity;
                break;
            case EnemyState.Pause:
                break;
            default:
                break;
        }
	}
}
