/*
 * Implements the login window, which validates local data files, the device number, the license
 * and the user before opening the main window. The constructor reads the device number and checks
 * that five data files exist, closing the window when one is missing. On login the license row for
 * this machine's MAC address and the user row from RFIDDB are read, then two background threads
 * fill department and plan lists while MainWindow is shown modally with this window as its
 * argument. Decryption and encryption run the external EnDecrypt.exe per file; their exit handlers
 * set or clear per-file flags, and two decryptions also trigger data loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;

using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Threading;

using System.Windows.Input;

namespace MainFrame
{
    /// <summary>
    /// GPR_Login.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_Login : Window
    {        
        /// <summary>
        /// Created on successful login and shown modally; the login window closes once that dialog
        /// returns.
        /// </summary>
        MainWindow mainwindow;
        /// <summary>
        /// Static so the department-loading thread can read the id after Login_Click assigns it; id
        /// stays null when no user row matched.
        /// </summary>
        public static MemberInfo userinfo;
        /// <summary>
        /// Filled by CheckLicense from the license table; both "N" and the initial empty value
        /// block login and close the window.
        /// </summary>
        string LicenseUse = "";
        #region 클래스 변수
        //DB복호화 플래그
        private bool DekeyPdadbFlag = false;
        /// <summary>
        /// One flag per encrypted file: the decrypt exit handler sets it and the encrypt exit
        /// handler clears it, matched by the exact argument string.
        /// </summary>
        private bool DekeyMasterFlag = false;
        private bool DekeyRfiddbFlag = false;
        private bool DekeyLicenseFlag = false;
        private bool DekeyHistoryFlag = false;
        /// <summary>
        /// Set true only after all five decrypt runs have exited; it is never reset to false here.
        /// </summary>
        public bool DekeyEnd = false;

        /// <summary>
        /// Raised by LoadCDJSList after listTagReadInfo is fully filled, so readers can tell the
        /// tag list is complete.
        /// </summary>
        public bool listTagReadFlag = false;
        /// <summary>
        /// Filled by background threads started from Login_Click and by process exit handlers, with
        /// no locking around the adds.
        /// </summary>
        public List<DeptInfo> listDeptInfo = new List<DeptInfo>();
        public List<MPJSInfo> listMPJSInfo = new List<MPJSInfo>();
        public List<TagReadInfo> listTagReadInfo = new List<TagReadInfo>();
        /// <summary>
        /// Every department row read from RFIDDB; DeptAuthority walks this list to build
        /// listDeptInfo.
        /// </summary>
        private List<DeptInfo> listTotalDeptInfo = new List<DeptInfo>();//부서
        public List<Plan> listPlan = new List<Plan>();
        #endregion
        #region 클래스
        /// <summary>
        /// Bindable department row: each setter raises PropertyChanged with its own property name,
        /// even when the value is unchanged.
        /// </summary>
        public class DeptInfo : INotifyPropertyChanged
        {
            #region 변수
            // 부서정보
            private bool _ischecked;
            private string _deptname;
            private string _deptcode;
            private string _deptdelymd;
            private string _updeptcode;

            #endregion
            #region 속성정의
            // 부서정보
            public bool ischecked
            {
                get { return _ischecked; }
                set { _ischecked = value; FirePropertyChanged("ischecked"); }
            }
            public string deptname
            {
                get { return _deptname; }
                set { _deptname = value; FirePropertyChanged("deptname"); }
            }
            public string deptcode
            {
                get { return _deptcode; }
                set { _deptcode = value; FirePropertyChanged("deptcode"); }
            }
            public string deptdelymd
            {
                get { return _deptdelymd; }
                set { _deptdelymd = value; FirePropertyChanged("deptdelymd"); }
            }
            public string updeptcode
            {
                get { return _updeptcode; }
                set { _updeptcode = value; FirePropertyChanged("updeptcode"); }
            }
            #endregion
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Copies nothing and checks for subscribers first, so setting properties before any
            /// binding attaches is harmless.
            /// </summary>
            protected void FirePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Plain field holder for one inspection plan row; it raises no change notifications,
        /// unlike the other row classes.
        /// </summary>
        public class Plan
        {
            public string planTitle;
            public string startYMD;
            public string endYMD;
            public string planYear;
        }
        /// <summary>
        /// Bindable per-department progress row built from PDADB: total, finished and unfinished
        /// counts plus the department code.
        /// </summary>
        public class MPJSInfo : INotifyPropertyChanged
        {
            #region 변수
            // 부서정보
            private bool _ischecked;
            private string _deptname;
            private int _totalnum;
            private int _finishnum;
            private int _unfinishnum;
            private string _deptcode;
            #endregion
            #region 속성정의
            // 부서정보
            public bool ischecked
            {
                get { return _ischecked; }
                set { _ischecked = value; FirePropertyChanged("ischecked"); }
            }
            public string deptname
            {
                get { return _deptname; }
                set { _deptname = value; FirePropertyChanged("deptname"); }
            }

            public int totalnum
            {
                get { return _totalnum; }
                set { _totalnum = value; FirePropertyChanged("totalnum"); }
            }

            public int finishnum
            {
                get { return _finishnum; }
                set { _finishnum = value; FirePropertyChanged("finishnum"); }
            }

            public int unfinishnum
            {
                get { return _unfinishnum; }
                set { _unfinishnum = value; FirePropertyChanged("unfinishnum"); }
            }

            public string deptcode
            {
                get { return _deptcode; }
                set { _deptcode = value; FirePropertyChanged("deptcode"); }
            }
            #endregion
            public event PropertyChangedEventHandler PropertyChanged;
            protected void FirePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Bindable equipment row built by LoadCDJSList; ischecked and foregroundColor are not set
        /// during loading and keep their defaults.
        /// </summary>
        public class TagReadInfo : INotifyPropertyChanged
        {
            #region 변수
            private bool _ischecked;
            private string _productname;
            private string _standardname;
            private string _serialnum;
            private string _purchasingyear;
            private string _gaincode;
            private string _tagcode;
            private string _tagid;
            private string _deptname;
            private string _purchasingamount;
            private string _majorcode;
            private string _subcode;
            private string _deptcode;
            private string _saveplace;
            private string _foregroundColor;
            #endregion
            #region 속성
            public bool ischecked
            {
                get { return _ischecked; }
                set { _ischecked = value; FirePropertyChanged("ischecked"); }
            }
            public string productname
            {
                get { return _productname; }
                set { _productname = value; FirePropertyChanged("productname"); }
            }
            public string standardname
            {
                get { return _standardname; }
                set { _standardname = value; FirePropertyChanged("standardname"); }
            }
            public string serialnum
            {
                get { return _serialnum; }
                set { _serialnum = value; FirePropertyChanged("serialnum"); }
            }
            public string purchasingyear
            {
                get { return _purchasingyear; }
                set { _purchasingyear = value; FirePropertyChanged("purchasingyear"); }
            }
            public string gaincode
            {
                get { return _gaincode; }
                set { _gaincode = value; FirePropertyChanged("gaincode"); }
            }
            public string tagcode
            {
                get { return _tagcode; }
                set { _tagcode = value; FirePropertyChanged("tagcode"); }
            }
            public string tagid
            {
                get { return _tagid; }
                set { _tagid = value; FirePropertyChanged("tagid"); }
            }
            public string deptname
            {
                get { return _deptname; }
                set { _deptname = value; FirePropertyChanged("deptname"); }
            }
            public string purchasingamount
            {
                get { return _purchasingamount; }
                set { _purchasingamount = value; FirePropertyChanged("purchasingamount"); }
            }
            public string majorcode
            {
                get { return _majorcode; }
                set { _majorcode = value; FirePropertyChanged("majorcode"); }
            }
            public string subcode
            {
                get { return _subcode; }
                set { _subcode = value; FirePropertyChanged("subcode"); }
            }
            public string deptcode
            {
                get { return _deptcode; }
                set { _deptcode = value; FirePropertyChanged("deptcode"); }
            }
            public string saveplace
            {
                get { return _saveplace; }
                set { _saveplace = value; FirePropertyChanged("saveplace"); }
            }
            public string foregroundColor
            {
                get { return _foregroundColor; }
                set { _foregroundColor = value; FirePropertyChanged("foregroundColor"); }
            }
            #endregion
            public event PropertyChangedEventHandler PropertyChanged;
            protected void FirePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        /// <summary>
        /// File checks run in a fixed order (MASTER, PDADB, license, HISTORY, RFIDDB), and only the
        /// first missing file is reported before Close is called.
        /// </summary>
        public GPR_Login()
        {
            InitializeComponent();
            if (CheckFileSync("DeviceNumber"))
            {
                string temp;
                // Every line overwrites Define.deviceNum, so the last line of the file wins; an
                // empty file leaves the previous value unchanged.
                System.IO.StreamReader file = new System.IO.StreamReader(Define.startupPath_App + "DeviceNumber");
                while ((temp = file.ReadLine()) != null)
                {
                    Define.deviceNum = temp;
                }
                file.Close();
            }

            if (CheckFileSync("MASTER") == false)
            {
                MessageBox.Show("MASTER파일이 존재 하지 않습니다. PDA설치 및 동기화를 진행하여 주십시요.");
                this.Close();
            }
            else if (CheckFileSync("PDADB") == false)
            {
                MessageBox.Show("PDADB파일이 존재 하지 않습니다. PDA설치 및 동기화를 진행하여 주십시요.");
                this.Close();
            }
            else if (CheckFileSync("license") == false)
            {
                MessageBox.Show("license파일이 존재 하지 않습니다. PDA설치 및 동기화를 진행하여 주십시요.");
                this.Close();
            }
            else if (CheckFileSync("HISTORY") == false)
            {
                MessageBox.Show("HISTORY파일이 존재 하지 않습니다. PDA설치 및 동기화를 진행하여 주십시요.");
                this.Close();
            }
            else if (CheckFileSync("RFIDDB") == false)
            {
                MessageBox.Show("RFIDDB파일이 존재 하지 않습니다. PDA설치 및 동기화를 진행하여 주십시요.");
                this.Close();
            }
            else
            {
                pwbID.Focus();
                // Focus and the MAC display are set only when all five files exist.
                txtMac.Text = Utillity.SystemInfo.GetMACAddress();
            }
        }
        #region sqlite3 DLL Import
        //암호화된 DB 열기
        [DllImport("itis_sqlite3_x86.dll",
            CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Ansi)]
        internal static extern void sqlite3_activate_see(string zPassPhrase);
        #endregion sqlite3 DLL Import
        //DB 비밀번호 확인. 암호화된 DB면 false, 암호화 되지 않은 DB면 true
        private bool PassWordCheckDB(string inputDB)
        {
            // Returns true when the file opens with the password, or when it opens without one and
            // ChangePassword then protects it; false only when both attempts throw, after showing
            // a dialog.
            sqliteconn localDB = null;
            try
            {   //암호화된 DB인지 확인
                localDB = new sqliteconn(Define.startupPath_App + inputDB + ";Password=<DB_PASSWORD>", string.Empty);
                localDB.open();
                localDB.Close();
            }
            catch (Exception)
            {   //비밀번호가 걸리지 않은 DB인지 확인
                // Reached when the password open throws, for example because the file has no
                // password or a different one.
                try
                {   //비밀번호가 걸리지 않은 DB이면 비밀번호 걸기
                    localDB = new sqliteconn(Define.startupPath_App + inputDB, string.Empty);
                    localDB.open();
                    // Applies the password to the open database so later password opens succeed.
                    localDB.con.ChangePassword("<DB_PASSWORD>");
                    localDB.Close();
                }
                catch (Exception)
                {   //프로그램DB가 아닌 경우
                    MessageBox_custom.ShowDialog(
                        null, "DB검사",
                        "Ver5.0 " + inputDB + "가 아닙니다.");
                    return false;
                }
            }
            return true;
        }

        #region 로그인 버튼 동작
        /// <summary>
        /// Order of checks: device number, then license, then entered id, then the RFIDDB flag; the
        /// license failures close the window, while an empty id keeps it open for retry.
        /// </summary>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // Define.deviceNum is empty when the DeviceNumber file was absent or held no lines.
            if (Define.deviceNum == "")
            {
                MessageBox_custom.ShowDialog(null, "RFID행정망자산관리", "DeviceNumber파일이 없습니다.\n옵션에서 장치를 선택해 주세요.");
                return;
            }
            // LicenseUse is not cleared before the query, so if no row matches, the value from an
            // earlier click remains.
            CheckLicense();

            if (LicenseUse == "N")
            {
                MessageBox_custom.ShowDialog(null,"RFID행정망자산관리", "사용할 수 없는 라이선스 입니다. \n라이선스 홈페이지에 등록해 주세요.");
                this.Close();
                return;
            }
            else if (LicenseUse == "")
            {
                MessageBox_custom.ShowDialog(null, "RFID행정망자산관리", "사용할 수 없는 라이선스 입니다. \n라이선스 홈페이지에 등록해 주세요.");
                this.Close();
                return;
            }            
            
            // The id is taken from a PasswordBox, so it is masked while typed.
            if (pwbID.Password == "" || pwbID.Password == null)
            {
                MessageBox_custom.ShowDialog(null, "RFID행정망자산관리", "아이디를 입력해 주세요.");
                pwbID.Focus();
            }
            else if (this.DekeyRfiddbFlag == false)
            {
                // Login proceeds only while DekeyRfiddbFlag is false; after a decrypt run of
                // RFIDDB exits it stays true until an encrypt run clears it.
                userinfo = LoadUserList();
                if (userinfo.id != null)
                {
                    // userinfo must be assigned before this thread starts, because LoadDeptList
                    // formats its query with userinfo.id.
                    Thread dept_mpjs = new Thread(LoadDeptList);
                    dept_mpjs.Priority = ThreadPriority.Highest;
                    dept_mpjs.Start();
                    Thread cd_jsd = new Thread(LoadPlanList);
                    cd_jsd.Start();
                    // Background loads may still be running when MainWindow opens, so its lists
                    // can be partly filled at first.
                    mainwindow = new MainWindow(this);
                    mainwindow.ShowDialog();
                    // Runs only after the modal MainWindow closes, ending the login window too.
                    Close();
                }
                else
                {
                    MessageBox_custom.ShowDialog(null, "RFID행정망자산관리", "등록되지 않은 아이디 입니다.");
                    pwbID.Focus();
                }
            }
            else
            {
                MessageBox_custom.ShowDialog(null, "로그인", "DB암호 해제가 완료되지 않았습니다.\n       잠시후 로그인 해주세요.");
                pwbID.Focus();
            }

        }

        /// <summary>
        /// Queries the license file by the MAC address without hyphens; with several rows, column 0
        /// of the last row is kept.
        /// </summary>
        private void CheckLicense()
        {
            string select_GRMST = string.Format(Define.SQL_LICENSE,
                   Utillity.SystemInfo.GetMACAddressNoHyphen());
            sqliteconn db = new sqliteconn(Define.startupPath_App + "license", string.Empty);
            db.open();
            SQLiteDataReader GRMST_result = db.ExecuteReader(select_GRMST);
            if (GRMST_result != null)
            {
                while (GRMST_result.Read())
                {
                    LicenseUse = GRMST_result.GetString(0);
                }
                GRMST_result.Close();
                GRMST_result.Dispose();
            }
            db.Close();
        }

        #endregion
        #region 닫기 버튼 동작
        private void End_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        #region 옵션 버튼 동작
        private void Option_Click(object sender, RoutedEventArgs e)
        {
            GPR_Option optionwin = new GPR_Option();
            optionwin.Show();
        }
        #endregion

        #region 파일 복호화
        /// <summary>
        /// Runs EnDecrypt.exe hidden with "-dekey license license" for the license file or "-dekey
        /// program NAME" otherwise; e.g. "PDADB" yields "-dekey program PDADB", the string
        /// process_Exited matches.
        /// </summary>
        private void DekeyFile(Object inputFile)
        {
            string mode = "";
            string workPath = "";
            // Copies the start path under a lock before use, so the Object parameter suits a
            // thread start.
            lock (Define.startupPath_App) workPath = Define.startupPath_App;
            string endFileName = (string)inputFile;
            if (endFileName == "license")
            {
                mode = "-dekey license ";
            }
            else {
                mode = "-dekey program ";
            }

            ProcessStartInfo procInfo = new ProcessStartInfo(workPath + "EnDecrypt.exe");
            procInfo.Arguments = mode + endFileName;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;

            // If the file is absent no process starts, no Exited event fires, and its flag and
            // DekeyEnd stay unset.
            if (File.Exists(workPath + endFileName))
            {
                Process process = new Process();
                process.EnableRaisingEvents = true;
                process.Exited += new EventHandler(process_Exited);
                process.StartInfo = procInfo;
                // A start failure is reported in a message box and swallowed.
                try { process.Start(); }
                catch (Exception e) { MessageBox.Show(e.Message); }
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread rather than the UI thread, so the loads it starts run
        /// there too.
        /// </summary>
        void process_Exited(object sender, EventArgs e)
        {
            Process process = (Process)sender;
            string s = process.StartInfo.Arguments;
            // Dispatch uses the full argument string, so only exact mode and file name pairs
            // change a flag; any other argument just reaches the final check.
            switch (s)
            {
                case "-dekey program PDADB":
                    DekeyPdadbFlag = true;
                    // A decrypted PDADB triggers the progress load; it appends to listMPJSInfo, as
                    // does the call from LoadPlanList, and neither clears the list.
                    LoadMPJSHHList();
                    break;
                case "-dekey program MASTER":
                    this.DekeyMasterFlag = true;
                    LoadCDJSList();
                    break;
                case "-dekey program RFIDDB":
                    this.DekeyRfiddbFlag = true;
                    break;
                case "-dekey license license":
                    this.DekeyLicenseFlag = true;
                    break;
                case "-dekey program HISTORY":
                    this.DekeyHistoryFlag = true;
                    break;
            }

            // All five flags must be true at once; an encrypt run clearing one in between keeps
            // DekeyEnd false until that file is decrypted again.
            if (DekeyPdadbFlag && DekeyMasterFlag && DekeyRfiddbFlag && DekeyLicenseFlag && DekeyHistoryFlag)
                DekeyEnd = true;
        }
        #endregion
        #region 파일 암호화
        /// <summary>
        /// Mirror of DekeyFile with "-enkey" modes; Start is not wrapped in a try block here, so a
        /// launch failure propagates to the caller.
        /// </summary>
        private void EnkeyFile(Object inputFile)
        {
            string mode = "";
            string endFileName = (string)inputFile;
            if (endFileName == "license")
            {
                mode = "-enkey license ";
            }
            else
            {
                mode = "-enkey program ";
            }

            ProcessStartInfo procInfo = new ProcessStartInfo(Define.startupPath_App + "EnDecrypt.exe");
            procInfo.Arguments = mode + endFileName;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;

            if (File.Exists(Define.startupPath_App + endFileName))
            {
                Process process = new Process();
                process.EnableRaisingEvents = true;
                process.Exited += new EventHandler(process_Exited_Enkey);
                process.StartInfo = procInfo;
                process.Start();
            }
        }

        /// <summary>
        /// Clears the matching decrypt flag when an encrypt run exits, so a later login or DekeyEnd
        /// check sees the file as locked again.
        /// </summary>
        void process_Exited_Enkey(object sender, EventArgs e)
        {
            // Marshals the flag changes onto the window's dispatcher at Background priority;
            // Invoke blocks the exiting thread until they run.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                 new System.Threading.SendOrPostCallback(delegate
                 {
                     Process process = (Process)sender;
                     string s = process.StartInfo.Arguments;
                     switch (s)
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
                     }
                 }
                     ), this);
        }
        #endregion
        /// <summary>
        /// User lookup result: id null means no matching user; dept comes from column 3 of the
        /// login query.
        /// </summary>
        public struct MemberInfo
        {
            public string id;
            public string dept;
        }
        #region 사용자 정보 불러오기
        /// <summary>
        /// Uses the password box text as the user id with single quotes doubled for the SQL
        /// literal, and passes today's date twice as yyyyMMdd.
        /// </summary>
        public MemberInfo LoadUserList()
        {
            //1. 사용자 정보 불러오기
            string select_user = string.Format(Define.SQL_LOGIN,
                pwbID.Password.Replace("'", "''"), DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("yyyyMMdd"));
            sqliteconn db = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            db.open();
            SQLiteDataReader user_result = db.ExecuteReader(select_user);
            MemberInfo resultValue;
            resultValue.id = null;
            resultValue.dept = null;
            if (user_result != null)
            {
                // With several matching rows, the last row's id and dept are returned.
                while (user_result.Read())
                {
                    resultValue.id = user_result.GetString(0);
                    resultValue.dept = user_result.GetString(3);
                }
                user_result.Close();
                user_result.Dispose();
            }

            db.Close();
            return resultValue;
        }
        #endregion
        #region 부서정보 불러오기
        //계획, 부서, 실사
        public void LoadPlanList()
        {
            // Runs on a background thread: reads plans for today's date from RFIDDB, then loads
            // the progress list for the first plan.
            string select_plan = string.Format(Define.SQL_JMJSPLAN, DateTime.Today.ToString("yyyyMMdd"), DateTime.Today.ToString("yyyyMMdd"));
            sqliteconn db = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            db.open();
            SQLiteDataReader plan_result = db.ExecuteReader(select_plan);
            if (plan_result != null)
            {
                while (plan_result.Read())
                {
                    Plan plan = new Plan();
                    plan.planTitle = plan_result.GetString(0);
                    plan.startYMD = plan_result.GetString(1);
                    plan.endYMD = plan_result.GetString(2);
                    plan.planYear = plan_result.GetString(3);
                    listPlan.Add(plan);
                }
                plan_result.Close();
                plan_result.Dispose();
            }

            db.Close();
            // Must follow the plan load, because LoadMPJSHHList uses listPlan[0] and does nothing
            // while listPlan is empty.
            LoadMPJSHHList();
        }

        /// <summary>
        /// Runs on a Highest-priority background thread: loads every department, then expands each
        /// department the user is authorized for.
        /// </summary>
        public void LoadDeptList()
        {
            string upDept = "";
            string select_dept2 = Define.SQL_AUTHDEPT2;
            sqliteconn db = new sqliteconn(Define.startupPath_App + "RFIDDB", string.Empty);
            db.open();
            SQLiteDataReader dept2_result = db.ExecuteReader(select_dept2);
            if (dept2_result != null)
            {
                while (dept2_result.Read())
                {
                    DeptInfo deptInfo = new DeptInfo();
                    deptInfo.deptcode = dept2_result.GetString(0);
                    deptInfo.deptname = dept2_result.GetString(1);
                    deptInfo.updeptcode = dept2_result.GetString(2);
                    deptInfo.deptdelymd = dept2_result.GetString(3);
                    // Whole table goes into listTotalDeptInfo first, since DeptAuthority searches
                    // it for both the root code and its children.
                    listTotalDeptInfo.Add(deptInfo);
                }
                dept2_result.Close();
                dept2_result.Dispose();

                // The second query runs only when the first reader was not null.
                string select_dept = string.Format(Define.SQL_AUTHDEPT1, userinfo.id);

                dept2_result = db.ExecuteReader(select_dept);
                if (dept2_result != null)
                {
                    while (dept2_result.Read())
                    {
                        upDept = dept2_result.GetString(0);
                        // Empty codes are skipped, so a blank authorization row adds nothing.
                        if (upDept != "")
                        {
                            DeptAuthority(upDept);
                        }
                    }
                    dept2_result.Close();
                    dept2_result.Dispose();
                }

            }
            db.Close();
        }

        /// <summary>
        /// Adds the department with this code, then each direct child not yet present, recursing
        /// into each newly added child; e.g. A, B under A, C under B, starting from A, yields A, B,
        /// C.
        /// </summary>
        private void DeptAuthority(string getdeptcode)
        {
            List<DeptInfo> select_dept = listTotalDeptInfo.OrderBy(o => o.deptname).Where(w => w.deptcode == getdeptcode).ToList();
            foreach (DeptInfo downDept in select_dept)
            {
                // The deptcode check stops duplicates when several authorized roots share a
                // subtree.
                if (listDeptInfo.Where(w => w.deptcode == downDept.deptcode).Count() < 1)
                {
                    listDeptInfo.Add(downDept);
                }
            }
            // Children are those whose updeptcode equals the code, ordered by name within each
            // level.
            select_dept = listTotalDeptInfo.OrderBy(o => o.deptname).Where(w => w.updeptcode == getdeptcode).ToList();
            if (select_dept.Count() < 1)
                return;

            foreach (DeptInfo downDept in select_dept)
            {
                if (listDeptInfo.Where(w => w.deptcode == downDept.deptcode).Count() < 1)
                {
                    listDeptInfo.Add(downDept);
                    // Recursion happens only for newly added children, so a department already in
                    // the list is not expanded twice and a cycle in updeptcode cannot loop
                    // forever.
                    DeptAuthority(downDept.deptcode);
                }
            }
        }
        /// <summary>
        /// Reads per-department totals, finished and unfinished counts from PDADB for the year of
        /// the first plan.
        /// </summary>
        private void LoadMPJSHHList()
        {
            if (listPlan.Count() > 0)
            {
                // Only listPlan[0] is used; any further plans do not affect this query.
                string select_plan = string.Format(Define.SQL_JMJSANAL_GET, listPlan[0].planYear);
                sqliteconn db = new sqliteconn(Define.startupPath_App + "PDADB", string.Empty);
                db.open();
                SQLiteDataReader sh_result = db.ExecuteReader(select_plan);
                if (sh_result != null)
                {
                    while (sh_result.Read())
                    {
                        MPJSInfo planInfo = new MPJSInfo();
                        planInfo.deptname = sh_result.GetString(0);          //관리부서
                        planInfo.totalnum = sh_result.GetInt32(1);        //전체건수
                        planInfo.finishnum = sh_result.GetInt32(2);       //완료건수
                        planInfo.unfinishnum = sh_result.GetInt32(3);     //미완료건수
                        planInfo.deptcode = sh_result.GetString(4);     //부서코드
                        // Rows are appended without clearing, so each call adds a full set again.
                        listMPJSInfo.Add(planInfo);
                    }
                    sh_result.Close();
                    sh_result.Dispose();
                }
                db.Close();
            }
        }
        #endregion
        #region 장비정보 불러오기
        /// <summary>
        /// Called from the MASTER decrypt exit handler: reads equipment rows from MASTER, with
        /// RFIDDB attached, into listTagReadInfo.
        /// </summary>
        private void LoadCDJSList()
        {
            string select_grmst = Define.SQL_READ_LIST_TEST;
            sqliteconn db = new sqliteconn(Define.startupPath_App + "MASTER", string.Empty);
            db.open();
            // Attaches RFIDDB under the schema name RFIDDB so the query on MASTER can refer to its
            // tables in the same connection.
            string Attach_DBquery = string.Format("ATTACH '{0}RFIDDB' AS RFIDDB", Define.startupPath_App);
            db.ExecuteSQL(Attach_DBquery);
            SQLiteDataReader grmst_result = db.ExecuteReader(select_grmst);
            if (grmst_result != null)
            {
                while (grmst_result.Read())
                {
                    TagReadInfo tagreadinfo = new TagReadInfo();
                    tagreadinfo.productname = grmst_result.GetString(0);          //물품명
                    tagreadinfo.standardname = grmst_result.GetString(1);         //규격명        
                    tagreadinfo.serialnum = grmst_result.GetString(2);            //제조번호
                    tagreadinfo.purchasingyear = grmst_result.GetString(3);       //도입년월
                    tagreadinfo.gaincode = grmst_result.GetString(4);             //취득구분
                    tagreadinfo.tagcode = grmst_result.GetString(5);              //TAG
                    tagreadinfo.tagid = grmst_result.GetString(6);                //TAGID
                    tagreadinfo.deptname = grmst_result.GetString(7);             //부서명
                    tagreadinfo.purchasingamount = grmst_result.GetString(8);     //취득금액
                    tagreadinfo.majorcode = grmst_result.GetString(9);            //대분류코드
                    tagreadinfo.subcode = grmst_result.GetString(10);             //관서별 소분류 코드
                    tagreadinfo.deptcode = grmst_result.GetString(11);            //부서코드
                    tagreadinfo.saveplace = grmst_result.GetString(12);           //보관장소
                    listTagReadInfo.Add(tagreadinfo);
                }
                grmst_result.Close();
                grmst_result.Dispose();
            }
            db.Close();
            // Set after the reader is closed, so listTagReadInfo is complete once this flag reads
            // true.
            listTagReadFlag = true;
        }
        #endregion

        /// <summary>
        /// Appends the name directly to the start path copied under the lock and returns whether a
        /// file exists there.
        /// </summary>
        private bool CheckFileSync(string fileName)
        {
            string workPath = "";
            lock (Define.startupPath_App) workPath = Define.startupPath_App;

            if (!File.Exists(workPath + fileName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A tap anywhere on the page hides the tooltip panel.
        /// </summary>
        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.Tap)
                grdTooltip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A press-and-hold on a TextBlock or PasswordBox shows the tooltip panel and sets its text
        /// for txtMac or pwbID.
        /// </summary>
        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.HoldEnter)
            {
                // Exact type comparison, so subclasses of TextBlock or PasswordBox do not show the
                // panel; other names show it with the previous text.
                if (sender.GetType() == typeof(TextBlock))
                {
                    grdTooltip.Visibility = Visibility.Visible;
                    if ((sender as TextBlock).Name.ToString() == "txtMac")
                    {
                        txbTitle_Tooltip.Text = "단말기 ID";
                        txbContent_Tooltip.Text = "단말기 ID 입니다.";
                    }
                }
                else if (sender.GetType() == typeof(PasswordBox))
                {
                    grdTooltip.Visibility = Visibility.Visible;
                    if ((sender as PasswordBox).Name.ToString() == "pwbID")
                    {
                        txbTitle_Tooltip.Text = "사용자 ID";
                        txbContent_Tooltip.Text = "사용자 ID를 입력해주세요.";
                    }
                }
            }
        }

        private void txtID_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
