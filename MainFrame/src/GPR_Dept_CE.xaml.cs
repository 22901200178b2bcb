/*
 * Lets the user pick departments from the login's department list for one of two list screens and
 * sends the choice back to that screen. The constructor that is used fixes which screen is the
 * caller, and the isCheckListce and isCheckListssjs flags then steer every helper. Checks live on
 * the shared DeptInfo objects. CheckedItem reads them from the full list, and the select handler
 * writes the name into the caller's TextBlock and clears that screen's read data and the tag list
 * of the reader named by Define.SelectedDivice. CheckBoxToFalse resets the checks before the
 * window closes. A search box filters the list by code, then by name, and clicking a column header
 * sorts the list.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows.Threading;

using System.Collections.Generic;
using System.Linq;



using Utillity;




namespace MainFrame
{
    /// <summary>
    /// GPR_Dept_CE.xaml 에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_Dept_CE : Window
    {
        #region 변수
        /// <summary>
        /// TextBlock on the calling screen that receives the chosen department name; it gets focus
        /// when the window is built.
        /// </summary>
        private TextBlock txbdeptName;
        /// <summary>
        /// Only one of these two caller references is set, depending on which constructor ran; the
        /// other stays null.
        /// </summary>
        private GPR_List_SSJS gpr_list_ssjs = null;
        private GPR_List_CE gpr_list_ce = null;
        /// <summary>
        /// Exactly one of these flags becomes true in the constructor, and every helper branches on
        /// them, testing the CE flag first.
        /// </summary>
        private bool isCheckListssjs = false;
        private bool isCheckListce = false;
        
        /// <summary>
        /// Snapshot of the checked departments, filled by CheckedItem when the select button is
        /// pressed; it is null until then.
        /// </summary>
        private List<GPR_Login.DeptInfo> listDeptInfo = null;

        //정렬에 쓰이는 변수
        GridViewColumnHeader _lastHeaderClicked = null;
        /// <summary>
        /// Direction of the last sort, flipped when the same header is clicked again.
        /// </summary>
        ListSortDirection _lastDirection = ListSortDirection.Ascending;
        
        #endregion
        #region 객체생성자
        public GPR_Dept_CE(TextBlock inputTextDeptName, GPR_List_CE inputList_ce)
        {
            InitializeComponent();
            txbdeptName = inputTextDeptName;
            txbdeptName.Focus();
            gpr_list_ce = inputList_ce;

            lstDeptSelect.ItemsSource = null;
            // The list shows the login's own DeptInfo objects, so ticking a row sets ischecked on
            // those shared entries and not on copies.
            lstDeptSelect.ItemsSource = inputList_ce.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo;
            isCheckListce = true;

            // The header width adjustment is deferred to ContentRendered so that it runs after the
            // list has been laid out and drawn.
            ContentRendered += new EventHandler(GPR_Dept_CE_ContentRendered);
        }

        public GPR_Dept_CE(TextBlock inputTextDeptNamessjs, GPR_List_SSJS inputList_ssjs)
        {
            InitializeComponent();
            txbdeptName = inputTextDeptNamessjs;
            txbdeptName.Focus();
            gpr_list_ssjs = inputList_ssjs;

            lstDeptSelect.ItemsSource = null;
            lstDeptSelect.ItemsSource = inputList_ssjs.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo;
            isCheckListssjs = true;

            ContentRendered += new EventHandler(GPR_Dept_CE_ContentRendered);
        }
        #endregion
        
        #region 버튼이벤트
        private void GPR_Dept_CE_ContentRendered(object sender, EventArgs e) 
       { 
          GridViewHeaderWidth.ExtentViewHeaderLastWidth(lstDeptSelect, 6); 
       } 
       private void End_Click(object sender, RoutedEventArgs e)
       {
            // Clearing the checks on close means the next time the dialog opens, no department is
            // preselected.
            CheckBoxToFalse();
            this.Close();
       }

        private void DeptSelect_Click(object sender, RoutedEventArgs e)
        {
            // Must run first, because the rest of this handler works only on the snapshot it
            // builds.
            CheckedItem();

            // With nothing checked, only the error is shown and the window stays open.
            if (listDeptInfo.Count < 1)
            {
                PrintError("부서를 선택해 주세요.");
            }
            else
            {
                if (isCheckListce)
                {
                    // The caller's title list is replaced, not appended to, so it holds exactly
                    // the departments chosen this time.
                    gpr_list_ce.listTitleDeptName.Clear();
                    foreach (GPR_Login.DeptInfo w in listDeptInfo)
                    {
                        gpr_list_ce.listTitleDeptName.Add(w);
                    }
                    // Where keeps source order, so this is the first checked department as it
                    // appears in the login list.
                    string ListTitleDeptName = gpr_list_ce.listTitleDeptName[0].deptname;

                    // For example, with two departments checked, the title reads the first name
                    // followed by " . . ." and a 0.6 border marks it as a multi-selection; with
                    // one, the plain name is shown without a border.
                    if (listDeptInfo.Count > 1)
                    {
                        txtBorderThickness();
                        txbdeptName.Text = ListTitleDeptName + " " + ". . .";
                    }
                    else
                    {
                        txtUnBorderThickness();
                        txbdeptName.Text = ListTitleDeptName;
                    }

                    // If the device name matches none of these cases, nothing is reset and the
                    // window stays open with the checks kept.
                    switch (Define.SelectedDivice)
                    {
                        case "KIC":
                            CheckBoxToFalse();
                            // A new department makes earlier reads stale, so the count, the read
                            // tags, the reader's own tag list and the product list are all reset.
                            gpr_list_ce.txbGunsuCount.Text = 0 + "";
                            gpr_list_ce.listTagRead.Clear();
                            gpr_list_ce.gpr_Mobile_CEDlg.ReaderKIC.ListKICTagClear();
                            gpr_list_ce.lstProduct.ItemsSource = null;
                            this.Close();
                            break;
                        case "WiznTec":
                            CheckBoxToFalse();
                            gpr_list_ce.txbGunsuCount.Text = 0 + "";
                            gpr_list_ce.listTagRead.Clear();
                            gpr_list_ce.gpr_Mobile_CEDlg.ReaderWiznTec.ListTagClear();
                            gpr_list_ce.lstProduct.ItemsSource = null;
                            this.Close();
                            break;
                        case "ATID":
                            CheckBoxToFalse();
                            gpr_list_ce.txbGunsuCount.Text = 0 + "";
                            gpr_list_ce.listTagRead.Clear();
                            gpr_list_ce.gpr_Mobile_CEDlg.ReaderATID.ListTagClear();
                            gpr_list_ce.lstProduct.ItemsSource = null;
                            this.Close();
                            break;
                    }
                }
                else
                {
                    DeptSelectSSJS();
                }
            }
        }
        
        private void DeptSelectSSJS()
        {
            // This path accepts exactly one department: zero was already rejected by the caller,
            // and more than one is refused here.
            if (listDeptInfo.Count() > 1)
            {
                PrintError("한 부서만 선택해 주세요.");
            }
            else
            {
                string txtGetDeptname = "";
                // Because exactly one item remains, this loop runs once, setting the name, the
                // department code and the selected flag on the caller.
                foreach(GPR_Login.DeptInfo w in listDeptInfo)
                {
                    txtGetDeptname = w.deptname;
                    gpr_list_ssjs.strDeptCode = w.deptcode;
                    gpr_list_ssjs.isCheckDept = true;
                }

                switch (Define.SelectedDivice)
                {
                    case "KIC":
                        txbdeptName.Text = txtGetDeptname;
                        CheckBoxToFalse();

                        // Saved export rows, reader tags, product info and both counters are
                        // reset, because they belong to the previously chosen department.
                        gpr_list_ssjs.listExcelSave.Clear();
                        gpr_list_ssjs.gpr_Mobile_CEDlg.ReaderKIC.ListKICTagClear();
                        gpr_list_ssjs.listProductInfoSSJS.Clear();
                        gpr_list_ssjs.txtProductCount.Text = "0";
                        gpr_list_ssjs.txtCheckCount.Text = "0";
                        gpr_list_ssjs.productCount = 0;
                        gpr_list_ssjs.lstProductSSJS.ItemsSource = null;
                        this.Close();
                        break;
                    case "WiznTec":
                        txbdeptName.Text = txtGetDeptname;
                        CheckBoxToFalse();

                        gpr_list_ssjs.listExcelSave.Clear();
                        gpr_list_ssjs.gpr_Mobile_CEDlg.ReaderWiznTec.ListTagClear();
                        gpr_list_ssjs.listProductInfoSSJS.Clear();
                        gpr_list_ssjs.txtProductCount.Text = "0";
                        gpr_list_ssjs.txtCheckCount.Text = "0";
                        gpr_list_ssjs.productCount = 0;
                        gpr_list_ssjs.lstProductSSJS.ItemsSource = null;
                        this.Close();
                        break;
                    case "ATID":
                        txbdeptName.Text = txtGetDeptname;
                        CheckBoxToFalse();

                        gpr_list_ssjs.listExcelSave.Clear();
                        gpr_list_ssjs.gpr_Mobile_CEDlg.ReaderATID.ListTagClear();
                        gpr_list_ssjs.listProductInfoSSJS.Clear();
                        gpr_list_ssjs.txtProductCount.Text = "0";
                        gpr_list_ssjs.txtCheckCount.Text = "0";
                        gpr_list_ssjs.productCount = 0;
                        gpr_list_ssjs.lstProductSSJS.ItemsSource = null;
                        this.Close();
                        break;
                }
                
            }
        }
        #endregion

        #region 메서드
        private void PrintError(string text)
        {

            // The dialog is modal with no owner; after OK, focus returns to the search box so the
            // user can correct the choice.
            MessageBoxResult result = MessageBox_custom.ShowDialog(null, "부서선택", text);

            if (result == MessageBoxResult.OK)
            {
                txtInputDeptName.Focus();
            }
        }

        private void CheckedItem()
        {
            if (isCheckListce)
            {
                // The full login list is read, not the filtered ItemsSource, so a department
                // checked before the search text changed still counts.
                listDeptInfo = gpr_list_ce.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.Where(w => w.ischecked).ToList();
            }
            else if (isCheckListssjs)
            {
                listDeptInfo = gpr_list_ssjs.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.Where(w => w.ischecked).ToList();
            }
        }

        private void txtUnBorderThickness()
        {
            if (isCheckListce)
            {
                // With a zero border, a single department name is shown plainly in the caller's
                // title.
                gpr_list_ce.brdTitle.BorderThickness = new Thickness(0);
            }
            else if (isCheckListssjs)
            {
                gpr_list_ssjs.brdTitle.BorderThickness = new Thickness(0);
            }
        }

        private void txtBorderThickness()
        {
            if (isCheckListce)
            {
                gpr_list_ce.brdTitle.BorderThickness = new Thickness(0.6);
            }
            else if (isCheckListssjs)
            {
                gpr_list_ssjs.brdTitle.BorderThickness = new Thickness(0.6);
            }
        }

        private void CheckBoxToFalse()
        {
            if (isCheckListce)
            {
                // The lambda assigns false to ischecked and returns false; ToList forces it to run
                // over every entry, so all checks are cleared and the empty result is discarded.
                gpr_list_ce.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.Where(w => w.ischecked = false).ToList();
            }
            else if (isCheckListssjs)
            {
                gpr_list_ssjs.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.Where(w => w.ischecked = false).ToList();
            }
        }
        #endregion

        private void txtInputDeptName_TextChanged(object sender, TextChangedEventArgs e)
        {
            List<GPR_Login.DeptInfo> queryDeptQuery = null;
            if (isCheckListce)
            {
                // Codes are searched first; empty text matches every code, since Contains("") is
                // true, so clearing the box shows the whole list again.
                queryDeptQuery = gpr_list_ce.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.
                        Where(w => w.deptcode.Contains(txtInputDeptName.Text)).ToList();

                // Names are tried only when no code matches, so typing "12" shows only codes
                // containing "12" even if some names contain it too.
                if (queryDeptQuery.Count == 0)
                {
                    queryDeptQuery = gpr_list_ce.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.
                        Where(w => w.deptname.Contains(txtInputDeptName.Text)).ToList();
                }
            }
            else if (isCheckListssjs)
            {
                queryDeptQuery = gpr_list_ssjs.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.
                        Where(w => w.deptcode.Contains(txtInputDeptName.Text)).ToList();

                if (queryDeptQuery.Count == 0)
                {
                    queryDeptQuery = gpr_list_ssjs.gpr_Mobile_CEDlg.mainWindow.gpr_Login.listDeptInfo.
                        Where(w => w.deptname.Contains(txtInputDeptName.Text)).ToList();
                }
            }

            lstDeptSelect.ItemsSource = null;
            // Assigning null first makes the list drop its old view before the new filtered list
            // is bound.
            lstDeptSelect.ItemsSource = queryDeptQuery;
        }

        private void DeptFind_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void txtInputDeptName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // A tap anywhere in the window hides the tooltip opened by a press-and-hold.
            if (e.SystemGesture == SystemGesture.Tap)
                grdTooltip.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // Only press-and-hold opens the tooltip, and the text depends on which control was
            // held.
            if (e.SystemGesture == SystemGesture.HoldEnter)
            {
                // Exact type comparison, so controls derived from Button or TextBox do not show a
                // tooltip.
                if (sender.GetType() == typeof(System.Windows.Controls.Button))
                {
                    grdTooltip.Visibility = System.Windows.Visibility.Visible;

                    // Buttons are told apart by their displayed content text, so changing a button
                    // caption means changing this comparison.
                    if ((sender as System.Windows.Controls.Button).Content.ToString() == "부서선택")
                    {
                        txbTitle_Tooltip.Text = "부서선택";
                        txbContent_Tooltip.Text = "체크된 부서를 선택합니다.";
                    }
                    else if ((sender as System.Windows.Controls.Button).Content.ToString() == "닫기")
                    {
                        txbTitle_Tooltip.Text = "닫기";
                        txbContent_Tooltip.Text = "이전 화면으로 돌아갑니다.";
                    }

                }
                else if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
                {
                    grdTooltip.Visibility = System.Windows.Visibility.Visible;

                    // The text box is identified by its Name rather than by its content, because
                    // its content is the user's input.
                    if ((sender as System.Windows.Controls.TextBox).Name.ToString() == "txtInputDeptName")
                    {
                        txbTitle_Tooltip.Text = "검색창";
                        txbContent_Tooltip.Text = "검색할 부서명 또는 부서코드를 입력해 주세요.";
                    }
                }
            }
        }

        private void SecondResultDataViewClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            // OriginalSource can be an element other than a header, which yields null here and is
            // ignored.
            if (headerClicked != null)
            {
                // The padding header fills the space after the last column and has no Column to
                // sort by.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;

                    // A newly clicked header always starts ascending; clicking the same header
                    // again alternates between ascending and descending.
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

                    string sortBy = headerClicked.Column.Header as string;

                    // Korean header captions are mapped to DeptInfo property names; any other
                    // header passes its caption through unchanged as the property name.
                    switch (sortBy)
                    {
                        case "부서":
                            sortBy = "deptname";
                            break;
                        case "부서코드":
                            sortBy = "deptcode";
                            break;
                        case "말소일":
                            sortBy = "deptdelymd";
                            break;
                    }
                    Sort(sortBy, direction);

                    if (direction == ListSortDirection.Ascending)
                    {
                        // The arrow templates come from the window's resources and replace the
                        // header's template to show the sort direction.
                        headerClicked.Column.HeaderTemplate = Resources["ArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources["ArrowDown"] as DataTemplate;
                    }

                    //Remove arrow from previously sorted header 
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        // Only the current sort column keeps an arrow.
                        _lastHeaderClicked.Column.HeaderTemplate = null;
                    }

                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            // The view belongs to whatever list the search box last bound, not necessarily the
            // full department list.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(lstDeptSelect.ItemsSource);

            // Clearing first keeps a single sort key, so each click sorts by one column only.
            dataView.SortDescriptions.Clear();

            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);

            // Refresh reapplies the sort to the rows already on screen.
            dataView.Refresh();
        }

    }
}
