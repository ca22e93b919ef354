/*
 * Slows global time while a player is in its effect. Entering the trigger hooks the player's Use
 * event and switches to Activated, in which FixedUpdate eases Time.timeScale toward targetScale.
 * After pauseTime seconds of unscaled time, or when Use fires, the state becomes Deactivated and
 * timeScale eases back to 1. OnDestroy unhooks the event.
 */
using UnityEngine;

public class PauseObject : MonoBehaviour
{
    public float pauseTime = 5f;
    public float targetScale = 0.1f;
    public float slowDownSpeed = 5f;
    public float speedUpSpeed = 1f;

    enum State
    {
        None,
        Activated,
        Deactivated,
    }

    private float elapsedTime;
    private State state;

    PlayerScript player;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        PlayerScript player = collider.GetComponent<PlayerScript>();

        if (player == null)
            return;

        this.player = player;
        // Removing before adding keeps repeated entries from subscribing OnDeactivate twice.
        player.controller.Use -= OnDeactivate;
        player.controller.Use += OnDeactivate;
        state = State.Activated;
    }
    
    private void FixedUpdate()
    {
        if (state == State.Activated)
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, targetScale, slowDownSpeed * Time.fixedDeltaTime);
        else if (state == State.Deactivated)
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1f, speedUpSpeed * Time.fixedDeltaTime);
    }

    private void Update()
    {
        if (state == State.Activated)
        {
            // Unscaled time is used because timeScale itself is being lowered.
            elapsedTime += Time.unscaledDeltaTime;
            if (elapsedTime > pauseTime)
                state = State.Deactivated;
        }
        else
        {
            elapsedTime = 0f;
        }
    }

    private void OnDeactivate()
    {
        state = State.Deactivated;
    }

    private void OnDestroy()
    {
        if (player != null)
            player.controller.Use -= OnDeactivate;
    }
}
