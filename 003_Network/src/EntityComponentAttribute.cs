using System;

/// <summary>
/// Marks an entity component class with the interface it serves, e.g. [EntityComponent(typeof(IAvatarComponent))].
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class EntityComponentAttribute : Attribute
{
    public EntityComponentAttribute(Type componentInterface)
    {
        ComponentInterface = componentInterface;
    }

    public Type ComponentInterface { get; private set; }
}
