/*
 * Runs the main menu page of the handheld client. On construction it opens the reader that
 * Define.deviceNum names, stores the connected one in Define.SelectedDivice, starts a one-second
 * timer that colours the connection indicator, and fills the header text and lookup lists from
 * local SQLite files. Menu buttons are routed by their Name to list dialogs that receive this
 * page, so those dialogs can reach its public reader fields and lists. DiviceCheck must run first,
 * because the timer callback and ProgramEND both branch on the reader name it stores. All database
 * access goes through sqliteconn, on files found under Define.startupPath_App.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Data.SQLite;
using System.IO;
using System.Diagnostics;
using MainFrame.Divice;
using System.Threading;
using Utillity;

namespace MainFrame
{
    /// <summary>
    /// GPR_Mobile_CEDlg.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_Mobile_CEDlg : Page
    {
        /// <summary>
        /// Back reference to the hosting window. ProgramEND closes the application through it, and
        /// the MPJS button reads the plan list from it.
        /// </summary>
        public MainWindow mainWindow;
        /// <summary>
        /// Holds the most recently opened list dialog. The five GPR_List_CE menu entries all reuse
        /// this one field, and each click replaces the previous instance.
        /// </summary>
        public GPR_List_CE gpr_List_CE;
        GPR_List_SSJS gpr_List_SSJS;
        GPR_List_JUCS gpr_List_JUCS;
        GPR_List_MPJSHH gpr_List_MPJSHH;

        //단말기
        public KIC ReaderKIC;
        public WiznTec ReaderWiznTec;
        public ATID ReaderATID;
       
        //Timer Thread
        Timer thread_ReaderConnect;

        //인수확인 처리용 List
        public List<TakeOverDept> listTakeOverDept = new List<TakeOverDept>();
        /// <summary>
        /// Reuses TakeOverDept but fills only move/movecode, so the dept and state properties of
        /// these entries stay null.
        /// </summary>
        public List<TakeOverDept> listMoveDivision = new List<TakeOverDept>();
        /// <summary>
        /// Reuses TakeOverDept with only state/statecode set.
        /// </summary>
        public List<TakeOverDept> listProductState = new List<TakeOverDept>();

        /// <summary>
        /// Only selldivision/selldivisioncode are set on these entries. listSellArea below sets
        /// only the sellarea pair.
        /// </summary>
        public List<BYCBSubstanceInfo> listSellDivision = new List<BYCBSubstanceInfo>();
        public List<BYCBSubstanceInfo> listSellArea = new List<BYCBSubstanceInfo>();

        /// <summary>
        /// Rebuilt by SaveListWorkCancle each time the JUCS button is pressed, rather than once at
        /// construction.
        /// </summary>
        public List<WorkCancleInfo> listWorkCancle = new List<WorkCancleInfo>();

        /// <summary>
        /// Bindable row type for combo-style lookups. Every setter stores the value and raises
        /// PropertyChanged with the property's own name, so a bound control refreshes on each
        /// assignment, even when the new value equals the old one.
        /// </summary>
        public class TakeOverDept : INotifyPropertyChanged
        {
            #region variable
            // INotifyPropertyChanged Member
            public event PropertyChangedEventHandler PropertyChanged;
            private string _majordept;
            private string _deptcode;
            private string _move;
            private string _movecode;
            private string _state;
            private string _statecode;
            #endregion

            #region GetSet
            public string state
            {
                get { return _state; }
                set
                {
                    _state = value;
                    FirePropertyChanged("state");
                }
            }
            public string statecode
            {
                get { return _statecode; }
                set
                {
                    _statecode = value;
                    FirePropertyChanged("statecode");
                }
            }

            public string move
            {
                get { return _move; }
                set
                {
                    _move = value;
                    FirePropertyChanged("move");
                }
            }
            public string movecode
            {
                get { return _movecode; }
                set
                {
                    _movecode = value;
                    FirePropertyChanged("movecode");
                }
            }

            public string majordept
            {
                get { return _majordept; }
                set
                {
                    _majordept = value;
                    FirePropertyChanged("majordept");
                }
            }

            public string deptcode
            {
                get { return _deptcode; }
                set
                {
                    _deptcode = value;
                    FirePropertyChanged("deptcode");
                }
            }

            #endregion

            /// <summary>
            /// The null test makes raising the event a no-op while nothing is bound.
            /// </summary>
            protected void FirePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Bindable row for the disposal lookups. It follows the same set-then-notify pattern as
        /// TakeOverDept.
        /// </summary>
        public class BYCBSubstanceInfo : INotifyPropertyChanged
        {
            #region variable
            // INotifyPropertyChanged Member
            public event PropertyChangedEventHandler PropertyChanged;
            private string _selldivision;
            private string _selldivisioncode;
            private string _sellarea;
            private string _sellareacode;
            #endregion

            #region GetSet

            public string selldivision
            {
                get { return _selldivision; }
                set
                {
                    _selldivision = value;
                    FirePropertyChanged("selldivision");
                }
            }
            public string selldivisioncode
            {
                get { return _selldivisioncode; }
                set
                {
                    _selldivisioncode = value;
                    FirePropertyChanged("selldivisioncode");
                }
            }

            public string sellarea
            {
                get { return _sellarea; }
                set
                {
                    _sellarea = value;
                    FirePropertyChanged("sellarea");
                }
            }
            public string sellareacode
            {
                get { return _sellareacode; }
                set
                {
                    _sellareacode = value;
                    FirePropertyChanged("sellareacode");
                }
            }

            #endregion

            protected void FirePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One row of the work-cancel list. ischecked is never set by the loader, so it starts
        /// false until a bound checkbox changes it.
        /// </summary>
        public class WorkCancleInfo : INotifyPropertyChanged
        {
            #region variable
            // INotifyPropertyChanged Member
            public event PropertyChangedEventHandler PropertyChanged;
            private string _productname;
            private string _serialnum;
            private string _codestate;
            private bool _ischecked;
            #endregion

            #region GetSet
            public string productname
            {
                get { return _productname; }
                set
                {
                    _productname = value;
                    FirePropertyChanged("productname");
                }
            }

            public string serialnum
            {
                get { return _serialnum; }
                set
                {
                    _serialnum = value;
                    FirePropertyChanged("serialnum");
                }
            }

            public string codestate
            {
                get { return _codestate; }
                set
                {
                    _codestate = value;
                    FirePropertyChanged("codestate");
                }
            }

            public bool ischecked
            {
                get { return _ischecked; }
                set
                {
                    _ischecked = value;
                    FirePropertyChanged("ischecked");
                }
            }

            #endregion

            protected void FirePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Plain holder with public fields and no change notification, so bound controls are not
        /// updated when its values change.
        /// </summary>
        public class TagReadingInfo
        {
            public string tagID;
            public bool isCheckTag;
        }

        /// <summary>
        /// Order matters here: DiviceCheck sets Define.SelectedDivice before the timer's first
        /// tick, which fires at once on a pool thread. The header and lookup loads then run
        /// synchronously on the UI thread.
        /// </summary>
        public GPR_Mobile_CEDlg(MainWindow inputMain)
        {
            InitializeComponent();
            this.mainWindow = inputMain;
            // If the reader fails to open, Define.SelectedDivice is not assigned in this call.
            DiviceCheck();

            // The due time is 0 and the period is 1000 ms. The callback runs off the UI thread,
            // which is why ReaderConnectState marshals through the Dispatcher.
            thread_ReaderConnect = new Timer(new TimerCallback(ReaderConnectState), null, 0, 1000);
            UserInfo();
            SaveListTakeOverDept();
            SaveListMoveDivision();
            SaveListProductState();
            SaveListSellDivisioin();
            SaveListSellArea();
        }

        /// <summary>
        /// Used when the page is created without a host window. It skips the reader, the timer and
        /// all data loading, so mainWindow stays null and every list stays empty.
        /// </summary>
        public GPR_Mobile_CEDlg()
        {
            InitializeComponent();
        }
         
        //------------------------------------------
        // 리딩기 연결 확인
        //------------------------------------------
        private void DiviceCheck()
        {
            // Example: "2" creates the WiznTec reader and calls RFOpen. If isCheckConnect is then
            // true, SelectedDivice becomes "WiznTec"; otherwise the port is closed again. Any
            // value other than "1", "2" or "3" creates no reader at all.
            switch (Define.deviceNum)
            {
                case "1":             // ATID
                    ReaderATID = new ATID(this);
                    ReaderATID.RFOpen();
                    if (ReaderATID.isCheckConnect == true)
                    {
                        Define.SelectedDivice = "ATID";
                    }
                    else
                    {
                        ReaderATID.RFClose();
                    }
                    break;
                case "2":             // UHF
                    ReaderWiznTec = new WiznTec(this);
                    ReaderWiznTec.RFOpen();
                    if (ReaderWiznTec.isCheckConnect == true)
                    {
                        Define.SelectedDivice = "WiznTec";
                    }
                    else
                    {
                        ReaderWiznTec.RFClose();
                    }
                    break;
                case "3":            // KIC
                    ReaderKIC = new KIC(this);
                    // The KIC branch opens and closes with OpenIxviza/SerialDisConnection instead
                    // of the RFOpen/RFClose pair used by the other two readers.
                    ReaderKIC.OpenIxviza();
                    if (ReaderKIC.isCheckConnect == true)
                    {
                        Define.SelectedDivice = "KIC";
                    }
                    else
                    {
                        ReaderKIC.SerialDisConnection();
                    }
                    break;
                default:
                    break;
            }
        }
        //------------------------------------------
        // 프로그램 종료
        //------------------------------------------
        private void ProgramEND(object sender, RoutedEventArgs e)
        {
            // Only an OK result ends the program. Any other answer leaves the page and the reader
            // running.
            MessageBoxResult mbox = MessageBox_custom.ShowDialog(null, "종료", "프로그램을 종료합니다.");
            if (mbox == MessageBoxResult.OK)
            {
                // Stops inventory before releasing the port, and closes the main window last. The
                // default branch covers the case where no reader was connected.
                switch (Define.SelectedDivice)
                {
                    case "KIC":
                        ReaderKIC.InventoryStop();
                        ReaderKIC.SerialDisConnection();
                        mainWindow.Close();
                        break;
                    case "WiznTec":
                        ReaderWiznTec.InventoryStop();
                        ReaderWiznTec.RFClose();
                        mainWindow.Close();
                        break;
                    case "ATID":
                        try
                        {
                            // Dispatcher.Invoke at Background priority runs this block on the UI
                            // thread after pending higher-priority work. The one-second sleep
                            // blocks that thread between closing the reader and closing the
                            // window.
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
                            {
                                ReaderATID.InventoryStop();
                                ReaderATID.RFClose();
                                System.Threading.Thread.Sleep(1000);
                                mainWindow.Close();
                            }), this);
                        }
                        catch (Exception ex)
                        {                          
                        }
                        break;
                    default:
                        mainWindow.Close();
                        break;
                }
            }
        }

        //------------------------------------------
        // 사용자 정보 호출
        //------------------------------------------
        private void UserInfo()
        {
            string useid;
            string dept;
            string tmpMasking;
            string dtime;
            int idLength;

            // GPR_Login.userinfo must already be set by the login step; the Length call below
            // needs a non-null id.
            useid = GPR_Login.userinfo.id;
            dept = GPR_Login.userinfo.dept;
            tmpMasking = "";
            dtime = DateTime.Now.ToString("yyyy-MM-dd hh:mm");

            //아이디 자리수 체크를 하여 6자리 이상인 경우 '*' 처리를 한다.
            idLength = useid.Length;
            if (idLength > 6)
            {
                tmpMasking = useid.Substring(0, 6);
                for (int i = 0; i < idLength - 6; i++)
                {
                    tmpMasking = tmpMasking + "*";
                }
            }
            else
            {
                tmpMasking = useid;
            }

            this.dept.Text = dept;
            this.user.Text = "사용자 : [ " + tmpMasking + " ]";
            this.mac.Text = "단말번호 : [ " + SystemInfo.GetMACAddress() + " ]";
            // SaveLastSync and GetSyncCount each open and close their own PDADB connection. They
            // return an empty string when the query yields no row.
            this.sync.Text = "최종 동기화 일시 : " + SaveLastSync();
            this.txtCount.Text = GetSyncCount();            
        }
        //------------------------------------------
        // 페이지별 클릭 이벤트
        //------------------------------------------
        private void PageToConnect(object sender, RoutedEventArgs e)
        {
            // Buttons are matched on their x:Name, not on their displayed Content. A renamed
            // button silently falls through to default.
            String chkbtnname;
            Button clickBtn = (Button)sender;

            chkbtnname = clickBtn.Name;
            switch (chkbtnname)
            {
                case "CDGS":     //취득검수
                    // GPR_List_CE serves five menu entries and receives the button's name and
                    // content to tell them apart. ShowDialog blocks here until the dialog closes.
                    gpr_List_CE = new GPR_List_CE(clickBtn.Name, clickBtn.Content, this);
                    gpr_List_CE.ShowDialog();
                    break;

                case "MPJS":     //물품조사
                    // The inspection dialog opens only when the login step loaded at least one
                    // plan.
                    if (mainWindow.gpr_Login.listPlan.Count() > 0)
                    {
                        gpr_List_MPJSHH = new GPR_List_MPJSHH(this);
                        gpr_List_MPJSHH.ShowDialog();
                    }
                    else
                    {
                        MessageBox_custom.ShowDialog(null, "물품조사", "재물조사 기간이 아닙니다.");
                    }
                    break;

                case "EDYC":     //이동요청
                    gpr_List_CE = new GPR_List_CE(clickBtn.Name, clickBtn.Content, this);
                    gpr_List_CE.ShowDialog();
                    break;

                case "ISWI":     //인수확인
                    gpr_List_CE = new GPR_List_CE(clickBtn.Name, clickBtn.Content, this);
                    gpr_List_CE.ShowDialog();
                    break;

                case "BYGJ":     //불용결정
                    gpr_List_CE = new GPR_List_CE(clickBtn.Name, clickBtn.Content, this);
                    gpr_List_CE.ShowDialog();
                    break;

                case "BYCB":     //불용처분
                    gpr_List_CE = new GPR_List_CE(clickBtn.Name, clickBtn.Content, this);
                    gpr_List_CE.ShowDialog();
                    break;

                case "ECCS":   //엑셀 취소
                    MessageBoxResult tagMsg = MessageBox_custom.ShowDialog(null, "엑셀취소", "엑셀 파일을 삭제합니다.");
                    if (tagMsg == MessageBoxResult.OK)
                    {
                        // Removes only excel rows whose tag_id is not empty. The connection is
                        // opened and closed around this single statement.
                        string strDeleteExcel = "DELETE FROM excel WHERE tag_id != ''";
                        sqliteconn conn = new sqliteconn(Define.startupPath_App + "PDADB", string.Empty);
                        conn.open();
                        conn.ExecuteSQL(strDeleteExcel);
                        conn.Close();
                    }
                    break;

                case "JUCS":    //작업취소
                    // The work-cancel list is rebuilt from the databases just before the dialog is
                    // constructed, so every opening reflects the current rows.
                    SaveListWorkCancle();
                    gpr_List_JUCS = new GPR_List_JUCS(this);
                    gpr_List_JUCS.ShowDialog();
                    break;
                case "SSJS":   //수시조사
                    gpr_List_SSJS = new GPR_List_SSJS(this);
                    gpr_List_SSJS.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        //------------------------------------------
        // 파일 암/복호화 실행
        //------------------------------------------
        private void EnkeyFile(Object inputFile)
        {
            string enkeyalgo;       //Argument1
            string endecryptPath;

            enkeyalgo = "";

            // The parameter is typed object but cast straight to string, so any non-string
            // argument throws InvalidCastException.
            string tmpinput = (string)inputFile;
            if (tmpinput == "license")
            {
                enkeyalgo = "-enkey license ";
            }
            else
            {
                enkeyalgo = "-enkey program ";
            }

            endecryptPath = Define.startupPath_App + "EnDecrypt.exe";

            ProcessStartInfo proInfo = new ProcessStartInfo(endecryptPath);
            proInfo.Arguments = enkeyalgo + tmpinput;
            proInfo.WindowStyle = ProcessWindowStyle.Hidden;

            if (File.Exists(Define.startupPath_App + tmpinput))
            {
                Process pro = new Process();
                // EnableRaisingEvents must be true for Exited to fire. The handler identifies
                // which file finished from StartInfo.Arguments.
                pro.EnableRaisingEvents = true;
                pro.Exited += new EventHandler(process_Exited_Enkey);
                pro.StartInfo = proInfo;
                pro.Start();
            }
        }

        //------------------------------------------
        // 암/복호화 실행 완료 이벤트 발생 Process
        //------------------------------------------
        private bool DekeyPdadbFlag = true;
        private bool DekeyMasterFlag = true;
        private bool DekeyRfiddbFlag = true;
        private bool DekeyLicenseFlag = true;
        private bool DekeyHistoryFlag = true;
        private void process_Exited_Enkey(object sender, System.EventArgs e)
        {
            // Process.Exited is raised on a thread-pool thread, so the flag update is marshalled
            // onto the UI thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
            {
                Process p1 = (Process)sender;

                string pcvalue = p1.StartInfo.Arguments;

                // Must match the exact argument text EnkeyFile builds, including single spaces. An
                // argument for any other file name hits default and leaves every flag unchanged.
                switch (pcvalue)
                {
                    case "-enkey program PDADB":
                        DekeyPdadbFlag = false;
                        break;
                    case "-enkey program MASTER":
                        DekeyMasterFlag = false;
                        break;
                    case "-enkey program RFIDDB":
                        DekeyRfiddbFlag = false;
                        break;
                    case "-enkey license license":
                        DekeyLicenseFlag = false;
                        break;
                    case "-enkey program HISTORY":
                        DekeyHistoryFlag = false;
                        break;
                    default:
                        break;
                }
            }), this);
        }

        //------------------------------------------
        // 최종 동기화 시간 불러오기
        //------------------------------------------
        private string SaveLastSync()
        {
            string strSQL;
            string resCount;

            resCount = "";

            strSQL = Define.SQL_LASTSYNC;

            sqliteconn sanchk = new sqliteconn(Define.startupPath_App + "PDADB", string.Empty);
            sanchk.open();
            // Only the last row read survives, because each iteration overwrites resCount. With no
            // rows, or a null reader, the result stays an empty string.
            SQLiteDataReader sqldr = sanchk.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    resCount = sqldr.GetString(0);

                    // Each offset counts the characters already inserted. For the 14-character
                    // "abcdefghijklmn" the steps give "abcd-efghijklmn", "abcd-ef-ghijklmn",
                    // "abcd-ef-gh ijklmn", "abcd-ef-gh ij:klmn" and finally "abcd-ef-gh ij:kl:mn".
                    // A value shorter than 12 characters makes a later Insert throw
                    // ArgumentOutOfRangeException.
                    resCount = resCount.Insert(4, "-");
                    resCount = resCount.Insert(7, "-");
                    resCount = resCount.Insert(10, " ");
                    resCount = resCount.Insert(13, ":");
                    resCount = resCount.Insert(16, ":");
                }
                sqldr.Close();
                sqldr.Dispose();
            }
            sanchk.Close();

            return resCount;
        }

        //------------------------------------------
        // 동기화 건수 불러오기
        //------------------------------------------
        public string GetSyncCount()
        {
            string strSQL;
            string resCount;

            resCount = "";

            strSQL = Define.SQL_SYNC_PLAN;

            sqliteconn sanchk = new sqliteconn(Define.startupPath_App + "PDADB", string.Empty);
            sanchk.open();
            SQLiteDataReader sqldr = sanchk.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    // Reads column 0 as a 32-bit integer. A NULL or non-integer value makes
                    // GetInt32 throw, and only the last row's value is returned.
                    resCount = sqldr.GetInt32(0).ToString();
                }
                sqldr.Close();
                sqldr.Dispose();
            }
            sanchk.Close();

            return resCount;
        }
       
        /// <summary>
        /// Each row adds a new TakeOverDept from columns 0 (name) and 1 (code) of
        /// Define.SQL_EDYC_DEPT1. GetString throws on a NULL column.
        /// </summary>
        public void SaveListTakeOverDept()
        {
            string strSQL;

            strSQL = Define.SQL_EDYC_DEPT1;

            sqliteconn conn = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            conn.open();
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    TakeOverDept tod = new TakeOverDept();
                    tod.majordept = sqldr.GetString(0);
                    tod.deptcode = sqldr.GetString(1);
                    listTakeOverDept.Add(tod);
                }
                sqldr.Close();
                sqldr.Dispose();
            }
            conn.Close();
        }

        /// <summary>
        /// Same read pattern as SaveListTakeOverDept, but it fills the move pair from
        /// Define.SQL_EDGB.
        /// </summary>
        public void SaveListMoveDivision()
        {
            string strSQL;

            strSQL = Define.SQL_EDGB;

            sqliteconn conn = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            conn.open();
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    TakeOverDept tod = new TakeOverDept();
                    tod.move = sqldr.GetString(0);
                    tod.movecode = sqldr.GetString(1);
                    listMoveDivision.Add(tod);
                }
                sqldr.Close();
                sqldr.Dispose();
            }
            conn.Close();
        }

        /// <summary>
        /// Fills the state pair from Define.SQL_ITEMSTAT, again as column 0 name and column 1 code.
        /// </summary>
        public void SaveListProductState()
        {
            string strSQL;

            strSQL = Define.SQL_ITEMSTAT;

            sqliteconn conn = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            conn.open();
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    TakeOverDept tod = new TakeOverDept();
                    tod.state = sqldr.GetString(0);
                    tod.statecode = sqldr.GetString(1);
                    listProductState.Add(tod);
                }
                sqldr.Close();
                sqldr.Dispose();
            }
            conn.Close();
        }

        /// <summary>
        /// Fills the sell-division pair from Define.SQL_CBGB into listSellDivision.
        /// </summary>
        public void SaveListSellDivisioin()
        {
            string strSQL;

            strSQL = Define.SQL_CBGB;

            sqliteconn conn = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            conn.open();
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    BYCBSubstanceInfo bsi = new BYCBSubstanceInfo();
                    bsi.selldivision = sqldr.GetString(0);
                    bsi.selldivisioncode = sqldr.GetString(1);
                    listSellDivision.Add(bsi);
                }
                sqldr.Close();
                sqldr.Dispose();
            }
            conn.Close();
        }

        /// <summary>
        /// Fills the sell-area pair from Define.SQL_BYCB_DEPT1 into listSellArea.
        /// </summary>
        public void SaveListSellArea()
        {
            string strSQL;

            strSQL = Define.SQL_BYCB_DEPT1;

            sqliteconn conn = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            conn.open();
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    BYCBSubstanceInfo bsi = new BYCBSubstanceInfo();
                    bsi.sellarea = sqldr.GetString(0);
                    bsi.sellareacode = sqldr.GetString(1);
                    listSellArea.Add(bsi);
                }
                sqldr.Close();
                sqldr.Dispose();
            }
            conn.Close();
        }

        public void SaveListWorkCancle()
        {
            string strSQL;

            strSQL = Define.SQL_JUCS_LIST;

            // Opens MASTER as the main database and attaches PDADB and RFIDDB on the same
            // connection, so Define.SQL_JUCS_LIST can refer to their tables under those schema
            // names. Both ATTACH statements must run before the query.
            sqliteconn conn = new sqliteconn(Define.startupPath_App + "MASTER", string.Empty);
            conn.open();
            string strATTACH = string.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App);
            conn.ExecuteSQL(strATTACH);

            strATTACH = string.Format("ATTACH '{0}RFIDDB' AS RFIDDB", Define.startupPath_App);
            conn.ExecuteSQL(strATTACH);

            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            // The list is cleared only when the reader is non-null. A failed query therefore keeps
            // the rows from the previous load.
            if (sqldr != null)
            {
                listWorkCancle.Clear();

                while (sqldr.Read())
                {
                    WorkCancleInfo temmpWorkCancleInfo = new WorkCancleInfo();
                    // Columns 0 to 2 map to product name, serial number and state code.
                    temmpWorkCancleInfo.productname = sqldr.GetString(0);
                    temmpWorkCancleInfo.serialnum = sqldr.GetString(1);
                    temmpWorkCancleInfo.codestate = sqldr.GetString(2);

                    listWorkCancle.Add(temmpWorkCancleInfo);
                }

                sqldr.Close();
                sqldr.Dispose();
            }
            conn.Close();
        }

        /// <summary>
        /// Page-level handler: any tap on the page hides the tooltip panel that a long press on a
        /// menu button opened.
        /// </summary>
        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.Tap)
            {
                grdTooltip.Visibility = Visibility.Hidden;
            }
        }

        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // A long press (HoldEnter) on a Button shows the panel and picks its text by the
            // button's Content. Content matching no branch still shows the panel, with whatever
            // text it held before.
            if (e.SystemGesture == SystemGesture.HoldEnter)
            {
                if (sender.GetType() == typeof(System.Windows.Controls.Button))
                {
                    grdTooltip.Visibility = Visibility.Visible;
                    if ((sender as Button).Content.ToString() == "취득검수")
                    {
                        txbTitle_Tooltip.Text = "취득검수";
                        txbContent_Tooltip.Text = "이상이 없는 물품에 발행된 태그를 부착 후, 취득검수를 실시합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "물품조사")
                    {
                        txbTitle_Tooltip.Text = "물품조사";
                        txbContent_Tooltip.Text = "태그가 부착된 물품을 조사합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "이동요청")
                    {
                        txbTitle_Tooltip.Text = "이동요청";
                        txbContent_Tooltip.Text = "태그가 부착된 이후 물품의 사용부서가 변경될 경우, 리더 단말기를 이용하여 이동합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "인수확인")
                    {
                        txbTitle_Tooltip.Text = "인수확인";
                        txbContent_Tooltip.Text = "타 부서로 이동요청 한 물품에 대해서 인수확인합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "불용결정")
                    {
                        txbTitle_Tooltip.Text = "불용결정";
                        txbContent_Tooltip.Text = "내구연한이 만료된 물품을 대상으로 불용결정 할 물품을 결정합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "불용처분")
                    {
                        txbTitle_Tooltip.Text = "불용처분";
                        txbContent_Tooltip.Text = "불용결정에서 등록된 처분대상 물품을 확인하여 처분합니다.";
                    }

                    else if ((sender as Button).Content.ToString() == "엑셀취소")
                    {
                        txbTitle_Tooltip.Text = "엑셀취소";
                        txbContent_Tooltip.Text = "엑셀 출력 후, 리더기 안의 엑셀 파일을 지울 때 사용합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "작업취소")
                    {
                        txbTitle_Tooltip.Text = "작업취소";
                        txbContent_Tooltip.Text = "물품의 정보를 목록에서 삭제합니다. 리더기 상에서 리딩 후, 동기화 전에 수행해야 합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "수시조사")
                    {
                        txbTitle_Tooltip.Text = "수시조사";
                        txbContent_Tooltip.Text = "물품관리대장에 등재된 물품 등이 대상이며, 조사 시작 후 종료 시까지 대상부서에서는 물품의 취득/이동/처분관리 등의 처리가 불가능합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "종료")
                    {
                        txbTitle_Tooltip.Text = "종료";
                        txbContent_Tooltip.Text = "프로그램을 종료합니다.";
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback running on a pool thread. It switches to the UI thread before touching
        /// brdMainConnect. The reader's connectState string must equal exactly "LimeGreen" for
        /// green; any other value paints red.
        /// </summary>
        void ReaderConnectState(object sender)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
            {
                switch (Define.SelectedDivice)
                {
                    case "KIC":
                        if (ReaderKIC.connectState == "LimeGreen")
                        {
                            brdMainConnect.Background = new SolidColorBrush(Colors.LimeGreen);
                        }
                        else
                        {
                            brdMainConnect.Background = new SolidColorBrush(Colors.Red);
                        }
                        break;
                    case "WiznTec":
                        if (ReaderWiznTec.connectState == "LimeGreen")
                        {
                            brdMainConnect.Background = new SolidColorBrush(Colors.LimeGreen);
                        }
                        else
                        {
                            brdMainConnect.Background = new SolidColorBrush(Colors.Red);
                        }
                        break;
                    case "ATID":
                        if (ReaderATID.connectState == "LimeGreen")
                        {
                            brdMainConnect.Background = new SolidColorBrush(Colors.LimeGreen);
                        }
                        else
                        {
                            brdMainConnect.Background = new SolidColorBrush(Colors.Red);
                        }
                        break;
                    // With no reader selected, the indicator keeps its XAML default colour.
                    default:
                        break;
                }
            }), this);
        }
    }
}
