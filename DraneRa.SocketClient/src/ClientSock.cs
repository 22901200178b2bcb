/*
 * Wraps one TCP connection to a server. Connect opens an IPv4 stream socket and arms a single
 * asynchronous receive into a fixed 1 MB buffer. Each completed receive hands its bytes to
 * OnRecvEvent and then arms the next receive. Sends are asynchronous too, and both send methods
 * complete in CallBack_SendMsg. The socket, the connected flag and the send and receive buffers
 * are instance state, touched both from the caller's thread and from socket callback threads. A
 * zero-byte result or an exception in a callback closes the socket through Disconnet, after which
 * Connect may be called again.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DraneRa.SocketClient
{
    /// <summary>
    /// 소켓 클라이언트
    /// </summary>
    public class ClientSock
    {
        #region " Define "

        //고정길이 데이터형:패킷 크기를 알는데 사용된다 (byte)
        private const int DEF_LENGTH_LEN = 8;
        //수신 버퍼 크기
        private const int rcvMaxSize = 1 * 1024 * 1024;

        #endregion

        #region " Event "

        /// <summary>
        /// OnMsgEvent carries log lines for connects, disconnects, sends and errors, and can be
        /// raised on a socket callback thread.
        /// </summary>
        public delegate void MessageEvent(string strLog);
        public event MessageEvent OnMsgEvent;

        /// <summary>
        /// Raised once per completed receive; btData is the shared receive buffer, only its first
        /// nSize bytes are new, and the buffer is reused once the handler returns.
        /// </summary>
        public delegate void ReceiveEvent(byte[] btData, int nSize);
        public event ReceiveEvent OnRecvEvent;
        
        //로그 처리
        private void Disp_Log(String strLog)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null invocation.
            MessageEvent handler = OnMsgEvent;
            if (handler != null)
            {
                handler(strLog);
            }
        }

        #endregion

        #region " 변수 "

        //서버에 연결될 소켓 변수선언
        private System.Net.Sockets.Socket sockClient;
        //수신한 데이터의 BYTE 수를 저장할 정수형 변수 선언
        private int intSize;
        //서버 접속여부
        private bool bConnectServer;
        //서버 포트
        private int intPortNum = 3501;
        private string strSendMsg = "";
        /// <summary>
        /// The one receive buffer is reused by every BeginReceive, and its length caps how many
        /// bytes a single receive callback can deliver.
        /// </summary>
        private byte[] byteReceiveMsg = new byte[rcvMaxSize];
        /// <summary>
        /// Each send replaces this with the bytes being sent, so CallBack_SendMsg can decode what
        /// went out.
        /// </summary>
        private byte[] byteSendMsg = new byte[rcvMaxSize];

        #endregion

        public ClientSock()
        {

        }

        #region " Method "

        #region " 서버 접속 관련 "

        /// <summary>
        /// 서버 접속하기
        /// </summary>
        /// <param name="strIP">서버 IP</param>
        /// <param name="nPortNum">포트번호</param>
        public bool Connect(string strIP, int nPortNum)
        {
            // A second Connect while connected returns true and keeps the existing socket, even if
            // the address or port differ.
            if (bConnectServer == true)
            {
                Disp_Log(string.Format("[SYSTEM] : 현재 서버와 접속중입니다.!!", System.DateTime.Now));
                return true;
            }
            try
            {
                intPortNum = nPortNum;
                sockClient = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.IP);

                System.Net.IPAddress ipServerIP = System.Net.IPAddress.Parse(strIP);
                sockClient.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReuseAddress, true);
                // Connect is synchronous: it blocks the caller until the server accepts or the
                // attempt fails, and a failure lands in the catch below.
                sockClient.Connect(new System.Net.IPEndPoint(ipServerIP, intPortNum));

                Disp_Log(string.Format("[SYSTEM] : 서버 접속 성공!!", System.DateTime.Now));
                // Both send methods check this flag. Only one receive is ever pending: it is armed
                // here and re-armed in CallBack_ReceiveMsg.
                bConnectServer = true;

                //서버로부터 회신을 받기 위해 CallBack_ReceiveMsg함수 등록
                sockClient.BeginReceive(
                    byteReceiveMsg,
                    0,
                    byteReceiveMsg.Length,
                    System.Net.Sockets.SocketFlags.None,
                    new System.AsyncCallback(CallBack_ReceiveMsg),
                    byteReceiveMsg);
                return true;
            }
            catch (Exception e)
            {
                Disp_Log(string.Format("[SYSTEM] Connect Error : {0}", e.Message));
                // Closing on failure leaves sockClient null, so IsConnectedServer reports false
                // and a later Connect starts from a fresh socket.
                if (sockClient != null)
                {
                    sockClient.Close();
                    sockClient = null;
                }
                bConnectServer = false;
                return false;
            }
        }

        #endregion

        #region " 데이터 송수신 관련 "

        /// <summary>
        /// 서버로 메지지 보내기
        /// </summary>
        public bool SendMsgToServer(String strText)
        {
            // Only the flag is checked; a server that closed its end is noticed only when a
            // callback sees zero bytes or an error.
            if(bConnectServer == false)
            {
                Disp_Log(string.Format("[SYSTEM] : 서버와의 접속이 되지 않았습니다.", System.DateTime.Now));
                return false;
            }

            //보낼 텍스트 변환
            byteSendMsg = System.Text.Encoding.Default.GetBytes(strText);
            // Text is encoded with Encoding.Default, so the bytes for non-ASCII characters depend
            // on the runtime and system settings.
            Disp_Log(string.Format("[CLIENT] : {0}", strText));

            //서버로 메지지 전송
            sockClient.BeginSend(byteSendMsg,
                                 0,
                                 byteSendMsg.Length,
                                 System.Net.Sockets.SocketFlags.None,
                                 new System.AsyncCallback(CallBack_SendMsg),
                                 sockClient);
            // True means the send was started, not that it finished; completion and errors are
            // handled in CallBack_SendMsg.
            return true;
        }

        /// <summary>
        /// 서버로 byte 보내기
        /// </summary>
        public bool SendByteToServer(byte[] byteMsg)
        {
            // Unlike SendMsgToServer, an exception while starting the send is caught here and
            // reported as false, without logging.
            try
            {
                if (bConnectServer == false)
                {
                    Disp_Log(string.Format("[SYSTEM] : 서버와의 접속이 되지 않았습니다.", System.DateTime.Now));
                    return false;
                }

                //보낼 데이터 (전송 후 CallBack_SendMsg 에서 전송된 길이만큼 읽는다)
                byteSendMsg = byteMsg;
                Disp_Log(string.Format("[CLIENT] : byte data, Length = " + byteMsg.Length.ToString()));
                //서버로 메지지 전송
                sockClient.BeginSend(byteMsg,
                                     0,
                                     byteMsg.Length,
                                     SocketFlags.None,
                                     new AsyncCallback(CallBack_SendMsg),
                                     sockClient);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 메지지 전송 결과 확인 (수신은 CallBack_ReceiveMsg 에서 하나만 걸어 둔다)
        /// </summary>
        private void CallBack_SendMsg(System.IAsyncResult ar)
        {
            //전송된 데이터 길이
            sockClient = (Socket)ar.AsyncState;
            try
            {
                // EndSend returns the number of bytes sent, and zero is treated as a lost
                // connection.
                intSize = sockClient.EndSend(ar);
                if (intSize == 0)
                {
                    Disconnet();
                }
                else
                {
                    // Decodes the first intSize bytes of byteSendMsg, the buffer set by the most
                    // recent send.
                    strSendMsg = System.Text.Encoding.Default.GetString(byteSendMsg, 0, intSize);
                }
            }
            catch (Exception e)
            {
                Disp_Log(string.Format("[SYSTEM] Send Error : {0}", e.Message));
                Disconnet();
            }
        }

        /// <summary>
        /// 서버 접속 여부 확인하기
        /// </summary>
        public bool IsConnectedServer()
        {
            bool ret = false;
            if(sockClient!=null)
            {
                // Poll(1, SelectRead) is true when data is waiting or the peer has closed.
                // Readable with zero bytes Available means the peer closed, so the result is false
                // then and true otherwise. With no socket at all it returns false.
                ret = !(sockClient.Poll(1, SelectMode.SelectRead) && sockClient.Available == 0);
            }

            return ret;
        }

        /// <summary>
        /// 서버로부터 응답 데이터 받기
        /// </summary>
        private void CallBack_ReceiveMsg(System.IAsyncResult ar)
        {
            // AsyncState is the byteReceiveMsg array passed when the receive was armed, so
            // byteReader and byteReceiveMsg are the same buffer.
            byte[] byteReader = (byte[])ar.AsyncState;

            //서버로부터 수신한 데이터 크기를 저장후 수신 이벤트 발생
            try
            {
                // sockClient is null after Disconnet, so a receive that finishes after a
                // disconnect does nothing.
                if (sockClient != null)
                {
                    intSize = sockClient.EndReceive(ar);
                    // Zero bytes from EndReceive is the peer's orderly shutdown.
                    if (intSize == 0)
                    {
                        Disconnet();
                        return;
                    }

                    ReceiveEvent handler = OnRecvEvent;
                    if (handler != null)
                    {
                        // The handler runs on this callback thread before the next receive is
                        // armed, so the buffer contents stay stable for the whole call.
                        handler(byteReader, intSize);
                    }

                    // Re-arming only after the handler returns keeps exactly one receive
                    // outstanding and delivers data in order.
                    sockClient.BeginReceive(byteReceiveMsg,
                                            0,
                                            byteReceiveMsg.Length,
                                            System.Net.Sockets.SocketFlags.None,
                                            new System.AsyncCallback(CallBack_ReceiveMsg),
                                            byteReceiveMsg);

                }
            }
            catch (Exception e)
            {
                // Any failure, including one thrown by an OnRecvEvent handler, is logged and
                // followed by a disconnect.
                Disp_Log(string.Format("[SYSTEM] Receive Error : {0}", e.Message));
                Disconnet();
            }
        }

        #endregion

        #region " 데이터 접속 해제 "

        /// <summary>
        /// 서버와 접속 해제
        /// </summary>
        public void Disconnet()
        {
            // With no socket this does nothing, leaving the flag and the log untouched, so
            // repeated calls from callbacks have no further effect.
            if (sockClient != null)
            {
                sockClient.Close();
                sockClient = null;
                bConnectServer = false;
                Disp_Log(string.Format("[SYSTEM] Disconnect ", System.DateTime.Now));
            }
        }
        #endregion

        #endregion
    }
}
