/*
 * Wraps one SerialPort so callers can open it with chosen settings, send bytes, and receive
 * incoming data, log text and CTS changes through events. The constructor attaches the receive and
 * pin-change handlers once, and SerialOpen can be called again on the same object because it
 * closes an open port first. Sent and received bytes are logged as hex before going out or being
 * handed on. Send and receive errors are reported through OnMsgEvent instead of being thrown,
 * while open and close failures are swallowed silently.
 */
using System;
using System.IO.Ports;

namespace DraneRa.talleTor
{
    /// <summary>
    /// 시리얼 통신(RS232C) 통신 정의
    /// </summary>
    public class Rs232Comm
    {
        // 통신 드라이버 핸들
        private SerialPort port = null;

        // 메시지 이벤트 정의
        public delegate void MessageEvent(String strLog);
        public event MessageEvent OnMsgEvent;

        // 데이터 수신 이벤트 정의
        public delegate void ReceiveEvent(int nSize, Byte[] btData);
        public event ReceiveEvent OnRecvEvent;

        // CTS 변경 이벤트 정의
        public delegate void TriggerEvent(bool TriggerStatus);
        public event TriggerEvent OnTriggerEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        public Rs232Comm()
        {
            port = new SerialPort();
            // The same port object is reused by every SerialOpen call, so these handlers stay
            // attached across reopen cycles.
            port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
            port.PinChanged += new SerialPinChangedEventHandler(port_PinChanged);
        }

        /// <summary>
        /// 시리얼 통신(RS232C) 설정
        /// </summary>
        public void SerialOpen(String strPortName, int nBaud, Parity nParity, int nDatabit, StopBits nStopBit)
        {
            if (port.IsOpen)
            {
                SerialClose();
            }

            // The 100 ms pause happens on every call, even when no port was open before.
            System.Threading.Thread.Sleep(100);
            // Any bad setting or a failed Open is swallowed, so callers must check IsOpen() to
            // learn whether the port opened.
            try
            {
                port.PortName = strPortName;
                port.BaudRate = nBaud;
                port.Parity = nParity;
                port.DataBits = nDatabit;
                port.StopBits = nStopBit;
                port.Open();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 시리얼 통신 포트 닫기
        /// </summary>
        public void SerialClose()
        {
            try
            {
                if (port.IsOpen)
                {
                    port.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 디버그 문자열 출력
        /// </summary>
        private void debugDisp(String strHead, Byte[] btSend)
        {
            try
            {
                String strSend = "";
                for (int i = 0; i < btSend.Length; i++)
                {
                    String strTemp = btSend[i].ToString("X2");
                    // Each byte gets a leading space, so for bytes 0x02, 0xA1 and the head "-> ",
                    // the logged line is "->  02 A1".
                    strSend = strSend + " " + strTemp;
                }
                Disp_Log(strHead + strSend);
            }
            catch (Exception e)
            {
                Disp_Log("debugDisp " + e.Message);
            }
        }

        /// <summary>
        /// 메시지 출력 함수
        /// </summary>
        private void Disp_Log(String strLog)
        {
            // If nobody has subscribed, the log text is simply dropped.
            OnMsgEvent?.Invoke(strLog);
        }

        /// <summary>
        /// 통신 포트 체크
        /// </summary>
        public bool IsOpen()
        {
            return port.IsOpen;
        }

        /// <summary>
        /// 시리얼 데이터 수신
        /// </summary>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // The buffer holds up to 131072 bytes per event. Read returns only what is
                // available, so one device message may reach OnRecvEvent split across several
                // calls.
                int nMaxLen = 128 * 1024;
                Byte[] btTemp = new Byte[nMaxLen];
                int nRecvSize = 0;
                nRecvSize = port.Read(btTemp, 0, nMaxLen);

                Byte[] btRead = new Byte[nRecvSize];

                // Copying into a right-sized array makes btRead.Length equal nRecvSize for
                // subscribers.
                Array.Copy(btTemp, 0, btRead, 0, nRecvSize);

                debugDisp("<- ", btRead);

                // SerialPort raises DataReceived on a secondary thread, so subscribers run off the
                // UI thread.
                OnRecvEvent?.Invoke(nRecvSize, btRead);
            }
            catch (Exception ex)
            {
                Disp_Log("port_DataReceived " + ex.Message);
            }
        }

        /// <summary>
        /// 시리얼 데이터 전송
        /// </summary>
        public bool SendBin(int nLen, Byte[] btData)
        {
            try
            {
                if (IsOpen() == false)
                    return false;

                // The whole btData array is logged, even when nLen is smaller than its length.
                debugDisp("-> ", btData);
                // If nLen exceeds btData.Length, Write throws, which is caught below and turned
                // into false.
                port.Write(btData, 0, nLen);
                return true;
            }
            catch (Exception ex)
            {
                Disp_Log("SendBin " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// CTS 상태 Event
        /// </summary>
		private void port_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            if (e.EventType == SerialPinChange.CtsChanged)
            {
                // Passes the CTS level read when the handler runs, not a value carried by the
                // event.
                OnTriggerEvent?.Invoke(port.CtsHolding);
            }
        }
        /// <summary>
        /// CTS 상태 Check
        /// </summary>
        public bool GetCtsHolding() {
            return port.CtsHolding;
        }
    }
}
