/*
 * UI tests of frmMain that need no database server. They check that the connection dialogs keep
 * earlier strings when given empty input, and that btnSetTable and btnStart show guard messages
 * when inputs are missing. They also check the up, down, delete and clear buttons of both column
 * lists. Ui answers each modal dialog in the order it opens.
 */
using System.Windows.Forms;
using DbConvent;
using Xunit;

public class FormTests
{
	[Fact]
	public void ConnectionDialogsKeepWhatIsTypedAndRefuseEmpty()
	{
		frmMain f = Ui.Open();
		Ui.SetConns(f, "Provider=SQLOLEDB;Data Source=a", "Provider=SQLOLEDB;Data Source=b");
		Assert.Equal("Provider=SQLOLEDB;Data Source=a", Ui.Get(f, "FDbStr"));
		Assert.Equal("Provider=SQLOLEDB;Data Source=b", Ui.Get(f, "TDbStr"));

		string msg = null;
		// Cancel makes SetConnStr return an empty string, which frmMain refuses. The destination
		// dialog gets an empty typed string instead, and both earlier strings stay unchanged.
		Ui.Answer(() => Ui.Click(f, "menuItem2"), Ui.Cancel, Ui.Box(m => msg = m));
		Assert.Equal("读取数据库连接字符串不能为空!", msg);
		Ui.Answer(() => Ui.Click(f, "menuItem3"), Ui.Type(""), Ui.Box(m => msg = m));
		Assert.Equal("写入数据库连接字符串不能为空!", msg);
		Assert.Equal("Provider=SQLOLEDB;Data Source=a", Ui.Get(f, "FDbStr"));
		Assert.Equal("Provider=SQLOLEDB;Data Source=b", Ui.Get(f, "TDbStr"));
	}

	[Fact]
	public void SetTableNeedsBothConnections()
	{
		frmMain f = Ui.Open();
		string msg = null;
		Ui.Answer(() => Ui.Click(f, "btnSetTable"), Ui.Box(m => msg = m));
		Assert.Equal("读取/写入数据库连接字符串不能为空!", msg);
		Ui.SetConns(f, "Provider=SQLOLEDB;Data Source=a", "Provider=SQLOLEDB;Data Source=b");
		// With both connections set, cancelling the table dialog leaves FTbName empty.
		Ui.Answer(() => Ui.Click(f, "btnSetTable"), Ui.Cancel);
		Assert.Equal("", Ui.Get(f, "FTbName"));
	}

	[Fact]
	public void StartWithoutConnectionsOrTableNamesSaysSo()
	{
		frmMain f = Ui.Open();
		Ui.Click(f, "btnStart");
		Assert.Equal("读取数据库连接字符串不能为空!", Ui.AwaitBox(f));
		Ui.SetConns(f, "Provider=SQLOLEDB;Data Source=a", "Provider=SQLOLEDB;Data Source=b");
		Ui.Click(f, "btnStart");
		Assert.Equal("读取数据表名或写入数据表名为空!", Ui.AwaitBox(f));
	}

	[Fact]
	public void ColumnListsDeleteClearAndMove()
	{
		frmMain f = Ui.Open();
		foreach (string side in new[] { "1", "2" })
		{
			ListBox lb = (ListBox)Ui.Get(f, side == "1" ? "lbFrom" : "lbTo");
			lb.Items.AddRange(new object[] { "a", "b", "c", "d" });
			// With nothing selected, down, up and delete leave the list unchanged.
			Ui.Click(f, "btnDown" + side);
			Ui.Click(f, "btnUp" + side);
			Ui.Click(f, "btnDel" + side);
			Assert.Equal("a,b,c,d", Ui.Items(lb.Items));

			lb.SelectedIndex = 0;
			Ui.Click(f, "btnDown" + side);
			Assert.Equal("b,a,c,d", Ui.Items(lb.Items));
			Assert.Equal(1, lb.SelectedIndex);
			// The second up finds the item already at index 0 and does nothing.
			Ui.Click(f, "btnUp" + side);
			Ui.Click(f, "btnUp" + side);
			Assert.Equal("a,b,c,d", Ui.Items(lb.Items));
			Assert.Equal(0, lb.SelectedIndex);
			lb.SelectedIndex = 3;
			// Moving the last item down keeps it at index 3.
			Ui.Click(f, "btnDown" + side);
			Assert.Equal(3, lb.SelectedIndex);

			lb.SelectedIndex = 1;
			Ui.Click(f, "btnDel" + side);
			Assert.Equal("a,c,d", Ui.Items(lb.Items));
			// Deleting keeps the same index selected, or the new last index when the last item
			// goes: deleting index 2 of a,c,d selects index 1.
			Assert.Equal(1, lb.SelectedIndex);
			lb.SelectedIndex = 2;
			Ui.Click(f, "btnDel" + side);
			Assert.Equal("a,c", Ui.Items(lb.Items));
			Assert.Equal(1, lb.SelectedIndex);

			Ui.Click(f, "btnClear" + side);
			Assert.Empty(lb.Items);
		}
	}
}
