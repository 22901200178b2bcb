/*
 * Adapts the ATID reader library to the operations the list screens call: open and close, start
 * and stop inventory, and a deduplicated list of tag IDs read since the last clear. The reader's
 * TagRead event adds IDs while holding the lock on listTag, and readers of the list copy it under
 * the same lock.
 */
using System.Collections.Generic;

using atid.lib.reader;

namespace MainFrame.Divice
{
    /// <summary>
    /// ATID 리더기 (ATID reader SDK)
    /// </summary>
    public class ATID
    {
        private AtidReader reader;

        public bool isCheckConnect = false;
        //마지막 지우기 이후 읽은 태그 ID (장치 스레드에서 채워지므로 lock)
        public List<string> listTag = new List<string>();

        public string connectState
        {
            // Returns a color name, "LimeGreen" when connected and "Red" otherwise, including
            // before RFOpen.
            get { return reader != null && reader.IsConnected ? "LimeGreen" : "Red"; }
        }

        //GPR_Mobile_CEDlg.DiviceCheck 가 new ATID(this) 로 만든다
        public ATID(GPR_Mobile_CEDlg inputMobile_CEDlg)
        {
        }

        /// <summary>
        /// Each call creates a new reader and subscribes to its events; RFClose and the inventory
        /// methods need a prior RFOpen.
        /// </summary>
        public void RFOpen()
        {
            reader = new AtidReader();
            reader.Rfid.TagRead += Rfid_TagRead;
            isCheckConnect = reader.Connect();
        }

        public void RFClose()
        {
            reader.Disconnect();
            isCheckConnect = false;
        }

        public void InventoryStart()
        {
            reader.Rfid.StartInventory();
        }

        public void InventoryStop()
        {
            reader.Rfid.StopInventory();
        }

        public void ListTagClear()
        {
            lock (listTag)
            {
                listTag.Clear();
            }
        }

        /// <summary>
        /// Keeps only the first read of each ID, so the list stays in first-seen order.
        /// </summary>
        private void Rfid_TagRead(string strTagID)
        {
            lock (listTag)
            {
                if (listTag.Contains(strTagID) == false)
                    listTag.Add(strTagID);
            }
        }
    }
}
