/*
 * Runs the goods survey for one department. The Read button toggles the reader through
 * GPR_List_CE.ReaderInventory and starts or stops a 500 ms timer. Each tick takes the tag IDs the
 * reader reports and keeps only IDs not seen before. FindTagRead looks those IDs up in MASTER,
 * with PDADB and RFIDDB attached, and adds the matches to listTagReadMPJS, which is bound to
 * lstProductMPJS. Save writes one SQL_JMJS_SET statement per listed item and empties the list. End
 * stops reading and refreshes the count on the main dialog.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Utillity;

namespace MainFrame
{
    /// <summary>
    /// GPR_List_MPJS.xaml에 대한 상호 작용 논리 : 물품조사 (재물조사) 한 부서
    /// </summary>
    public partial class GPR_List_MPJS : Window
    {
        #region 변수
        /// <summary>
        /// Gives access to gpr_Mobile_CEDlg, which every reader call and the final count refresh go
        /// through.
        /// </summary>
        private GPR_List_MPJSHH gpr_List_MPJSHH;
        /// <summary>
        /// Department code used by SQL_JMJS_LIST1, with its single quotes doubled before
        /// formatting.
        /// </summary>
        private string strDeptCode;

        /// <summary>
        /// Public, like isOtherDeptCheck, because Option_Click hands this window to GPR_Option.
        /// </summary>
        public int mpjsoption1 = 0;
        public int mpjsoption2 = 0;
        public int mpjsoption3 = 0;
        /// <summary>
        /// When true, a tag that the department query does not find is looked up again with
        /// SQL_JMJS_LIST3 and shown in red.
        /// </summary>
        public bool isOtherDeptCheck = false;

        /// <summary>
        /// Rows shown in the list, with at most one row per tagid.
        /// </summary>
        public List<GPR_Login.TagReadInfo> listTagReadMPJS = new List<GPR_Login.TagReadInfo>();
        /// <summary>
        /// IDs that are new in the current tick; they are cleared after FindTagRead handles them.
        /// </summary>
        public List<string> listTagIDReading = new List<string>();
        /// <summary>
        /// Every ID seen since the window opened; nothing here clears it, not even Save, so a tag
        /// is looked up only once per window.
        /// </summary>
        public List<string> listTagReadSave = new List<string>();

        private DispatcherTimer timerTagRead = new DispatcherTimer();
        private bool isReading = false;
        #endregion

        public GPR_List_MPJS(string deptname, string deptcode, GPR_List_MPJSHH inputList_MPJSHH)
        {
            InitializeComponent();
            gpr_List_MPJSHH = inputList_MPJSHH;
            strDeptCode = deptcode;
            txbDeptName.Text = deptname;

            // Polls the reader twice a second while reading is on.
            timerTagRead.Interval = TimeSpan.FromMilliseconds(500);
            timerTagRead.Tick += new EventHandler(timerTagRead_Tick);
        }

        //------------------------------------------
        // 태그 읽기
        //------------------------------------------
        private void Read_Click(object sender, RoutedEventArgs e)
        {
            // One button both starts and stops reading, so isReading and the button text must
            // change together.
            if (isReading)
            {
                ReadStop();
            }
            else
            {
                // Passes true here and false in ReadStop.
                GPR_List_CE.ReaderInventory(gpr_List_MPJSHH.gpr_Mobile_CEDlg, true);
                timerTagRead.Start();
                isReading = true;
                btnRead.Content = "중지";
            }
        }

        /// <summary>
        /// Does nothing when not reading, so End_Click can call it at any time.
        /// </summary>
        private void ReadStop()
        {
            if (isReading)
            {
                timerTagRead.Stop();
                GPR_List_CE.ReaderInventory(gpr_List_MPJSHH.gpr_Mobile_CEDlg, false);
                isReading = false;
                btnRead.Content = "읽기";
            }
        }

        private void timerTagRead_Tick(object sender, EventArgs e)
        {
            foreach (string strTagID in GPR_List_CE.ReaderTagID(gpr_List_MPJSHH.gpr_Mobile_CEDlg))
            {
                // Filters out IDs already handled, so each tag reaches the database once.
                if (listTagReadSave.Contains(strTagID) == false)
                {
                    listTagReadSave.Add(strTagID);
                    listTagIDReading.Add(strTagID);
                }
            }

            // Skips opening the database when the tick brought nothing new.
            if (listTagIDReading.Count > 0)
            {
                FindTagRead();
                listTagIDReading.Clear();
            }
        }

        /// <summary>
        /// 조사 부서의 아직 조사되지 않은 물품은 검정, 없으면 isOtherDeptCheck 일 때
        /// 다른 부서의 물품을 빨강으로 넣는다.
        /// </summary>
        private void FindTagRead()
        {
            // Opens one connection per batch. The two ATTACH statements let the SQL_JMJS queries
            // refer to tables in PDADB and RFIDDB through those aliases.
            sqliteconn conn = new sqliteconn(Define.startupPath_App + "MASTER", string.Empty);
            conn.open();
            conn.ExecuteSQL(string.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App));
            conn.ExecuteSQL(string.Format("ATTACH '{0}RFIDDB' AS RFIDDB", Define.startupPath_App));

            foreach (string strTagID in listTagIDReading)
            {
                // Doubles single quotes so the ID stays inside its SQL string literal, for example
                // O'1 becomes O''1.
                string strQuotedTagID = strTagID.Replace("'", "''");
                List<GPR_Login.TagReadInfo> listFind = ReadList(conn, string.Format(Define.SQL_JMJS_LIST1, strQuotedTagID, strDeptCode.Replace("'", "''")), "Black");
                // The other-department lookup runs only when the department query returned no
                // rows.
                if (listFind.Count == 0 && isOtherDeptCheck)
                {
                    listFind = ReadList(conn, string.Format(Define.SQL_JMJS_LIST3, strQuotedTagID), "Red");
                }

                foreach (GPR_Login.TagReadInfo tagreadinfo in listFind)
                {
                    // Checks against the list as it grows, so a repeated tagid, even within one
                    // result, keeps only its first row.
                    if (listTagReadMPJS.Any(w => w.tagid == tagreadinfo.tagid) == false)
                        listTagReadMPJS.Add(tagreadinfo);
                }
            }
            conn.Close();

            // Clearing ItemsSource first makes WPF rebuild the view, because a plain List raises
            // no change notifications.
            lstProductMPJS.ItemsSource = null;
            lstProductMPJS.ItemsSource = listTagReadMPJS;
            txtCountMPJS.Text = listTagReadMPJS.Count.ToString();
        }

        /// <summary>
        /// Returns an empty list both when the query fails (ExecuteReader gives null) and when it
        /// returns no rows.
        /// </summary>
        private static List<GPR_Login.TagReadInfo> ReadList(sqliteconn conn, string strSQL, string foregroundColor)
        {
            List<GPR_Login.TagReadInfo> listFind = new List<GPR_Login.TagReadInfo>();
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    listFind.Add(GPR_List_CE.ReadTagReadInfo(sqldr, foregroundColor));
                }
                sqldr.Close();
            }
            return listFind;
        }

        //------------------------------------------
        // 저장 : 목록의 물품마다 JM_WORK 에 한 행
        //------------------------------------------
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (listTagReadMPJS.Count < 1)
            {
                MessageBox_custom.ShowDialog(null, "물품조사", "저장할 물품이 없습니다.");
                return;
            }

            // Taken before the list is cleared so the final message can report how many items were
            // saved.
            int nSaveCount = listTagReadMPJS.Count;

            sqliteconn sqlite = new sqliteconn(Define.startupPath_App + "MASTER", "");
            sqlite.open();
            // Saving needs only PDADB attached.
            sqlite.ExecuteSQL(String.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App));
            foreach (GPR_Login.TagReadInfo info in listTagReadMPJS)
            {
                // The serial number is formatted into both the first and the fourth placeholder of
                // SQL_JMJS_SET.
                string strSerialNum = info.serialnum.Replace("'", "''");
                sqlite.ExecuteSQL(String.Format(Define.SQL_JMJS_SET,
                    strSerialNum,
                    GPR_Login.userinfo.id.Replace("'", "''"),
                    SystemInfo.GetMACAddressNoHyphen(),
                    strSerialNum));
            }
            sqlite.Close();

            // Only the displayed rows are cleared; listTagReadSave keeps the IDs, so reading the
            // same tags again adds nothing.
            listTagReadMPJS.Clear();
            lstProductMPJS.ItemsSource = null;
            lstProductMPJS.ItemsSource = listTagReadMPJS;
            txtCountMPJS.Text = "0";

            MessageBox_custom.ShowDialog(null, "물품조사", nSaveCount.ToString() + "건의 물품을 저장 하였습니다.");
        }

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            new GPR_Option(this).ShowDialog();
        }

        private void End_Click(object sender, RoutedEventArgs e)
        {
            ReadStop();
            // Updates the main dialog's count through GetSyncCount before this window closes.
            gpr_List_MPJSHH.gpr_Mobile_CEDlg.txtCount.Text = gpr_List_MPJSHH.gpr_Mobile_CEDlg.GetSyncCount();
            this.Close();
        }
    }
}
