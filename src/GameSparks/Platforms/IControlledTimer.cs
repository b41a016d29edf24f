/*
 * A GameSparks timer that advances only when Update is called with ticks.
 */
namespace GameSparks.Platforms
{
    public interface IControlledTimer : IGameSparksTimer
    {
        void Update(long ticks);
    }
}
