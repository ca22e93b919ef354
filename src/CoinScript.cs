/*
 * A coin pickup: taking it sets the animator's Take flag, hands the coin to the player, and plays
 * the coin-collect sound on the effects layer.
 */
using Assets.Scripts.NewSystem;
using UnityEngine;

public class CoinScript : Collectable
{

	public Animator animator;

    public override void Take(PlayerScript player) {
        
        animator.SetBool("Take", true);
        player.OnTakeCoin(this);
	    
        SoundService.Instance.PlaySound(SimpleAudio.GetClip(ClipType.CoinCollect), 0f, 2f, AudioLayer.Fx);

	}

}
