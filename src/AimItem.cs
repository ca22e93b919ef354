/*
 * Shows one aim slot whose sprite follows Active: setting it true shows FullSprite, false shows
 * EmptySprite, and stores the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class AimItem : MonoBehaviour
{
    public Image image;
    public Sprite EmptySprite;
    public Sprite FullSprite;

    private bool active;

    public bool Active
    {
        get { return active; }
        set
        {
            active = value;
            image.sprite = value ? FullSprite : EmptySprite;
        }
    }
}
