// Stand-in for the Entitas ECS library and the context attribute its generator writes for the game's
// Game context ([Game]).
namespace Entitas
{
    public interface IComponent
    {
    }

    public class Entity
    {
        private readonly System.Collections.Generic.List<IComponent> components = new System.Collections.Generic.List<IComponent>();

        public void AddComponent(IComponent component)
        {
            // A second component of one type is just appended here, while Entitas throws when the
            // entity already has it.
            this.components.Add(component);
        }

        public T GetComponent<T>() where T : IComponent
        {
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<T>(this.components));
        }

        public void Destroy()
        {
            this.components.Clear();
        }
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
