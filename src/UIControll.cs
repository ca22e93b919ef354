/*
 * Script-callable commands that show or hide parts of the scene UI, stop or resume the scene
 * timer, and toggle the player controller's disabled flag. Each method looks up a SceneController
 * with FindObjectOfType on every call and does not cache it.
 */
using UnityEngine;
using VSripting;

[ToolScript]
public class UIControll : MonoBehaviour
{
    [ScriptMethod]
    public void HideSwipeHint()
    {
        // FindObjectOfType searches the loaded scene on each call and returns the first active
        // instance found.
        SceneController controller = FindObjectOfType<SceneController>();
        controller.UI.HideSwipeHint();
    }

    [ScriptMethod]
    public void ShowSwipeHint()
    {
        SceneController controller = FindObjectOfType<SceneController>();
        controller.UI.ShowSwipeHint();
    }

    [ScriptMethod]
    public void HideBoosters()
    {
        SceneController controller = FindObjectOfType<SceneController>();
        controller.UI.HideBoosters();
    }

    [ScriptMethod]
    public void ShowBoosters()
    {
        SceneController controller = FindObjectOfType<SceneController>();
        controller.UI.ShowBoosters();
    }

    [ScriptMethod]
    public void DisableTimer()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        // Acts on the scene's timer object, not on the timer display, which HideTimer and
        // ShowTimer toggle.
        controller._timer.Stop();
    }

    [ScriptMethod]
    public void EnableTime()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        controller._timer.Resume();
    }

    [ScriptMethod]
    public void DisableUserControl()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        // Of the controllers in Controllers.cs, only PlayerControllerAutoRun reads this flag, so
        // other controllers keep responding.
        controller.player.controller.disabled = true;
    }

    [ScriptMethod]
    public void EnableUserControl()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        controller.player.controller.disabled = false;
    }

    [ScriptMethod]
    public void HideSettingsButton()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        // Deactivating the GameObject hides the button and also stops its scripts and input.
        controller.UI.Arcade.SettingsButton.gameObject.SetActive(false);
    }

    [ScriptMethod]
    public void ShowSettingsButton()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        controller.UI.Arcade.SettingsButton.gameObject.SetActive(true);
    }

    [ScriptMethod]
    public void HideAims()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        controller.UI.Arcade.Aims.gameObject.SetActive(false);
    }

    [ScriptMethod]
    public void ShowAims()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        controller.UI.Arcade.Aims.gameObject.SetActive(true);
    }

    [ScriptMethod]
    public void HideTimer()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        controller.UI.Arcade.TimerContainer.SetActive(false);
    }

    [ScriptMethod]
    public void ShowTimer()
    {
        SceneController controller = FindObjectOfType<SceneController>();

        controller.UI.Arcade.TimerContainer.SetActive(true);
    }
}
