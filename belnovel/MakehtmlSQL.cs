/*
 * Runs SQL through whichever ADO.NET provider Main.Data_type names, using Main.Data_value as the
 * connection string. Each call opens its own connection and closes it on return. Command copies
 * SqlParameter objects into the provider's own parameter type. For providers other than SqlClient,
 * Command also passes the SQL text through Stand_in.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace belnovel
{
    /// <summary>
    /// 数据库访问：连接由设置 Data_type（数据提供程序）和 Data_value（连接字符串）决定
    /// </summary>
    public class MakehtmlSQL
    {
        private static DbCommand Command(DbConnection connection, string sql, SqlParameter[] parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = Main.Data_type == "System.Data.SqlClient" ? sql : Stand_in(sql);
            foreach (SqlParameter parameter in parameters ?? new SqlParameter[0])
            {
                DbParameter copy = command.CreateParameter();
                copy.ParameterName = parameter.ParameterName;
                // Names keep their @ prefix, and a null value becomes DBNull so the provider sends
                // SQL NULL.
                copy.Value = parameter.Value ?? DBNull.Value;
                command.Parameters.Add(copy);
            }
            return command;
        }

        /// <summary>
        /// 替身（PostgreSQL）不认紧跟字母的数字（T-SQL 认“1=1and”）：引号外这样的数字后补一个空格
        /// </summary>
        private static string Stand_in(string sql)
        {
            // Quoted strings match the first branch and come back unchanged. Elsewhere, "1=1and x"
            // becomes "1=1 and x". Digits inside a name such as a1b are preceded by a word
            // character, so they stay as they are.
            return Regex.Replace(sql, "'(?:[^']|'')*'|(?<![\\w.])\\d+(?=[A-Za-z_])", m => m.Value.StartsWith("'") ? m.Value : m.Value + " ");
        }

        private static DbConnection Open(DbProviderFactory factory)
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = Main.Data_value;
            connection.Open();
            return connection;
        }

        public static DataSet GetList(string sql)
        {
            return GetList(sql, null);
        }

        public static DataSet GetList(string sql, SqlParameter[] parameters)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(Main.Data_type);
            using (DbConnection connection = Open(factory))
            {
                DbDataAdapter adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = Command(connection, sql, parameters);
                DataSet set = new DataSet();
                adapter.Fill(set);
                // The rows of the first result set are in Tables[0], which is what every caller in
                // this program reads.
                return set;
            }
        }

        public static DataSet Query(string sql)
        {
            return GetList(sql, null);
        }

        public static object Query_object(string sql)
        {
            using (DbConnection connection = Open(DbProviderFactories.GetFactory(Main.Data_type)))
            {
                object value = Command(connection, sql, null).ExecuteScalar();
                // ExecuteScalar gives null when no row comes back, and DBNull is mapped to null
                // too, so callers see the same value in both cases.
                return value == DBNull.Value ? null : value;
            }
        }

        public static int ExecuteSql(string sql)
        {
            return ExecuteSql(sql, null);
        }

        public static int ExecuteSql(string sql, SqlParameter[] parameters)
        {
            using (DbConnection connection = Open(DbProviderFactories.GetFactory(Main.Data_type)))
            {
                return Command(connection, sql, parameters).ExecuteNonQuery();
            }
        }
    }
}
