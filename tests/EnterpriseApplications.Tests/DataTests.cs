/*
 * Runs Define's query strings against the seeded files from DataFiles and checks the rows they
 * give. Files are opened through sqliteconn, with other files attached under their own names.
 * xUnit makes a new instance per test, so each test gets its own DataFiles, and rows one test
 * writes to WORK, JM_WORK or EXCEL are gone in the next. Values go into the SQL through
 * string.Format, with Q doubling single quotes where a test passes text. Writes are run on MASTER
 * with PDADB attached, and reads often attach RFIDDB too.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using MainFrame;
using Utillity;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>화면들이 실행하는 Define.cs 의 쿼리 : 같은 파일, 같은 ATTACH, 작은따옴표 두 번</summary>
    public class DataTests : IDisposable
    {
        private readonly DataFiles data = new DataFiles();
        private readonly string strToday = DataFiles.strToday;
        /// <summary>
        /// The MAC without hyphens is passed as the device ID to the write queries, and the
        /// expected WORK rows carry it in PDA_ID.
        /// </summary>
        private readonly string strMac = SystemInfo.GetMACAddressNoHyphen();

        public void Dispose()
        {
            data.Dispose();
        }

        private static string Q(string strValue)
        {
            // "자리 이동's" becomes "자리 이동''s", which SQL reads back as a single quote, so WHY must
            // hold the original text.
            return strValue.Replace("'", "''");
        }

        private static sqliteconn Open(string strFile, string[] attach)
        {
            sqliteconn conn = new sqliteconn(Define.startupPath_App + strFile, string.Empty);
            conn.open();
            foreach (string strAttach in attach)
                conn.ExecuteSQL(string.Format("ATTACH '{0}" + strAttach + "' AS " + strAttach, Define.startupPath_App));
            return conn;
        }

        /// <summary>화면처럼 GetString 으로 모든 열을 읽는다</summary>
        private static List<string[]> Query(string strFile, string strSQL, params string[] attach)
        {
            List<string[]> listRow = new List<string[]>();
            sqliteconn conn = Open(strFile, attach);
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            // A failing statement gives null (see the last tests), so this turns a bad query into
            // a clear assert failure.
            Assert.NotNull(sqldr);
            while (sqldr.Read())
            {
                string[] row = new string[sqldr.FieldCount];
                for (int i = 0; i < row.Length; i++)
                    row[i] = sqldr.GetString(i);
                listRow.Add(row);
            }
            sqldr.Close();
            conn.Close();
            return listRow;
        }

        private static void Execute(string strFile, string strSQL, params string[] attach)
        {
            sqliteconn conn = Open(strFile, attach);
            conn.ExecuteSQL(strSQL);
            conn.Close();
        }

        private static int QueryInt(string strFile, string strSQL)
        {
            sqliteconn conn = Open(strFile, new string[0]);
            SQLiteDataReader sqldr = conn.ExecuteReader(strSQL);
            // Expects at least one row and reads only its first column as an integer.
            Assert.True(sqldr.Read());
            int nValue = sqldr.GetInt32(0);
            sqldr.Close();
            conn.Close();
            return nValue;
        }

        private List<string[]> WorkRows()
        {
            // IFNULL turns the optional columns into "" so Query's GetString can read them. ORDER
            // BY ROWID keeps insert order, which the expected arrays rely on.
            return Query("PDADB", "SELECT PURC_SNO, PROC_ASK, PDA_ID, TAG_ID, DEPT_SRC, DEPT_TGT, QTY, AMOUNT, ASK_DATE, USER_SID, IFNULL(GUBUN,''), IFNULL(STAT,''), IFNULL(WHY,''), IFNULL(TCOL1,''), IFNULL(TCOL2,'') FROM WORK ORDER BY ROWID");
        }

        private string[] Login(string strId)
        {
            List<string[]> listRow = Query("RFIDDB", string.Format(Define.SQL_LOGIN, Q(strId), strToday, strToday));
            // Returns the last row when several match, and null when none do.
            return listRow.Count == 0 ? null : listRow[listRow.Count - 1];
        }

        [Fact]
        public void Login_ValidPeriodOrOpenEnd_AndLicenceRefused()
        {
            Assert.Equal(new[] { "user1", "홍길동", "D01", "총무과", "20200101", "20991231" }, Login("user1"));
            Assert.Null(Login("user2"));
            Assert.Equal("회계과", Login("user3")[3]);
            // Through Q the injected text stays a literal id, so no user matches.
            Assert.Null(Login("x' OR '1'='1"));

            string strLicense = string.Format(Define.SQL_LICENSE, strMac);
            Assert.Empty(Query("license", strLicense));
            data.Insert("license", "LICENSE", strMac, "N");
            // The license query gives no row before the MAC is added and still none after a row
            // with "N".
            Assert.Empty(Query("license", strLicense));
        }

        [Fact]
        public void DepartmentLists_AuthorizedAndLiving()
        {
            Assert.Equal(new[] { new[] { "D01", "총무과", "" } }, Query("RFIDDB", string.Format(Define.SQL_AUTHDEPT1, "user1")));
            // D09 is missing from both lists. AUTHDEPT1 gives only user1's department.
            Assert.Equal(new[] { new[] { "D01", "총무과", "", "" }, new[] { "D02", "회계과", "D01", "" } }, Query("RFIDDB", Define.SQL_AUTHDEPT2));
        }

        [Fact]
        public void PlanAndSurveySummary_OfTodaysPlanYear()
        {
            Assert.Equal(new[] { new[] { "정기재물조사", "20200101", "20991231", "2026" } }, Query("RFIDDB", string.Format(Define.SQL_JMJSPLAN, strToday, strToday)));

            sqliteconn db = Open("PDADB", new string[0]);
            // Read by column with GetInt32, since the counts are checked as numbers rather than
            // through Query's strings.
            SQLiteDataReader sh_result = db.ExecuteReader(string.Format(Define.SQL_JMJSANAL_GET, "2026"));
            Assert.True(sh_result.Read());
            Assert.Equal("총무과", sh_result.GetString(0));
            Assert.Equal(new[] { 10, 4, 6 }, new[] { sh_result.GetInt32(1), sh_result.GetInt32(2), sh_result.GetInt32(3) });
            Assert.Equal("D01", sh_result.GetString(4));
            Assert.False(sh_result.Read());
            sh_result.Close();
            db.Close();
        }

        [Fact]
        public void MainPage_LastSyncAndWorkCount()
        {
            Assert.Equal("20261201093015", Query("PDADB", Define.SQL_LASTSYNC)[0][0]);
            Assert.Equal(0, QueryInt("PDADB", Define.SQL_SYNC_PLAN));
            Execute("MASTER", string.Format(Define.SQL_CDGS_SET, strMac, "user1", "P001"), "PDADB");
            // SQL_JMJS_SET takes the item number twice, at {0} and at {3}. After this write and
            // the CDGS one, SQL_SYNC_PLAN goes from 0 to 2.
            Execute("MASTER", string.Format(Define.SQL_JMJS_SET, "P002", "user1", strMac, "P002"), "PDADB");
            Assert.Equal(2, QueryInt("PDADB", Define.SQL_SYNC_PLAN));
        }

        [Fact]
        public void LookupLists_TheirCodeRanges()
        {
            // Each list shows only some codes of its group. For example, SLF009 has 02 and 13 but
            // SQL_EDGB gives only 02, and SLF006 has 01, 05 and 41 but SQL_CBGB gives only 41.
            Assert.Equal(new[] { new[] { "총무과", "D01" }, new[] { "회계과", "D02" } }, Query("RFIDDB", Define.SQL_EDYC_DEPT1));
            Assert.Equal(new[] { new[] { "관리전환", "02" } }, Query("RFIDDB", Define.SQL_EDGB));
            Assert.Equal(new[] { new[] { "양호", "1" } }, Query("RFIDDB", Define.SQL_ITEMSTAT));
            Assert.Equal(new[] { new[] { "매각", "41" } }, Query("RFIDDB", Define.SQL_CBGB));
            Assert.Equal(new[] { new[] { "본청", "01" } }, Query("RFIDDB", Define.SQL_BYCB_DEPT1));
        }

        [Fact]
        public void TagLookup_FindsTagUntilItIsInWork()
        {
            // For E2000001 the row joins MASTER with ITEM and SPEC and with RFIDDB names such as
            // 총무과 and 정상, giving 13 columns.
            string strSQL = string.Format(Define.SQL_READ_LIST3, Q("E2000001"));
            Assert.Equal(new[] { new[] { "1200x600", "책상", "P001", "20200315", "정상", "01", "E2000001", "총무과", "150000", "C1", "S1", "D01", "창고" } },
                Query("MASTER", strSQL, "PDADB", "RFIDDB"));

            Execute("MASTER", string.Format(Define.SQL_CDGS_SET, strMac, "user1", "P001"), "PDADB");
            // Once P001 has work written for it, the tag lookup no longer returns it.
            Assert.Empty(Query("MASTER", strSQL, "PDADB", "RFIDDB"));

            // SQL_READ_LIST_TEST returns all 3 master rows.
            Assert.Equal(3, Query("MASTER", Define.SQL_READ_LIST_TEST, "RFIDDB").Count);
        }

        [Fact]
        public void ProcessingInserts_WriteWorkRows()
        {
            // A date apart from today shows which queries store the date passed in and which store
            // today: the CDGS and ISHI rows get strToday.
            string strDate = "20261218";
            Execute("MASTER", string.Format(Define.SQL_CDGS_SET, strMac, Q("user1"), Q("P001")), "PDADB");
            Execute("MASTER", string.Format(Define.SQL_EDYC_SET, strMac, "D02", strDate, "user1", "02", "1", Q("자리 이동's"), "P001"), "PDADB");
            Execute("MASTER", string.Format(Define.SQL_ISHI_SET, strMac, "user1", "P002"), "PDADB");
            Execute("MASTER", string.Format(Define.SQL_BYGJ_SET, strMac, strDate, "user1", "1", "노후", "P002"), "PDADB");
            Execute("MASTER", string.Format(Define.SQL_BYCB_SET, strMac, "01", "5000", strDate, "user1", "41", "300", "매각처분", "P003"), "PDADB");

            // One row per SET, in call order, with PROC_ASK 05, 21, 25, 31 and 40. The EDYC row
            // takes D02 as its target department. The BYCB row stores the 5000 passed in rather
            // than P003's master amount, and puts 300 and 매각처분 in TCOL1 and TCOL2.
            Assert.Equal(new[]
            {
                new[] { "P001", "05", strMac, "E2000001", "D01", "D01", "1", "150000", strToday, "user1", "", "", "", "", "" },
                new[] { "P001", "21", strMac, "E2000001", "D01", "D02", "1", "150000", strDate, "user1", "02", "1", "자리 이동's", "", "" },
                new[] { "P002", "25", strMac, "E2000002", "D02", "D02", "1", "90000", strToday, "user1", "", "", "", "", "" },
                new[] { "P002", "31", strMac, "E2000002", "D02", "D02", "1", "90000", strDate, "user1", "", "1", "노후", "", "" },
                new[] { "P003", "40", strMac, "E2000003", "D01", "01", "1", "5000", strDate, "user1", "41", "", "", "300", "매각처분" },
            }, WorkRows());
        }

        [Fact]
        public void Excel_SaveThenCancel()
        {
            Execute("MASTER", string.Format(Define.SQL_EXCEL_SET, "P001"), "PDADB");
            // P009 has no master row, so this second call adds nothing.
            Execute("MASTER", string.Format(Define.SQL_EXCEL_SET, "P009"), "PDADB");
            Assert.Equal(new[] { new[] { "P001", "E2000001" } }, Query("PDADB", "SELECT PURC_SNO, TAG_ID FROM EXCEL"));

            // SQLite names are case-insensitive, so excel and tag_id match EXCEL and TAG_ID.
            Execute("PDADB", "DELETE FROM excel WHERE tag_id != ''");
            Assert.Empty(Query("PDADB", "SELECT PURC_SNO, TAG_ID FROM EXCEL"));
        }

        [Fact]
        public void WorkCancel_ListsWorkThenDeletesIt()
        {
            Execute("MASTER", string.Format(Define.SQL_CDGS_SET, strMac, "user1", "P001"), "PDADB");
            Execute("MASTER", string.Format(Define.SQL_ISHI_SET, strMac, "user1", "P002"), "PDADB");
            // Only P001's CDGS work appears, shown with the name for code 05, 취득검수. P002's ISHI
            // work is not listed.
            Assert.Equal(new[] { new[] { "책상", "P001", "취득검수" } }, Query("MASTER", Define.SQL_JUCS_LIST, "PDADB", "RFIDDB"));

            Execute("MASTER", string.Format(Define.SQL_JUCS_SET, Q("P001")), "PDADB");
            // JUCS_SET removes P001's work, leaving only P002's row.
            Assert.Equal("P002", Assert.Single(WorkRows())[0]);
        }

        [Fact]
        public void Survey_FindsTagOfDeptUntilSurveyed()
        {
            Func<string, List<string[]>> list1 = strDept => Query("MASTER", string.Format(Define.SQL_JMJS_LIST1, "E2000001", strDept), "PDADB", "RFIDDB");
            Assert.Equal("P001", Assert.Single(list1("D01"))[2]);
            // The tag belongs to D01, so searching with D02 finds nothing.
            Assert.Empty(list1("D02"));
            Assert.Equal("총무과", Assert.Single(Query("MASTER", string.Format(Define.SQL_JMJS_LIST3, "E2000001"), "PDADB", "RFIDDB"))[7]);
            // E2000003, the tag seeded in JAEMUL, gives no row here.
            Assert.Empty(Query("MASTER", string.Format(Define.SQL_JMJS_LIST3, "E2000003"), "PDADB", "RFIDDB"));

            Execute("MASTER", string.Format(Define.SQL_JMJS_SET, "P001", "user1", strMac, "P001"), "PDADB");
            // JM_WORK's first column holds the current year taken from DateTime.Now. After this
            // survey write, the D01 search no longer finds the tag.
            Assert.Equal(new[] { new[] { DateTime.Now.ToString("yyyy"), "P001", "E2000001", "D01", "C1", "S1", "1", "150000", "user1", strMac } },
                Query("PDADB", "SELECT * FROM JM_WORK"));
            Assert.Empty(list1("D01"));
        }

        [Fact]
        public void AdHocSurvey_DeptItemsAndTagInMaster()
        {
            List<string[]> listRow = Query("MASTER", string.Format(Define.SQL_NBJS_LIST2, "D01"), "RFIDDB");
            // Column 6 holds the tag IDs of D01's two items, P001 and P003.
            Assert.Equal(new[] { "E2000001", "E2000003" }, listRow.ConvertAll(r => r[6]));
            Assert.Single(Query("MASTER", string.Format(Define.SQL_NBJS_LIST1, "E2000002")));
            Assert.Empty(Query("MASTER", string.Format(Define.SQL_NBJS_LIST1, "E2999999")));
        }

        [Fact]
        public void ExecuteReader_FailingStatement_GivesNull()
        {
            sqliteconn conn = Open("PDADB", new string[0]);
            // Both an unknown column and SQL_AUTHDEPT2, whose tables are not in PDADB, make
            // ExecuteReader give null instead of throwing.
            Assert.Null(conn.ExecuteReader("SELECT NO_COLUMN FROM WORK"));
            Assert.Null(conn.ExecuteReader(Define.SQL_AUTHDEPT2));
            conn.Close();
        }

        [Fact]
        public void SystemInfo_MacForms_Agree()
        {
            string strHyphen = SystemInfo.GetMACAddress();
            // Requires uppercase hex pairs joined by hyphens. The hyphen-free form must be the
            // same text with the hyphens removed.
            Assert.Matches(new Regex("^[0-9A-F]{2}(-[0-9A-F]{2})+$"), strHyphen);
            Assert.Equal(strHyphen.Replace("-", ""), SystemInfo.GetMACAddressNoHyphen());
        }
    }
}
