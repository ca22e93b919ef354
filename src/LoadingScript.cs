/*
 * Full-screen loading overlay kept alive across scene loads and reached through the lazily created
 * singleton instance. Show activates it, sets the Show bool on all child animators, waits half a
 * second and then runs the callback, optionally after awaiting a coroutine; Hide reverses this and
 * deactivates the object after the callback. While active, Update mirrors the load registered
 * through SetProgress onto the progress bar and error message.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour {
    public CanvasGroup group;
    public Image progressBar;
				public GameObject ErrorMessage;
    public bool IsVisible;
    private Animator[] _animators;
    public bool NeedProgress;

    public void SetProgress (float progress) {
        // The bar's parent is shown only when progress is wanted, above zero, and a tracked load
        // exists without error.
        progressBar.transform.parent.gameObject.SetActive(NeedProgress && progress > 0 && currentProgress != null && !currentProgress.HasError);
        progressBar.fillAmount = progress;
    }

				static AssetBundleManager.LoadingProgress currentProgress;

				public void SetProgress(AssetBundleManager.LoadingProgress progress){
								ErrorMessage.SetActive(false);
								NeedProgress = true;
								// Resets the bar through the singleton before storing the new
								// load, so the bar stays hidden until Update pushes a positive
								// value.
								instance.SetProgress(0f);
								currentProgress = progress;
				}

				void Update(){
								ErrorMessage.SetActive(currentProgress != null && currentProgress.HasError);
								if(currentProgress == null) {
										// With no tracked load, 0 keeps the bar hidden.
										SetProgress(0); 
								} else {
										SetProgress(currentProgress.progress);
								}
				}
    // Use this for initialization
    public void Awake () {
        gameObject.SetActive(false);
								ErrorMessage.SetActive(false);
        _instance = this;
        _animators = GetComponentsInChildren<Animator>();
        DontDestroyOnLoad(gameObject);
    }

    public void Show (Coroutine awaitCallback, Action callback = null) {
        progressBar.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(true);
        StartCoroutine(PlayForward(awaitCallback, callback));
    }

    public void Show (Action callback) {
        progressBar.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(true);
        StartCoroutine(PlayForward(callback));
    }

    private IEnumerator PlayForward (Action callback) {
        IsVisible = true;
        foreach(var a in _animators) {
            a.SetBool("Show", true);
        }
        yield return new WaitForSeconds(0.5f);
        // The bar stays hidden during the half-second opening and appears afterwards only if
        // progress has been requested.
        if(NeedProgress) {
            progressBar.transform.parent.gameObject.SetActive(true);
        }
        callback.SafeInvoke();
    }


    private IEnumerator PlayForward (Coroutine awaitCallback, Action callback) {
        SimpleAudio.Play(ClipType.LoadingClose);
        IsVisible = true;
        foreach(var a in _animators) {
            a.SetBool("Show", true);
        }
        yield return new WaitForSeconds(0.5f);
        // The callback runs only after the awaited coroutine finishes.
        yield return awaitCallback;
        callback.SafeInvoke();
    }

    public void Hide (Action callback = null) {
        YieldUtils.Run(PlayBackward(callback));
    }

    private IEnumerator PlayBackward (Action callback) {
        SimpleAudio.Play(ClipType.LoadingOpen);
        foreach(var a in _animators) {
            a.SetBool("Show", false);
        }
        progressBar.transform.parent.gameObject.SetActive(false);
        // Cleared so the next Show keeps the bar hidden until progress is requested again.
        NeedProgress = false;
        yield return new WaitForSeconds(0.5f);
        callback.SafeInvoke();
        gameObject.SetActive(false);
        IsVisible = false;
    }

    static LoadingScript _instance;
    public static LoadingScript instance {
        get {
            return GetInstance();
        }
    }

    public static LoadingScript GetInstance () {
        // Creates the overlay from the LoadingView resource only when no instance exists, and
        // keeps it across scene loads.
        if(_instance == null) {
            _instance = GameObject.Instantiate(Resources.Load<LoadingScript>("LoadingView"));
            DontDestroyOnLoad(_instance.gameObject);
        }
        return _instance;
    }
}
