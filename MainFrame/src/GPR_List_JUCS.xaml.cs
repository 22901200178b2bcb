/*
 * Window that lists the parent dialog's work-cancel items and lets the user cancel the checked
 * ones, sort the list by column and toggle all check marks. It shares the parent's listWorkCancle
 * as both its data and its display source, so removing or flagging items here changes the parent's
 * list too. Cancelling opens the MASTER SQLite database, attaches PDADB and runs
 * Define.SQL_JUCS_SET once per checked serial number. The isCheckDel flag makes the click, sort
 * and select-all handlers return early while a cancel run is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace MainFrame
{
    /// <summary>
    /// GPR_List_JUCS.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_List_JUCS : Window
    {
        /// <summary>
        /// Parent dialog; its listWorkCancle, txtCount and GetSyncCount are read and changed by
        /// this window.
        /// </summary>
        GPR_Mobile_CEDlg gpr_Mobile_CEDlg;

        /// <summary>
        /// Snapshot of the checked items taken before the database run, so the count shown
        /// afterwards is still known after those items are removed.
        /// </summary>
        List<GPR_Mobile_CEDlg.WorkCancleInfo> listSelectedItem;

        /// <summary>
        /// Toggle state for the select-all text; the next click sets every item to the opposite of
        /// this value.
        /// </summary>
        private bool isCheckSelectAll = false;
        /// <summary>
        /// Set for the whole cancel run; the other handlers check it and return without acting.
        /// </summary>
        private bool isCheckDel = false;

        public GPR_List_JUCS(GPR_Mobile_CEDlg inputMobile_CEDlg)
        {
            this.InitializeComponent();

            gpr_Mobile_CEDlg = inputMobile_CEDlg;

            // Binds straight to the parent's List, so the ListView shows the same objects the
            // parent holds.
            lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle;

            this.ContentRendered += GPR_List_JUCS_ContentRendered;
        }

        private void GPR_List_JUCS_ContentRendered(object sender, EventArgs e)
        {
            // Runs on ContentRendered rather than in the constructor because column widths are
            // only known after the first layout pass.
            GridViewHeaderWidth.ExtentViewHeaderLastWidth(lstWorkCancle, 6);
        }

        private void WorkCancle_Click(object sender, RoutedEventArgs e)
        {
            if (isCheckDel)
            {
                return;
            }

            // Only checks the whole list for emptiness; if items exist but none is checked, the
            // run still goes ahead and reports 0 items.
            if (gpr_Mobile_CEDlg.listWorkCancle.Count() < 1)
            {
                MessageBox_custom.ShowDialog(null, "작업취소", "작업취소할 물품이 없습니다.");
                return;
            }

            StartMessage();
        }

        private void StartMessage()
        {
            // The title and message come from the window's top label text; any result other than
            // OK leaves everything unchanged.
            MessageBoxResult result = MessageBox_custom.ShowDialog(null, txbTopName.Text, txbTopName.Text + " 시작합니다. \n확인버튼을 누르고 잠시만 기다려주세요.");

            if (result == MessageBoxResult.OK)
            {
                isCheckDel = true;

                // Opened per run and closed at the end; the second argument is passed as an empty
                // string.
                sqliteconn SqliteConn = new sqliteconn(Define.startupPath_App + "MASTER", string.Empty);
                SqliteConn.open();

                #region PDADB 연결
                // ATTACH makes the PDADB file reachable on this connection under the schema name
                // PDADB.
                string strAttachPDADB = string.Format("ATTACH '{0}PDADB' AS PDADB", Define.startupPath_App);

                SqliteConn.ExecuteSQL(strAttachPDADB);
                #endregion

                listSelectedItem = gpr_Mobile_CEDlg.listWorkCancle.Where(w => w.ischecked == true).ToList();

                foreach (var item in listSelectedItem)
                {
                    // A null serial number becomes an empty string, and each single quote is
                    // doubled to fit inside a SQL string literal, e.g. A'1 becomes A''1.
                    string juc = string.Format(Define.SQL_JUCS_SET, (item.serialnum ?? string.Empty).Replace("'", "''"));
                    SqliteConn.ExecuteSQL(juc);
                }

                SqliteConn.Close();

                MessageBox_custom.ShowDialog(null, "작업취소", listSelectedItem.Count().ToString() + " 건의 물품을 작업취소 하였습니다.");

                // Removes the same items that were updated, because the checked flags were not
                // changed since the snapshot was taken.
                gpr_Mobile_CEDlg.listWorkCancle.RemoveAll(w => w.ischecked == true);

                isCheckSelectAll = false;

                // Setting null first forces a full rebind; List raises no change notifications,
                // and assigning the same reference again would not change the property.
                lstWorkCancle.ItemsSource = null;
                lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle;

                isCheckDel = false;
            }
        }

        /// <summary>
        /// 닫기 버튼
        /// </summary>
        private void End_Click(object sender, RoutedEventArgs e)
        {
            if (isCheckDel)
            {
                return;
            }

            MessageBoxResult result = MessageBox_custom.ShowDialog(null, "종료", "현재창을 종료합니다.");

            if (result == MessageBoxResult.OK)
            {
                // The lambda assigns false to ischecked on each item, and ToList makes it run over
                // the whole list, so every check mark is cleared before closing.
                gpr_Mobile_CEDlg.listWorkCancle.Where(w => w.ischecked = false).ToList();

                // Refreshes the parent's count label before this window closes.
                gpr_Mobile_CEDlg.txtCount.Text = gpr_Mobile_CEDlg.GetSyncCount();

                this.Close();
            }
        }

        /// <summary>
        /// 툴팁 hide
        /// </summary>
        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // A tap anywhere hides the tooltip panel that a hold gesture opened.
            if (e.SystemGesture == SystemGesture.Tap)
                grdTooltip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 툴팁 show
        /// </summary>
        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // Only a press-and-hold shows the panel; the text is chosen from the sender's button
            // content or text block text.
            if (e.SystemGesture == SystemGesture.HoldEnter)
            {
                if (sender.GetType() == typeof(Button))
                {
                    grdTooltip.Visibility = Visibility.Visible;

                    // Matching is on the visible button label, so a renamed button shows the panel
                    // with whatever text it last held.
                    if ((sender as Button).Content.ToString() == "작업취소")
                    {
                        txbTitle_Tooltip.Text = "작업취소";
                        txbContent_Tooltip.Text = "선택한 작업 내용을 취소합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "닫기")
                    {
                        txbTitle_Tooltip.Text = "닫기";
                        txbContent_Tooltip.Text = "이전 화면으로 돌아갑니다.";
                    }
                }
                else if (sender.GetType() == typeof(TextBlock))
                {
                    grdTooltip.Visibility = Visibility.Visible;

                    if ((sender as TextBlock).Text.ToString() == "전체선택")
                    {
                        txbTitle_Tooltip.Text = "전체선택";
                        txbContent_Tooltip.Text = "전체 물품을 선택 또는 해제 합니다.";
                    }
                }
            }
        }

        /// <summary>
        /// Header and direction from the previous sort click, used to toggle direction and to clear
        /// the old arrow.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;

        /// <summary>
        /// 작업내역 LIST 정렬
        /// </summary>
        private void SecondResultDataViewClick(object sender, RoutedEventArgs e)
        {
            if (gpr_Mobile_CEDlg.listWorkCancle.Count() < 1)
            {
                return;
            }

            if (isCheckDel)
            {
                return;
            }

            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;

                    // A new column always starts ascending; clicking the same column again flips
                    // the direction, e.g. 물품명 gives ascending, then descending, then ascending
                    // again.
                    if (headerClicked != this._lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (this._lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    // Headers that match no case still get an arrow and become the last-clicked
                    // header, but the list order is not changed.
                    string header = headerClicked.Column.Header as string;
                    #region LIST 정렬
                    switch (header)
                    {
                        case "물품명":

                            if (direction == ListSortDirection.Descending)
                            {
                                lstWorkCancle.ItemsSource = null;
                                // A sorted copy becomes the display source; the parent's
                                // listWorkCancle keeps its original order.
                                lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle.OrderByDescending(x => x.productname).ToList();
                            }
                            else
                            {
                                lstWorkCancle.ItemsSource = null;
                                lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle.OrderBy(x => x.productname).ToList();
                            }
                            break;
                        case "구입일련번호":
                            if (direction == ListSortDirection.Descending)
                            {
                                lstWorkCancle.ItemsSource = null;
                                lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle.OrderByDescending(x => x.serialnum).ToList();
                            }
                            else
                            {
                                lstWorkCancle.ItemsSource = null;
                                lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle.OrderBy(x => x.serialnum).ToList();
                            }
                            break;
                        case "취득구분":

                            if (direction == ListSortDirection.Descending)
                            {
                                lstWorkCancle.ItemsSource = null;
                                lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle.OrderByDescending(x => x.codestate).ToList();
                            }
                            else
                            {
                                lstWorkCancle.ItemsSource = null;
                                lstWorkCancle.ItemsSource = gpr_Mobile_CEDlg.listWorkCancle.OrderBy(x => x.codestate).ToList();
                            }
                            break;
                    }
                    #endregion

                    if (direction == ListSortDirection.Ascending)
                    {
                        // The arrow is shown by swapping in the ArrowUp or ArrowDown template from
                        // this window's resources.
                        headerClicked.Column.HeaderTemplate = Resources["ArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources["ArrowDown"] as DataTemplate;
                    }

                    // Remove arrow from previously sorted header
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        // Only one header carries an arrow at a time.
                        _lastHeaderClicked.Column.HeaderTemplate = null;
                    }


                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (gpr_Mobile_CEDlg.listWorkCancle.Count() < 1)
            {
                return;
            }
            if (isCheckDel)
            {
                return;
            }

            if (!isCheckSelectAll)
            {
                isCheckSelectAll = true;
                // Each item's ischecked is assigned inside the Where lambda, and ToList forces it
                // to run on every item; the ItemsSource is not reset here.
                gpr_Mobile_CEDlg.listWorkCancle.Where(w => w.ischecked = true).ToList();
            }
            else
            {
                isCheckSelectAll = false;
                gpr_Mobile_CEDlg.listWorkCancle.Where(w => w.ischecked = false).ToList();
            }
        }

    }
}
