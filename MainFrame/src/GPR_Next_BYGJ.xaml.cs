/*
 * Records a disposal decision for every item in the parent GPR_List_CE window's listSelectedItem
 * in one pass. The user picks a state code and a date, enters a reason, and the button writes one
 * SQLite statement per selected item. It then removes the checked rows from listTagRead, refreshes
 * the parent's list control and closes. The isCheckInsert flag is set for the whole run, and while
 * it is set the guarded handlers, including closing, return at once. The date combo opens a
 * calendar: the query uses yyyyMMdd and the combo shows yyyy-MM-dd.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MainFrame
{
    public partial class GPR_Next_BYGJ : Window
    {
        private GPR_List_CE gpr_List_CE;
        private string strDateBYGJ = DateTime.Today.ToString("yyyyMMdd");
        /// <summary>
        /// Stays null until a state is chosen and is passed to the query as it is.
        /// </summary>
        private string strStateCodeBYGJ;
        private Boolean iscmbdatebygjflag = false;

        // 불용물품으로 전환시 쿼리가 다중 실행되지 않도록 함
        private Boolean isCheckInsert = false;

        public GPR_Next_BYGJ(GPR_List_CE inputList_CE)
        {
            InitializeComponent();

            this.gpr_List_CE = inputList_CE;
            // SelectedIndex in cmbStateBYGJ_SelectionChanged indexes this same list, so the combo
            // order and the list order must match.
            cmbStateBYGJ.ItemsSource = inputList_CE.gpr_Mobile_CEDlg.listProductState;
            txbBYGJCount.Text = inputList_CE.listSelectedItem.Count.ToString();

            // Shows today, the date strDateBYGJ starts with. Calendar_SelectedDatesChanged
            // replaces both.
            cmbDateBYGJ.Items.Add(
                DateTime.Today.ToString("yyyy-MM-dd"));
        }

        private void End_Click(object sender, RoutedEventArgs e)
        {
            if (isCheckInsert) // 불용결정 완료 후에는 입력되지 않도록 함
            return;

            this.Close();
        }

        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime selectedTime = (sender as Calendar).SelectedDate.Value;

            strDateBYGJ = selectedTime.ToString("yyyyMMdd");

            cmbDateBYGJ.Items.Clear();

            cmbDateBYGJ.Items.Add(selectedTime.ToString("yyyy-MM-dd"));
            cmbDateBYGJ.SelectedIndex = 0;

            iscmbdatebygjflag = false;
            cldDateBYGJ.Visibility = Visibility.Hidden;
        }

        private void cmbDateBYGJ_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (isCheckInsert) // 불용결정 완료 후에는 입력되지 않도록 함
                return;

            // Each click flips iscmbdatebygjflag to show or hide the calendar; choosing a date
            // hides it and resets the flag.
            cmbDateBYGJ.IsDropDownOpen = true;

            if (iscmbdatebygjflag == false)
            {
                iscmbdatebygjflag = true;
                cldDateBYGJ.Visibility = Visibility.Visible;
            }
            else
            {
                iscmbdatebygjflag = false;
                cldDateBYGJ.Visibility = Visibility.Hidden;
            }
        }

        private void cmbStateBYGJ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCheckInsert) // 불용결정 완료 후에는 입력되지 않도록 함
                return;

            strStateCodeBYGJ = gpr_List_CE.gpr_Mobile_CEDlg.listProductState[(sender as ComboBox).SelectedIndex].statecode;
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void DoNotUse_Click(object sender, RoutedEventArgs e)
        {
            if (isCheckInsert) // 불용결정 완료 후에는 입력되지 않도록 함
                return;

            // The flag is set before the first dialog, so clicks arriving during the dialogs or
            // the write loop are ignored by each guarded handler.
            isCheckInsert = true;
            MessageBox_custom.ShowDialog(null,
                "불용결정",
                "확인 버튼을 누르고 잠시만 기다려주세요.");

            // The count is taken before any removal, so the final message reports how many records
            // were written.
            int nSelectedListCheckItemValue = gpr_List_CE.listSelectedItem.Count();

            // 불용결정 저장
            sqliteconn sqlite = new sqliteconn(Define.startupPath_App + "MASTER", "");
            sqlite.open();
            String strPDADBAttach = String.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App);
            sqlite.ExecuteSQL(strPDADBAttach);

            // Each selected item gets one statement with the same date, user, state and reason;
            // only the serial number differs. Each item is also added to listExcelSave.
            foreach (GPR_Login.TagReadInfo info in gpr_List_CE.listSelectedItem)
            {
                gpr_List_CE.listExcelSave.Add(info);

                // Values fill the placeholders of Define.SQL_BYGJ_SET by position: the MAC
                // address, date, user id, state code, reason and serial number, in that order.
                String strPDAOSQL = String.Format(Define.SQL_BYGJ_SET,
                    Utillity.SystemInfo.GetMACAddressNoHyphen(),
                    EscapeSql(strDateBYGJ),
                    EscapeSql(GPR_Login.userinfo.id),
                    EscapeSql(strStateCodeBYGJ),
                    EscapeSql(txbBYGJReason.Text),
                    EscapeSql(info.serialnum));
                sqlite.ExecuteSQL(strPDAOSQL);

            }
            sqlite.Close();

            MessageBox_custom.ShowDialog(null,
                "불용결정",
                nSelectedListCheckItemValue.ToString() + "건의 물품을 불용결정 하였습니다.");

            // Rows are removed by their ischecked flag, not by matching listSelectedItem.
            gpr_List_CE.listTagRead.RemoveAll(w => (w.ischecked == true));

            gpr_List_CE.isCheckSelectAll = false;
            gpr_List_CE.ListFindItem.Clear();

            gpr_List_CE.txbItem.Text = "";
            // Setting ItemsSource to null and back forces the control to re-read the list after
            // RemoveAll.
            gpr_List_CE.lstProduct.ItemsSource = null;
            gpr_List_CE.lstProduct.ItemsSource = gpr_List_CE.listTagRead;
            gpr_List_CE.txbGunsuCount.Text = gpr_List_CE.listTagRead.Count.ToString();
            // Cleared just before closing so that End_Click and the close are no longer blocked.
            isCheckInsert = false;
            this.Close();
        }

        private void txbBYGJReason_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // 탭하는 순간 꺼지도록
            if (e.SystemGesture == SystemGesture.Tap)
                grdTooltip.Visibility = Visibility.Hidden;
        }

        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // Only Button senders show the tooltip, and the text is chosen by matching the
            // button's Content.
            if (e.SystemGesture == SystemGesture.HoldEnter) // 홀드하는 순간 띄우도록
                if (sender.GetType() == typeof(Button))
                {
                    grdTooltip.Visibility = Visibility.Visible;

                    if ((sender as Button).Content.ToString() == "불용결정")
                    {
                        txbTitle_Tooltip.Text = "불용결정";
                        txbContent_Tooltip.Text = "불용결정이 완료됩니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "닫기")
                    {
                        txbTitle_Tooltip.Text = "닫기";
                        txbContent_Tooltip.Text = "이전 화면으로 돌아갑니다.";
                    }
                }
        }
    }
}
