namespace Zenmetor.ContractKiller3
{
    public class MessageDoorLocksEnabled : Message
    {

        // sends action according to its arguments
        public void Send(Room room)
        {
            // Every subscriber must implement the ISubscriber below, because the result of the
            // cast is called directly.
            SendAll((m) => (m as ISubscriber).OnDoorLocksEnabled(room));
        }

        // must implement in subscriber
        public interface ISubscriber : Message.ISubscriber
        {
            void OnDoorLocksEnabled(Room room);
        }
    }
}
