using System;

namespace DraneRa.talleTor
{
    public class clsSerial
    {
        System.IO.Ports.SerialPort serialPort_PLC;

        public clsSerial()
        {
            serialPort_PLC = new System.IO.Ports.SerialPort();
        }

        /// <summary>
        /// PLC와 통신 채널 연결을 수행한다.
        /// </summary>
        /// <param name="sPort">연결할 통신 채널 명</param>
        /// <param name="iBaud"> 설정 시킬 시리얼 통신 보드 레이트</param>
        /// <returns></returns>
        public bool Connect(string sPort, int iBaud)
        {
            bool flag = false;

            try
            {
                serialPort_PLC.PortName = sPort;
                serialPort_PLC.BaudRate = iBaud;
                serialPort_PLC.DataBits = 8;
                serialPort_PLC.Parity = System.IO.Ports.Parity.None;
                serialPort_PLC.StopBits = System.IO.Ports.StopBits.One;

                serialPort_PLC.Open();
                flag = true;
            }
            catch
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// PLC와 연결된 통신 채널로 메시지를 전송한다.
        /// </summary>
        /// <param name="bMsg"> 전송 할 메시지 </param>
        /// <param name="iSize"> 전송할 메시지의 크기 </param>
        /// <returns></returns>
        public int SendMsg(byte[] bMsg, int iSize)
        {
            int iRtn = 0;
            serialPort_PLC.Write(bMsg, 0, iSize);

            return iRtn;
        }

        /// <summary>
        /// PLC와 연결된 통신 채널로 메시지를 수신한다.
        /// </summary>
        /// <param name="bMsg"> 수신 한 메시지를 복사할 바이트 배열</param>
        /// <param name="iSize"> 수신할 메시지의 크기 </param>
        /// <param name="iTime"> 메시지 수신에 대한 타임 아웃 시간(ms) = 0은 무한대기</param>
        /// <returns></returns>
        public int ReceiveMsg(byte[] bMsg, int iSize, int iTime)
        {
            int iRcvBuffSize = 0;
            int iCpyBuffSize = 0;
            int iTimeAcc = 0;
            byte[] bRcvBuff = new byte[256];
            byte[] bCpyBuff = new byte[iSize];
            System.Array.Clear(bCpyBuff, 0, bCpyBuff.Length);

            while (iRcvBuffSize < iSize)
            {
                try
                {
                    int iBal = iSize - iRcvBuffSize;// 현재까지 수신된 크기를 제외한 수신해야될 사이즈
                    if (iBal > bRcvBuff.Length)
                        iBal = bRcvBuff.Length;
                    serialPort_PLC.ReadTimeout = 500;// 타임 아웃 시간 설정
                    iCpyBuffSize = serialPort_PLC.Read(bRcvBuff, 0, iBal); // 수신 패킷 추가
                    System.Buffer.BlockCopy(bRcvBuff, 0, bCpyBuff, iRcvBuffSize, iCpyBuffSize);
                    iRcvBuffSize += iCpyBuffSize; // 다음 수신 시 오프셋 위치 보장
                }
                catch (TimeoutException)
                {
                    iTimeAcc += serialPort_PLC.ReadTimeout; // 타임 아웃 시간 누적
                    // 타임 아웃 초과 시 Return
                    if (iTime > 0 && iTimeAcc > iTime)
                    { break; }

                }
                catch
                {
                    // 포트가 닫혔거나 끊긴 경우 : 받은 만큼 Return
                    break;
                }
            }

            System.Buffer.BlockCopy(bCpyBuff, 0, bMsg, 0, iRcvBuffSize);

            return iRcvBuffSize;
        }

        /// <summary>
        /// 시리얼 통신 채널과의 연결을 해지한다.
        /// </summary>
        public void DisConnect()
        {
            try
            {
                serialPort_PLC.Close(); 
	        }
	        catch
	        {

	        }
        }
    }
}
