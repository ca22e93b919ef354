/*
 * Moves a transform along a Bezier curve by advancing a progress value each frame while both the
 * static canMove and this instance's canMoveFlag are set. Reaching 1 clears canMove for every
 * follower and sets the shared moveFinished. NextCircle restarts from 0.
 */
using UnityEngine;

public class BezierFollower : MonoBehaviour
{
	public BezierCurve bezierCurve;

	public Transform movableObject;

	public float speed;

	public bool canMoveFlag;

	public static bool canMove;

	public static bool moveFinished;

	private float percentMove;

	private void Awake()
	{
		if (!canMoveFlag)
		{
			moveFinished = true;
		}
	}

	private void Update()
	{
		if (canMove && canMoveFlag)
		{
			Move();
		}
	}

	public void Move()
	{
		// Progress grows by speed per second, independent of frame rate; for example, a speed of
		// 0.5 reaches 1 after two seconds.
		percentMove += speed * Time.deltaTime;
		if (percentMove < 1f)
		{
			UpdatePos();
			return;
		}
		StopMoving();
		if (!moveFinished)
		{
			moveFinished = true;
		}
	}

	public static void StartMoving()
	{
		canMove = true;
	}

	public static void StopMoving()
	{
		canMove = false;
	}

	public void UpdatePos()
	{
		try
		{
			movableObject.transform.position = bezierCurve.GetPointAt(percentMove);
		}
		catch (global::System.Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void NextCircle()
	{
		percentMove = 0f;
	}
}
