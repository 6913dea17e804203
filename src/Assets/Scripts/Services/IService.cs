namespace Assets.Scripts.Services
{
    /// <summary>
    /// Marks the app-wide service singletons (resources, local notifications).
    /// </summary>
    public interface IService
    {
    }
}
