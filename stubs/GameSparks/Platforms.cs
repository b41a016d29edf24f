// Stands in for the GameSparks SDK (namespace GameSparks.Platforms): the platform interfaces that the
// game's src/GameSparks/Platforms extends. Nothing calls their members, so they declare none.
namespace GameSparks.Platforms
{
    public interface IGameSparksTimer
    {
    }

    public interface IGameSparksWebSocket
    {
    }
}
