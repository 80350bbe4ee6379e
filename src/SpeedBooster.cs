// Comes back elsewhere when picked up, as food does.
public class SpeedBooster : foodPickUp
{
}
