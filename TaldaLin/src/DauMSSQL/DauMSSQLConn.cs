using System;
using System.Data.SqlClient;

namespace DauMSSQL
{
	/// <summary>
	/// A connection to SQL Server over System.Data.SqlClient.
	/// </summary>
	public class DauMSSQLConn : IDisposable
	{
		SqlConnection conn;

		public void Open(string dataSource, string catalog, string user, string password)
		{
			var cs = new SqlConnectionStringBuilder { DataSource = dataSource, InitialCatalog = catalog, UserID = user, Password = password, Pooling = false };
			conn = new SqlConnection(cs.ConnectionString);
			conn.Open();
		}

		/// <summary>
		/// Runs sql with parameters[k] bound as @p0, @p1, ...
		/// </summary>
		public DauRecordSetMySQL MSSQLOpenView(string sql, object[] parameters)
		{
			var cmd = new SqlCommand(sql, conn);
			for (int k = 0; k < parameters.Length; k++)
				cmd.Parameters.AddWithValue("@p" + k, parameters[k] ?? DBNull.Value);
			return new DauRecordSetMySQL(cmd.ExecuteReader());
		}

		public void Close()
		{
			if (conn != null) conn.Close();
		}

		public void Dispose()
		{
			Close();
		}
	}

	/// <summary>
	/// The records of a query, read forward one at a time.
	/// </summary>
	public class DauRecordSetMySQL : IDisposable
	{
		readonly SqlDataReader rd;

		public bool EOF { get; private set; }

		public DauRecordSetMySQL(SqlDataReader reader)
		{
			rd = reader;
			Next();
		}

		public void Next()
		{
			EOF = !rd.Read();
		}

		public int ColumnCount() { return rd.FieldCount; }
		public string ColumnName(int j) { return rd.GetName(j); }

		/// <summary>
		/// The server's type name, such as "float", "datetime", "int", "bit" or "nvarchar".
		/// </summary>
		public string ColumnType(int j) { return rd.GetDataTypeName(j); }

		public double f(int j) { return rd.IsDBNull(j) ? 0 : Convert.ToDouble(rd.GetValue(j)); }
		public DateTime date(int j) { return rd.IsDBNull(j) ? DateTime.MinValue : rd.GetDateTime(j); }
		public int i(int j) { return rd.IsDBNull(j) ? 0 : Convert.ToInt32(rd.GetValue(j)); }
		public string s(int j) { return rd.IsDBNull(j) ? "" : Convert.ToString(rd.GetValue(j), System.Globalization.CultureInfo.InvariantCulture); }

		public void Close()
		{
			rd.Close();
		}

		public void Dispose()
		{
			Close();
		}
	}
}
