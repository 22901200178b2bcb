/*
 * Runs an ad-hoc survey against a department the user picks. Clicking the department name opens
 * GPR_Dept_CE, which sets strDeptCode and isCheckDept. LoadDeptProduct then fills
 * listProductInfoSSJS with that department's goods. Reading is refused until a department is
 * chosen. While reading, a 500 ms timer matches each new tag against the list, marks hits as
 * checked and collects them in listExcelSave. Unknown tags can be added as red rows. End stops
 * reading, passes listExcelSave to GPR_List_CE.SaveExcel and refreshes the main dialog's count.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace MainFrame
{
    /// <summary>
    /// GPR_List_SSJS.xaml에 대한 상호 작용 논리 : 수시조사
    /// </summary>
    public partial class GPR_List_SSJS : Window
    {
        #region 변수
        public GPR_Mobile_CEDlg gpr_Mobile_CEDlg;

        public int ssjsoption1 = 0;
        public int ssjsoption2 = 0;
        public int ssjsoption3 = 0;
        public bool isOtherDeptCheck = false;

        //GPR_Dept_CE 에서 선택한 부서
        public string strDeptCode = "";
        /// <summary>
        /// Gates Read_Click; reading cannot start while this is false.
        /// </summary>
        public bool isCheckDept = false;
        /// <summary>
        /// Size of the department's own list only; red rows added later do not change it.
        /// </summary>
        public int productCount = 0;

        /// <summary>
        /// Department items read at least once, each kept once; only these are exported on End.
        /// </summary>
        public List<GPR_Login.TagReadInfo> listExcelSave = new List<GPR_Login.TagReadInfo>();
        /// <summary>
        /// Bound to lstProductSSJS; holds the department items followed by any red rows.
        /// </summary>
        public List<GPR_Login.TagReadInfo> listProductInfoSSJS = new List<GPR_Login.TagReadInfo>();

        /// <summary>
        /// IDs seen since the current department was loaded.
        /// </summary>
        private List<string> listTagReadSave = new List<string>();
        private DispatcherTimer timerTagRead = new DispatcherTimer();
        private bool isReading = false;
        #endregion

        public GPR_List_SSJS(GPR_Mobile_CEDlg inputMobile_CEDlg)
        {
            InitializeComponent();
            gpr_Mobile_CEDlg = inputMobile_CEDlg;

            timerTagRead.Interval = TimeSpan.FromMilliseconds(500);
            timerTagRead.Tick += new EventHandler(timerTagRead_Tick);
        }

        //------------------------------------------
        // 부서 선택 : 부서의 물품 목록
        //------------------------------------------
        private void txbDeptName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // ShowDialog blocks, so the check below sees the state GPR_Dept_CE left behind.
            new GPR_Dept_CE(txbDeptName, this).ShowDialog();

            // 부서를 고르면 GPR_Dept_CE 가 목록을 비운다. 그때만 새 부서의 물품을 불러온다
            if (isCheckDept && listProductInfoSSJS.Count == 0)
            {
                // Forgets earlier IDs so tags read under the previous department are matched
                // again.
                listTagReadSave.Clear();
                LoadDeptProduct();
            }
        }

        private void LoadDeptProduct()
        {
            sqliteconn conn = new sqliteconn(Define.startupPath_App + "MASTER", string.Empty);
            conn.open();
            conn.ExecuteSQL(string.Format("ATTACH '{0}RFIDDB' AS RFIDDB", Define.startupPath_App));

            // Loads every item of the chosen department, each in black.
            SQLiteDataReader sqldr = conn.ExecuteReader(string.Format(Define.SQL_NBJS_LIST2, strDeptCode.Replace("'", "''")));
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    listProductInfoSSJS.Add(GPR_List_CE.ReadTagReadInfo(sqldr, "Black"));
                }
                sqldr.Close();
            }
            conn.Close();

            productCount = listProductInfoSSJS.Count;
            txtProductCount.Text = productCount.ToString();
            lstProductSSJS.ItemsSource = null;
            lstProductSSJS.ItemsSource = listProductInfoSSJS;
        }

        //------------------------------------------
        // 태그 읽기
        //------------------------------------------
        private void Read_Click(object sender, RoutedEventArgs e)
        {
            if (isReading)
            {
                ReadStop();
            }
            else if (isCheckDept == false)
            {
                // Reading without a department would have nothing to match tags against.
                MessageBox_custom.ShowDialog(null, "수시조사", "부서를 선택해 주세요.");
            }
            else
            {
                GPR_List_CE.ReaderInventory(gpr_Mobile_CEDlg, true);
                timerTagRead.Start();
                isReading = true;
                btnRead.Content = "중지";
            }
        }

        /// <summary>
        /// Does nothing when not reading, so End_Click can always call it.
        /// </summary>
        private void ReadStop()
        {
            if (isReading)
            {
                timerTagRead.Stop();
                GPR_List_CE.ReaderInventory(gpr_Mobile_CEDlg, false);
                isReading = false;
                btnRead.Content = "읽기";
            }
        }

        /// <summary>
        /// 부서 목록의 태그는 체크하고 엑셀 저장 목록에 넣는다. 목록에 없는 태그는
        /// isOtherDeptCheck 이고 MASTER 에 있으면 태그 ID 만 빨강으로 보인다.
        /// </summary>
        private void timerTagRead_Tick(object sender, EventArgs e)
        {
            // Local, unlike the MPJS window; only this tick's new IDs are kept in it.
            List<string> listTagIDReading = new List<string>();
            foreach (string strTagID in GPR_List_CE.ReaderTagID(gpr_Mobile_CEDlg))
            {
                if (listTagReadSave.Contains(strTagID) == false)
                {
                    listTagReadSave.Add(strTagID);
                    listTagIDReading.Add(strTagID);
                }
            }
            // Returns before opening the database when nothing new was read.
            if (listTagIDReading.Count < 1)
                return;

            sqliteconn conn = new sqliteconn(Define.startupPath_App + "MASTER", string.Empty);
            conn.open();
            foreach (string strTagID in listTagIDReading)
            {
                // Finds the department item by tagid with a linear scan.
                GPR_Login.TagReadInfo info = listProductInfoSSJS.FirstOrDefault(w => w.tagid == strTagID);
                if (info != null)
                {
                    // Changes the same object that the list shows, so the check appears after the
                    // rebind below.
                    info.ischecked = true;
                    // Guards against adding an item to the export list twice.
                    if (listExcelSave.Contains(info) == false)
                        listExcelSave.Add(info);
                }
                else if (isOtherDeptCheck)
                {
                    // Only the first row of the result is used.
                    SQLiteDataReader sqldr = conn.ExecuteReader(string.Format(Define.SQL_NBJS_LIST1, strTagID.Replace("'", "''")));
                    if (sqldr != null)
                    {
                        if (sqldr.Read())
                        {
                            GPR_Login.TagReadInfo otherinfo = new GPR_Login.TagReadInfo();
                            // Only the tag ID from column 0 is filled in. Red rows never enter
                            // listExcelSave, so they are neither counted nor exported.
                            otherinfo.tagid = sqldr.GetString(0);
                            otherinfo.foregroundColor = "Red";
                            listProductInfoSSJS.Add(otherinfo);
                        }
                        sqldr.Close();
                    }
                }
            }
            conn.Close();

            // Counts only department items that were read.
            txtCheckCount.Text = listExcelSave.Count.ToString();
            lstProductSSJS.ItemsSource = null;
            lstProductSSJS.ItemsSource = listProductInfoSSJS;
        }

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            new GPR_Option(this).ShowDialog();
        }

        private void End_Click(object sender, RoutedEventArgs e)
        {
            ReadStop();
            // Called even when listExcelSave is empty; the list is not cleared here.
            GPR_List_CE.SaveExcel(listExcelSave);
            gpr_Mobile_CEDlg.txtCount.Text = gpr_Mobile_CEDlg.GetSyncCount();
            this.Close();
        }
    }
}
