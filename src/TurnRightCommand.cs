/// <summary>
/// On stay, if Direction.x is negative, flips the controller, then consumes itself.
/// </summary>
public class TurnRightCommand : CommandBase
{
    public override void OnPlayerStay(PlayerScript player){
        base.OnPlayerStay(player);
        
        if (player.controller.Direction.x < 0){
            player.controller.Flip();
            Consume();
        }
    }
}
