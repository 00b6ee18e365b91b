// Stand-in for the Entitas ECS library and the context attribute its generator writes for the game's
// Game context ([Game]).
namespace Entitas
{
    public interface IComponent
    {
    }
}

namespace Entitas.CodeGeneration.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class ContextAttribute : System.Attribute
    {
        public ContextAttribute(string contextName)
        {
            this.contextName = contextName;
        }

        public string contextName { get; }
    }
}

public sealed class GameAttribute : Entitas.CodeGeneration.Attributes.ContextAttribute
{
    public GameAttribute() : base("Game")
    {
    }
}
