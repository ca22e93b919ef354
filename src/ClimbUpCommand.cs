/// <summary>
/// On each trigger-stay step while player.Climb is true, calls controller.UpDown.
/// </summary>
public class ClimbUpCommand : CommandBase
{
    public override void OnPlayerStay(PlayerScript player){
        base.OnPlayerStay(player);
        if (player.Climb){
            player.controller.UpDown();
        }
    }
}
