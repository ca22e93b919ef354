/// <summary>
/// On stay, if Direction.x is positive, flips the controller and consumes itself.
/// </summary>
public class TurnLeftCommand : CommandBase
{
    public override void OnPlayerStay(PlayerScript player){
        base.OnPlayerStay(player);
        if (player.controller.Direction.x > 0){
            player.controller.Flip();

            Consume();
        }
    }
}
