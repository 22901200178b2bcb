/*
 * Collects a take-over department, a date, a move division, a product state and a reason for the
 * items selected in the parent list window, then records a move request for each of them. The
 * selection handlers store codes in fields, and MoveRequest_Click reads them to build one SQLite
 * statement per item. It then removes the checked rows from the parent's list and redraws that
 * list. While isCheckInsert is set, most handlers return at once.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utillity;

namespace MainFrame
{
    /// <summary>
    /// GPR_Next_EDYC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_Next_EDYC : Window
    {
        /// <summary>
        /// Parent list window: it supplies the combo lists and selected items, and it receives the
        /// refreshed list after the request.
        /// </summary>
        GPR_List_CE gpr_List_CE;

        /// <summary>
        /// Stays null until a department is chosen; EscapeLiteral then turns it into an empty
        /// string in the query.
        /// </summary>
        string strMajorDeptCode;
        // 저장되는 날짜 (yyyyMMdd) : 오늘로 시작하고 달력에서 고르면 바뀐다
        string strDate = DateTime.Today.ToString("yyyyMMdd");
        /// <summary>
        /// Like strMajorDeptCode, the move and state codes stay null until their combos are used.
        /// </summary>
        string strMoveCode;
        string strStateCode;

        /// <summary>
        /// True while the calendar is shown; the combo press toggles it and picking a date clears
        /// it.
        /// </summary>
        bool iscmbdateflag = false;
        /// <summary>
        /// Set during MoveRequest_Click so that further taps and selection changes are ignored
        /// until the request finishes.
        /// </summary>
        bool isCheckInsert = false;

        static private Predicate<GPR_Login.TagReadInfo> tc;

        public GPR_Next_EDYC(GPR_List_CE inputList_CE)
        {
            InitializeComponent();
            gpr_List_CE = inputList_CE;

            // The selection handlers index these same lists by SelectedIndex, so the combo order
            // and list order must stay identical.
            cmbMajorDept.ItemsSource = inputList_CE.gpr_Mobile_CEDlg.listTakeOverDept;
            cmbMove.ItemsSource = inputList_CE.gpr_Mobile_CEDlg.listMoveDivision;
            cmbState.ItemsSource = inputList_CE.gpr_Mobile_CEDlg.listProductState;

            txbMoveCount.Text = inputList_CE.listSelectedItem.Count.ToString();

            // The date combo starts with today, matching strDate's initial value but in display
            // form.
            cmbDate.Items.Add(DateTime.Today.ToString("yyyy-MM-dd"));
        }

        //EDYC 이동요청_닫기 : (Click) 이벤트
        private void End_Click(object sender, RoutedEventArgs e)
        {
            if (isCheckInsert) return;

            //입력폼을 종료한다.
            this.Close();
        }

        //EDYC 이동요청 인수부서 comb_MajorDept : (SelectionChanged) 이벤트
        private void CombMajorDept_Select(object sender, SelectionChangedEventArgs e)
        {
            if (isCheckInsert) return;

            ComboBox CmbBox = (ComboBox)sender;
            // Reads the code from the parent's list at the same index as the chosen combo item.
            strMajorDeptCode = gpr_List_CE.gpr_Mobile_CEDlg.listTakeOverDept[CmbBox.SelectedIndex].deptcode;
        }

        //EDYC 이동요청_날짜 Calendar : (SelectedDatesChanged) 이벤트
        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            Calendar calendar = (Calendar)sender;
            DateTime date = (DateTime)calendar.SelectedDate;

            // Stored as yyyyMMdd for the query, while the combo shows yyyy-MM-dd.
            strDate = date.ToString("yyyyMMdd");

            // The combo always holds exactly one item, the current date, which is replaced here.
            cmbDate.Items.Clear();
            cmbDate.Items.Add(date.ToString("yyyy-MM-dd"));
            cmbDate.SelectedIndex = 0;

            // Cleared so that the next press on the date combo opens the calendar again instead of
            // closing it.
            iscmbdateflag = false;
            cldDate.Visibility = Visibility.Collapsed;
        }

        //EDYC 이동요청_날짜 comb_Date : (PreviewMouseDown) 이벤트
        private void cmbDate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (isCheckInsert) return;

            cmbDate.IsDropDownOpen = true;

            // Each press flips the calendar between shown and hidden.
            if (!iscmbdateflag)
            {
                iscmbdateflag = true;
                cldDate.Visibility = Visibility.Visible;
            }
            else
            {
                iscmbdateflag = false;
                cldDate.Visibility = Visibility.Collapsed;
            }
        }

        //EDYC 이동요청_이동구분 comb : (SelectionChanged) 이벤트
        private void cmbMove_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCheckInsert) return;

            ComboBox CmbBox = (ComboBox)sender;
            strMoveCode = gpr_List_CE.gpr_Mobile_CEDlg.listMoveDivision[CmbBox.SelectedIndex].movecode;
        }

        //EDYC 이동요청_상태구분 comb : (SelectionChanged) 이벤트
        private void cmbState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCheckInsert) return;

            ComboBox CmbBox = (ComboBox)sender;
            strStateCode = gpr_List_CE.gpr_Mobile_CEDlg.listProductState[CmbBox.SelectedIndex].statecode;
        }

        //EDYC 이동요청_이동요청 Button : (Click) 이벤트
        private void MoveRequest_Click(object sender, RoutedEventArgs e)
        {
            if (isCheckInsert) return;
            // Set before the blocking dialog so repeated taps cannot start a second request.
            isCheckInsert = true;
            MessageBox_custom.ShowDialog(null, "이동요청", "확인 버튼을 누르고 잠시만 기다려주세요.");

            // Counted before the loop and shown in the completion message.
            int cntExcel = gpr_List_CE.listSelectedItem.Count();

            // Opens the MASTER database in the application folder and attaches PDADB from the same
            // folder under the alias PDADB on this connection.
            sqliteconn conn = new sqliteconn(Define.startupPath_App + @"MASTER", string.Empty);
            conn.open();
            string queryString = string.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App);
            conn.ExecuteSQL(queryString);

            //이동요청내역 업데이트
            foreach (GPR_Login.TagReadInfo selectItem in gpr_List_CE.listSelectedItem)
            {
                // Every submitted item is also added to the parent's listExcelSave.
                gpr_List_CE.listExcelSave.Add(selectItem);

                // Arguments in order: MAC address without hyphens, department, date, user id, move
                // code, state code, reason and serial number, each with single quotes doubled.
                string totalQueryString = string.Format(Define.SQL_EDYC_SET,
                                                        EscapeLiteral(SystemInfo.GetMACAddressNoHyphen()),
                                                        EscapeLiteral(strMajorDeptCode),
                                                        EscapeLiteral(strDate),
                                                        EscapeLiteral(GPR_Login.userinfo.id),
                                                        EscapeLiteral(strMoveCode),
                                                        EscapeLiteral(strStateCode),
                                                        txbMoveReason.Text.Replace("'", "''"),
                                                        EscapeLiteral(selectItem.serialnum));

                // One statement is run per selected item on the shared connection.
                conn.ExecuteSQL(totalQueryString);
            }

            //db업데이트 후 종료 db연결
            conn.Close();

            MessageBox_custom.ShowDialog(null, "이동요청", cntExcel.ToString() + "건의 물품을 이동요청 하였습니다.");

            //리스트에서 체크된 항목 넘어가면 리스트에서 제거
            gpr_List_CE.listTagRead.RemoveAll(w => w.ischecked == true);

            //전체선택 및 버튼색상 초기화
            gpr_List_CE.isCheckSelectAll = false;
            gpr_List_CE.ListFindItem.Clear();

            //물품명 표시
            gpr_List_CE.txbItem.Text = "";

            //화면에 그림
            gpr_List_CE.lstProduct.ItemsSource = null;
            // Setting ItemsSource to null first makes the list control rebuild from the modified
            // list; assigning the same list object again by itself would not refresh it.
            gpr_List_CE.lstProduct.ItemsSource = gpr_List_CE.listTagRead;
            gpr_List_CE.txbGunsuCount.Text = gpr_List_CE.listTagRead.Count.ToString();

            // Cleared before closing so the guard does not outlive the request.
            isCheckInsert = false;
            this.Close();
        }

        //SQL 문자열 리터럴 값의 작은따옴표 처리
        private static string EscapeLiteral(object value)
        {
            // Doubles each single quote, so a'b becomes a''b; Convert.ToString turns null into an
            // empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        //EDYC 이동요청_이동사유 txb : (PreviewMouseDown) 이벤트
        private void txbMoveReason_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        //EDYC 이동요청_화면 : (PreviewStylusSystemGesture) 이벤트
        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // A tap anywhere on the window hides the tooltip panel.
            if (e.SystemGesture == SystemGesture.Tap)
                grdTooltip.Visibility = Visibility.Collapsed;
        }

        //EDYC 이동요청_툴팁 : (PreviewStylusSystemGesture) 이벤트
        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.HoldEnter)
            {
                // Only buttons show a tooltip; press-and-hold on any other element does nothing.
                if (sender.GetType() == typeof(Button))
                {
                    grdTooltip.Visibility = Visibility.Visible;

                    // The text is chosen by the button's caption; a caption not listed here shows
                    // the panel with the text from the last tooltip.
                    switch ((sender as Button).Content.ToString())
                    {
                        case "이동요청":
                            txbTitle_Tooltip.Text = "이동요청";
                            txbContent_Tooltip.Text = "이동요청이 완료됩니다.";
                            break;

                        case "닫기":
                            txbTitle_Tooltip.Text = "닫기";
                            txbContent_Tooltip.Text = "이전 화면으로 돌아갑니다.";
                            break;
                    }
                }
            }
        }
    }
}
