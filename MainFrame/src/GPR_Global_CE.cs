/*
 * A WPF page class that holds SQL text for a local SQLite database, plus a constructor that builds
 * the page from its markup. The queries cover license and login checks, department and code-table
 * lookups, and tag-based item lists drawn from MASTER joined with ITEM, SPEC, COMMON and DEPT. The
 * INSERT statements copy one MASTER row, chosen by purchase number, into WORK, EXCEL or JM_WORK.
 * Three strings are public static and can be read without a page instance; the rest are
 * per-instance fields. Placeholders come in three styles ({0}, ? and %s), and each must be filled
 * its own way, because String.Format replaces only the braced markers and leaves ? and %s
 * untouched.
 */
using System.Windows;
using System.Windows.Controls;
using Utillity;
using Microsoft.Win32;

using atid.lib;
using atid.lib.reader;
using atid.lib.module.rfid.uhf;

using System.Data.SQLite;
using System.Net.NetworkInformation;
using System.Management;
using System.Net.Sockets;
using DraneRa.U9.NET;

namespace MainFrame
{
    /// <summary>
    /// GPR_Global_CE.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GPR_Global_CE : Page
    {
        /// <summary>
        /// 라이센스 사용 여부
        /// </summary>
        public static string SQL_LICENSE = @"SELECT USE FROM LICENSE WHERE MAC_ADDR = {0}"; //{0} = MAC_ADDR
        /// <summary>
        /// Counts every AUTH row with no filter and yields one scalar, which is zero when the table
        /// is empty. Because the statement has no placeholders, it can run as it stands.
        /// </summary>
        public static string SQL_AUTHCOUNT = @"SELECT COUNT(*) FROM AUTH";
        /// <summary>
        /// The {0}, {1} and {2} markers are composite-format slots, so the values are pasted in as
        /// raw SQL text and the caller must add any quotes a text value needs. AND binds tighter
        /// than OR, so the date test reads as (({1} BETWEEN ST_YMD AND END_YMD) AND ST_YMD &lt;
        /// {2}) OR END_YMD = ''. A row with an empty END_YMD therefore matches the user no matter
        /// what dates are supplied. The DEPT join drops any AUTH row whose DEPT_CODE has no DEPT
        /// entry. Sorting by ST_YMD descending puts the latest start first.
        /// </summary>
        public static string SQL_LOGIN = @"SELECT A.USR_SID, A.USR_NAM,  D.DEPT_CODE,D.DEPT_NM, ST_YMD , END_YMD FROM AUTH A JOIN DEPT D ON(D.DEPT_CODE=A.DEPT_CODE) WHERE (USR_SID = {0} ) AND (({1} BETWEEN ST_YMD AND END_YMD) AND (ST_YMD < {2}) OR (END_YMD = '')) ORDER BY A.ST_YMD DESC";

        //자동동기화 관련
        private string SQL_LASTSYNC = @"SELECT MAX(SYNC_END) FROM SYNC";

        //관리부서 관련(0~9)
        private string SQL_AUTHDEPT1 = @"SELECT A.SMRZN_DEP_CODE, D.DEPT_NM, D.DEL_YMD FROM AUTH A JOIN DEPT D ON(A.SMRZN_DEP_CODE = D.DEPT_CODE) WHERE USR_SID = ?";
        /// <summary>
        /// The list holds a single ?, which binds exactly one value, so this IN behaves as an
        /// equality test against that one parent code. Only departments whose DEL_YMD is an empty
        /// string are returned. A NULL DEL_YMD is not equal to '' and is therefore left out.
        /// </summary>
        private string SQL_AUTHDEPT2 = @"SELECT DEPT_CODE, DEPT_NM, DEL_YMD FROM DEPT WHERE UP_DEPT_CODE IN (?) and DEL_YMD =''";

        //다운로드기준 재고동기화
        private string SQL_SYNC_PLAN = @"SELECT (SELECT COUNT(*) FROM WORK)+(SELECT COUNT(*) FROM JM_WORK)";

        //읽기(13~21)

        //대상, 공급, 제조부서개재 + 입고상태 + 관리부서
        private string SQL_READ_LIST1 = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.DEPT_CODE IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK)";
        //대상, 공급 입고상태
        private string SQL_READ_LIST2 = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK)";
        //TAG_ID
        private string SQL_READ_LIST3 = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK)";

        //대상, 공급, 제조부서개재 + 입고상태각각 + 관리부서 + ITEM
        private string SQL_READ_LIST1_ITEM = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.DEPT_CODE IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.ATCL_CAT_NO = '%s'";
        //대상, 공급 입고상태각각 + ITEM
        private string SQL_READ_LIST2_ITEM = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.ATCL_CAT_NO = '%s'";
        //TAG_ID + ITEM
        private string SQL_READ_LIST3_ITEM = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.ATCL_CAT_NO = '%s'";

        //대상, 공급, 제조부서개재 + 입고상태각각 + 관리부서 + ITEM + SPEC
        private string SQL_READ_LIST1_ITEM_SPEC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.DEPT_CODE IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.ATCL_CAT_NO = '%s' AND M.ATCL_SIZ_NO = '%s'";
        //대상, 공급 입고상태각각 + ITEM + SPEC
        private string SQL_READ_LIST2_ITEM_SPEC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.ATCL_CAT_NO = '%s' AND M.ATCL_SIZ_NO = '%s'";
        //TAG_ID + ITEM + SPEC
        private string SQL_READ_LIST3_ITEM_SPEC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.ATCL_CAT_NO = '%s' AND M.ATCL_SIZ_NO = '%s'";

        //대상, 공급, 제조부서개재 + 입고상태각각 + 관리부서 + 구매번호
        private string SQL_READ_LIST1_PURC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.DEPT_CODE IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.PURC_SNO like '%s'"; 
        //대상, 공급 입고상태각각 + 구매번호
        private string SQL_READ_LIST2_PURC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.TAG_PROC IN (%s) AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.PURC_SNO like '%s'";
        //TAG_ID + 구매번호
        private string SQL_READ_LIST3_PURC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN ITEM I ON(M.ATCL_CAT_NO=I.ATCL_CAT_NO) JOIN SPEC S ON(M.ATCL_CAT_NO=S.ATCL_CAT_NO AND M.ATCL_SIZ_NO=S.ATCL_SIZ_NO) JOIN COMMON C ON(M.TAG_PROC=C.CODE) JOIN DEPT D ON(M.DEPT_CODE = D.DEPT_CODE) WHERE CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.PURC_SNO NOT IN(SELECT PURC_SNO FROM WORK) AND M.PURC_SNO like '%s' ";
        //출고요청 및 입고확인(42~45)
        private string SQL_EDGB = @"SELECT CODE_CTN FROM COMMON WHERE CODE_ID = 'SLF009' AND CODE BETWEEN '02' AND '12'";
        /// <summary>
        /// Reverse lookup that turns a displayed CODE_CTN text back into its SLF009 code. It pairs
        /// with the list query above, which selects codes '02' through '12'. That range is compared
        /// as text, so a one-character code '1' falls inside it ('02' &lt; '1' &lt; '12'). If
        /// several rows share the same text, more than one code comes back.
        /// </summary>
        private string SQL_EDGB_CODE = @"SELECT CODE FROM COMMON WHERE CODE_ID = 'SLF009' AND CODE_CTN = ?";
        /// <summary>
        /// LENGTH(DEL_YMD) &lt; 1 keeps rows whose DEL_YMD is empty. A NULL DEL_YMD gives a NULL
        /// length and fails the test. A department passes if its own UP_DEPT_CODE is shorter than 7
        /// characters, or if its parent is the department returned by the inner query. That inner
        /// query is used as a scalar, so SQLite takes only its first row when several departments
        /// have short parent codes.
        /// </summary>
        private string SQL_EDYC_DEPT1 = @"SELECT DEPT_NM FROM DEPT WHERE LENGTH(DEL_YMD) < 1 AND ((UP_DEPT_CODE = (SELECT DEPT_CODE FROM DEPT WHERE LENGTH(UP_DEPT_CODE) < 7)) OR LENGTH(UP_DEPT_CODE) < 7)";
        /// <summary>
        /// The two ? marks bind in order: the first feeds LENGTH and the second is the LIKE
        /// pattern. SQLite's SUBSTR counts from 1, so starting at the prefix length keeps the
        /// prefix's last character. For example, prefix 'AB' with DEPT_NM 'ABCD' gives
        /// SUBSTR('ABCD', 2) = 'BCD'. The LIKE pattern needs its own % to match more than the exact
        /// text.
        /// </summary>
        private string SQL_EDYC_DEPT2 = @"SELECT SUBSTR(DEPT_NM, LENGTH(?)) FROM DEPT WHERE LENGTH(DEL_YMD) < 1 AND DEPT_NM LIKE ?";
        /// <summary>
        /// Exact-name lookup over live departments only. Two live departments with the same name
        /// both return, so a caller that reads just the first row gets whichever SQLite yields
        /// first.
        /// </summary>
        private string SQL_EDYC_DEPT_CODE = @"SELECT DEPT_CODE FROM DEPT WHERE DEPT_NM = ? AND LENGTH(DEL_YMD) < 1";
        /// <summary>
        /// Lists every SLF012 text. There is no ORDER BY, so the row order is whatever SQLite
        /// produces. Any list built from it should not depend on a fixed position.
        /// </summary>
        private string SQL_ITEMSTAT = @"SELECT CODE_CTN FROM COMMON WHERE CODE_ID = 'SLF012'";
        /// <summary>
        /// Maps a chosen SLF012 text back to its code. The ? must match CODE_CTN exactly, including
        /// case and spacing, or no row returns.
        /// </summary>
        private string SQL_ITEMSTAT_CODE = @"SELECT CODE FROM COMMON WHERE CODE_ID = 'SLF012' AND CODE_CTN = ?";

        //재차이동(46~48)
        private string SQL_CDGS_SET = @"INSERT INTO WORK( PURC_SNO, PROC_ASK, PDA_ID, TAG_ID, DEPT_SRC, DEPT_TGT, QTY, AMOUNT, ASK_DATE, USER_SID) SELECT PURC_SNO, '05', ?, TAG_ID, DEPT_CODE, DEPT_CODE, '1', CHG_AMT, strftime('%Y%m%d', 'now', 'localtime'), ? FROM MASTER WHERE PURC_SNO = ?";

        //용도변경(49~51)
        //AMOUNT 미넣어줘서 VARCHAR에 넣어 계속 에러 , SQL파일 , INISQL 파일(목 서버) 수정.
        private string SQL_EDYC_SET = @"INSERT INTO WORK( PURC_SNO, PROC_ASK, PDA_ID, TAG_ID, DEPT_SRC, DEPT_TGT, QTY, AMOUNT, ASK_DATE, USER_SID, GUBUN, STAT, WHY) SELECT PURC_SNO, '21', ?, TAG_ID, DEPT_CODE, ?, '1', CHG_AMT, ?, ?, ?, ?, ? FROM MASTER WHERE PURC_SNO = ?";

        //이설이동(54~56) , 보관구역은 UI만 바꾸는게 아니라, Work테이블에 추가하여야함.
        private string SQL_ISHI_SET = @"INSERT INTO WORK( PURC_SNO, PROC_ASK, PDA_ID, TAG_ID, DEPT_SRC, DEPT_TGT, QTY, AMOUNT, ASK_DATE, USER_SID) SELECT PURC_SNO, '25', ?, TAG_ID, DEPT_CODE, DEPT_CODE, '1', CHG_AMT, strftime('%Y%m%d', 'now', 'localtime'), ? FROM MASTER WHERE PURC_SNO = ?";

        //불용객체(58~60)
        //AMOUNT 미넣어줘서 VARCHAR에 넣어 계속 에러 , SQL파일 , INISQL 파일(목 서버) 수정.
        private string SQL_BYGJ_SET = @"INSERT INTO WORK( PURC_SNO, PROC_ASK, PDA_ID, TAG_ID, DEPT_SRC, DEPT_TGT, QTY, AMOUNT, ASK_DATE, USER_SID, STAT, WHY) SELECT PURC_SNO, '31', ?, TAG_ID, DEPT_CODE, DEPT_CODE, '1', CHG_AMT, ?, ?, ?, ? FROM MASTER WHERE PURC_SNO = ?";

        //인계인수(63~65)
        //AMOUNT 미넣어줘서 VARCHAR에 넣어 계속 에러 , SQL파일 , INISQL 파일(목 서버) 수정.
        private string SQL_BYCB_SET = @"INSERT INTO WORK( PURC_SNO, PROC_ASK, PDA_ID, TAG_ID, DEPT_SRC, DEPT_TGT, QTY, AMOUNT, ASK_DATE, USER_SID, GUBUN, TCOL1, TCOL2) SELECT PURC_SNO, '40', ?, TAG_ID, DEPT_CODE, ?, '1', ?, ?, ?, ?, ?, ? FROM MASTER WHERE PURC_SNO = ?";

        //EXCEL TABLE에 넣어줌 (자동전송 안하려고)
        private string SQL_EXCEL_SET = @"INSERT INTO EXCEL( PURC_SNO, TAG_ID) SELECT PURC_SNO, TAG_ID FROM MASTER WHERE PURC_SNO = ?";

        //수부대처리
        private string SQL_BYCB_DEPT1 = @"SELECT CODE_CTN FROM COMMON WHERE CODE_ID = 'SLF005' AND CODE_CTN NOT LIKE '% %'";
        /// <summary>
        /// Same prefix-stripping pattern as the department version, but over SLF005 entries in
        /// COMMON. The first ? is the prefix for LENGTH and the second is the LIKE pattern. Because
        /// SUBSTR is 1-based, the result keeps the prefix's last character. The query above it
        /// returns only texts without a space, so this one is the way to reach entries that do
        /// contain one.
        /// </summary>
        private string SQL_BYCB_DEPT2 = @"SELECT SUBSTR(CODE_CTN, LENGTH(?)) FROM COMMON WHERE CODE_ID = 'SLF005' AND CODE_CTN LIKE ?";
        /// <summary>
        /// Turns an SLF005 display text back into its CODE. The text must match exactly. Duplicate
        /// texts yield several codes.
        /// </summary>
        private string SQL_BYCB_DEPT_CODE = @"SELECT CODE FROM COMMON WHERE CODE_ID = 'SLF005' AND CODE_CTN = ?";
        /// <summary>
        /// Codes '41' to '44' are compared as text. '410' falls inside the range, while '4' (less
        /// than '41') and '5' (greater than '44') fall outside. The result is only the display
        /// texts, so SQL_CBGB_CODE is needed to map a choice back to its code.
        /// </summary>
        private string SQL_CBGB = @"SELECT CODE_CTN FROM COMMON WHERE CODE_ID = 'SLF006' AND CODE BETWEEN '41' AND '44'";
        /// <summary>
        /// Reverse lookup under SLF006, the same code group that the item list queries join on for
        /// TAG_PROC. A text that matches nothing returns no row.
        /// </summary>
        private string SQL_CBGB_CODE = @"SELECT CODE FROM COMMON WHERE CODE_ID = 'SLF006' AND CODE_CTN = ?";
        //17 요청재고처리현황
        private string SQL_JUCS_LIST = @"SELECT I.ATCL_CAT_NM, M.PURC_SNO, C.CODE_CTN FROM MASTER M JOIN SPEC S ON(M.ATCL_SIZ_NO=S.ATCL_SIZ_NO AND M.ATCL_CAT_NO = S.ATCL_CAT_NO) JOIN ITEM I ON(S.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN COMMON C ON(W.PROC_ASK = C.CODE) JOIN WORK W ON (M.PURC_SNO = W.PURC_SNO) WHERE CODE_ID = 'SLF006'";

        //18 요청재고취소
        private string SQL_JUCS_SET = @"DELETE FROM WORK WHERE PURC_SNO = '%s'";

        //현황A OR JOIN(조건) 아용
        private string SQL_JMJSPLAN = @"SELECT SUBJECT, ST_YMD, END_YMD, YY FROM PLAN WHERE ST_YMD <= strftime('%Y%m%d', 'now', 'localtime') AND END_YMD >= strftime('%Y%m%d', 'now', 'localtime')";
        /// <summary>
        /// One ? for the analysis year. Each row gives a department name, quantity, synced
        /// quantity, shortage and department code in that column order, which any reader must index
        /// by position.
        /// </summary>
        private string SQL_JMJSANAL_GET = @"SELECT DEPT_NAME, QTY, SYNC_QTY, SHORT, DEPT_CODE FROM ANALYSIS WHERE ANA_YY = ?";
        /// <summary>
        /// The second ? is a LIKE pattern. Without % wildcards supplied by the caller, it matches
        /// only whole names. SQLite's LIKE ignores case only for ASCII letters by default.
        /// </summary>
        private string SQL_JMJSANAL_GET_SEARCH = @"SELECT DEPT_NAME, QTY, SYNC_QTY, SHORT, DEPT_CODE FROM ANALYSIS WHERE ANA_YY = ? AND DEPT_NAME LIKE ?";

        //SQL_JMJS_SET : 모바일에서 제공하는 PURC_SNO 값을 JM_WORK table에 저장.
        //AMOUNT 미넣어줘서 VARCHAR에 넣어 계속 에러 , SQL파일 , INISQL 파일(목 서버) 수정.
        private string SQL_JMJS_SET = @"INSERT INTO JM_WORK( YY, PURC_SNO, TAG_ID, DEPT_CODE, GOV_ATCL_CAT_NO, ATCL_SIZ_NO, LG_QT, LG_AMT, LAST_CORT_ID, PDA_ID ) SELECT strftime('%Y', 'now', 'localtime'), ?, TAG_ID, DEPT_CODE, ATCL_CAT_NO, ATCL_SIZ_NO, '1', CHG_AMT, ?, ? FROM MASTER WHERE PURC_SNO = ?";
        //현황B
        //대상, 제조부서개재 + 관리부서 + 입고상태 + TAG_ID //24. 현황B - 같은 품목 스피너 선택 (SPEC)
        private string SQL_JMJS_LIST1 = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.DEPT_CODE = '%s'";
        //id 입고상태
        private string SQL_JMJS_LIST3 = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ?";
        //대상, 제조부서개재 + 관리부서 + 입고상태
        private string SQL_JMJS_List2 = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE M.TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL) AND M.TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.DEPT_CODE = '%s'";

        //26. 현황B - 다른품목 선택 (ITEM)
        private string SQL_JMJS_LIST1_ITEM = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.DEPT_CODE = '%s'   AND M.ATCL_CAT_NO = '%s'";
        //25. 현황B - 아스키 15 이하 문자열입력 - 물품코드 --> 입고상태
        private string SQL_JMJS_LIST3_ITEM = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ?   AND M.ATCL_CAT_NO = '%s'";
        //27. 현황B - 다른품목 선택해서 리스트 뿌려주기--> 입고상태
        private string SQL_JMJS_List2_ITEM = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE M.TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL) AND M.TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.DEPT_CODE = '%s'  AND M.ATCL_CAT_NO = '%s'";
        //28. 현황B - 물품코드+규격번호 
        private string SQL_JMJS_LIST1_ITEM_SPEC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.DEPT_CODE = '%s'  AND M.ATCL_CAT_NO = '%s' AND M.ATCL_SIZ_NO = '%s'";
        //29. 현황B - 물품코드 + 규격번호 +입고상태
        private string SQL_JMJS_LIST3_ITEM_SPEC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ?  AND M.ATCL_CAT_NO = '%s' AND M.ATCL_SIZ_NO = '%s'";
        //SQL_JMJS_List2_ITEM_SPEC : 30. 현황B - 물품코드 + 규격번호 변경 결과
        private string SQL_JMJS_List2_ITEM_SPEC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE M.TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL) AND M.TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.DEPT_CODE = '%s'  AND M.ATCL_CAT_NO = '%s' AND M.ATCL_SIZ_NO = '%s'";
        //31. 현황B 2) 현황 목록 조회 : 대상부서, 공급부서, 제조부서 간 조회  // 물품코드 +규격번호 + 구매번호
        private string SQL_JMJS_LIST1_PURC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ? AND M.DEPT_CODE = '%s' AND M.PURC_SNO like '%s'";
        //33. 현황B 2) 현황 목록 조회 : 입고상태 --> 구매번호          // 입고 상태 +구매번호
        private string SQL_JMJS_LIST3_PURC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL)AND TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.TAG_ID = ?   AND M.PURC_SNO like '%s'";
        //SQL_JMJS_List2_PURC :  35. 현황B 2) 현황 목록 '전체' 클릭하면 구매번호별 결과           // 부서명+구매번호
        private string SQL_JMJS_List2_PURC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE M.TAG_ID NOT IN (SELECT TAG_ID FROM JAEMUL) AND M.TAG_ID NOT IN (SELECT TAG_ID FROM JM_WORK) AND C.CODE_ID = 'SLF006' AND M.DEPT_CODE = '%s'  AND M.PURC_SNO like '%s'";

        //일련물품10품목만지원
        private string SQL_NBJS_LIST1 = @"SELECT TAG_ID  FROM MASTER WHERE TAG_ID = ? ";
        /// <summary>
        /// The %s after DEPT_CODE is not quoted, so the substituted value must be numeric or carry
        /// its own quotes. There is no TAG_ID filter, so every MASTER row of that department comes
        /// back. The inner joins drop rows lacking a matching ITEM, SPEC, COMMON (SLF006) or DEPT
        /// entry.
        /// </summary>
        private string SQL_NBJS_LIST2 = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE C.CODE_ID = 'SLF006' AND M.DEPT_CODE = %s";
        /// <summary>
        /// Counts the same department's MASTER rows, but through IN subqueries instead of joins. It
        /// never checks DEPT, and it checks SPEC on ATCL_SIZ_NO alone rather than the
        /// category-and-size pair. The count can therefore differ from the rows listed by
        /// SQL_NBJS_LIST2. For example, a row whose DEPT_CODE has no DEPT entry is counted but not
        /// listed. A duplicate CODE value in COMMON does not inflate this count, whereas a join
        /// would repeat the row.
        /// </summary>
        private string SQL_NBJS_LIST2_COUNT = @"SELECT count(*) FROM MASTER WHERE DEPT_CODE = %s and TAG_PROC in (select CODE from common where CODE_ID = 'SLF006') and ATCL_CAT_NO in (select ATCL_CAT_NO from ITEM) and ATCL_SIZ_NO in (select ATCL_SIZ_NO from SPEC)";

        /// <summary>
        /// Tests whether a scanned tag exists in MASTER under a given item code. The ? takes the
        /// tag and the quoted %s takes the ATCL_CAT_NO. An empty result means the tag is unknown or
        /// belongs to another item.
        /// </summary>
        private string SQL_NBJS_LIST1_ITEM= @"SELECT TAG_ID  FROM MASTER WHERE TAG_ID = ? AND ATCL_CAT_NO = '%s'";
        /// <summary>
        /// Narrows the department list to one item. The first %s is the unquoted department code
        /// and the second is the quoted item code, so the substitution order must match.
        /// </summary>
        private string SQL_NBJS_LIST2_ITEM = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE C.CODE_ID = 'SLF006' AND M.DEPT_CODE = %s AND m.ATCL_CAT_NO = '%s'";
        /// <summary>
        /// Count paired with SQL_NBJS_LIST2_ITEM. The ITEM subquery holds the category to one code.
        /// Unlike the other counts here, it has no SPEC check, so rows whose size has no SPEC entry
        /// are counted but not listed.
        /// </summary>
        private string SQL_NBJS_LIST2_COUNT_ITEM = @"SELECT count(*) FROM MASTER WHERE DEPT_CODE = %s and TAG_PROC in (select CODE from common where CODE_ID = 'SLF006') and ATCL_CAT_NO in (select ATCL_CAT_NO from ITEM where ATCL_CAT_NO = '%s') ";
 
        /// <summary>
        /// Tag existence check narrowed by item and size. The ? is the tag, then the %s values are
        /// the item code followed by the size code, both quoted.
        /// </summary>
        private string SQL_NBJS_LIST1_ITEM_SPEC= @"SELECT TAG_ID  FROM MASTER WHERE TAG_ID = ? AND ATCL_CAT_NO = '%s' AND ATCL_SIZ_NO = '%s'";
        /// <summary>
        /// Department list narrowed by item and size. The %s order is department (unquoted), then
        /// item, then size.
        /// </summary>
        private string SQL_NBJS_LIST2_ITEM_SPEC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE C.CODE_ID = 'SLF006' AND M.DEPT_CODE = %s AND m.ATCL_CAT_NO = '%s' AND m.ATCL_SIZ_NO = '%s'";
        /// <summary>
        /// Count paired with SQL_NBJS_LIST2_ITEM_SPEC. The SPEC subquery tests ATCL_SIZ_NO by
        /// itself, so it does not confirm that the size belongs to that item. DEPT is also not
        /// checked here.
        /// </summary>
        private string SQL_NBJS_LIST2_COUNT_ITEM_SPEC = @"SELECT count(*) FROM MASTER WHERE DEPT_CODE = %s and TAG_PROC in (select CODE from common where CODE_ID = 'SLF006') and ATCL_CAT_NO in (select ATCL_CAT_NO from ITEM where ATCL_CAT_NO = '%s' ) and ATCL_SIZ_NO in (select ATCL_SIZ_NO from SPEC where ATCL_SIZ_NO = '%s')";
 
        /// <summary>
        /// Tag existence check with a purchase-number pattern. LIKE treats % and _ in the
        /// substituted value as wildcards. A value without % must match the whole PURC_SNO.
        /// </summary>
        private string SQL_NBJS_LIST1_PURC = @"SELECT TAG_ID  FROM MASTER WHERE TAG_ID = ? and PURC_SNO like '%s' ";
        /// <summary>
        /// Department list filtered by a purchase-number LIKE pattern. The %s order is department
        /// (unquoted), then the quoted pattern.
        /// </summary>
        private string SQL_NBJS_LIST2_PURC = @"SELECT S.ATCL_SIZ_NM, I.ATCL_CAT_NM, M.PURC_SNO, M.PURC_YMD, C.CODE_CTN, M.TAG_PROC, M.TAG_ID, D.DEPT_NM, M.CHG_AMT, M.ATCL_CAT_NO, M.ATCL_SIZ_NO, M.DEPT_CODE, M.DEPO_PLC FROM MASTER M JOIN DEPT D ON (M.DEPT_CODE = D.DEPT_CODE) JOIN COMMON C ON (M.TAG_PROC = C.CODE) JOIN ITEM I ON(M.ATCL_CAT_NO = I.ATCL_CAT_NO) JOIN SPEC S ON( M.ATCL_CAT_NO = S.ATCL_CAT_NO AND M.ATCL_SIZ_NO = S.ATCL_SIZ_NO ) WHERE C.CODE_ID = 'SLF006' AND M.DEPT_CODE = %s and m.PURC_SNO like '%s'";
        /// <summary>
        /// Count paired with SQL_NBJS_LIST2_PURC, using the same subquery checks as the plain
        /// count. It can differ from the listed rows for the same reasons: DEPT is not checked, and
        /// SPEC is tested by size alone.
        /// </summary>
        private string SQL_NBJS_LIST2_COUNT_PURC = @"SELECT count(*) FROM MASTER WHERE DEPT_CODE = %s and TAG_PROC in (select CODE from common where CODE_ID = 'SLF006') and ATCL_CAT_NO in (select ATCL_CAT_NO from ITEM) and ATCL_SIZ_NO in (select ATCL_SIZ_NO from SPEC) and PURC_SNO like '%s'";

        /// <summary>
        /// C# runs the field initializers above before this body, so every SQL string is already
        /// set by the time the page is built.
        /// </summary>
        public GPR_Global_CE()
        {
            // Loads the page's XAML and connects its named elements. Those elements stay null
            // until this call returns, so any code touching them must come after it.
            InitializeComponent();
        }
    }
}
