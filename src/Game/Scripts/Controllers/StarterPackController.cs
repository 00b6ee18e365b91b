namespace Game.Scripts.Controllers
{
    /// <summary>
    /// The starter pack offer the start hands to its panel.
    /// </summary>
    public class StarterPackController
    {
    }
}
