/*
 * Shows a hint text while a player is inside this trigger by toggling the Show flag on the text's
 * Animator at entry and exit.
 */
using TMPro;
using UnityEngine;

public class GameHintScript : MonoBehaviour
{
    public TextMeshPro text;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (CheckPlayer(collider))
        {
            ShowHint();
        }
    }

    /// <summary>
    /// Only colliders whose attached rigidbody carries a PlayerScript count.
    /// </summary>
    private bool CheckPlayer(Collider2D collider)
    {
        if (collider.attachedRigidbody == null)
            return false;

        var player = collider.attachedRigidbody.GetComponent<PlayerScript>();
        return player != null;
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (CheckPlayer(collider))
        {
            HideHint();
        }
    }

    void ShowHint()
    {
        text.GetComponent<Animator>().SetBool("Show", true);
    }

    void HideHint()
    {
        text.GetComponent<Animator>().SetBool("Show", false);
    }
}
