/*
 * Base for trigger zones that act on the player: enter, stay and exit messages go to virtual hooks
 * when the collider itself carries PlayerScript. Consume disables the component, which stops any
 * later hooks.
 */
using UnityEngine;
public class CommandBase : MonoBehaviour
{
    
    private void OnTriggerEnter2D(Collider2D collider){
        // Unity delivers trigger messages even to disabled components, so each handler checks
        // enabled itself; without this check Consume would have no effect.
        if (!enabled){
            return;
        }
        
        
        
        var player = collider.GetComponent<PlayerScript>();
        if (player == null)
            return;
        OnPlayerEnter(player);

    }

    private void OnTriggerExit2D(Collider2D collider){
        if (!enabled){
            return;
        }
        
        var player = collider.GetComponent<PlayerScript>();
        if (player == null)
            return;
        OnPlayerExit(player);
    }

    private void OnTriggerStay2D(Collider2D collider){
        if (!enabled){
            return;
        }
        
        var player = collider.GetComponent<PlayerScript>();
        if (player == null)
            return;
        OnPlayerStay(player);
    }

    public virtual void OnPlayerStay(PlayerScript player)
    {
        
    }

    public virtual void OnPlayerEnter(PlayerScript player){
        
    }
    
    public virtual void OnPlayerExit(PlayerScript player){
        
    }

    public void Consume(){
        enabled = false;
    }

}
