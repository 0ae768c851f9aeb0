/// <summary>
/// SingletonManger's pools. ParticlePoolManager.type is serialized as its number, so keep this order.
/// </summary>
public enum PoolType
{
    people,
    ClickEffects,
    UpEffects,
    ProgressbarEffects,
    UpText,
    Sound
}
