using UnityEngine;

public class DecoreItemScript : MonoBehaviour {
    
#if  ODIN_INSPECTOR
    [AssetsOnly]
#endif
    public AudioClip audioClip;

    protected virtual void OnTriggerEnter2D(Collider2D collider) {
        if (collider.attachedRigidbody == null)
            return;

        var player = collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player == null)
            return;

        if (Assets.Scripts.NewSystem.SoundService.Instance && audioClip) {
            Assets.Scripts.NewSystem.SoundService.Instance.PlaySound(audioClip, 0f, 1f, AudioLayer.Fx);
        }
        
        GetComponentInChildren<Animator>().SetTrigger("Activate");
    }
}
