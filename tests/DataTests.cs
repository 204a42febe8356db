/*
 * Integration tests that drive frmMain through Ui and check the resulting tables with direct
 * MySqlConnector queries. Server logs in as root on the port given by DBCONVENT_PORT, or 3306 if
 * it is unset. OleDb adds a Provider entry and the test catalog, in the form that frmMain's
 * dialogs accept.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DbConvent;
using MySqlConnector;
using Xunit;

/// <summary>The data jobs, against the MariaDB server that stubs/start-mariadb.sh starts.</summary>
public class DataTests
{
	static readonly string Server = "Data Source=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("DBCONVENT_PORT") ?? "3306") + ";User ID=root;Password=";
	static readonly string OleDb = "Provider=SQLOLEDB;" + Server + ";Initial Catalog=dbconvent_test";

	public DataTests()
	{
		// xUnit builds a new instance for each test, so every Fact starts with an empty database.
		// The statement runs in the mysql database because dbconvent_test may not exist yet.
		Sql("DROP DATABASE IF EXISTS dbconvent_test; CREATE DATABASE dbconvent_test", "mysql");
	}

	static void Sql(string sql, string database = "dbconvent_test")
	{
		using (var conn = new MySqlConnection(Server + ";Database=" + database))
		{
			conn.Open();
			new MySqlCommand(sql, conn).ExecuteNonQuery();
		}
	}

	/// <summary>The rows of a table, in id order, a line each.</summary>
	static string Rows(string table)
	{
		using (var conn = new MySqlConnection(Server + ";Database=dbconvent_test"))
		{
			conn.Open();
			// ORDER BY 1 sorts on the first column, which is id in every table here, so src and
			// dst compare equal whatever order the rows were inserted in. NULL cells print as the
			// text NULL so they stay distinct from empty strings.
			var dr = new MySqlCommand("SELECT * FROM " + table + " ORDER BY 1", conn).ExecuteReader();
			string rows = "";
			while (dr.Read())
				rows += string.Join("|", Enumerable.Range(0, dr.FieldCount).Select(i => dr.IsDBNull(i) ? "NULL" : Convert.ToString(dr[i]))) + "\n";
			return rows;
		}
	}

	/// <summary>Opens frmMain with both connections and the two tables set through its dialogs.</summary>
	static frmMain Ready(string from, string to)
	{
		frmMain f = Ui.Open();
		Ui.SetConns(f, OleDb, OleDb);
		// Answer clicks btnSetTable and fills the frmTables dialog it opens with from and to, then
		// presses 确定.
		Ui.Answer(() => Ui.Click(f, "btnSetTable"), Ui.Type(from, to));
		return f;
	}

	static ListBox List(frmMain f, string name)
	{
		return (ListBox)Ui.Get(f, name);
	}

	[Fact]
	public void SetTableListsTheColumnsOfBothTables()
	{
		Sql("CREATE TABLE src (id INT, name VARCHAR(20)); CREATE TABLE dst (a INT, b VARCHAR(20), c INT)");
		frmMain f = Ready("src", "dst");
		Assert.Equal("src", Ui.Get(f, "FTbName"));
		Assert.Equal("dst", Ui.Get(f, "TTbName"));
		ComboBox cbTo = (ComboBox)Ui.Get(f, "cbTo");
		// cbTo lists 所有 first and then each destination column. Selecting index 2, which is column
		// b, appends b to lbTo once more.
		Assert.Equal("所有,a,b,c", Ui.Items(cbTo.Items));
		Assert.Equal("id,name", Ui.Items(List(f, "lbFrom").Items));
		Assert.Equal("a,b,c", Ui.Items(List(f, "lbTo").Items));
		cbTo.SelectedIndex = 2;
		Assert.Equal("a,b,c,b", Ui.Items(List(f, "lbTo").Items));
	}

	[Fact]
	public void StartCopiesEveryTypeAndNullAndCanRunAgain()
	{
		// The columns cover a string holding a quote, dates, 64-bit and small integers, a decimal,
		// a boolean, floats and an unsigned byte. Row 2 is NULL in every column after id, and row
		// 3 holds empty, zero and negative values.
		const string cols = "(id INT, s VARCHAR(20), d DATETIME, l BIGINT, sh SMALLINT, m DECIMAL(10,2), b TINYINT(1), f FLOAT, g DOUBLE, u TINYINT UNSIGNED)";
		Sql("CREATE TABLE src " + cols + "; CREATE TABLE dst " + cols + ";" +
			"INSERT INTO src VALUES (1, 'a''b', '2005-03-07 09:05:00', 9000000000, -7, 12.34, 1, 1.5, 0.125, 200)," +
			"(2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL), (3, '', '1999-12-31 23:59:59', -1, 0, 0, 0, -0.25, -1e100, 0)");
		frmMain f = Ready("src", "dst");
		Ui.Click(f, "btnStart");
		Assert.Equal("表src的数据导入完毕!", Ui.AwaitBox(f));
		string src = Rows("src");
		Assert.Equal(src, Rows("dst"));
		// The progress bar's maximum equals the source row count, which is 3.
		Assert.Equal(3, ((ProgressBar)Ui.Get(f, "pb")).Maximum);

		Ui.Click(f, "btnStart");
		Assert.Equal("表src的数据导入完毕!", Ui.AwaitBox(f));
		// A second Start appends rather than replaces, so dst now holds 3 + 3 = 6 rows.
		Assert.Equal(6, Rows("dst").Count(c => c == '\n'));
	}

	[Fact]
	public void StopPausesAndStartResumes()
	{
		// seq_1_to_3000 is a MariaDB sequence table. Its 3000 rows give enough work for the copy
		// to be caught part way through.
		Sql("CREATE TABLE src (id INT); CREATE TABLE dst (id INT); INSERT INTO src SELECT seq FROM seq_1_to_3000");
		frmMain f = Ready("src", "dst");
		Button stop = (Button)Ui.Get(f, "btnStop"), start = (Button)Ui.Get(f, "btnStart");
		Ui.Click(f, "btnStart");
		ProgressBar pb = (ProgressBar)Ui.Get(f, "pb");
		Ui.Wait(() => stop.Enabled && !start.Enabled && pb.Value > 1);
		Assert.EndsWith("共有3000条记录", ((Label)Ui.Get(f, "lblNum")).Text);
		Ui.Click(f, "btnStop");
		Assert.True(start.Enabled);
		// Two reads 300 ms apart must match, which shows the copy is paused rather than still
		// running. The row count must also lie strictly between 0 and 3000.
		Thread.Sleep(300);
		string paused = Rows("dst");
		Thread.Sleep(300);
		Assert.Equal(paused, Rows("dst"));
		Assert.InRange(paused.Count(c => c == '\n'), 1, 2999);

		Ui.Click(f, "btnStart");
		Assert.Equal("表src的数据导入完毕!", Ui.AwaitBox(f));
		Assert.Equal(Rows("src"), Rows("dst"));

		// A copy paused when the window closes must not keep the process alive.
		f = Ready("src", "dst");
		stop = (Button)Ui.Get(f, "btnStop");
		pb = (ProgressBar)Ui.Get(f, "pb");
		Ui.Click(f, "btnStart");
		Ui.Wait(() => stop.Enabled && pb.Value > 1);
		Ui.Click(f, "btnStop");
		f.Close();
		// The thread in field tr must finish after the form closes, and the one in tp must be a
		// background thread, which does not keep the process alive.
		Ui.Wait(() => !((Thread)Ui.Get(f, "tr")).IsAlive);
		Assert.True(((Thread)Ui.Get(f, "tp")).IsBackground);
	}

	[Fact]
	public void ErrorsEndInTheirMessageAndLeaveStartUsable()
	{
		// The source has a TIME column, and the copy stops with 未知类型 on its first Start.
		Sql("CREATE TABLE src (id INT, x TIME); CREATE TABLE dst (id INT, x TIME); INSERT INTO src VALUES (1, '01:02:03')");
		frmMain f = Ready("src", "dst");
		Ui.Click(f, "btnStart");
		Assert.Equal("未知类型!", Ui.AwaitBox(f));
		// Removing the second source column leaves one source column against two destination
		// columns, which gives the column-count message.
		List(f, "lbFrom").Items.RemoveAt(1);
		Ui.Click(f, "btnStart");
		Assert.Equal("源表列数与目的表列数不一致!", Ui.AwaitBox(f));
		// Clearing both lists leaves zero columns, which Start refuses.
		Ui.Click(f, "btnClear1");
		Ui.Click(f, "btnClear2");
		Ui.Click(f, "btnStart");
		Assert.Equal("表列数不能为零!", Ui.AwaitBox(f));

		string msg = null;
		// Naming a missing source table makes btnSetTable show the server's error in a box after
		// the table dialog closes.
		Ui.Answer(() => Ui.Click(f, "btnSetTable"), Ui.Type("missing", "dst"), Ui.Box(m => msg = m));
		Assert.Equal("Table 'dbconvent_test.missing' doesn't exist", msg);
		((ComboBox)Ui.Get(f, "cbFrom")).SelectedIndex = 1;
		((ComboBox)Ui.Get(f, "cbTo")).SelectedIndex = 1;
		// With index 1 chosen in both combo boxes, Start goes on to read the missing table and
		// fails with the same server error. btnStart must still be enabled afterwards.
		Ui.Click(f, "btnStart");
		Assert.Equal("Table 'dbconvent_test.missing' doesn't exist", Ui.AwaitBox(f));
		Assert.True(((Button)Ui.Get(f, "btnStart")).Enabled);
	}
}
