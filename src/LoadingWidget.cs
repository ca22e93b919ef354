/*
 * Fills an image with an asset bundle load's progress while fading in, and deactivates itself when
 * no load is set.
 */
using UnityEngine;

public class LoadingWidget : MonoBehaviour 
{
	public UnityEngine.UI.Image progressImage;
	AssetBundleManager.LoadingProgress progress;

	UnityEngine.CanvasGroup group;

	public void SetLoading (AssetBundleManager.LoadingProgress progress) {
		this.progress = progress;
		if(progress != null) {
			base.gameObject.SetActive(true);
		}
		
		group = GetComponentInChildren<UnityEngine.CanvasGroup>(true);
		group.alpha = 0;
		Update();
	}

	void Update () {
		if(progress == null) {
			gameObject.SetActive(false);
			return;
		}
		progressImage.fillAmount = progress.progress;
		// Alpha rises by one per unscaled second, so the fade takes about a second even when
		// Time.timeScale is zero.
		group.alpha += 1 * Time.unscaledDeltaTime;
	}
}
