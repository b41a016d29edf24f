//-----------------------------------------------------------------
//   Class:          IControlledWebSocket
//   Description:    An interface which an adapter can use to get notifications about WebSocket events (on-message etc)
//-----------------------------------------------------------------

namespace GameSparks.Platforms
{
    /// <summary>
    /// WebSocket that an adapter drives. The platform socket calls the Trigger methods when its
    /// events fire, so the bridge receives open, close, error and message notifications.
    /// </summary>
    public interface IControlledWebSocket : IGameSparksWebSocket
    {
        //-------------------------------------------------------------------
        // Notify the bridge about the close WebSocket event
        //-------------------------------------------------------------------
        void TriggerOnClose();

        //-------------------------------------------------------------------
        // Notify the bridge about the open WebSocket event 
        //-------------------------------------------------------------------
        void TriggerOnOpen();


        //-------------------------------------------------------------------
        // Notify the bridge about the error WebSocket event
        //-------------------------------------------------------------------
        void TriggerOnError(string message);
 

        //-------------------------------------------------------------------
        // Notify the bridge about the message WebSocket event
        //-------------------------------------------------------------------
        void TriggerOnMessage(string message);


        //-------------------------------------------------------------------
        // We notify our bridge about all socket events 
        //-------------------------------------------------------------------
        bool Update();


        //-------------------------------------------------------------------
        // Socket id we need this for the About
        //-------------------------------------------------------------------
        int SocketId { get; }
    }
}
