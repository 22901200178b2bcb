/*
 * Drives an RFID reader over either a serial port or a TCP socket, using one line-based ASCII
 * protocol. Bytes from whichever transport is in use go to ReceiveData, which splits them into
 * CRLF-terminated lines. TAG, TRG and IN lines update the tag lists or trigger state and raise
 * events; every other line is taken as the reply to the pending request. Request sends one command
 * line and blocks its caller until a reply arrives or the timeout passes, so only one command is
 * in flight at a time. init must run before any connect or request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Threading;

using DraneRa.talleTor;
using DraneRa.SocketClient;

namespace DraneRa.U9Lib
{
    /// <summary>
    /// RFID 리더기 제어 (시리얼 : Rs232Comm, 이더넷 : ClientSock)
    /// 리더기와는 "\r\n" 으로 끝나는 ASCII 라인으로 요청/응답 (OK, OK 값, NG)
    /// TAG, TRG, IN 라인은 리더기가 먼저 보낸다
    /// </summary>
    public class U9CtrlLib
    {
        #region " Event "

        /// <summary>
        /// Raised for IN lines only after SetExternalInputEvent succeeded and until
        /// ResetExternalInputEvent; the integer is the line's second word.
        /// </summary>
        public delegate void InputIOEvent(string readInfo, int ExternalInfo);
        public event InputIOEvent OnInputIOEvent;

        /// <summary>
        /// Raised for every TAG line, repeats included, only while the tag event flag is on.
        /// </summary>
        public delegate void TagUIDEvent(string readInfo, string TagUIDs);
        public event TagUIDEvent OnTagUIDEvent;

        /// <summary>
        /// Raised on every trigger change, from a TRG line or the serial port's own trigger event,
        /// regardless of the other flags.
        /// </summary>
        public delegate void TriggerEvent(string ConnectionReaderInfo, bool TriggerStatus);
        public event TriggerEvent OnTriggerEvent;

        #endregion

        #region " 변수 "

        //응답 대기 시간(ms)
        private const int DEF_TIMEOUT = 3000;

        private Rs232Comm rs232Comm;
        private ClientSock clientSock;
        /// <summary>
        /// Set by the most recent SerialConnect or EtherConnect; it decides which transport sends
        /// commands and answers connection checks.
        /// </summary>
        private bool isSerial;
        //연결 정보 ("COM3" 또는 "127.0.0.1:3501")
        private string strReadInfo = "";

        /// <summary>
        /// Holds the tail of received text that has no CRLF yet; it is carried into the next chunk.
        /// </summary>
        private StringBuilder sbRecvLine = new StringBuilder();
        /// <summary>
        /// Held for a whole request, so commands from different threads are sent and answered one
        /// at a time.
        /// </summary>
        private object lockRequest = new object();
        /// <summary>
        /// Guards strReply and is the monitor that Request waits on and ReceiveData pulses.
        /// </summary>
        private object lockReply = new object();
        /// <summary>
        /// Holds the last reply line; it is null while a request is still waiting.
        /// </summary>
        private string strReply;
        private string strLastTimeDataReceive = "";

        private bool isTagEvent;
        private bool isInputEvent;
        private bool isTriggerStatus;

        //DeleteAllDB 이후 읽은 태그 (UID, 안테나, 읽은 횟수)
        private List<string> listTagUID = new List<string>();
        /// <summary>
        /// These lists are parallel to listTagUID: one index refers to the same tag in all three,
        /// and all three are guarded by locking listTagUID.
        /// </summary>
        private List<int> listTagAnt = new List<int>();
        private List<int> listTagReadCount = new List<int>();

        #endregion

        #region " 초기화 / 연결 "

        /// <summary>
        /// Creates both transports and subscribes to their data. Both feed ReceiveData, so only the
        /// transport actually connected produces lines.
        /// </summary>
        public void init()
        {
            rs232Comm = new Rs232Comm();
            // The serial event supplies size and data in the opposite order, so an anonymous
            // method adapts it.
            rs232Comm.OnRecvEvent += delegate (int nSize, byte[] btData) { ReceiveData(btData, nSize); };
            rs232Comm.OnTriggerEvent += delegate (bool TriggerStatus) { SetTrigger(TriggerStatus); };

            clientSock = new ClientSock();
            clientSock.OnRecvEvent += new ClientSock.ReceiveEvent(ReceiveData);
        }

        public bool SerialConnect(string strComPort, string strBaudRate)
        {
            isSerial = true;
            strReadInfo = strComPort;
            // int.Parse throws on a non-numeric baud rate; the port opens with 8 data bits, no
            // parity and one stop bit.
            rs232Comm.SerialOpen(strComPort, int.Parse(strBaudRate), Parity.None, 8, StopBits.One);
            return rs232Comm.IsOpen();
        }

        public bool SerialDisconnect()
        {
            rs232Comm.SerialClose();
            return true;
        }

        public bool EtherConnect(string strIpAddress, Int32 nPort)
        {
            // Only IPv4 text is accepted; a host name or an IPv6 address returns false without
            // trying to connect.
            if (PingUtil.checkIPAddress(strIpAddress) == false)
            {
                return false;
            }
            isSerial = false;
            strReadInfo = strIpAddress + ":" + nPort;
            return clientSock.Connect(strIpAddress, nPort);
        }

        public bool EtherDisconnect()
        {
            clientSock.Disconnet();
            return true;
        }

        public bool IsConnectedReader()
        {
            // Before any connect isSerial is false, so this asks the socket client, which reports
            // false while no socket exists.
            return isSerial ? rs232Comm.IsOpen() : clientSock.IsConnectedServer();
        }

        #endregion

        #region " 수신 처리 "

        /// <summary>
        /// Appends the chunk to the carried tail and cuts complete lines off the front. For
        /// example, the chunks "OK 1", "2\r\nTAG A" and " 1\r\n" give no line, then "OK 12" with
        /// "TAG A" left over, then "TAG A 1" with nothing left. Lines are collected under the lock
        /// and handled after it is released, so event handlers and reply waiting do not hold up the
        /// next chunk.
        /// </summary>
        private void ReceiveData(byte[] btData, int nSize)
        {
            List<string> listLine = new List<string>();
            lock (sbRecvLine)
            {
                // Encoding.ASCII turns any byte above 127 into '?'.
                sbRecvLine.Append(Encoding.ASCII.GetString(btData, 0, nSize));
                string strRecv = sbRecvLine.ToString();
                int nEnd;
                while ((nEnd = strRecv.IndexOf("\r\n")) >= 0)
                {
                    listLine.Add(strRecv.Substring(0, nEnd));
                    strRecv = strRecv.Substring(nEnd + 2);
                }
                sbRecvLine.Clear().Append(strRecv);
            }

            foreach (string strLine in listLine)
            {
                // The time stamp is refreshed once per complete line, so a chunk without a CRLF
                // does not count as received data.
                strLastTimeDataReceive = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string[] arrWord = strLine.Split(' ');
                // A line is recognised by its first word and its exact word count; for example
                // "TAG X" with one argument falls through to the reply branch.
                if (arrWord[0] == "TAG" && arrWord.Length == 3)
                {
                    AddTag(arrWord[1], int.Parse(arrWord[2]));
                }
                else if (arrWord[0] == "TRG" && arrWord.Length == 2)
                {
                    // Only "1" means on; any other value means off.
                    SetTrigger(arrWord[1] == "1");
                }
                else if (arrWord[0] == "IN" && arrWord.Length == 2)
                {
                    InputIOEvent handler = OnInputIOEvent;
                    if (isInputEvent && handler != null)
                        handler(strReadInfo, int.Parse(arrWord[1]));
                }
                else
                {
                    // Any other line is a reply, and PulseAll wakes a Request waiting on
                    // lockReply. With no request waiting, the line stays in strReply until the
                    // next Request clears it.
                    lock (lockReply)
                    {
                        strReply = strLine;
                        Monitor.PulseAll(lockReply);
                    }
                }
            }
        }

        /// <summary>
        /// A new UID gets count 1; a UID seen before gets its antenna replaced and its count
        /// incremented. For example, TAG lines "A 1" then "A 2" leave one entry A with antenna 2
        /// and count 2. The event fires outside the lock.
        /// </summary>
        private void AddTag(string strUID, int nAnt)
        {
            lock (listTagUID)
            {
                int nIndex = listTagUID.IndexOf(strUID);
                if (nIndex < 0)
                {
                    listTagUID.Add(strUID);
                    listTagAnt.Add(nAnt);
                    listTagReadCount.Add(1);
                }
                else
                {
                    listTagAnt[nIndex] = nAnt;
                    listTagReadCount[nIndex]++;
                }
            }

            TagUIDEvent handler = OnTagUIDEvent;
            if (isTagEvent && handler != null)
                handler(strReadInfo, strUID);
        }

        private void SetTrigger(bool TriggerStatus)
        {
            isTriggerStatus = TriggerStatus;
            TriggerEvent handler = OnTriggerEvent;
            if (handler != null)
                handler(strReadInfo, TriggerStatus);
        }

        #endregion

        #region " 요청 / 응답 "

        /// <summary>
        /// 요청을 보내고 응답을 기다린다 (응답이 없으면 null)
        /// </summary>
        private string Request(string strCommand, int nTimeout)
        {
            lock (lockRequest)
            {
                byte[] btSend = Encoding.ASCII.GetBytes(strCommand + "\r\n");
                // lockReply is taken before sending. A reply that arrives at once makes
                // ReceiveData block on the lock until Monitor.Wait releases it, so the pulse
                // cannot be missed.
                lock (lockReply)
                {
                    // Clears any stale line left by earlier unsolicited replies.
                    strReply = null;
                    bool isSend = isSerial ? rs232Comm.SendBin(btSend.Length, btSend) : clientSock.SendByteToServer(btSend);
                    // A failed send returns null at once, the same as a timeout.
                    if (isSend == false)
                        return null;

                    DateTime dtEnd = DateTime.Now.AddMilliseconds(nTimeout);
                    while (strReply == null)
                    {
                        // The remaining time is recomputed on each pass, so a wake-up that leaves
                        // strReply null waits only for what is left of the deadline. For example,
                        // with 3000 ms and a wake at 1200 ms, it waits about 1800 ms more.
                        int nWait = (int)(dtEnd - DateTime.Now).TotalMilliseconds;
                        // Monitor.Wait returns false on timeout, and in either case it re-acquires
                        // lockReply before returning.
                        if (nWait <= 0 || Monitor.Wait(lockReply, nWait) == false)
                            break;
                    }
                    // Returns null on timeout; otherwise the reply line, which may be "NG" or any
                    // line not recognised as TAG, TRG or IN.
                    return strReply;
                }
            }
        }

        private bool RequestOK(string strCommand)
        {
            // Only the exact line "OK" counts; "OK 5", "NG" and a timeout all give false.
            return Request(strCommand, DEF_TIMEOUT) == "OK";
        }

        /// <summary>
        /// "OK 값" 의 값 (실패 : null)
        /// </summary>
        private string RequestValue(string strCommand, int nTimeout)
        {
            string strRecv = Request(strCommand, nTimeout);
            // For example, "OK 5" gives "5", while "OK" alone, "NG" or a timeout give null.
            if (strRecv == null || strRecv.StartsWith("OK ") == false)
                return null;
            return strRecv.Substring(3);
        }

        private int GetInt(string strKey)
        {
            int nValue;
            string strValue = RequestValue("GET " + strKey, DEF_TIMEOUT);
            // -1 stands for no reply, a non-OK reply or a non-integer value, so a reader value of
            // -1 cannot be told apart from a failure.
            if (strValue == null || int.TryParse(strValue, out nValue) == false)
                return -1;
            return nValue;
        }

        private bool SetValue(string strKey, object value)
        {
            // The invariant culture keeps the decimal point, so a double is sent as 1.5 rather
            // than 1,5; for example "SET POWER 10".
            return RequestOK("SET " + strKey + " " + Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte; for example {0x0A, 0xFF} gives "0AFF". nSize
        /// must not exceed btData.Length.
        /// </summary>
        private static string ToHex(byte[] btData, int nSize)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nSize; i++)
                sb.Append(btData[i].ToString("X2"));
            return sb.ToString();
        }

        #endregion

        #region " 리더기 정보 / 설정 "

        public String GetReaderVersion()
        {
            // An empty string stands for no usable version reply.
            return RequestValue("VER", DEF_TIMEOUT) ?? "";
        }

        public String GetLibVersion()
        {
            // This is the library assembly's own version, not the reader's.
            return typeof(U9CtrlLib).Assembly.GetName().Version.ToString();
        }

        public String GetLastTimeDataReceive()
        {
            return strLastTimeDataReceive;
        }

        public String GetAntenna()
        {
            return RequestValue("GET ANT", DEF_TIMEOUT) ?? "";
        }

        public bool SetAntenna(string strAntennaNumber)
        {
            return SetValue("ANT", strAntennaNumber);
        }

        public bool SetRfPowerAttenuation(Int32 nAttenuation)
        {
            return SetValue("POWER", nAttenuation);
        }

        public Int32 GetRfPowerAttenuation()
        {
            return GetInt("POWER");
        }

        public bool SetGen2QValue(Int32 nQValue)
        {
            return SetValue("Q", nQValue);
        }

        public Int32 GetGen2QValue()
        {
            return GetInt("Q");
        }

        public bool SetMemoryBank(Int32 nBank)
        {
            return SetValue("BANK", nBank);
        }

        public Int32 GetMemoryBank()
        {
            return GetInt("BANK");
        }

        public bool SetReaderTagProtocol(int nTagProtocol)
        {
            return SetValue("PROTOCOL", nTagProtocol);
        }

        public int GetReaderTagProtocol()
        {
            return GetInt("PROTOCOL");
        }

        public bool SetLocalFrequencyRegulation(Int32 nLocalFreqReg)
        {
            return SetValue("REGION", nLocalFreqReg);
        }

        public int GetLocalFrequencyRegulation()
        {
            return GetInt("REGION");
        }

        public bool SetFrequency(double dStartFreq, double dEndFreq, int nFreqStep)
        {
            // For example, 917.1, 923.5 and 200 send "SET FREQ 917.1,923.5,200".
            return SetValue("FREQ", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", dStartFreq, dEndFreq, nFreqStep));
        }

        /// <summary>
        /// lpFreqValue : 시작, 끝, 간격
        /// </summary>
        public bool GetFrequency(double[] lpFreqValue)
        {
            string strValue = RequestValue("GET FREQ", DEF_TIMEOUT);
            if (strValue == null)
                return false;
            string[] arrFreq = strValue.Split(',');
            // Fills only as many entries as both the reply and the array have; for example
            // "917.1,923.5" leaves lpFreqValue[2] unchanged. A non-numeric part makes double.Parse
            // throw.
            for (int i = 0; i < arrFreq.Length && i < lpFreqValue.Length; i++)
                lpFreqValue[i] = double.Parse(arrFreq[i], CultureInfo.InvariantCulture);
            return true;
        }

        public bool SetExternalValue(Int32 nExternalValue)
        {
            return SetValue("EXT", nExternalValue);
        }

        public int GetExternalValue()
        {
            return GetInt("EXT");
        }

        public int GetAliveCheckTime()
        {
            return GetInt("ALIVE");
        }

        /// <summary>
        /// Returns the last state from a TRG line or a serial trigger event; no request is sent.
        /// </summary>
        public bool GetTriggerStatus()
        {
            return isTriggerStatus;
        }

        public bool SaveRegister()
        {
            return RequestOK("SAVE");
        }

        public bool RegisterFactoryDefault()
        {
            return RequestOK("DEFAULT");
        }

        public bool ShutDown()
        {
            return RequestOK("SHUTDOWN");
        }

        #endregion

        #region " 태그 읽기 / 이벤트 "

        public bool BeginReadTag()
        {
            return RequestOK("READ ON");
        }

        public bool FinishReadTag()
        {
            return RequestOK("READ OFF");
        }

        public bool BeginTagEvent()
        {
            return SetTagUIDEvent(true);
        }

        public bool FinishTagEvent()
        {
            return SetTagUIDEvent(false);
        }

        /// <summary>
        /// Only switches the local flag; tags are still collected in the lists while it is off.
        /// </summary>
        public bool SetTagUIDEvent(bool setEvent)
        {
            isTagEvent = setEvent;
            return true;
        }

        public Int32 SetExternalInputEvent()
        {
            // The flag is set only after the reader accepts INPUT ON, so if the command is
            // refused, IN lines stay ignored.
            if (RequestOK("INPUT ON") == false)
                return -1;
            isInputEvent = true;
            return 0;
        }

        public Int32 ResetExternalInputEvent()
        {
            // The flag is cleared before the request, so IN events stop even if the reader rejects
            // INPUT OFF.
            isInputEvent = false;
            return RequestOK("INPUT OFF") ? 0 : -1;
        }

        public Int32 GetTagUIDCount()
        {
            lock (listTagUID)
            {
                return listTagUID.Count;
            }
        }

        public String GetTagUIDString(Int32 nIndex)
        {
            lock (listTagUID)
            {
                // Out-of-range indexes give "" here, and -1 in the two getters below, instead of
                // throwing.
                return nIndex >= 0 && nIndex < listTagUID.Count ? listTagUID[nIndex] : "";
            }
        }

        public Int32 GetTagUIDAnt(Int32 nIndex)
        {
            lock (listTagUID)
            {
                return nIndex >= 0 && nIndex < listTagAnt.Count ? listTagAnt[nIndex] : -1;
            }
        }

        public Int32 GetTagReadCount(Int32 nIndex)
        {
            lock (listTagUID)
            {
                return nIndex >= 0 && nIndex < listTagReadCount.Count ? listTagReadCount[nIndex] : -1;
            }
        }

        /// <summary>
        /// 리더기와 라이브러리의 태그 목록 삭제
        /// </summary>
        public bool DeleteAllDB()
        {
            // The local lists are cleared first and stay cleared even when the reader rejects
            // CLEAR or does not answer.
            lock (listTagUID)
            {
                listTagUID.Clear();
                listTagAnt.Clear();
                listTagReadCount.Clear();
            }
            return RequestOK("CLEAR");
        }

        #endregion

        #region " 태그 메모리 "

        public String ReadTagMemory(int nPos, int nSize)
        {
            return ReadTagMemory(nPos, nSize, DEF_TIMEOUT);
        }

        public String ReadTagMemory(int nPos, int nSize, Int32 nTimeout)
        {
            // Sends, for example, "MEMREAD 2 4" and returns the reader's value text unchanged, or
            // "" on failure.
            return RequestValue("MEMREAD " + nPos + " " + nSize, nTimeout) ?? "";
        }

        public bool WriteTagMemory(int nPos, int nSize, byte[] lpWriteData)
        {
            // nSize is sent and also limits how many bytes of lpWriteData are hex-encoded.
            return RequestOK("MEMWRITE " + nPos + " " + nSize + " " + ToHex(lpWriteData, nSize));
        }

        public bool KillTag(UInt32 nAccessPassword, UInt32 nKillPassword)
        {
            // Passwords go out as eight uppercase hex digits; for example 0x1234 is sent as
            // "00001234".
            return RequestOK("KILL " + nAccessPassword.ToString("X8") + " " + nKillPassword.ToString("X8"));
        }

        public bool LockTag(byte[] lpPayload, UInt32 nAccessPassword)
        {
            return RequestOK("LOCK " + ToHex(lpPayload, lpPayload.Length) + " " + nAccessPassword.ToString("X8"));
        }

        #endregion
    }
}
