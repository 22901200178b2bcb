/*
 * One window serves five asset operations, chosen by name. It polls the selected RFID reader,
 * looks newly read tag IDs up in the MASTER database, lists the matching items and applies the
 * chosen operation to the checked ones. Reading runs on a 500 ms UI timer: each tick copies the
 * reader's tag list, keeps only IDs not seen before in this window and passes them to FindTagRead.
 * Processed items collect in listExcelSave and are written through SaveExcel when End_Click closes
 * the window. The static helpers take the main dialog as a parameter instead of using instance
 * state.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Utillity;

namespace MainFrame
{
    /// <summary>
    /// GPR_List_CE.xaml에 대한 상호 작용 논리 : 취득검수, 이동요청, 인수확인, 불용결정, 불용처분
    /// </summary>
    public partial class GPR_List_CE : Window
    {
        #region 변수
        public GPR_Mobile_CEDlg gpr_Mobile_CEDlg;

        //GPR_Option 에서 설정하는 표시 열
        public int option1 = 0;
        public int option2 = 0;
        public int option3 = 0;
        //다른 부서 물품도 (빨간색으로) 표시
        public bool isOtherDeptCheck = false;
        /// <summary>
        /// Flipped by SelectAll_Click, and each click applies the new value.
        /// </summary>
        public bool isCheckSelectAll = false;

        /// <summary>
        /// Items found so far in this window; it is lstProduct's ItemsSource whenever no name
        /// filter is typed.
        /// </summary>
        public List<GPR_Login.TagReadInfo> listTagRead = new List<GPR_Login.TagReadInfo>();
        public List<GPR_Login.TagReadInfo> listSelectedItem = new List<GPR_Login.TagReadInfo>();
        /// <summary>
        /// Items already processed by SaveWork; SaveExcel writes them when the window closes.
        /// </summary>
        public List<GPR_Login.TagReadInfo> listExcelSave = new List<GPR_Login.TagReadInfo>();
        /// <summary>
        /// Subset of listTagRead whose product name contains the typed text.
        /// </summary>
        public List<GPR_Login.TagReadInfo> ListFindItem = new List<GPR_Login.TagReadInfo>();
        //조회할 태그 ID, 이미 받은 태그 ID
        public List<string> listTagIDReading = new List<string>();
        public List<string> listTagReadSave = new List<string>();
        //GPR_Dept_CE 에서 선택한 부서
        public List<GPR_Login.DeptInfo> listTitleDeptName = new List<GPR_Login.DeptInfo>();

        //CDGS, EDYC, ISWI, BYGJ, BYCB
        private string strListName;
        private DispatcherTimer timerTagRead = new DispatcherTimer();
        private bool isReading = false;
        #endregion

        /// <summary>
        /// name selects the operation in Action_Click; content appears both as the title and as the
        /// action button's text.
        /// </summary>
        public GPR_List_CE(string name, object content, GPR_Mobile_CEDlg inputMobile_CEDlg)
        {
            InitializeComponent();
            strListName = name;
            gpr_Mobile_CEDlg = inputMobile_CEDlg;

            txbTopName.Text = content.ToString();
            btnAction.Content = content;

            timerTagRead.Interval = TimeSpan.FromMilliseconds(500);
            timerTagRead.Tick += new EventHandler(timerTagRead_Tick);
        }

        //------------------------------------------
        // 선택된 리더기 (Define.SelectedDivice) : 세 목록 화면이 함께 쓴다
        //------------------------------------------
        public static void ReaderInventory(GPR_Mobile_CEDlg inputMobile_CEDlg, bool isStart)
        {
            // A device name other than the three cases does nothing.
            switch (Define.SelectedDivice)
            {
                case "KIC":
                    if (isStart)
                    {
                        // 지난 화면에서 읽은 태그가 다시 조회되지 않도록 비우고 시작한다
                        inputMobile_CEDlg.ReaderKIC.ListKICTagClear();
                        inputMobile_CEDlg.ReaderKIC.InventoryStart();
                    }
                    else
                        inputMobile_CEDlg.ReaderKIC.InventoryStop();
                    break;
                case "WiznTec":
                    if (isStart)
                    {
                        inputMobile_CEDlg.ReaderWiznTec.ListTagClear();
                        inputMobile_CEDlg.ReaderWiznTec.InventoryStart();
                    }
                    else
                        inputMobile_CEDlg.ReaderWiznTec.InventoryStop();
                    break;
                case "ATID":
                    if (isStart)
                    {
                        inputMobile_CEDlg.ReaderATID.ListTagClear();
                        inputMobile_CEDlg.ReaderATID.InventoryStart();
                    }
                    else
                        inputMobile_CEDlg.ReaderATID.InventoryStop();
                    break;
            }
        }

        public static List<string> ReaderTagID(GPR_Mobile_CEDlg inputMobile_CEDlg)
        {
            // Returns a copy taken under the reader list's own lock, so the timer can iterate it
            // while the device side keeps adding. With no matching device it returns an empty
            // list.
            List<string> listTag = null;
            switch (Define.SelectedDivice)
            {
                case "KIC":
                    listTag = inputMobile_CEDlg.ReaderKIC.listKICTag;
                    break;
                case "WiznTec":
                    listTag = inputMobile_CEDlg.ReaderWiznTec.listTag;
                    break;
                case "ATID":
                    listTag = inputMobile_CEDlg.ReaderATID.listTag;
                    break;
            }
            if (listTag == null)
                return new List<string>();

            lock (listTag)
            {
                return new List<string>(listTag);
            }
        }

        /// <summary>
        /// GPR_Login.LoadCDJSList 의 열 순서로 한 행을 읽는다
        /// </summary>
        public static GPR_Login.TagReadInfo ReadTagReadInfo(SQLiteDataReader sqldr, string foregroundColor)
        {
            // Columns are read by position, 0 to 12, so the query must return them in exactly this
            // order.
            GPR_Login.TagReadInfo tagreadinfo = new GPR_Login.TagReadInfo();
            tagreadinfo.productname = sqldr.GetString(0);          //물품명
            tagreadinfo.standardname = sqldr.GetString(1);         //규격명
            tagreadinfo.serialnum = sqldr.GetString(2);            //제조번호
            tagreadinfo.purchasingyear = sqldr.GetString(3);       //도입년월
            tagreadinfo.gaincode = sqldr.GetString(4);             //취득구분
            tagreadinfo.tagcode = sqldr.GetString(5);              //TAG
            tagreadinfo.tagid = sqldr.GetString(6);                //TAGID
            tagreadinfo.deptname = sqldr.GetString(7);             //부서명
            tagreadinfo.purchasingamount = sqldr.GetString(8);     //취득금액
            tagreadinfo.majorcode = sqldr.GetString(9);            //대분류코드
            tagreadinfo.subcode = sqldr.GetString(10);             //관서별 소분류 코드
            tagreadinfo.deptcode = sqldr.GetString(11);            //부서코드
            tagreadinfo.saveplace = sqldr.GetString(12);           //보관장소
            tagreadinfo.foregroundColor = foregroundColor;
            return tagreadinfo;
        }

        /// <summary>
        /// 처리한 물품을 EXCEL 테이블에 저장 (닫을 때)
        /// </summary>
        public static void SaveExcel(List<GPR_Login.TagReadInfo> inputExcelSave)
        {
            // An empty list returns without opening any database.
            if (inputExcelSave.Count < 1)
                return;

            sqliteconn sqlite = new sqliteconn(Define.startupPath_App + "MASTER", "");
            sqlite.open();
            // Attaching PDADB lets the formatted statement reach both databases through one
            // connection.
            sqlite.ExecuteSQL(String.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App));
            foreach (GPR_Login.TagReadInfo info in inputExcelSave)
            {
                // Single quotes are doubled so a serial number cannot end the SQL string literal.
                sqlite.ExecuteSQL(String.Format(Define.SQL_EXCEL_SET, info.serialnum.Replace("'", "''")));
            }
            sqlite.Close();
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
            else
            {
                // Starting an inventory clears the reader's list first, so each read session
                // begins with no reader tags.
                ReaderInventory(gpr_Mobile_CEDlg, true);
                timerTagRead.Start();
                isReading = true;
                btnRead.Content = "중지";
            }
        }

        private void ReadStop()
        {
            // Does nothing when not reading, so End_Click can call it in every case.
            if (isReading)
            {
                timerTagRead.Stop();
                ReaderInventory(gpr_Mobile_CEDlg, false);
                isReading = false;
                btnRead.Content = "읽기";
            }
        }

        private void timerTagRead_Tick(object sender, EventArgs e)
        {
            // listTagReadSave remembers every ID already looked up in this window, so each ID
            // reaches FindTagRead once. For example, a tick that sees A and B after A was already
            // seen passes only B.
            foreach (string strTagID in ReaderTagID(gpr_Mobile_CEDlg))
            {
                if (listTagReadSave.Contains(strTagID) == false)
                {
                    listTagReadSave.Add(strTagID);
                    listTagIDReading.Add(strTagID);
                }
            }

            if (listTagIDReading.Count > 0)
            {
                FindTagRead();
                // Cleared after the lookup so the next tick passes only its own new IDs.
                listTagIDReading.Clear();
            }
        }

        /// <summary>
        /// 읽은 태그를 MASTER 에서 찾는다. 선택한 부서(없으면 모든 부서)의 물품은 검정,
        /// 다른 부서의 물품은 isOtherDeptCheck 일 때만 빨강으로 넣는다.
        /// </summary>
        private void FindTagRead()
        {
            sqliteconn conn = new sqliteconn(Define.startupPath_App + "MASTER", string.Empty);
            conn.open();
            conn.ExecuteSQL(string.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App));
            // Both databases are attached so the lookup query can join across MASTER, PDADB and
            // RFIDDB on one connection.
            conn.ExecuteSQL(string.Format("ATTACH '{0}RFIDDB' AS RFIDDB", Define.startupPath_App));

            foreach (string strTagID in listTagIDReading)
            {
                SQLiteDataReader sqldr = conn.ExecuteReader(string.Format(Define.SQL_READ_LIST3, strTagID.Replace("'", "''")));
                // A null reader is skipped, the same as no result for that ID.
                if (sqldr == null)
                    continue;

                while (sqldr.Read())
                {
                    GPR_Login.TagReadInfo tagreadinfo = ReadTagReadInfo(sqldr, "Black");
                    // An item already listed with the same tag ID is not added again.
                    if (listTagRead.Any(w => w.tagid == tagreadinfo.tagid))
                        continue;

                    // An empty department selection accepts every department.
                    if (listTitleDeptName.Count == 0 || listTitleDeptName.Any(w => w.deptcode == tagreadinfo.deptcode))
                    {
                        listTagRead.Add(tagreadinfo);
                    }
                    else if (isOtherDeptCheck)
                    {
                        // Other departments' items are added in red only when isOtherDeptCheck is
                        // set; otherwise they are dropped. Because their IDs are already in
                        // listTagReadSave, they are not looked up again until that list is
                        // cleared.
                        tagreadinfo.foregroundColor = "Red";
                        listTagRead.Add(tagreadinfo);
                    }
                }
                sqldr.Close();
            }
            conn.Close();

            // 물품명 검색 중이면 검색 목록도 다시 만든다
            txbItem_TextChanged(null, null);
            // The count shows the full list, not the filtered one.
            txbGunsuCount.Text = listTagRead.Count.ToString();
        }

        //------------------------------------------
        // 부서 선택, 물품명 검색, 전체 선택, 상세
        //------------------------------------------
        private void txbDeptName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            new GPR_Dept_CE(txbDeptName, this).ShowDialog();

            // 부서가 바뀌면 목록과 리더기 태그가 비워지므로, 다시 읽히는 태그를 새로 조회한다
            listTagReadSave.Clear();
            listTagIDReading.Clear();
        }

        private void txbItem_TextChanged(object sender, TextChangedEventArgs e)
        {
            ListFindItem.Clear();
            if (txbItem.Text != "")
            {
                // Case-sensitive substring match on the product name.
                ListFindItem.AddRange(listTagRead.Where(w => w.productname.Contains(txbItem.Text)));
            }

            // Clearing ItemsSource first forces the list control to rebuild, because a plain List
            // raises no change notifications.
            lstProduct.ItemsSource = null;
            lstProduct.ItemsSource = txbItem.Text == "" ? listTagRead : ListFindItem;
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            isCheckSelectAll = !isCheckSelectAll;
            // Changes only the items currently shown, which are the filter results when a name is
            // typed.
            foreach (GPR_Login.TagReadInfo info in (txbItem.Text == "" ? listTagRead : ListFindItem))
            {
                info.ischecked = isCheckSelectAll;
            }
        }

        private void lstProduct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lstProduct.SelectedItem != null)
            {
                new GPR_ItemDetail().ShowDialog();
            }
        }

        //------------------------------------------
        // 처리 버튼
        //------------------------------------------
        private void Action_Click(object sender, RoutedEventArgs e)
        {
            // Checked items are taken from the whole list, including checked items hidden by the
            // name filter.
            listSelectedItem = listTagRead.Where(w => w.ischecked).ToList();
            if (listSelectedItem.Count < 1)
            {
                MessageBox_custom.ShowDialog(null, txbTopName.Text, "선택된 물품이 없습니다.");
                return;
            }

            // CDGS and ISWI write WORK rows directly; the other three operations open a follow-up
            // dialog that receives this window.
            switch (strListName)
            {
                case "CDGS":     //취득검수
                    SaveWork(Define.SQL_CDGS_SET);
                    break;
                case "ISWI":     //인수확인
                    SaveWork(Define.SQL_ISHI_SET);
                    break;
                case "EDYC":     //이동요청
                    new GPR_Next_EDYC(this).ShowDialog();
                    break;
                case "BYGJ":     //불용결정
                    new GPR_Next_BYGJ(this).ShowDialog();
                    break;
                case "BYCB":     //불용처분
                    new GPR_Next_BYCB(this).ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// 선택한 물품마다 WORK 에 한 행 (MAC, 사용자, 일련번호)
        /// </summary>
        private void SaveWork(string strSQL)
        {
            MessageBox_custom.ShowDialog(null, txbTopName.Text, "확인 버튼을 누르고 잠시만 기다려주세요.");

            int nSelectedListCheckItemValue = listSelectedItem.Count();

            sqliteconn sqlite = new sqliteconn(Define.startupPath_App + "MASTER", "");
            sqlite.open();
            sqlite.ExecuteSQL(String.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App));

            foreach (GPR_Login.TagReadInfo info in listSelectedItem)
            {
                listExcelSave.Add(info);

                // Each row is formatted with the device MAC address without hyphens, the logged-in
                // user ID and the item's serial number; quotes are doubled in the last two.
                sqlite.ExecuteSQL(String.Format(strSQL,
                    SystemInfo.GetMACAddressNoHyphen(),
                    GPR_Login.userinfo.id.Replace("'", "''"),
                    info.serialnum.Replace("'", "''")));
            }
            sqlite.Close();

            MessageBox_custom.ShowDialog(null, txbTopName.Text,
                nSelectedListCheckItemValue.ToString() + "건의 물품을 " + txbTopName.Text + " 하였습니다.");

            // Processed items leave the list, and the filter and select-all state are reset so the
            // next selection starts from nothing checked.
            listTagRead.RemoveAll(w => (w.ischecked == true));
            isCheckSelectAll = false;
            ListFindItem.Clear();
            txbItem.Text = "";
            lstProduct.ItemsSource = null;
            lstProduct.ItemsSource = listTagRead;
            txbGunsuCount.Text = listTagRead.Count.ToString();
        }

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            new GPR_Option(this).ShowDialog();
        }

        private void End_Click(object sender, RoutedEventArgs e)
        {
            // Reading stops before saving, so no timer tick runs against a closing window, and the
            // saved items are written before the main dialog's count is refreshed.
            ReadStop();
            SaveExcel(listExcelSave);
            gpr_Mobile_CEDlg.txtCount.Text = gpr_Mobile_CEDlg.GetSyncCount();
            this.Close();
        }
    }
}
