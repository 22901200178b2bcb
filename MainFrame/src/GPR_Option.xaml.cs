/*
 * Provides a WPF dialog with two modes: picking which columns of one of three list windows are
 * shown, or, when built with no arguments, picking a device number that is saved to a file. The
 * constructor used sets the mode: isCheckListCE, isCheckListSSJS or isCheckDevice, and with none
 * of them set the dialog serves the MPJS list. The three option combo boxes cascade. Choosing a
 * non-zero entry in one reveals the next and sets its indexflag. Going back to entry 0 hides the
 * later boxes and clears their flags. Setting_Click then zeroes every column width on the target
 * list, widens only the flagged choices to 400, and writes the chosen indices back to that list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MainFrame
{
    /// <summary>
    /// GPR_Option.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_Option : Window
    {
        /// <summary>
        /// Numbers 1 to 13 match the combo box indices and name one column each; index 0 means "no
        /// choice", and no switch case handles it.
        /// </summary>
        enum Option
        {
            ATCL_SIZ_NM = 1, // 제품명
            ATCL_CAT_NM = 2, // 규격명
            PURC_SNO = 3, // 일련번호
            PURC_YMD = 4, // 취득년도
            CODE_CTN = 5, // 취득코드
            TAG_PROC = 6, // 생성코드
            TAG_ID = 7, // TagID
            DEPT_NM = 8, // 부서
            CHG_AMT = 9, // 취득금액
            ATCL_CAT_NO = 10, // 계정코드
            ATCL_SIZ_NO = 11, // 세부코드
            DEPT_CODE = 12, // 부서코드
            DEPO_PLC = 13, // 보관위치
        }
        /// <summary>
        /// selectedindex1 to selectedindex3 keep the last index read from each option combo box;
        /// they are applied only when the matching indexflag is true.
        /// </summary>
        private int selectedindex1, selectedindex2, selectedindex3, deviceindex;
        /// <summary>
        /// indexflag1 to indexflag3 are true while the matching combo box holds a non-zero choice;
        /// the isCheck flags select the mode, and at most one of them is set by any constructor.
        /// </summary>
        private bool isCheckListCE = false, indexflag1 = false, indexflag2 = false, indexflag3 = false, isCheckListSSJS = false, isCheckDevice = false;

        /// <summary>
        /// Only the list passed to the constructor is assigned; the other two stay null, so every
        /// later access must go through the same mode flags.
        /// </summary>
        private GPR_List_CE gpr_List_CE;
        private GPR_List_SSJS gpr_List_SSJS;
        private GPR_List_MPJS gpr_List_MPJS;

        // 공용품, 소모품
        public GPR_Option(GPR_List_MPJS inputListMPJS)
        {
            // InitializeComponent creates the combo boxes and check box, so it must run before
            // they are assigned below.
            InitializeComponent();
            gpr_List_MPJS = inputListMPJS;

            // Restores the indices this list stored on a previous Setting, so the dialog reopens
            // showing the earlier choices.
            this.cmbOption1.SelectedIndex = gpr_List_MPJS.mpjsoption1;
            this.cmbOption2.SelectedIndex = gpr_List_MPJS.mpjsoption2;
            this.cmbOption3.SelectedIndex = gpr_List_MPJS.mpjsoption3;

            // Restores the other-department choice kept on the list window.
            this.chbOtherDept.IsChecked = gpr_List_MPJS.isOtherDeptCheck;
        }

        // 선수입
        public GPR_Option(GPR_List_SSJS inputList_SSJS)
        {
            InitializeComponent();
            // Makes InitListViewSetting and Setting_Click act on the SSJS list instead of falling
            // through to MPJS.
            isCheckListSSJS = true;
            gpr_List_SSJS = inputList_SSJS;

            this.cmbOption1.SelectedIndex = gpr_List_SSJS.ssjsoption1;
            this.cmbOption2.SelectedIndex = gpr_List_SSJS.ssjsoption2;
            this.cmbOption3.SelectedIndex = gpr_List_SSJS.ssjsoption3;

            this.chbOtherDept.IsChecked = gpr_List_SSJS.isOtherDeptCheck;

        }

        // 물품
        public GPR_Option(GPR_List_CE inputList_CE)
        {
            InitializeComponent();
            // Makes InitListViewSetting and Setting_Click act on the CE list.
            isCheckListCE = true;
            gpr_List_CE = inputList_CE;

            this.cmbOption1.SelectedIndex = gpr_List_CE.option1;
            this.cmbOption2.SelectedIndex = gpr_List_CE.option2;
            this.cmbOption3.SelectedIndex = gpr_List_CE.option3;

            this.chbOtherDept.IsChecked = gpr_List_CE.isOtherDeptCheck;


        }

        // Setting
        public GPR_Option()
        {
            InitializeComponent();


            // CheckFileSync creates the file holding "0" and returns false when it is missing, so
            // on a first run no selection is read back here.
            if (CheckFileSync("DeviceNumber"))
            {
                string line;
                // The path is a plain concatenation with no separator added, so startupPath_App
                // must already end with one.
                System.IO.StreamReader sr = new System.IO.StreamReader(Define.startupPath_App + "DeviceNumber");

                // Each line overwrites the selection, so the last line wins; the file stores a
                // 1-based number, so "2" selects index 1 and "0" gives -1 (no selection), while
                // non-numeric text makes Convert.ToInt32 throw.
                while ((line = sr.ReadLine()) != null)
                {
                    cmbDevice.SelectedIndex = Convert.ToInt32(line) - 1;
                }

                sr.Close();
            }


            // Device mode hides the three option panels and the stack and shows only the device
            // picker; Setting_Click checks this flag before any list flag.
            isCheckDevice = true;
            brdOption1.Visibility = Visibility.Collapsed;
            brdOption2.Visibility = Visibility.Collapsed;
            brdOption3.Visibility = Visibility.Collapsed;
            stack.Visibility = Visibility.Collapsed;


            brdDevice.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Zeroes the width of all thirteen columns of the active list, so that after the
        /// header-setting calls only the chosen columns (set to 400) stay visible; the branches
        /// test CE, then SSJS, and otherwise use the MPJS list.
        /// </summary>
        private void InitListViewSetting()
        {
            if (isCheckListCE)
            {
                gpr_List_CE.gvc_productname.Width = 0;
                gpr_List_CE.gvc_standardname.Width = 0;
                gpr_List_CE.gvc_serialnum.Width = 0;
                gpr_List_CE.gvc_purchasingyear.Width = 0;
                gpr_List_CE.gvc_gaincode.Width = 0;
                gpr_List_CE.gvc_tagcode.Width = 0;
                gpr_List_CE.gvc_tagid.Width = 0;
                gpr_List_CE.gvc_deptname.Width = 0;
                gpr_List_CE.gvc_purchasingamount.Width = 0;
                gpr_List_CE.gvc_majorcode.Width = 0;
                gpr_List_CE.gvc_subcode.Width = 0;
                gpr_List_CE.gvc_deptcode.Width = 0;
                gpr_List_CE.gvc_saveplace.Width = 0;
            }
            else if (isCheckListSSJS)
            {
                gpr_List_SSJS.gvc_productname.Width = 0;
                gpr_List_SSJS.gvc_standardname.Width = 0;
                gpr_List_SSJS.gvc_serialnum.Width = 0;
                gpr_List_SSJS.gvc_purchasingyear.Width = 0;
                gpr_List_SSJS.gvc_gaincode.Width = 0;
                gpr_List_SSJS.gvc_tagcode.Width = 0;
                gpr_List_SSJS.gvc_tagid.Width = 0;
                gpr_List_SSJS.gvc_deptname.Width = 0;
                gpr_List_SSJS.gvc_purchasingamount.Width = 0;
                gpr_List_SSJS.gvc_majorcode.Width = 0;
                gpr_List_SSJS.gvc_subcode.Width = 0;
                gpr_List_SSJS.gvc_deptcode.Width = 0;
                gpr_List_SSJS.gvc_saveplace.Width = 0;
            }
            else
            {
                gpr_List_MPJS.gvc_productname.Width = 0;
                gpr_List_MPJS.gvc_standardname.Width = 0;
                gpr_List_MPJS.gvc_serialnum.Width = 0;
                gpr_List_MPJS.gvc_purchasingyear.Width = 0;
                gpr_List_MPJS.gvc_gaincode.Width = 0;
                gpr_List_MPJS.gvc_tagcode.Width = 0;
                gpr_List_MPJS.gvc_tagid.Width = 0;
                gpr_List_MPJS.gvc_deptname.Width = 0;
                gpr_List_MPJS.gvc_purchasingamount.Width = 0;
                gpr_List_MPJS.gvc_majorcode.Width = 0;
                gpr_List_MPJS.gvc_subcode.Width = 0;
                gpr_List_MPJS.gvc_deptcode.Width = 0;
                gpr_List_MPJS.gvc_saveplace.Width = 0;
            }
        }

        /// <summary>
        /// Sets every one of the thirteen entries of the second option box back to Visible.
        /// </summary>
        private void InitCmbOption2()
        {
            txboption2_1.Visibility = Visibility.Visible;
            txboption2_2.Visibility = Visibility.Visible;
            txboption2_3.Visibility = Visibility.Visible;
            txboption2_4.Visibility = Visibility.Visible;
            txboption2_5.Visibility = Visibility.Visible;
            txboption2_6.Visibility = Visibility.Visible;
            txboption2_7.Visibility = Visibility.Visible;
            txboption2_8.Visibility = Visibility.Visible;
            txboption2_9.Visibility = Visibility.Visible;
            txboption2_10.Visibility = Visibility.Visible;
            txboption2_11.Visibility = Visibility.Visible;
            txboption2_12.Visibility = Visibility.Visible;
            txboption2_13.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets every one of the thirteen entries of the third option box back to Visible.
        /// </summary>
        private void InitCmbOption3()
        {
            txboption3_1.Visibility = Visibility.Visible;
            txboption3_2.Visibility = Visibility.Visible;
            txboption3_3.Visibility = Visibility.Visible;
            txboption3_4.Visibility = Visibility.Visible;
            txboption3_5.Visibility = Visibility.Visible;
            txboption3_6.Visibility = Visibility.Visible;
            txboption3_7.Visibility = Visibility.Visible;
            txboption3_8.Visibility = Visibility.Visible;
            txboption3_9.Visibility = Visibility.Visible;
            txboption3_10.Visibility = Visibility.Visible;
            txboption3_11.Visibility = Visibility.Visible;
            txboption3_12.Visibility = Visibility.Visible;
            txboption3_13.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Closes only when the custom message box returns OK; nothing is written back to any list
        /// on this path.
        /// </summary>
        private void End_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox_custom.ShowDialog(null, "종료", "현재창을 종료합니다.");
            if (result == MessageBoxResult.OK)
                this.Close();
        }

        /// <summary>
        /// A non-zero first choice shows the second box reset to entry 0 and hides the third box.
        /// Returning to 0 after a real choice hides both later boxes and clears all three flags.
        /// </summary>
        private void CmbOption1_Selected(object sender, SelectionChangedEventArgs e)
        {
            selectedindex1 = cmbOption1.SelectedIndex;
            if (selectedindex1 != 0)
            {
                indexflag1 = true;
                cmbOption2.Visibility = Visibility.Visible;
                cmbOption3.Visibility = Visibility.Collapsed;
                // Resetting to entry 0 makes the user choose the second level again after each new
                // first choice.
                cmbOption2.SelectedIndex = 0;
            }
            else
            {

                // The check keeps a repeated 0 from doing anything. The stored indices are left as
                // they are, but with the flags cleared Setting ignores them.
                if(indexflag1 == true)
                {
                    cmbOption3.Visibility = Visibility.Collapsed;
                    cmbOption2.Visibility = Visibility.Collapsed;

                    indexflag1 = false;
                    indexflag2 = false; // 3번 선택창에서 1번 선택창으로 이동 할 수 있기 때문에 false로 세팅
                    indexflag3 = false;
                }

            }
        }

        /// <summary>
        /// Works like the first handler one level down: a non-zero choice shows the third box reset
        /// to 0. Going back to 0 hides it and clears flags 2 and 3, while flag 1 is left as it was.
        /// </summary>
        private void CmbOption2_Selected(object sender, SelectionChangedEventArgs e)
        {

            selectedindex2 = cmbOption2.SelectedIndex;

            if (selectedindex2 != 0)
            {

                indexflag2 = true;
                cmbOption3.Visibility = Visibility.Visible;
                cmbOption3.SelectedIndex = 0;
            }
            else
            {
                if (indexflag2 == true)
                {
                    cmbOption3.Visibility = Visibility.Collapsed;
                    indexflag2 = false;
                    indexflag3 = false;
                }


            }
        }

        /// <summary>
        /// The last level only records its index and flag; no further box depends on it.
        /// </summary>
        private void CmbOption3_Selected(object sender, SelectionChangedEventArgs e)
        {
            selectedindex3 = cmbOption3.SelectedIndex;

            if (selectedindex3 != 0)
            {
                indexflag3 = true;
            }
            else
            {
                indexflag3 = false;
            }
        }

        /// <summary>
        /// Device mode is tested first because the parameterless constructor leaves every list
        /// reference null.
        /// </summary>
        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            if(isCheckDevice)
            {
                // The stored value is the entry's number (1 ATID, 2 WiznTec, 3 KIC). With nothing
                // selected, "0" is saved, which reloads as no selection.
                System.IO.File.WriteAllText(Define.startupPath_App + "DeviceNumber", (cmbDevice.SelectedIndex + 1).ToString());
                // Keeps the shared in-memory value in step with the number just written, as the
                // same 1-based string.
                Define.deviceNum = (cmbDevice.SelectedIndex + 1).ToString();
                this.Close();
            }
            else if (isCheckListCE)
                SettingListCE();
            else if (isCheckListSSJS)
                SettingListSSJS();
            else
                SettingListMPJS();
        }
        
        /// <summary>
        /// For example, with choices 3, 7 and 0 every column is zeroed, the serial-number and
        /// tag-ID columns become 400 wide, and the list stores option1 = 3, option2 = 7, option3 =
        /// 0.
        /// </summary>
        private void SettingListCE()
        {
            // With no first-level choice only option1 is reset; option2, option3 and the current
            // column widths are left as they were.
            if (indexflag1 == false)
            {
                gpr_List_CE.option1 = 0;
            }
            else
            {
                // Widths must be zeroed before widening; if the same column is picked at two
                // levels it is simply set to 400 twice.
                InitListViewSetting();

                ListCEHeaderSetting(selectedindex1);
                gpr_List_CE.option1 = selectedindex1;

                if (indexflag2 == true)
                {
                    ListCEHeaderSetting(selectedindex2);
                    gpr_List_CE.option2 = selectedindex2;
                }
                else
                    gpr_List_CE.option2 = 0;

                if (indexflag3 == true)
                {
                    ListCEHeaderSetting(selectedindex3);
                    gpr_List_CE.option3 = selectedindex3;
                }
                else
                    gpr_List_CE.option3 = 0;
            }

            // When the box is unchecked, rows whose foregroundColor is "Red" are dropped and the
            // view and count are refreshed; when it is checked, the rows stay as they are.
            if (chbOtherDept.IsChecked == true)
                gpr_List_CE.isOtherDeptCheck = true;
            else
            {
                gpr_List_CE.isOtherDeptCheck = false;
                gpr_List_CE.listTagRead.RemoveAll(w => w.foregroundColor == "Red");
                // Clearing ItemsSource first makes the ListView re-read the same collection
                // object; assigning the same reference again would not raise a property change.
                gpr_List_CE.lstProduct.ItemsSource = null;
                gpr_List_CE.lstProduct.ItemsSource = gpr_List_CE.listTagRead;
                // The count label is set to the number of rows left after the removal.
                gpr_List_CE.txbGunsuCount.Text = gpr_List_CE.listTagRead.Count.ToString();
            }

            // Both reading buffers are emptied on every Setting in this mode, whether or not any
            // option or the check box changed.
            gpr_List_CE.listTagIDReading.Clear();
            gpr_List_CE.listTagReadSave.Clear();
            this.Close();
        }

        /// <summary>
        /// Unlike the CE and MPJS paths, this one returns early when there is no first-level
        /// choice, never removes red rows or rebinds the view, and never clears any reading
        /// buffers.
        /// </summary>
        private void SettingListSSJS()
        {
            if (indexflag1 == false)
            {
                gpr_List_SSJS.ssjsoption1 = 0;
                if (chbOtherDept.IsChecked == true)
                    gpr_List_SSJS.isOtherDeptCheck = true;
                else
                    gpr_List_SSJS.isOtherDeptCheck = false;
                this.Close();
                return;
            }

            // Widths are zeroed only once a first-level choice exists, so with no choice the
            // columns keep their current layout.
            InitListViewSetting();

            ListSSJSHeaderSetting(selectedindex1);
            gpr_List_SSJS.ssjsoption1 = selectedindex1;

            if (indexflag2 == true)
            {
                ListSSJSHeaderSetting(selectedindex2);
                gpr_List_SSJS.ssjsoption2 = selectedindex2;
            }
            else
                gpr_List_SSJS.ssjsoption2 = 0;

            if (indexflag3 == true)
            {
                ListSSJSHeaderSetting(selectedindex3);
                gpr_List_SSJS.ssjsoption3 = selectedindex3;
            }
            else
                gpr_List_SSJS.ssjsoption3 = 0;

            if (chbOtherDept.IsChecked == true)
                gpr_List_SSJS.isOtherDeptCheck = true;
            else
                gpr_List_SSJS.isOtherDeptCheck = false;
            
            this.Close();
        }

        /// <summary>
        /// Follows the same steps as SettingListCE, using the MPJS list, its ListView and its count
        /// text.
        /// </summary>
        private void SettingListMPJS()
        {
            if (indexflag1 == false)
            {
                gpr_List_MPJS.mpjsoption1 = 0;
            }
            else
            {
                InitListViewSetting();

                ListMPJSHeaderSetting(selectedindex1);
                gpr_List_MPJS.mpjsoption1 = selectedindex1;

                if (indexflag2 == true)
                {
                    ListMPJSHeaderSetting(selectedindex2);
                    gpr_List_MPJS.mpjsoption2 = selectedindex2;
                }
                else
                    gpr_List_MPJS.mpjsoption2 = 0;

                if (indexflag3 == true)
                {
                    ListMPJSHeaderSetting(selectedindex3);
                    gpr_List_MPJS.mpjsoption3 = selectedindex3;
                }
                else
                    gpr_List_MPJS.mpjsoption3 = 0;
            }

            // With the box unchecked, red rows are removed from listTagReadMPJS and the view is
            // rebound through null so the same list object is re-read.
            if (chbOtherDept.IsChecked == true)
                gpr_List_MPJS.isOtherDeptCheck = true;
            else
            {
                gpr_List_MPJS.isOtherDeptCheck = false;
                gpr_List_MPJS.listTagReadMPJS.RemoveAll(w => w.foregroundColor == "Red");
                gpr_List_MPJS.lstProductMPJS.ItemsSource = null;
                gpr_List_MPJS.lstProductMPJS.ItemsSource = gpr_List_MPJS.listTagReadMPJS;
                gpr_List_MPJS.txtCountMPJS.Text = gpr_List_MPJS.listTagReadMPJS.Count.ToString();
            }

            // Both buffers are cleared on every Setting in MPJS mode.
            gpr_List_MPJS.listTagIDReading.Clear();
            gpr_List_MPJS.listTagReadSave.Clear();
            this.Close();
        }


        /// <summary>
        /// Maps an option number to one CE column and sets that column to 400 wide. Numbers outside
        /// 1 to 13, including 0, match no case and change nothing.
        /// </summary>
        private void ListCEHeaderSetting(int inputOption)
        {
            switch (inputOption)
            {
                case (int)Option.ATCL_SIZ_NM: gpr_List_CE.gvc_productname.Width = 400;
                    break;

                case (int)Option.ATCL_CAT_NM: gpr_List_CE.gvc_standardname.Width = 400;
                    break;

                case (int)Option.PURC_SNO: gpr_List_CE.gvc_serialnum.Width = 400;
                    break;

                case (int)Option.PURC_YMD: gpr_List_CE.gvc_purchasingyear.Width = 400;
                    break;

                case (int)Option.CODE_CTN: gpr_List_CE.gvc_gaincode.Width = 400;
                    break;

                case (int)Option.TAG_PROC: gpr_List_CE.gvc_tagcode.Width = 400;
                    break;

                case (int)Option.TAG_ID: gpr_List_CE.gvc_tagid.Width = 400;
                    break;

                case (int)Option.DEPT_NM: gpr_List_CE.gvc_deptname.Width = 400;
                    break;

                case (int)Option.CHG_AMT: gpr_List_CE.gvc_purchasingamount.Width = 400;
                    break;

                case (int)Option.ATCL_CAT_NO: gpr_List_CE.gvc_majorcode.Width = 400;
                    break;

                case (int)Option.ATCL_SIZ_NO: gpr_List_CE.gvc_subcode.Width = 400;
                    break;

                case (int)Option.DEPT_CODE: gpr_List_CE.gvc_deptcode.Width = 400;
                    break;

                case (int)Option.DEPO_PLC: gpr_List_CE.gvc_saveplace.Width = 400;
                    break;
            }
        }

        /// <summary>
        /// Does the same mapping as ListCEHeaderSetting, on the SSJS list's columns.
        /// </summary>
        private void ListSSJSHeaderSetting(int inputOption)
        {
            switch (inputOption)
            {
                case (int)Option.ATCL_SIZ_NM: gpr_List_SSJS.gvc_productname.Width = 400;
                    break;

                case (int)Option.ATCL_CAT_NM: gpr_List_SSJS.gvc_standardname.Width = 400;
                    break;

                case (int)Option.PURC_SNO: gpr_List_SSJS.gvc_serialnum.Width = 400;
                    break;

                case (int)Option.PURC_YMD: gpr_List_SSJS.gvc_purchasingyear.Width = 400;
                    break;

                case (int)Option.CODE_CTN: gpr_List_SSJS.gvc_gaincode.Width = 400;
                    break;

                case (int)Option.TAG_PROC: gpr_List_SSJS.gvc_tagcode.Width = 400;
                    break;

                case (int)Option.TAG_ID: gpr_List_SSJS.gvc_tagid.Width = 400;
                    break;

                case (int)Option.DEPT_NM: gpr_List_SSJS.gvc_deptname.Width = 400;
                    break;

                case (int)Option.CHG_AMT: gpr_List_SSJS.gvc_purchasingamount.Width = 400;
                    break;

                case (int)Option.ATCL_CAT_NO: gpr_List_SSJS.gvc_majorcode.Width = 400;
                    break;

                case (int)Option.ATCL_SIZ_NO: gpr_List_SSJS.gvc_subcode.Width = 400;
                    break;

                case (int)Option.DEPT_CODE: gpr_List_SSJS.gvc_deptcode.Width = 400;
                    break;

                case (int)Option.DEPO_PLC: gpr_List_SSJS.gvc_saveplace.Width = 400;
                    break;
            }
        }

        /// <summary>
        /// Does the same mapping as ListCEHeaderSetting, on the MPJS list's columns.
        /// </summary>
        private void ListMPJSHeaderSetting(int inputOption)
        {
            switch (inputOption)
            {
                case (int)Option.ATCL_SIZ_NM: gpr_List_MPJS.gvc_productname.Width = 400;
                    break;

                case (int)Option.ATCL_CAT_NM: gpr_List_MPJS.gvc_standardname.Width = 400;
                    break;

                case (int)Option.PURC_SNO: gpr_List_MPJS.gvc_serialnum.Width = 400;
                    break;

                case (int)Option.PURC_YMD: gpr_List_MPJS.gvc_purchasingyear.Width = 400;
                    break;

                case (int)Option.CODE_CTN: gpr_List_MPJS.gvc_gaincode.Width = 400;
                    break;

                case (int)Option.TAG_PROC: gpr_List_MPJS.gvc_tagcode.Width = 400;
                    break;

                case (int)Option.TAG_ID: gpr_List_MPJS.gvc_tagid.Width = 400;
                    break;

                case (int)Option.DEPT_NM: gpr_List_MPJS.gvc_deptname.Width = 400;
                    break;

                case (int)Option.CHG_AMT: gpr_List_MPJS.gvc_purchasingamount.Width = 400;
                    break;

                case (int)Option.ATCL_CAT_NO: gpr_List_MPJS.gvc_majorcode.Width = 400;
                    break;

                case (int)Option.ATCL_SIZ_NO: gpr_List_MPJS.gvc_subcode.Width = 400;
                    break;

                case (int)Option.DEPT_CODE: gpr_List_MPJS.gvc_deptcode.Width = 400;
                    break;

                case (int)Option.DEPO_PLC: gpr_List_MPJS.gvc_saveplace.Width = 400;
                    break;
            }        
        }
        
        /// <summary>
        /// A stylus tap anywhere on the page hides the tooltip panel.
        /// </summary>
        private void Page_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.Tap)
            {
                this.grdTooltip.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Press-and-hold on a control whose exact type is Button shows the panel. Its text is
        /// chosen by matching the button's content string, so any other button shows whatever text
        /// the panel last held.
        /// </summary>
        private void ToolTip_PreviewStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.HoldEnter)
            {
                if (sender.GetType() == typeof(Button))
                {
                    grdTooltip.Visibility = Visibility.Visible;
                    if ((sender as Button).Content.ToString() == "설정")
                    {
                        txbTitle_Tooltip.Text = "설정";
                        txbContent_Tooltip.Text = "원하는 정보를 선택하였으면 클릭합니다.";
                    }
                    else if ((sender as Button).Content.ToString() == "닫기")
                    {
                        txbTitle_Tooltip.Text = "닫기";
                        txbContent_Tooltip.Text = "이전 화면으로 돌아갑니다.";
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when the file exists. Otherwise it creates the file holding "0" and returns
        /// false, which the device-mode constructor uses to skip reading it. The shared path string
        /// is copied under a lock on that same string object.
        /// </summary>
        private bool CheckFileSync(string fileName)
        {
            string path = "";

            lock (Define.startupPath_App)
                path = Define.startupPath_App;

            if (System.IO.File.Exists(path + fileName) == false)
            {
                System.IO.File.WriteAllText(path + fileName, "0");
                return false;
            }
            else
                return true;


        }
    }
}
