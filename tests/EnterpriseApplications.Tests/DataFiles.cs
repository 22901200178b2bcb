/*
 * Builds a fresh set of SQLite files for each DataTests instance from the .sql scripts under db
 * next to the test assembly. It then seeds the rows that DataTests asserts on. Run executes a
 * whole script on one connection. Insert binds one parameter per value, so each call must give a
 * value for every column of the table, in order. Dispose clears the SQLite connection pools before
 * deleting the folder, so no pooled connection still holds a file when it goes.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using MainFrame;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// 임시 폴더에 배포되는 .sql 로 다섯 데이터 파일을 만들고 Define.startupPath_App 을 그 폴더로 둔다
    /// </summary>
    public sealed class DataFiles : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form keeps folders of parallel tests apart. The trailing separator lets
        /// file names be appended by plain concatenation, as in strPath + "HISTORY".
        /// </summary>
        public readonly string strPath = Path.Combine(Path.GetTempPath(), "rfid" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        /// <summary>
        /// Today's date in yyyyMMdd form, which the tests pass to date-bounded queries and expect
        /// back in rows written with today's date.
        /// </summary>
        public static readonly string strToday = DateTime.Today.ToString("yyyyMMdd");

        public DataFiles()
        {
            Directory.CreateDirectory(strPath);
            foreach (string strFile in new[] { "MASTER", "PDADB", "RFIDDB", "license" })
                Run(strFile, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", strFile + ".sql")));
            // HISTORY starts as a zero-length file, which SQLite opens as an empty database.
            File.WriteAllBytes(strPath + "HISTORY", new byte[0]);
            Define.startupPath_App = strPath;

            // D09 alone has a value in its last column; DataTests expects it to be left out of the
            // department lists.
            Insert("RFIDDB", "DEPT", "D01", "총무과", "", "");
            Insert("RFIDDB", "DEPT", "D02", "회계과", "D01", "");
            Insert("RFIDDB", "DEPT", "D09", "폐지과", "D01", "20200101");
            // DataTests expects a login for user1 and user3 but none for user2, whose second date,
            // 20200201, has passed.
            Insert("RFIDDB", "AUTH", "user1", "홍길동", "D01", "D01", "20200101", "20991231");
            Insert("RFIDDB", "AUTH", "user2", "김철수", "D02", "D02", "20200101", "20200201");
            Insert("RFIDDB", "AUTH", "user3", "이영희", "D02", "D09", "20990101", "");
            Insert("RFIDDB", "COMMON", "SLF006", "01", "정상");
            Insert("RFIDDB", "COMMON", "SLF006", "05", "취득검수");
            Insert("RFIDDB", "COMMON", "SLF006", "41", "매각");
            Insert("RFIDDB", "COMMON", "SLF009", "02", "관리전환");
            Insert("RFIDDB", "COMMON", "SLF009", "13", "기타");
            Insert("RFIDDB", "COMMON", "SLF012", "1", "양호");
            Insert("RFIDDB", "COMMON", "SLF005", "01", "본청");
            // Only the first plan's dates span today, and DataTests expects that plan and its year
            // 2026.
            Insert("RFIDDB", "PLAN", "정기재물조사", "20200101", "20991231", "2026");
            Insert("RFIDDB", "PLAN", "지난조사", "20190101", "20191231", "2019");

            Insert("MASTER", "MASTER", "P001", "E2000001", "01", "D01", "C1", "S1", "20200315", "150000", "창고");
            Insert("MASTER", "MASTER", "P002", "E2000002", "01", "D02", "C1", "S1", "20210101", "90000", "사무실");
            Insert("MASTER", "MASTER", "P003", "E2000003", "01", "D01", "C1", "S1", "20220101", "70000", "창고");
            Insert("MASTER", "ITEM", "C1", "책상");
            Insert("MASTER", "SPEC", "C1", "S1", "1200x600");
            // E2000003, P003's tag, is also seeded in JAEMUL.
            Insert("MASTER", "JAEMUL", "E2000003");

            // DataTests expects the later of the two, 20261201093015, as the last sync.
            Insert("PDADB", "SYNC", "20261201093015");
            Insert("PDADB", "SYNC", "20261130080000");
            Insert("PDADB", "ANALYSIS", "2026", "총무과", 10, 4, 6, "D01");
            Insert("PDADB", "ANALYSIS", "2019", "회계과", 3, 3, 0, "D02");
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(strPath, true);
        }

        private void Run(string strFile, string strSQL)
        {
            using (SQLiteConnection con = new SQLiteConnection("Data Source=" + strPath + strFile))
            {
                con.Open();
                new SQLiteCommand(strSQL, con).ExecuteNonQuery();
            }
        }

        public void Insert(string strFile, string strTable, params object[] values)
        {
            using (SQLiteConnection con = new SQLiteConnection("Data Source=" + strPath + strFile))
            {
                con.Open();
                // Builds one placeholder per value. For example, three values into DEPT give
                // "INSERT INTO DEPT VALUES(@p0,@p1,@p2)". The table name is concatenated into the
                // text, while the values are bound as parameters.
                SQLiteCommand cmd = new SQLiteCommand("INSERT INTO " + strTable + " VALUES(" + string.Join(",", values.Select((v, i) => "@p" + i)) + ")", con);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
