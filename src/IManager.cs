/// <summary>
/// A game manager with a lifetime: set up once, ticked every frame, torn down.
/// </summary>
public interface IManager
{
    void Initialize();

    void Update(float deltaTime);

    void Destory();
}
