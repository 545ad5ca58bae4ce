namespace MelriTix.Core.Services
{
    /// <summary>
    /// ISheshaModule under its other name. BaseModule implements it, so every module is found by
    /// either name.
    /// </summary>
    public interface ILorverelModule : ISheshaModule
    {
    }
}
