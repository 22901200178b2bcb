/*
 * Opens a SQLite file by path, adding a password only when one is given. It runs queries through
 * one connection. Read failures return null, while other statements throw.
 */
using System;
using System.Data.SQLite;

namespace MainFrame
{
    /// <summary>
    /// SQLite 데이터 파일 연결 (MASTER, PDADB, RFIDDB, license, HISTORY)
    /// </summary>
    public class sqliteconn
    {
        public SQLiteConnection con;

        public sqliteconn(string dataSource, string password)
        {
            string strConnection = "Data Source=" + dataSource;
            // An empty or null password leaves the connection string without a Password part.
            if (string.IsNullOrEmpty(password) == false)
            {
                strConnection += ";Password=" + password;
            }
            con = new SQLiteConnection(strConnection);
        }

        public void open()
        {
            con.Open();
        }

        public void Close()
        {
            con.Close();
        }

        /// <summary>
        /// 조회 쿼리 실행. 실패하면 null
        /// </summary>
        public SQLiteDataReader ExecuteReader(string strSQL)
        {
            try
            {
                SQLiteCommand cmd = new SQLiteCommand(strSQL, con);
                return cmd.ExecuteReader();
            }
            catch (Exception)
            {
                // Callers must check for null, because any error, including bad SQL, ends up here.
                return null;
            }
        }

        /// <summary>
        /// ATTACH, INSERT, DELETE 실행
        /// </summary>
        public int ExecuteSQL(string strSQL)
        {
            SQLiteCommand cmd = new SQLiteCommand(strSQL, con);
            // Exceptions are not caught here, so a failed ATTACH or INSERT reaches the caller.
            return cmd.ExecuteNonQuery();
        }
    }
}
