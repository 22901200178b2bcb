/*
 * Wraps one instance of a serial tag-reader library. The constructor opens an instance whose
 * handle nPSNo is used in every later call, and it subscribes to the tag event. OpenIxviza
 * connects using the port and speed in the DeviceAddress file and turns on tag events only if the
 * connection succeeds. The event handler adds each new tag string to listKICTag under a lock.
 * ListKICTagClear empties both that list and the reader's stored data.
 */
using System.Collections.Generic;
using System.IO;

using DraneRa.U9.NET;

namespace MainFrame.Divice
{
    /// <summary>
    /// KIC 리더기 (CIxvizaLib, 시리얼). 포트와 속도는 DeviceAddress 파일 (예: COM3,115200)
    /// </summary>
    public class KIC
    {
        private CIxvizaLib ixviza = new CIxvizaLib();
        private int nPSNo;

        public bool isCheckConnect = false;
        //마지막 지우기 이후 읽은 태그 ID (수신 스레드에서 채워지므로 lock)
        public List<string> listKICTag = new List<string>();

        public string connectState
        {
            // Shows LimeGreen only when the last connect succeeded and the library still reports a
            // live connection.
            get { return isCheckConnect && ixviza.IsConnectedReader(nPSNo) ? "LimeGreen" : "Red"; }
        }

        public KIC(GPR_Mobile_CEDlg inputMobile_CEDlg)
        {
            nPSNo = ixviza.InstanceOpen();
            ixviza.OnTagUIDEvent += new CIxvizaLib.TagUIDEvent(ixviza_OnTagUIDEvent);
        }

        public void OpenIxviza()
        {
            string strFile = Define.startupPath_App + "DeviceAddress";
            if (File.Exists(strFile) == false)
                return;

            // The first line must hold port and speed separated by a comma; for example
            // "COM3,115200" gives "COM3" and "115200", both passed as strings.
            string[] arrAddress = File.ReadAllLines(strFile)[0].Split(',');
            isCheckConnect = ixviza.SerialConnect(nPSNo, arrAddress[0].Trim(), arrAddress[1].Trim());
            if (isCheckConnect)
                ixviza.BeginTagEvent(nPSNo);
        }

        public void SerialDisConnection()
        {
            ixviza.SerialDisconnect(nPSNo);
            isCheckConnect = false;
        }

        public void InventoryStart()
        {
            ixviza.BeginReadTag(nPSNo);
        }

        public void InventoryStop()
        {
            ixviza.FinishReadTag(nPSNo);
        }

        public void ListKICTagClear()
        {
            lock (listKICTag)
            {
                listKICTag.Clear();
            }
            // Clears the reader side as well, so earlier tags are not sent again.
            ixviza.DeleteAllDB(nPSNo);
        }

        private void ixviza_OnTagUIDEvent(string readInfo, string TagUIDs)
        {
            lock (listKICTag)
            {
                // Keeps each tag string once, even when the reader reports it repeatedly.
                if (listKICTag.Contains(TagUIDs) == false)
                    listKICTag.Add(TagUIDs);
            }
        }
    }
}
