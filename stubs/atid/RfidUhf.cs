// Stand-in for the ATID reader SDK's UHF RFID module: see AtidReader.cs.
using System;
using System.IO;
using System.Threading;

namespace atid.lib.module.rfid.uhf
{
    public delegate void TagReadEventHandler(string strTagID);

    public class RfidUhf
    {
        private const string TAG_FILE = "ATIDTags";

        private Timer timerInventory;

        public event TagReadEventHandler TagRead;

        public void StartInventory()
        {
            if (timerInventory == null)
                timerInventory = new Timer(Inventory, null, 0, 200);
        }

        public void StopInventory()
        {
            if (timerInventory != null)
            {
                timerInventory.Dispose();
                timerInventory = null;
            }
        }

        //ATIDTags 의 태그 ID 를 한 줄씩 알린다
        private void Inventory(object state)
        {
            string strPath = Path.Combine(Environment.CurrentDirectory, TAG_FILE);
            if (File.Exists(strPath) == false)
                return;
            foreach (string strLine in File.ReadAllLines(strPath))
            {
                TagReadEventHandler handler = TagRead;
                if (strLine.Trim().Length > 0 && handler != null)
                    handler(strLine.Trim());
            }
        }
    }
}
