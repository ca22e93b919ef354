/*
 * Holds references to the game scene's UI panels and toggles them. In Awake it registers
 * GlobalRequest handlers for showing the manual UI and a control hint arrow; each handler applies
 * the request and returns it unchanged as the response. The swipe hint and booster panels are
 * shown or hidden through the Show bool of their Animator.
 */
using UnityEngine;
using RaceForNuts;
using Assets.Scripts.Game.UI.Views.Arcade;
using Assets.Scripts.Game.UI.Views.Boosters;
using TMPro;

public class GameSceneUI : MonoBehaviour {
    public ArcadeUIView Arcade;
    public PauseUIView Pause;
    public CompleteUIVIew Complete;
    public LooserUIView Looser;
    public TimeOutUIVIew TimeOut;
    public BoostersUIView Boosters;

    public TextMeshProUGUI swipeHint;

    public GameObject leftControlsArrow;
    public GameObject rightControlsArrow;
    public GameObject ManualUI;

    void Awake () {
        GlobalRequest.SetHandler<SetManualUIStateRequest, SetManualUIStateRequest>(SetManualUI);
        GlobalRequest.SetHandler<SetControllHintState, SetControllHintState>(SetControlHintState);
    }

    SetManualUIStateRequest SetManualUI (SetManualUIStateRequest request) {
        ManualUI.SetActive(request.state);
        return request;
    }

    SetControllHintState SetControlHintState (SetControllHintState request) {
        (request.left ? leftControlsArrow : rightControlsArrow).SetActive(request.state);
        return request;
    }

    public void HideSwipeHint() {
        swipeHint.GetComponent<Animator>().SetBool("Show", false);
    }

    public void ShowSwipeHint() {
        swipeHint.GetComponent<Animator>().SetBool("Show", true);
    }

    public void HideBoosters () {
        Boosters.GetComponent<Animator>().SetBool("Show",false);
    }

    public void ShowBoosters () {
        Boosters.GetComponent<Animator>().SetBool("Show",true);
    }

    internal void LevelFinished (int stars, int coins) {
        Complete.gameObject.SetActive(true);
    }

    /// <summary>
    /// Request for SetControlHintState: left picks the left arrow, otherwise the right one, and
    /// state is the visibility applied to it.
    /// </summary>
    public struct SetControllHintState {
        public bool left;
        public bool state;
    }
}
