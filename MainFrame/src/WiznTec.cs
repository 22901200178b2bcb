/*
 * Drives a network tag reader over a line-based text socket. RFOpen connects to the host and port
 * in DeviceAddress. The inventory and clear methods send "READ ON", "READ OFF" and "CLEAR", each
 * ending in CRLF. The receive handler joins incoming chunks into whole lines and collects the UIDs
 * from TAG lines into listTag under a lock.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using DraneRa.SocketClient;

namespace MainFrame.Divice
{
    /// <summary>
    /// 네트워크 UHF 리더기 (ClientSock). 주소는 DeviceAddress 파일 (예: 127.0.0.1,3501)
    /// </summary>
    public class WiznTec
    {
        private ClientSock clientSock = new ClientSock();
        /// <summary>
        /// Holds an incomplete line between receive events.
        /// </summary>
        private StringBuilder sbRecvLine = new StringBuilder();

        public bool isCheckConnect = false;
        //마지막 지우기 이후 읽은 태그 ID (수신 스레드에서 채워지므로 lock)
        public List<string> listTag = new List<string>();

        public string connectState
        {
            // Reflects the live socket rather than isCheckConnect.
            get { return clientSock.IsConnectedServer() ? "LimeGreen" : "Red"; }
        }

        public WiznTec(GPR_Mobile_CEDlg inputMobile_CEDlg)
        {
            clientSock.OnRecvEvent += new ClientSock.ReceiveEvent(clientSock_OnRecvEvent);
        }

        public void RFOpen()
        {
            string strFile = Define.startupPath_App + "DeviceAddress";
            if (File.Exists(strFile) == false)
                return;

            string[] arrAddress = File.ReadAllLines(strFile)[0].Split(',');
            isCheckConnect = clientSock.Connect(arrAddress[0].Trim(), int.Parse(arrAddress[1]));
        }

        public void RFClose()
        {
            clientSock.Disconnet();
            isCheckConnect = false;
        }

        public void InventoryStart()
        {
            clientSock.SendMsgToServer("READ ON\r\n");
        }

        public void InventoryStop()
        {
            clientSock.SendMsgToServer("READ OFF\r\n");
        }

        public void ListTagClear()
        {
            lock (listTag)
            {
                // The local list is emptied before CLEAR is sent.
                listTag.Clear();
            }
            clientSock.SendMsgToServer("CLEAR\r\n");
        }

        //TAG <uid> <antenna> 라인의 태그 ID 를 모은다 (OK, NG 응답은 넘긴다)
        private void clientSock_OnRecvEvent(byte[] btData, int nSize)
        {
            sbRecvLine.Append(Encoding.ASCII.GetString(btData, 0, nSize));
            string strRecv = sbRecvLine.ToString();
            int nEnd;
            // For the buffer "TAG E200 1\r\nOK\r\nTAG E2", the first line yields E200, "OK" is
            // skipped, and "TAG E2" stays in the buffer until the rest arrives.
            while ((nEnd = strRecv.IndexOf("\r\n")) >= 0)
            {
                string[] arrWord = strRecv.Substring(0, nEnd).Split(' ');
                strRecv = strRecv.Substring(nEnd + 2);
                // Only lines of exactly three words count; "TAG E200 1" gives the UID E200.
                if (arrWord[0] == "TAG" && arrWord.Length == 3)
                {
                    lock (listTag)
                    {
                        if (listTag.Contains(arrWord[1]) == false)
                            listTag.Add(arrWord[1]);
                    }
                }
            }
            // Keeps the unfinished tail for the next chunk.
            sbRecvLine.Clear().Append(strRecv);
        }
    }
}
