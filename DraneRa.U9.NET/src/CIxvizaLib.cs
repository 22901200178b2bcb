/*
 * Manages any number of U9CtrlLib reader controllers and lets callers address each one by an
 * integer handle. InstanceOpen creates and initialises a controller, stores it in a Hashtable
 * under the next handle and subscribes to its three events. Every other public method looks the
 * controller up by that handle, forwards the call and returns the controller's result unchanged.
 * Events from any controller are re-raised through this class's own events with the same
 * arguments, so one set of subscribers hears every opened controller. InstanceOpen must come
 * first, and its return value is the nPSNo every later call expects.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using DraneRa.U9Lib;

namespace DraneRa.U9.NET
{
    public class CIxvizaLib
    {
        /// <summary>
        /// Signature shared by OnInputIOEvent subscribers; the arguments are passed through exactly
        /// as the controller supplied them.
        /// </summary>
        public delegate void InputIOEvent(string readInfo, int ExternalInfo);

        /// <summary>
        /// Backing delegate for OnInputIOEvent; it is null while nobody is subscribed.
        /// </summary>
        private InputIOEvent InputIOEventHandler;
        public event InputIOEvent OnInputIOEvent
        {
            // Synchronized on an instance accessor locks this object, so two threads adding or
            // removing at once cannot lose an update in the read-modify-write of the delegate
            // field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                InputIOEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                InputIOEventHandler -= value;
            }
        }

        public delegate void TagUIDEvent(string readInfo, string TagUIDs);

		private TagUIDEvent TagUIDEventHandler;
        /// <summary>
        /// Same locked accessor pattern as OnInputIOEvent, applied to TagUIDEventHandler.
        /// </summary>
        public event TagUIDEvent OnTagUIDEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                TagUIDEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                TagUIDEventHandler -= value;
            }
        }

        public delegate void TriggerEvent(string ConnectionReaderInfo, bool TriggerStatus);

		private TriggerEvent TriggerEventHandler;
        /// <summary>
        /// Same locked accessor pattern again, applied to TriggerEventHandler.
        /// </summary>
        public event TriggerEvent OnTriggerEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                TriggerEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                TriggerEventHandler -= value;
            }
        }

        /// <summary>
        /// Maps each handle, a boxed int taken from m_nCtrlCnt, to its U9CtrlLib. The class has no
        /// removal method, so entries stay for the life of this object. Indexing with a number that
        /// was never returned gives null.
        /// </summary>
        private Hashtable m_htCtrl = new Hashtable();
        /// <summary>
        /// Last handle handed out. Starting at -1 makes the first handle 0, then 1, 2 and so on.
        /// </summary>
        private Int32 m_nCtrlCnt = -1;

        /// <summary>
        /// Returns the new handle, which is also the key under which the controller is stored.
        /// </summary>
        public int InstanceOpen()
        {
            // Incremented before use, so the returned value and the stored key are always the same
            // number.
            m_nCtrlCnt++;

            U9CtrlLib ctrl = new U9CtrlLib();

            // If init throws, the counter has already advanced, so that number is never stored and
            // the next call gets the following one.
            ctrl.init();
            // Hashtable.Add throws on a duplicate key. It cannot meet one here because the counter
            // only grows.
            m_htCtrl.Add(m_nCtrlCnt, ctrl);

            // All controllers feed the same three private handlers. The handle is not among the
            // forwarded arguments, so subscribers cannot tell instances apart by it.
            ctrl.OnInputIOEvent += new U9CtrlLib.InputIOEvent(ctrl_OnInputIOEvent);
            ctrl.OnTagUIDEvent += new U9CtrlLib.TagUIDEvent(ctrl_OnTagUIDEvent);
            ctrl.OnTriggerEvent += new U9CtrlLib.TriggerEvent(ctrl_OnTriggerEvent);

            return m_nCtrlCnt;
        }

        /// <summary>
        /// Relays one controller's trigger event to this class's subscribers.
        /// </summary>
        void ctrl_OnTriggerEvent(string ConnectionReaderInfo, bool TriggerStatus)
        {
            // Copying to a local first means a subscriber removed on another thread between the
            // null check and the call cannot leave a null delegate to invoke.
            TriggerEvent handler = TriggerEventHandler;
            if (handler != null)
                handler(ConnectionReaderInfo, TriggerStatus);
        }

        void ctrl_OnTagUIDEvent(string readInfo, string TagUIDs)
        {
            TagUIDEvent handler = TagUIDEventHandler;
            if (handler != null)
                handler(readInfo, TagUIDs);
        }

        void ctrl_OnInputIOEvent(string readInfo, int ExternalInfo)
        {
            InputIOEvent handler = InputIOEventHandler;
            if (handler != null)
                handler(readInfo, ExternalInfo);
        }

        /// <summary>
        /// Every forwarding method from here on looks up the controller the same way. An unknown
        /// nPSNo yields null from the Hashtable, so the following call throws
        /// NullReferenceException.
        /// </summary>
        public String GetReaderVersion(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetReaderVersion();
        }
        public bool BeginReadTag(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.BeginReadTag();
        }
        public bool BeginTagEvent(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.BeginTagEvent();
        }
        public bool FinishReadTag(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.FinishReadTag();
        }
        public bool FinishTagEvent(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.FinishTagEvent();
        }
        public int GetExternalValue(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetExternalValue();
        }
        public Int32 SetExternalInputEvent(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetExternalInputEvent();
        }
        public Int32 ResetExternalInputEvent(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.ResetExternalInputEvent();
        }

        public String GetAntenna(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetAntenna();
        }

        public Int32 GetTagUIDCount(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetTagUIDCount();
        }
        /// <summary>
        /// nIndex is passed straight to the controller without any range check here.
        /// </summary>
        public String GetTagUIDString(int nPSNo, Int32 nIndex)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetTagUIDString(nIndex);
        }

        public Int32 GetTagUIDAnt(int nPSNo, Int32 nIndex)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetTagUIDAnt(nIndex);
        }

        /// <summary>
        /// The address and port go to the controller unchanged, and its result is returned as is.
        /// </summary>
        public bool EtherConnect(int nPSNo, string strIpAddress, Int32 nPort)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.EtherConnect(strIpAddress, nPort);
        }
        public bool EtherDisconnect(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.EtherDisconnect();
        }

        public bool DeleteAllDB(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.DeleteAllDB();
        }

        /// <summary>
        /// The only forwarding method wrapped in try: any exception, from an unknown handle or from
        /// the controller's own SerialConnect, is turned into false.
        /// </summary>
        public bool SerialConnect(int nPSNo, string strComPort, string strBaudRate)
        {
            try
            {
                U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
                return ctrl.SerialConnect(strComPort, strBaudRate);
            }
            catch
            {
                return false;
            }
        }

        public bool SerialDisconnect(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SerialDisconnect();
        }

        public bool SetAntenna(int nPSNo, string strAntennaNumber)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetAntenna(strAntennaNumber);
        }
        /// <summary>
        /// The attenuation value is forwarded without validation; accepted values are decided by
        /// the controller.
        /// </summary>
        public bool SetRfPowerAttenuation(int nPSNo, Int32 nAttenuation)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetRfPowerAttenuation(nAttenuation);
        }
        public Int32 GetRfPowerAttenuation(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetRfPowerAttenuation();
        }
        public Int32 GetTagReadCount(int nPSNo, Int32 nIndex)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetTagReadCount(nIndex);
        }
        public Int32 GetGen2QValue(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetGen2QValue();
        }
        public String GetLibVersion(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetLibVersion();
        }
        public Int32 GetMemoryBank(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetMemoryBank();
        }
        public String ReadTagMemory(int nPSNo, int nPos, int nSize)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.ReadTagMemory(nPos, nSize);
        }
        /// <summary>
        /// Same as the overload above, with an explicit timeout forwarded as a fourth value.
        /// </summary>
        public String ReadTagMemory(int nPSNo, int nPos, int nSize, Int32 nTimeout)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.ReadTagMemory(nPos, nSize, nTimeout);
        }
        public bool SetExternalValue(int nPSNo, Int32 nExternalValue)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetExternalValue(nExternalValue);
        }
        public bool SetGen2QValue(int nPSNo, Int32 nQValue)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetGen2QValue(nQValue);
        }
        public bool SetMemoryBank(int nPSNo, Int32 nBank)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetMemoryBank(nBank);
        }
        /// <summary>
        /// The byte array and size go to the controller together; nothing here checks that they
        /// agree.
        /// </summary>
        public bool WriteTagMemory(int nPSNo, int nPos, int nSize, byte[] lpWriteData)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.WriteTagMemory(nPos, nSize, lpWriteData);
        }

        public bool ShutDown(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.ShutDown();
        }

        public bool SaveRegister(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SaveRegister();
        }

        public bool RegisterFactoryDefault(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.RegisterFactoryDefault();
        }

        /// <summary>
        /// Checked before the lookup. For example, 3 returns false without touching any controller,
        /// even when nPSNo is unknown and would otherwise throw.
        /// </summary>
        public bool SetReaderTagProtocol(int nPSNo, int nTagProtocol)
        {
            // Only 0, 1 and 2 pass. A negative value or anything above 2 returns false.
            if (nTagProtocol < 0 || nTagProtocol > 2)
            {
                return false;
            }
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetReaderTagProtocol(nTagProtocol);
        }

        public int GetReaderTagProtocol(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetReaderTagProtocol();
        }

        public bool SetFrequency(int nPSNo, double dStartFreq, double dEndFreq, int nFreqStep)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetFrequency(dStartFreq, dEndFreq, nFreqStep);
        }
        /// <summary>
        /// The caller's array is handed to the controller as is, and the boolean result comes back
        /// unchanged.
        /// </summary>
        public bool GetFrequency(int nPSNo, double[] lpFreqValue)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetFrequency(lpFreqValue);
        }
        public bool SetLocalFrequencyRegulation(int nPSNo, Int32 nLocalFreqReg)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetLocalFrequencyRegulation(nLocalFreqReg);
        }
        public int GetLocalFrequencyRegulation(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetLocalFrequencyRegulation();
        }
        /// <summary>
        /// Both passwords are forwarded unchanged as unsigned 32-bit values.
        /// </summary>
        public bool KillTag(int nPSNo, UInt32 nAccessPassword, UInt32 nKillPassword)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.KillTag(nAccessPassword, nKillPassword);
        }
        /// <summary>
        /// The payload array and access password go to the controller together, unchanged.
        /// </summary>
        public bool LockTag(int nPSNo, byte[] lpPayload, UInt32 nAccessPassword)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.LockTag(lpPayload, nAccessPassword);
        }

        public String GetLastTimeDataReceive(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetLastTimeDataReceive();
        }
        public int GetAliveCheckTime(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetAliveCheckTime();
        }
        public bool GetTriggerStatus(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.GetTriggerStatus();
        }

        /// <summary>
        /// setEvent is forwarded as is, and the controller's boolean result is returned.
        /// </summary>
        public bool SetTagUIDEvent(int nPSNo, bool setEvent)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.SetTagUIDEvent(setEvent);
        }
        /// <summary>
        /// Like the other forwarders, this throws rather than returning false when nPSNo was never
        /// issued by InstanceOpen.
        /// </summary>
        public bool IsConnectedReader(int nPSNo)
        {
            U9CtrlLib ctrl = (U9CtrlLib)m_htCtrl[nPSNo];
            return ctrl.IsConnectedReader();
        }
    }
}
