/// <summary>
/// While the player stays and CanJump is true, fires JumpDown once, then consumes itself.
/// </summary>
public class JumpCommand : CommandBase
{
    public override void OnPlayerStay(PlayerScript player){
        base.OnPlayerStay(player);
        if (player.CanJump()) {
            player.controller.JumpDown.SafeInvoke();
            Consume();
        }
    }
}
