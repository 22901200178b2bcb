/*
 * Shows a department list for a plan, lets the user pick exactly one department and opens a
 * GPR_List_MPJS dialog for it. The list items come from listMPJSInfo, reached through the
 * passed-in GPR_Mobile_CEDlg's mainWindow.gpr_Login, and each item carries its own ischecked flag.
 * Typing in the search box rebinds the list to a filtered copy, and clicking a column header sorts
 * whatever collection is currently bound. Stylus hold gestures show a help panel, and a tap
 * anywhere hides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;

namespace MainFrame
{
    /// <summary>
    /// GPR_List_MPJSHH.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_List_MPJSHH : Window
    {
        /// <summary>
        /// Holds the dialog opened by Next_Click so it stays referenced while it runs modally.
        /// </summary>
        private GPR_List_MPJS gpr_List_MPJS;
        public GPR_Mobile_CEDlg gpr_Mobile_CEDlg;
        public GPR_List_MPJSHH(GPR_Mobile_CEDlg inputMobile_cedlg)
        {
            InitializeComponent();

            this.gpr_Mobile_CEDlg = inputMobile_cedlg;

            // Expects listPlan to hold at least one plan, since only index 0 is read for the title
            // and period.
            txtMPJSTitle.Text = gpr_Mobile_CEDlg.mainWindow.gpr_Login.listPlan[0].planTitle;
            txtMPJSPeriod.Text = "(" + gpr_Mobile_CEDlg.mainWindow.gpr_Login.listPlan[0].startYMD + " ~ "
                + gpr_Mobile_CEDlg.mainWindow.gpr_Login.listPlan[0].endYMD + ")";

            // Clearing ItemsSource first makes the ListView rebind even when the same list
            // instance is assigned again.
            this.lstMpjshh.ItemsSource = null;
            this.lstMpjshh.ItemsSource = inputMobile_cedlg.mainWindow.gpr_Login.listMPJSInfo;

            // Header sizing waits until content has rendered, so it works on a laid-out list.
            this.ContentRendered += GPR_List_MPJSHH_ContentRendered;
        }

        void GPR_List_MPJSHH_ContentRendered(object sender, EventArgs e)
        {
            GridViewHeaderWidth.ExtentViewHeaderLastWidth(lstMpjshh, 6);
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            // Filters the full source list rather than the filtered view, so a department checked
            // before the search text changed still counts.
            List<GPR_Login.MPJSInfo> ischeckedList = gpr_Mobile_CEDlg.mainWindow.gpr_Login.listMPJSInfo.Where(w => w.ischecked == true).ToList();
            string deptname = "";
            string deptcode = "";

            // Exactly one checked department is required; zero or several show an error and stop
            // here.
            if (ischeckedList.Count < 1)
            {
                PrintError("부서를 선택해 주세요.");
                return;
            }
            else if (ischeckedList.Count > 1)
            {
                PrintError("하나만 선택 가능합니다.");
                return;
            }
            // The list holds one item at this point, so the loop just copies that item's name and
            // code.
            foreach (GPR_Login.MPJSInfo w in ischeckedList)
            {
                deptname = w.deptname;
                deptcode = w.deptcode;
            }

            gpr_Mobile_CEDlg.mainWindow.gpr_Login.listMPJSInfo.Where(w => w.ischecked = false).ToList(); // 체크된 컬럼 리스트 초기화

            // Passes this window so the opened dialog can reach back to it.
            gpr_List_MPJS = new GPR_List_MPJS(deptname, deptcode, this);
            gpr_List_MPJS.ShowDialog();
        }
        private void PrintError(string text)
        {
            // Once the message is acknowledged with OK, focus returns to the search box so the
            // user can keep filtering.
            MessageBoxResult result = MessageBox_custom.ShowDialog(null, "부서선택", text);
            if (result == MessageBoxResult.OK)
            {
                txbInput.Focus();
            }
        }
        private void End_Click(object sender, RoutedEventArgs e)
        {
            gpr_Mobile_CEDlg.mainWindow.gpr_Login.listMPJSInfo.Where(w => w.ischecked = false).ToList(); // 체크된 컬럼 리스트 초기화

            this.Close();
        }
        private void txbInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Matches on department code first. An empty search text matches every row because
            // Contains("") is true. For example, "12" keeps every row whose code contains 12 and
            // falls back to names only if none does.
            List<GPR_Login.MPJSInfo> listMPJSInfo1 = gpr_Mobile_CEDlg.mainWindow.gpr_Login.listMPJSInfo.Where(w => w.deptcode.Contains(txbInput.Text)).ToList();
            if (listMPJSInfo1.Count == 0) // 부서코드에 txb영역의 값이 포함된 row가 하나도 없을 시 부서명에서 txb영역의 값이 포함된 row 모두 조회 시작
                listMPJSInfo1 = gpr_Mobile_CEDlg.mainWindow.gpr_Login.listMPJSInfo.Where(w => w.deptname.Contains(txbInput.Text)).ToList();

            // The filtered result is a new List, so it gets its own default view and any earlier
            // sort is not carried over.
            this.lstMpjshh.ItemsSource = null;
            this.lstMpjshh.ItemsSource = listMPJSInfo1;
        }
        private void txbInput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        #region 툴팁

        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // A tap on the page hides the help panel that a hold gesture opened.
            if (e.SystemGesture == SystemGesture.Tap)
            {
                grdTooltip.Visibility = Visibility.Collapsed;
            }
        }

        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.HoldEnter)
            {
                // The check compares exact types, so controls derived from Button or TextBox get
                // no help text.
                if (sender.GetType() == typeof(Button))
                {
                    grdTooltip.Visibility = Visibility.Visible;

                    // Help text is chosen by the button's displayed label, so renaming a label in
                    // XAML drops its tooltip.
                    if ((sender as Button).Content.ToString() == "검색")
                    {
                        txbTitle_Tooltip.Text = "검색";
                        txbContent_Tooltip.Text = "검색할 부서명을 입력해 주세요.";
                    }
                    else if ((sender as Button).Content.ToString() == "다음")
                    {
                        txbTitle_Tooltip.Text = "다음";
                        txbContent_Tooltip.Text = "선택한 부서의 재물조사를 시작합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "닫기")
                    {
                        txbTitle_Tooltip.Text = "닫기";
                        txbContent_Tooltip.Text = "이전 화면으로 돌아갑니다.";
                    }
                }
                else if (sender.GetType() == typeof(TextBox))
                {
                    grdTooltip.Visibility = Visibility.Visible;

                    if ((sender as TextBox).Name.ToString() == "txbInput")
                    {

                        txbTitle_Tooltip.Text = "검색창";
                        txbContent_Tooltip.Text = "검색할 부서명을 입력해 주세요.";
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// Remembers the last clicked header and direction, so a repeat click toggles the order and
        /// a different header starts over at ascending.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;

        /// <summary>
        /// 2차조회 리스트 정렬 메소드
        /// </summary>
        private void SecondResultDataViewClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                // The padding header fills the space past the last column and has no column to
                // sort by.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;

                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (_lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    string header = headerClicked.Column.Header as string;
                    // Maps the displayed Korean header text to the item property name used by
                    // SortDescription. A header not listed here is passed through unchanged.
                    switch (header)
                    {
                        case "부서":
                            header = "deptname";
                            break;
                        case "전체수량":
                            header = "totalnum";
                            break;
                        case "조사완료":
                            header = "finishnum";
                            break;
                        case "미완료":
                            header = "unfinishnum";
                            break;
                    }

                    Sort(header, direction);

                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClicked.Column.HeaderTemplate = Resources["ArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources["ArrowDown"] as DataTemplate;
                    }
                    // Removes the arrow from the previously sorted column so only one header shows
                    // a direction.
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        _lastHeaderClicked.Column.HeaderTemplate = null;
                    }

                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorts the default view of whatever collection is currently bound, including a
            // filtered list from the search box.
            ICollectionView dataView =
              CollectionViewSource.GetDefaultView(lstMpjshh.ItemsSource);

            // Clearing first keeps the sort to a single key, the latest clicked column.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }
    }
}
