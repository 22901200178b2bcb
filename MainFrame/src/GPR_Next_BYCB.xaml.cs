/*
 * Steps through the items the parent GPR_List_CE window has selected, one serial number at a time,
 * and records a disposal for the item on screen. The user fills in sale division, sale area, date,
 * price and text fields, and the disposal button writes one SQLite record for the shown serial
 * number. That record is then removed from the parent's lists, and the parent's list control is
 * refreshed. Next and Back wrap around listSelectedItem using nSerialnumIndex. nSelectedItem holds
 * the count and is refreshed after each removal. The window changes state owned by the parent
 * directly: listSelectedItem, listTagRead, listExcelSave and its controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MainFrame
{
    public partial class GPR_Next_BYCB : Window
    {
        private GPR_List_CE gpr_List_CE;
        /// <summary>
        /// Holds the selldivisioncode of the chosen entry; it stays null until the user makes a
        /// selection and is passed to the query as it is.
        /// </summary>
        private string strSellDivisioin;
        /// <summary>
        /// Kept as yyyyMMdd for the query, while cmbSellDate shows the same day as yyyy-MM-dd.
        /// </summary>
        private string strSellDate = DateTime.Today.ToString("yyyyMMdd");
        private string strSellArea;

        /// <summary>
        /// Zero-based position in listSelectedItem of the item on screen; txbItemNum shows it
        /// one-based.
        /// </summary>
        private int nSerialnumIndex = 0;
        private int nSelectedItem = 0;
        /// <summary>
        /// True while the calendar is shown; each click on the date combo flips it.
        /// </summary>
        private Boolean iscmbselldateflag = false;

        public GPR_Next_BYCB(GPR_List_CE inputList_CE)
        {
            InitializeComponent();

            this.gpr_List_CE = inputList_CE;
            // The constructor reads index 0 straight away, so listSelectedItem must hold at least
            // one item when the window is created.
            this.nSelectedItem = gpr_List_CE.listSelectedItem.Count();

            txbItemNum.Text = (nSerialnumIndex + 1).ToString();
            txbTotalNum.Text = this.nSelectedItem.ToString();
            txbSerialNum.Text = gpr_List_CE.listSelectedItem[nSerialnumIndex].serialnum;

            cmbSellDivision.ItemsSource = gpr_List_CE.gpr_Mobile_CEDlg.listSellDivision; //매각구분
            cmbSellArea.ItemsSource = gpr_List_CE.gpr_Mobile_CEDlg.listSellArea; //처분사유
            // Shows today, the date strSellDate starts with. cldSellDate_SelectedDatesChanged
            // replaces both.
            cmbSellDate.Items.Add(DateTime.Today.ToString("yyyy-MM-dd")); //매각일자
        }

        private void End_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cmbSellDivision_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex can index listSellDivision directly because that same list is the
            // combo's ItemsSource.
            strSellDivisioin = gpr_List_CE.gpr_Mobile_CEDlg.listSellDivision[(sender as ComboBox).SelectedIndex].selldivisioncode;
        }

        private void cmbSellArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            strSellArea = gpr_List_CE.gpr_Mobile_CEDlg.listSellArea[(sender as ComboBox).SelectedIndex].sellareacode;
        }

        private void cmbSellDate_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The first click shows the calendar and the next click hides it, driven by
            // iscmbselldateflag.
            cmbSellDate.IsDropDownOpen = true;

            if (iscmbselldateflag == false)
            {
                iscmbselldateflag = true;
                cldSellDate.Visibility = Visibility.Visible;
            }
            else
            {
                iscmbselldateflag = false;
                cldSellDate.Visibility = Visibility.Hidden;
            }
        }

        private void cldSellDate_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime selectedTime = (sender as Calendar).SelectedDate.Value;

            strSellDate = selectedTime.ToString("yyyyMMdd");

            // Clearing first keeps a single entry in the combo, the chosen date, which is then
            // selected at index 0.
            cmbSellDate.Items.Clear();

            cmbSellDate.Items.Add(selectedTime.ToString("yyyy-MM-dd"));
            cmbSellDate.SelectedIndex = 0;

            // Resetting the flag means the next click on the combo shows the calendar again
            // instead of hiding it.
            iscmbselldateflag = false;
            cldSellDate.Visibility = Visibility.Hidden;
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            //다음 물품이 있을경우 표시
            nSerialnumIndex++;

            // Wraps around: with 3 items, index 2 becomes 3, fails the test and returns to 0, so
            // "1" is shown.
            if (nSerialnumIndex < nSelectedItem)
            {
                txbSerialNum.Text = gpr_List_CE.listSelectedItem[nSerialnumIndex].serialnum;
                txbItemNum.Text = (nSerialnumIndex + 1).ToString();
            }
            else//끝까지 진행하였다면 첫번째 물품으로 변경
            {
                nSerialnumIndex = 0;

                txbSerialNum.Text = gpr_List_CE.listSelectedItem[nSerialnumIndex].serialnum;
                txbItemNum.Text = (nSerialnumIndex + 1).ToString();
            }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            //이전 물품이 있을경우 표시
            nSerialnumIndex--;

            // Wraps backward: with 3 items, index 0 becomes -1, which is reset to 2, so "3" is
            // shown.
            if (nSerialnumIndex < 0)
            {
                nSerialnumIndex = nSelectedItem - 1;

                txbSerialNum.Text = gpr_List_CE.listSelectedItem[nSerialnumIndex].serialnum;
                txbItemNum.Text = (nSerialnumIndex + 1).ToString();
            }
            else
            {
                txbSerialNum.Text = gpr_List_CE.listSelectedItem[nSerialnumIndex].serialnum;
                txbItemNum.Text = (nSerialnumIndex + 1).ToString();
            }
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Records the disposal for the item on screen, updates the parent window, then either
        /// moves to the first remaining item or closes the window.
        /// </summary>
        private void Unused_Click(object sender, RoutedEventArgs e)
        {
            // 처분 완료
            
            // 1. 엑셀저장을 위해 리스트에 값 저장  
            foreach (GPR_Login.TagReadInfo info in gpr_List_CE.listSelectedItem)
            {
                // Every selected entry with a matching serial number is added, so duplicates are
                // each added to listExcelSave.
                if (info.serialnum == txbSerialNum.Text)
                {
                    gpr_List_CE.listExcelSave.Add(info);
                }
            }

            // 2. DB에 불용처분 정보 저장
            sqliteconn sqlite = new sqliteconn(Define.startupPath_App + "MASTER", "");
            // After MASTER is opened, the PDADB file is attached under the name PDADB, so one
            // statement can reach tables in both databases.
            sqlite.open();
            String strPDADBAttach = String.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App);
            sqlite.ExecuteSQL(strPDADBAttach);

            // Values fill the placeholders of Define.SQL_BYCB_SET by position: the MAC address,
            // area, price, date, user id, division, cost check, reason and serial number, in that
            // order.
            String strPDAOSQL = String.Format(Define.SQL_BYCB_SET,
                Utillity.SystemInfo.GetMACAddressNoHyphen(),
                EscapeSql(strSellArea),
                EscapeSql(txbSellPrice.Text),
                EscapeSql(strSellDate),
                EscapeSql(GPR_Login.userinfo.id),
                EscapeSql(strSellDivisioin),
                EscapeSql(txbCostCheck.Text),
                EscapeSql(txbSellReason.Text),
                EscapeSql(txbSerialNum.Text));
            sqlite.ExecuteSQL(strPDAOSQL);

            sqlite.Close();

            // 3. 불용여부, 물품여부 리스트 컨트롤 정보에 저장
            MessageBox_custom.ShowDialog(null, "불용처분 내용", "[" + txbSerialNum.Text + "] 물품을\n    불용처분 하였습니다.");

            // Every entry carrying the shown serial number is removed from both lists, after the
            // confirmation dialog closes.
            gpr_List_CE.listSelectedItem.RemoveAll(w => (w.serialnum == txbSerialNum.Text));
            gpr_List_CE.listTagRead.RemoveAll(w => (w.serialnum == txbSerialNum.Text));

            // 4. 리스트컨트롤에 갱신된 데이터 표시
            gpr_List_CE.isCheckSelectAll = false;
             
            // Setting ItemsSource to null and then back to the same list forces the control to
            // re-read it, because RemoveAll on a List<T> raises no change notification.
            gpr_List_CE.ListFindItem.Clear();

            gpr_List_CE.txbItem.Text = "";
            gpr_List_CE.lstProduct.ItemsSource = null;
            gpr_List_CE.lstProduct.ItemsSource = gpr_List_CE.listTagRead;
            gpr_List_CE.txbGunsuCount.Text = gpr_List_CE.listTagRead.Count.ToString();

            // 5. 불용처분이 끝나지 않았다면 화면 초기화 후 다시 불용처리
            if (gpr_List_CE.listSelectedItem.Count() > 0)
            {
                // The count is refreshed and the index restarts at the first item, so 3 items
                // become "1" of "2" after one disposal.
                nSelectedItem = gpr_List_CE.listSelectedItem.Count();

                txbTotalNum.Text = this.nSelectedItem.ToString();
                nSerialnumIndex = 0;

                txbSerialNum.Text = gpr_List_CE.listSelectedItem[nSerialnumIndex].serialnum;
                txbItemNum.Text = (nSerialnumIndex + 1).ToString();
            }
            // 6. 불용처분이 끝났다면 뒤로가기
            else
            {
                // When no selected items remain, the window closes and returns to the parent.
                this.Close();
            }
        }

        private void txbSellPrice_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        // 툴팁끄기
        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // 탭하는 순간 꺼지도록
            if (e.SystemGesture == SystemGesture.Tap)
                grdTooltip.Visibility = Visibility.Hidden;
        }

        // 컨트롤러 툴팁
        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // The tooltip text is chosen by comparing the pressed button's Content text with each
            // known caption.
            if (e.SystemGesture == SystemGesture.HoldEnter) // 홀드하는 순간 띄우도록
                if (sender.GetType() == typeof(Button))
                {
                    grdTooltip.Visibility = Visibility.Visible;

                    if ((sender as Button).Content.ToString() == "불용처분")
                    {
                        txbTitle_Tooltip.Text = "불용처분";
                        txbContent_Tooltip.Text = "불용처분이 완료됩니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "이전")
                    {
                        txbTitle_Tooltip.Text = "이전";
                        txbContent_Tooltip.Text = "이전 물품(내용)을 확인합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "다음")
                    {
                        txbTitle_Tooltip.Text = "다음";
                        txbContent_Tooltip.Text = "다음 물품(내용)을 확인합니다.";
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
