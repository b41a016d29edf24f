// Stands in for the GameSparks SDK (namespace GameSparks.Api.Messages): messages the service pushes
// unasked. The game handles none, so only their base type is here (Test.cs imports the namespace).
namespace GameSparks.Api.Messages
{
    public abstract class GSMessage
    {
    }
}
