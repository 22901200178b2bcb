// Stand-in for the RFID reader device (not the real reader, not a product of its maker).
// It speaks the reader protocol of U9CtrlLib and WiznTec over TCP on 127.0.0.1 and keeps
// its settings, tags, tag memory and passwords in memory. For serial, socat joins a pty
// to its port. Tests drive it in-process: PressTrigger, SetInput.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ReaderStandIn
{
    public class Reader
    {
        private const int BANK_SIZE = 64;

        private class Tag
        {
            public string Uid;
            public int Antenna;
            //뱅크 0 (reserved) : kill password 0..3, access password 4..7
            public byte[][] Memory = { new byte[BANK_SIZE], new byte[BANK_SIZE], new byte[BANK_SIZE], new byte[BANK_SIZE] };
            public int LockMask;
        }

        private static readonly Dictionary<string, string> defaultSettings = new Dictionary<string, string>
        {
            { "ANT", "1" }, { "POWER", "0" }, { "Q", "4" }, { "BANK", "1" }, { "PROTOCOL", "0" },
            { "REGION", "0" }, { "FREQ", "917.1,920.3,600" }, { "EXT", "0" }, { "ALIVE", "30" },
        };

        private readonly object lockState = new object();
        private readonly List<Tag> listTag = new List<Tag>();
        private readonly List<NetworkStream> listClient = new List<NetworkStream>();
        private Dictionary<string, string> settings = new Dictionary<string, string>(defaultSettings);
        private TcpListener listener;
        private bool isRead;
        private bool isInput;
        private bool isRunning;

        public int Port { get; private set; }

        /// <param name="tags">"uid:antenna"</param>
        public Reader(IEnumerable<string> tags)
        {
            foreach (string strTag in tags)
            {
                string[] arr = strTag.Split(':');
                listTag.Add(new Tag { Uid = arr[0], Antenna = arr.Length > 1 ? int.Parse(arr[1]) : 1 });
            }
        }

        public void Start(int nPort)
        {
            listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            isRunning = true;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(InventoryLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            isRunning = false;
            listener.Stop();
            lock (lockState)
            {
                foreach (NetworkStream stream in listClient)
                    stream.Close();
                listClient.Clear();
            }
        }

        /// <summary>트리거 버튼을 누르거나 뗀다</summary>
        public void PressTrigger(bool isPressed)
        {
            Broadcast("TRG " + (isPressed ? "1" : "0"));
        }

        /// <summary>외부 입력 값이 바뀐다</summary>
        public void SetInput(int nValue)
        {
            if (isInput)
                Broadcast("IN " + nValue);
        }

        private void AcceptLoop()
        {
            while (isRunning)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                NetworkStream stream = client.GetStream();
                lock (lockState)
                    listClient.Add(stream);
                new Thread(() => ClientLoop(stream)) { IsBackground = true }.Start();
            }
        }

        private void ClientLoop(NetworkStream stream)
        {
            StringBuilder sbLine = new StringBuilder();
            byte[] btRead = new byte[4096];
            try
            {
                int nRead;
                while ((nRead = stream.Read(btRead, 0, btRead.Length)) > 0)
                {
                    sbLine.Append(Encoding.ASCII.GetString(btRead, 0, nRead));
                    string strAll = sbLine.ToString();
                    int nEnd;
                    while ((nEnd = strAll.IndexOf('\n')) >= 0)
                    {
                        string strLine = strAll.Substring(0, nEnd).TrimEnd('\r');
                        strAll = strAll.Substring(nEnd + 1);
                        if (strLine.Length > 0)
                            Send(stream, Execute(strLine));
                    }
                    sbLine.Clear().Append(strAll);
                }
            }
            catch (Exception)
            {
            }
            lock (lockState)
                listClient.Remove(stream);
            stream.Close();
        }

        private void InventoryLoop()
        {
            while (isRunning)
            {
                List<string> listLine = new List<string>();
                lock (lockState)
                {
                    if (isRead)
                        foreach (Tag tag in listTag)
                            listLine.Add("TAG " + tag.Uid + " " + tag.Antenna);
                }
                foreach (string strLine in listLine)
                    Broadcast(strLine);
                Thread.Sleep(100);
            }
        }

        private void Broadcast(string strLine)
        {
            List<NetworkStream> listSend;
            lock (lockState)
                listSend = new List<NetworkStream>(listClient);
            foreach (NetworkStream stream in listSend)
                Send(stream, strLine);
        }

        private static void Send(NetworkStream stream, string strLine)
        {
            byte[] btSend = Encoding.ASCII.GetBytes(strLine + "\r\n");
            try
            {
                lock (stream)
                    stream.Write(btSend, 0, btSend.Length);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>요청 한 줄을 처리하고 응답을 돌려준다</summary>
        private string Execute(string strLine)
        {
            string[] arr = strLine.Split(' ');
            lock (lockState)
            {
                switch (arr[0])
                {
                    case "VER":
                        return "OK STANDIN-1.0";
                    case "GET":
                        return arr.Length == 2 && settings.ContainsKey(arr[1]) ? "OK " + settings[arr[1]] : "NG";
                    case "SET":
                        if (arr.Length != 3 || IsValidSetting(arr[1], arr[2]) == false)
                            return "NG";
                        settings[arr[1]] = arr[2];
                        return "OK";
                    case "READ":
                    case "INPUT":
                        if (arr.Length != 2 || (arr[1] != "ON" && arr[1] != "OFF"))
                            return "NG";
                        if (arr[0] == "READ")
                            isRead = arr[1] == "ON";
                        else
                            isInput = arr[1] == "ON";
                        return "OK";
                    case "CLEAR":
                    case "SAVE":
                        return "OK";
                    case "DEFAULT":
                        settings = new Dictionary<string, string>(defaultSettings);
                        return "OK";
                    case "SHUTDOWN":
                        isRead = false;
                        return "OK";
                    case "MEMREAD":
                        return MemoryRead(arr);
                    case "MEMWRITE":
                        return MemoryWrite(arr);
                    case "KILL":
                        return Kill(arr);
                    case "LOCK":
                        return Lock(arr);
                }
                return "NG";
            }
        }

        private static bool IsValidSetting(string strKey, string strValue)
        {
            int nValue;
            switch (strKey)
            {
                case "ANT":
                    return strValue.Length > 0;
                case "PROTOCOL":
                    return int.TryParse(strValue, out nValue) && nValue >= 0 && nValue <= 2;
                case "BANK":
                    return int.TryParse(strValue, out nValue) && nValue >= 0 && nValue <= 3;
                case "FREQ":
                    string[] arrFreq = strValue.Split(',');
                    double dValue;
                    return arrFreq.Length == 3 && Array.TrueForAll(arrFreq, s => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue));
                case "POWER":
                case "Q":
                case "REGION":
                case "EXT":
                case "ALIVE":
                    return int.TryParse(strValue, out nValue);
            }
            return false;
        }

        //필드의 첫 태그 (없으면 null)
        private Tag FirstTag()
        {
            return listTag.Count > 0 ? listTag[0] : null;
        }

        private bool GetRange(string[] arr, int nArgs, out int nPos, out int nSize)
        {
            nPos = nSize = 0;
            return arr.Length == nArgs && int.TryParse(arr[1], out nPos) && int.TryParse(arr[2], out nSize)
                && nPos >= 0 && nSize > 0 && nPos + nSize <= BANK_SIZE && FirstTag() != null;
        }

        private string MemoryRead(string[] arr)
        {
            int nPos, nSize;
            if (GetRange(arr, 3, out nPos, out nSize) == false)
                return "NG";
            byte[] btBank = FirstTag().Memory[int.Parse(settings["BANK"])];
            return "OK " + Convert.ToHexString(btBank, nPos, nSize);
        }

        private string MemoryWrite(string[] arr)
        {
            int nPos, nSize;
            if (GetRange(arr, 4, out nPos, out nSize) == false || arr[3].Length != nSize * 2)
                return "NG";
            int nBank = int.Parse(settings["BANK"]);
            Tag tag = FirstTag();
            if ((tag.LockMask & (1 << nBank)) != 0)
                return "NG";
            byte[] btData;
            try
            {
                btData = Convert.FromHexString(arr[3]);
            }
            catch (FormatException)
            {
                return "NG";
            }
            Array.Copy(btData, 0, tag.Memory[nBank], nPos, nSize);
            return "OK";
        }

        private static bool IsPassword(Tag tag, int nOffset, string strPassword)
        {
            return string.Equals(Convert.ToHexString(tag.Memory[0], nOffset, 4), strPassword, StringComparison.OrdinalIgnoreCase);
        }

        //KILL <access> <kill> : 맞으면 태그가 필드에서 사라진다
        private string Kill(string[] arr)
        {
            Tag tag = FirstTag();
            if (arr.Length != 3 || tag == null || IsPassword(tag, 4, arr[1]) == false || IsPassword(tag, 0, arr[2]) == false)
                return "NG";
            listTag.Remove(tag);
            return "OK";
        }

        //LOCK <payload hex> <access> : payload 마지막 바이트의 bit n 이 뱅크 n 을 잠근다
        private string Lock(string[] arr)
        {
            Tag tag = FirstTag();
            if (arr.Length != 3 || arr[1].Length < 2 || tag == null || IsPassword(tag, 4, arr[2]) == false)
                return "NG";
            int nMask;
            if (int.TryParse(arr[1].Substring(arr[1].Length - 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out nMask) == false)
                return "NG";
            tag.LockMask |= nMask;
            return "OK";
        }
    }
}
