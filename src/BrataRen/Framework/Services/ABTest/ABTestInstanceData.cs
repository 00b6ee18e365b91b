namespace BrataRen.Framework.Services.ABTest
{
    /// <summary>
    /// The AB test a player is assigned to.
    /// </summary>
    public class ABTestInstanceData
    {
    }
}
