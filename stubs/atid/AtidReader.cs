// Stand-in for the ATID reader SDK, which can't be had here (not the SDK, not its API).
// It has only what MainFrame.Divice.ATID calls: connect, disconnect, start and stop
// inventory and a tag-read event. While inventory runs it reports the tag IDs listed one
// per line in the text file "ATIDTags" in the current folder.
using atid.lib.module.rfid.uhf;

namespace atid.lib.reader
{
    public class AtidReader
    {
        public RfidUhf Rfid { get; } = new RfidUhf();

        public bool IsConnected { get; private set; }

        public bool Connect()
        {
            IsConnected = true;
            return true;
        }

        public void Disconnect()
        {
            Rfid.StopInventory();
            IsConnected = false;
        }
    }
}
