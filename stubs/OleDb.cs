// Stand-in for System.Data.OleDb, which Mono does not implement. It is compiled into the program
// only where the OS is not Windows, holds only the members that frmMain calls, and hands each
// call on to MySqlConnector, against a MariaDB server (see start-mariadb.sh beside this file).
using System.Data.Common;
using MySqlConnector;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal readonly MySqlConnection Conn;

		public OleDbConnection(string connectionString)
		{
			// The OLE DB form names its provider; MySqlConnector takes the rest as it stands.
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			builder.Remove("Provider");
			Conn = new MySqlConnection(builder.ConnectionString);
		}

		public ConnectionState State { get { return Conn.State; } }

		public void Open() { Conn.Open(); }

		public void Close() { Conn.Close(); }
	}

	public class OleDbCommand : IDisposable
	{
		private readonly MySqlCommand comm = new MySqlCommand();

		public OleDbCommand()
		{
			Parameters = new OleDbParameterCollection(comm.Parameters);
		}

		public OleDbCommand(string cmdText, OleDbConnection connection) : this()
		{
			CommandText = cmdText;
			Connection = connection;
		}

		public OleDbConnection Connection { set { comm.Connection = value.Conn; } }

		public string CommandText { set { comm.CommandText = value; } }

		public OleDbParameterCollection Parameters { get; private set; }

		public OleDbDataReader ExecuteReader() { return new OleDbDataReader(comm.ExecuteReader()); }

		public int ExecuteNonQuery() { return comm.ExecuteNonQuery(); }

		public void Dispose() { comm.Dispose(); }
	}

	public class OleDbParameterCollection
	{
		private readonly MySqlParameterCollection parameters;

		internal OleDbParameterCollection(MySqlParameterCollection parameters)
		{
			this.parameters = parameters;
		}

		public void Clear() { parameters.Clear(); }

		// OLE DB binds the ? markers by position, so the name is not handed on: MySqlConnector fills
		// the markers with the unnamed parameters in the order they were added.
		public void AddWithValue(string parameterName, object value)
		{
			MySqlParameter p = new MySqlParameter();
			p.Value = value;
			parameters.Add(p);
		}
	}

	public class OleDbDataReader
	{
		private readonly MySqlDataReader reader;

		internal OleDbDataReader(MySqlDataReader reader)
		{
			this.reader = reader;
		}

		public object this[int i] { get { return reader[i]; } }

		public object this[string name] { get { return reader[name]; } }

		public int FieldCount { get { return reader.FieldCount; } }

		public bool IsClosed { get { return reader.IsClosed; } }

		public bool Read() { return reader.Read(); }

		public string GetName(int i) { return reader.GetName(i); }

		public int GetOrdinal(string name) { return reader.GetOrdinal(name); }

		public Type GetFieldType(int i) { return reader.GetFieldType(i); }

		public void Close() { reader.Close(); }
	}
}
