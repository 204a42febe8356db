/*
 * Copies every row of one OLE DB table into another table, which may be in a different database,
 * pairing source and target columns by their position in two list boxes. The user sets the two
 * connection strings from the File menu, picks the table names with 设置表名, and arranges the column
 * lists. 开始 then runs Conv on the worker thread tp, and Conv calls ConvTable to read all rows and
 * insert them one at a time. A second thread, tr, runs ShowPro, which copies the progress fields
 * currNum, maxNum, currAction and isStoped onto the controls. 停止 suspends tp if it is running, and
 * 开始 resumes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Threading;
using System.IO;
using System.Text;

namespace DbConvent
{
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar pb;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Label lbMsg;
		private System.Windows.Forms.Button btnStop;
		/// <summary>
		/// Source and target table names, set only by btnSetTable_Click after the table dialog
		/// returns; Conv refuses to run while either is blank.
		/// </summary>
		private System.String FTbName="";
		private System.String TTbName="";
		/// <summary>
		/// currAction, maxNum and currNum are written by the worker thread during a copy and read
		/// by ShowPro to draw progress; maxNum is the row count and currNum the number of rows read
		/// so far.
		/// </summary>
		private System.String currAction;
		private int maxNum;
		private int currNum;
		/// <summary>
		/// True whenever no copy is running, and ShowPro then enables 开始 and disables 停止. ConvTable
		/// clears it at the start and sets it at the end, Conv sets it on any error, and
		/// btnStop_Click sets it on pause.
		/// </summary>
		private bool isStoped=true;
		private System.Windows.Forms.Label lblNum;
		private System.Windows.Forms.Label lblAction;
		/// <summary>
		/// tr runs ShowPro for the life of the form; tp runs Conv and is replaced by a fresh thread
		/// for each new copy after one has finished.
		/// </summary>
		private Thread tr;
		private Thread tp;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.ListBox lbFrom;
		private System.Windows.Forms.ListBox lbTo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cbFrom;
		private System.Windows.Forms.ComboBox cbTo;
		private System.Windows.Forms.Button btnDel1;
		private System.Windows.Forms.Button btnClear1;
		private System.Windows.Forms.Button btnDel2;
		private System.Windows.Forms.Button btnClear2;
		private System.Windows.Forms.Button btnSetTable;
		/// <summary>
		/// Read and write connection strings; they start empty and are only replaced by non-blank
		/// values from the File menu, so they are never null.
		/// </summary>
		private string FDbStr="";
		private string TDbStr="";
		private System.Windows.Forms.Button btnDown1;
		private System.Windows.Forms.Button btnUp1;
		private System.Windows.Forms.Button btnDown2;
		private System.Windows.Forms.Button btnUp2;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmMain()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// A copy paused by 停止 ends with the process instead of keeping it alive.
				if (this.tp != null && (this.tp.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0)
					this.tp.IsBackground = true;
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.btnStart = new System.Windows.Forms.Button();
			this.pb = new System.Windows.Forms.ProgressBar();
			this.lbMsg = new System.Windows.Forms.Label();
			this.btnStop = new System.Windows.Forms.Button();
			this.lblNum = new System.Windows.Forms.Label();
			this.lblAction = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.lbFrom = new System.Windows.Forms.ListBox();
			this.lbTo = new System.Windows.Forms.ListBox();
			this.cbFrom = new System.Windows.Forms.ComboBox();
			this.cbTo = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.btnDel1 = new System.Windows.Forms.Button();
			this.btnClear1 = new System.Windows.Forms.Button();
			this.btnDel2 = new System.Windows.Forms.Button();
			this.btnClear2 = new System.Windows.Forms.Button();
			this.btnSetTable = new System.Windows.Forms.Button();
			this.btnDown1 = new System.Windows.Forms.Button();
			this.btnUp1 = new System.Windows.Forms.Button();
			this.btnDown2 = new System.Windows.Forms.Button();
			this.btnUp2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(200, 368);
			this.btnStart.Name = "btnStart";
			this.btnStart.TabIndex = 0;
			this.btnStart.Text = "开始";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// pb
			// 
			this.pb.Location = new System.Drawing.Point(0, 40);
			this.pb.Name = "pb";
			this.pb.Size = new System.Drawing.Size(616, 23);
			this.pb.Step = 1;
			this.pb.TabIndex = 1;
			// 
			// lbMsg
			// 
			this.lbMsg.Location = new System.Drawing.Point(0, 16);
			this.lbMsg.Name = "lbMsg";
			this.lbMsg.Size = new System.Drawing.Size(600, 16);
			this.lbMsg.TabIndex = 2;
			this.lbMsg.Text = "操作进度:";
			// 
			// btnStop
			// 
			this.btnStop.Enabled = false;
			this.btnStop.Location = new System.Drawing.Point(328, 368);
			this.btnStop.Name = "btnStop";
			this.btnStop.TabIndex = 3;
			this.btnStop.Text = "停止";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// lblNum
			// 
			this.lblNum.Location = new System.Drawing.Point(0, 72);
			this.lblNum.Name = "lblNum";
			this.lblNum.Size = new System.Drawing.Size(368, 16);
			this.lblNum.TabIndex = 4;
			this.lblNum.Text = "总共有0条记录";
			// 
			// lblAction
			// 
			this.lblAction.Location = new System.Drawing.Point(0, 96);
			this.lblAction.Name = "lblAction";
			this.lblAction.Size = new System.Drawing.Size(336, 16);
			this.lblAction.TabIndex = 5;
			this.lblAction.Text = "当前操作:";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem6});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2,
																					  this.menuItem3,
																					  this.menuItem4,
																					  this.menuItem5});
			this.menuItem1.Text = "文件(&F)";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "设置读取数据库(&R)";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "设置写入数据库(&W)";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 3;
			this.menuItem5.Text = "退出(&E)";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem7,
																					  this.menuItem9,
																					  this.menuItem8});
			this.menuItem6.Text = "帮助(&H)";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 0;
			this.menuItem7.Text = "主题(&T)";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 1;
			this.menuItem9.Text = "-";
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Text = "关于(&A)";
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// lbFrom
			// 
			this.lbFrom.ItemHeight = 12;
			this.lbFrom.Location = new System.Drawing.Point(16, 136);
			this.lbFrom.Name = "lbFrom";
			this.lbFrom.Size = new System.Drawing.Size(184, 160);
			this.lbFrom.TabIndex = 6;
			// 
			// lbTo
			// 
			this.lbTo.ItemHeight = 12;
			this.lbTo.Location = new System.Drawing.Point(320, 136);
			this.lbTo.Name = "lbTo";
			this.lbTo.Size = new System.Drawing.Size(200, 160);
			this.lbTo.TabIndex = 7;
			// 
			// cbFrom
			// 
			this.cbFrom.Location = new System.Drawing.Point(16, 328);
			this.cbFrom.Name = "cbFrom";
			this.cbFrom.Size = new System.Drawing.Size(120, 20);
			this.cbFrom.TabIndex = 8;
			this.cbFrom.SelectedIndexChanged += new System.EventHandler(this.cbFrom_SelectedIndexChanged);
			// 
			// cbTo
			// 
			this.cbTo.Location = new System.Drawing.Point(320, 328);
			this.cbTo.Name = "cbTo";
			this.cbTo.Size = new System.Drawing.Size(152, 20);
			this.cbTo.TabIndex = 9;
			this.cbTo.SelectedIndexChanged += new System.EventHandler(this.cbTo_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 112);
			this.label1.Name = "label1";
			this.label1.TabIndex = 10;
			this.label1.Text = "源数据列";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(320, 112);
			this.label2.Name = "label2";
			this.label2.TabIndex = 11;
			this.label2.Text = "目的数据列";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 304);
			this.label3.Name = "label3";
			this.label3.TabIndex = 12;
			this.label3.Text = "源数据所有列";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(320, 304);
			this.label4.Name = "label4";
			this.label4.TabIndex = 13;
			this.label4.Text = "目的数据所有列";
			// 
			// btnDel1
			// 
			this.btnDel1.Location = new System.Drawing.Point(208, 152);
			this.btnDel1.Name = "btnDel1";
			this.btnDel1.Size = new System.Drawing.Size(56, 23);
			this.btnDel1.TabIndex = 14;
			this.btnDel1.Text = "删除";
			this.btnDel1.Click += new System.EventHandler(this.btnDel1_Click);
			// 
			// btnClear1
			// 
			this.btnClear1.Location = new System.Drawing.Point(208, 184);
			this.btnClear1.Name = "btnClear1";
			this.btnClear1.Size = new System.Drawing.Size(56, 23);
			this.btnClear1.TabIndex = 15;
			this.btnClear1.Text = "清空";
			this.btnClear1.Click += new System.EventHandler(this.btnClear1_Click);
			// 
			// btnDel2
			// 
			this.btnDel2.Location = new System.Drawing.Point(528, 152);
			this.btnDel2.Name = "btnDel2";
			this.btnDel2.Size = new System.Drawing.Size(56, 23);
			this.btnDel2.TabIndex = 18;
			this.btnDel2.Text = "删除";
			this.btnDel2.Click += new System.EventHandler(this.btnDel2_Click);
			// 
			// btnClear2
			// 
			this.btnClear2.Location = new System.Drawing.Point(528, 184);
			this.btnClear2.Name = "btnClear2";
			this.btnClear2.Size = new System.Drawing.Size(56, 23);
			this.btnClear2.TabIndex = 19;
			this.btnClear2.Text = "清空";
			this.btnClear2.Click += new System.EventHandler(this.btnClear2_Click);
			// 
			// btnSetTable
			// 
			this.btnSetTable.Location = new System.Drawing.Point(16, 368);
			this.btnSetTable.Name = "btnSetTable";
			this.btnSetTable.Size = new System.Drawing.Size(136, 23);
			this.btnSetTable.TabIndex = 20;
			this.btnSetTable.Text = "设置表名";
			this.btnSetTable.Click += new System.EventHandler(this.btnSetTable_Click);
			// 
			// btnDown1
			// 
			this.btnDown1.Location = new System.Drawing.Point(208, 216);
			this.btnDown1.Name = "btnDown1";
			this.btnDown1.Size = new System.Drawing.Size(56, 23);
			this.btnDown1.TabIndex = 16;
			this.btnDown1.Text = "下一行";
			this.btnDown1.Click += new System.EventHandler(this.btnDown1_Click);
			// 
			// btnUp1
			// 
			this.btnUp1.Location = new System.Drawing.Point(208, 248);
			this.btnUp1.Name = "btnUp1";
			this.btnUp1.Size = new System.Drawing.Size(56, 23);
			this.btnUp1.TabIndex = 17;
			this.btnUp1.Text = "上一行";
			this.btnUp1.Click += new System.EventHandler(this.btnUp1_Click);
			// 
			// btnDown2
			// 
			this.btnDown2.Location = new System.Drawing.Point(528, 216);
			this.btnDown2.Name = "btnDown2";
			this.btnDown2.Size = new System.Drawing.Size(56, 23);
			this.btnDown2.TabIndex = 20;
			this.btnDown2.Text = "下一行";
			this.btnDown2.Click += new System.EventHandler(this.btnDown2_Click);
			// 
			// btnUp2
			// 
			this.btnUp2.Location = new System.Drawing.Point(528, 248);
			this.btnUp2.Name = "btnUp2";
			this.btnUp2.Size = new System.Drawing.Size(56, 23);
			this.btnUp2.TabIndex = 21;
			this.btnUp2.Text = "上一行";
			this.btnUp2.Click += new System.EventHandler(this.btnUp2_Click);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(624, 399);
			this.Controls.Add(this.btnUp2);
			this.Controls.Add(this.btnDown2);
			this.Controls.Add(this.btnUp1);
			this.Controls.Add(this.btnDown1);
			this.Controls.Add(this.btnSetTable);
			this.Controls.Add(this.btnClear2);
			this.Controls.Add(this.btnDel2);
			this.Controls.Add(this.btnClear1);
			this.Controls.Add(this.btnDel1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbTo);
			this.Controls.Add(this.cbFrom);
			this.Controls.Add(this.lbTo);
			this.Controls.Add(this.lbFrom);
			this.Controls.Add(this.lblAction);
			this.Controls.Add(this.lblNum);
			this.Controls.Add(this.btnStop);
			this.Controls.Add(this.lbMsg);
			this.Controls.Add(this.pb);
			this.Controls.Add(this.btnStart);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "数据导入工具";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Closed += new System.EventHandler(this.frmMain_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			// tr is a background thread, so its state carries the Background flag alongside
			// Unstarted; a plain equality test against Unstarted would fail, hence the bit mask.
			if ((this.tr.ThreadState & System.Threading.ThreadState.Unstarted) != 0 || this.tr.ThreadState == System.Threading.ThreadState.Stopped)
			{
				this.tr.Start();
			}
			// tp is not a background thread, so its state can be compared for equality.
			if(this.tp.ThreadState == System.Threading.ThreadState.Unstarted)
				this.tp.Start();
			else if(this.tp.ThreadState == System.Threading.ThreadState.Stopped)
			{
				// A thread that has finished cannot be started again, so a new thread running Conv
				// replaces it for a second copy.
				this.tp = new System.Threading.Thread(new ThreadStart(Conv));
				this.isStoped=false;
				this.tp.Start();
			}
			else if(this.tp.ThreadState == System.Threading.ThreadState.Suspended)
			{
				this.isStoped=false;
				// Resumes a copy paused by 停止 from the row where it stopped; isStoped is cleared
				// first so that ShowPro shows progress again.
				this.tp.Resume();
			}
		}

		/// <summary>
		/// Entry point of tp. Any exception, from the checks here or from ConvTable, sets isStoped
		/// and is shown by ReportErr, so the worker ends quietly instead of taking the process
		/// down.
		/// </summary>
		private void Conv()
		{
			try
			{
				if(this.FDbStr==null || this.FDbStr.Trim()=="")
					throw new Exception("读取数据库连接字符串不能为空!");
				if(this.TDbStr==null || this.TDbStr.Trim()=="")
					throw new Exception("写入数据库连接字符串不能为空!");
				// Progress is reset before the checks so that a rerun starts counting from zero.
				this.maxNum = 0;
				this.currNum = 0;
				this.currAction = "";
				if(FTbName.Trim()=="" || TTbName.Trim()=="")
				{
					throw new Exception("读取数据表名或写入数据表名为空!");
				}
				// Columns are matched by index, so the i-th source column feeds the i-th target
				// column and the two lists must be the same length.
				if(lbFrom.Items.Count!=lbTo.Items.Count)
				{
					throw new Exception("源表列数与目的表列数不一致!");
				}
				if(lbFrom.Items.Count<=0)
				{
					throw new Exception("表列数不能为零!");
				}
				ConvTable(this.FTbName,this.TTbName);
			}
			catch(Exception e)
			{
				this.isStoped=true;
				ReportErr(e);
			}
		}

		/// <summary>
		/// Counts the rows first to size the progress bar, then streams the whole source table and
		/// runs one parameterised INSERT per row on the target connection. An exception at any row
		/// stops the copy there, and rows already inserted stay in the target.
		/// </summary>
		private void ConvTable(string FTableName,string TTableName)
		{
			if(this.FDbStr==null || this.FDbStr.Trim()=="")
				throw new Exception("读取数据库连接字符串不能为空!");
			if(this.TDbStr==null || this.TDbStr.Trim()=="")
				throw new Exception("写入数据库连接字符串不能为空!");
			if(FTableName==null || FTableName.Trim()=="")
				throw new Exception("读取数据表名不能为空!");
			if(TTableName==null || TTableName.Trim()=="")
				throw new Exception("写入数据表名不能为空!");

			this.isStoped = false;
			OleDbConnection Fconn = new OleDbConnection(this.FDbStr);
			Fconn.Open();
			this.currAction = "获取数据数目";
			string Fsql = "SELECT count(*) FROM " + FTableName;
			OleDbCommand Fcomm = new OleDbCommand(Fsql,Fconn);
			OleDbDataReader Fdr = Fcomm.ExecuteReader();
			if(Fdr.Read())
			{
				// COUNT(*) comes back as a 32- or 64-bit integer, so it is converted. It becomes the
				// progress bar maximum, so currNum never goes past it unless rows are added while
				// the copy runs.
				this.maxNum = Convert.ToInt32(Fdr[0]);
			}
			else
			{
				throw new Exception("没有数据");
			}
			// Fconn is closed after the count and reopened for the full SELECT, which reuses Fcomm
			// with new text.
			Fconn.Close();
			// pb belongs to the UI thread, so its Maximum is set through Invoke, before any row is
			// read and ShowPro assigns currNum to pb.Value.
			this.Invoke(new MethodInvoker(delegate { this.pb.Maximum = this.maxNum; }));
			this.currAction = "获取MDB中所有数据";
			Fsql = "select * from " + FTableName;
			Fconn.Open();
			Fcomm.Connection = Fconn;
			Fcomm.CommandText = Fsql;
			Fdr = Fcomm.ExecuteReader();
			this.currAction = "正在获取字段数组";
			int colNum = lbTo.Items.Count;
			// Builds the column list from lbTo and one ? per column; for lbTo = a, b, c and target
			// T the text becomes "Insert INTO T(a,b,c) values(?,?,?)". The placeholder part is
			// appended only when i reaches the last column.
			string subsql = "Insert INTO " + TTableName + "(";
			string[] FromColNames = new string[colNum];
			for(int i=0;i<colNum;i++)
			{
				// Source names are kept so that each row's values can be read by name, in the same
				// order as the target columns.
				FromColNames[i] = (string)(this.lbFrom.Items[i]);
				subsql+=this.lbTo.Items[i];
				if(i<colNum-1)
					subsql+=",";
				else
				{
					subsql+=") values(";
					for(int k=0;k<colNum;k++)
					{
						if(k<colNum-1)
							subsql+="?,";
						else
							subsql+="?)";
					}
				}
			}
			OleDbConnection SqlConn = new OleDbConnection(TDbStr);
			SqlConn.Open();
			OleDbCommand Scomm = new OleDbCommand();
			Scomm.Connection = SqlConn;
			Scomm.CommandText = subsql;
			this.currAction = "正在转化数据";
			System.Type t;
			object tempd;
			DateTime tempdt;
			while(Fdr.Read())
			{
				// currNum counts rows read, so a row whose insert fails is still counted.
				this.currNum++;
				// OLE DB binds ? placeholders by position, not by name, so each row's parameters
				// are cleared and added again in exactly the column order of the INSERT.
				Scomm.Parameters.Clear();
				// 处理每条记录
				for(int j=0;j<colNum;j++)
				{
					// The branch is chosen by the CLR type name in lower case, which handles
					// String, DateTime, Int32, Int64, Int16, Decimal, Boolean, Single, Double and
					// Byte; any other column type, such as a byte array, raises 未知类型 and ends the
					// copy.
					t = Fdr.GetFieldType(Fdr.GetOrdinal(FromColNames[j]));
					// A DBNull value goes on as DBNull, whatever the column's type.
					tempd = Fdr[FromColNames[j]];						
					// 分类型进行相应的处理
					if(tempd==System.DBNull.Value)
					{
						Scomm.Parameters.AddWithValue("?", System.DBNull.Value);
					}
					else if(t.Name.ToLower()=="string")
					{
						Scomm.Parameters.AddWithValue("?", tempd.ToString());
					}
					else if(t.Name.ToLower()=="datetime")
					{
						tempdt = (DateTime)tempd;
						// Dates go as text in year-month-day hour:minute:second form, with no zero
						// padding and no fraction of a second, and the target parses them.
						Scomm.Parameters.AddWithValue("?", tempdt.Year.ToString()+"-"+tempdt.Month.ToString()+"-"+tempdt.Day.ToString()+" "+
							tempdt.Hour.ToString()+":"+tempdt.Minute.ToString()+":"+tempdt.Second.ToString());
					}
					else if(t.Name.ToLower()=="int" || t.Name.ToLower()=="int32")
					{
						Scomm.Parameters.AddWithValue("?", (int)tempd);
					}
					else if(t.Name.ToLower()=="long" || t.Name.ToLower()=="int64")
					{
						Scomm.Parameters.AddWithValue("?", (long)tempd);
					}
					else if(t.Name.ToLower()=="short" || t.Name.ToLower()=="int16")
					{
						Scomm.Parameters.AddWithValue("?", (short)tempd);
					}
					else if(t.Name.ToLower()=="decimal")
					{
						Scomm.Parameters.AddWithValue("?", (decimal)tempd);
					}
					else if(t.Name.ToLower()=="boolean")
					{
						// Booleans go as the integers 1 and 0 rather than as a bool parameter.
						if((bool)tempd)
							Scomm.Parameters.AddWithValue("?", 1);
						else
							Scomm.Parameters.AddWithValue("?", 0);
					}
					else if(t.Name.ToLower()=="float" || t.Name.ToLower()=="single")
					{
						Scomm.Parameters.AddWithValue("?", (float)tempd);
					}
					else if(t.Name.ToLower()=="double")
					{
						Scomm.Parameters.AddWithValue("?", (double)tempd);
					}
					else if(t.Name.ToLower()=="byte")
					{
						Scomm.Parameters.AddWithValue("?", (byte)tempd);
					}
					else
					{
						throw new Exception("未知类型!");
					}
				}
				this.currAction = "正在插入数据";
				// Each INSERT writes one row, so a result of zero or less is treated as failure
				// and stops the copy.
				if(Scomm.ExecuteNonQuery()<=0)
				{
                    throw new Exception("插入数据失败!");
				}
				this.currAction = "插入数据成功";
			}
			// The cleanup and the completion message are reached only after every row has been
			// inserted.
			if(Fdr.IsClosed==false)
				Fdr.Close();
			if(Fconn.State!=System.Data.ConnectionState.Closed)
				Fconn.Close();
			if(SqlConn.State!=System.Data.ConnectionState.Closed)
				SqlConn.Close();
			Scomm.Dispose();
			Fcomm.Dispose();
			this.isStoped = true;
			// Shown through Invoke because this runs on tp.
			this.Invoke(new MethodInvoker(delegate { MessageBox.Show(this,"表" + FTbName + "的数据导入完毕!"); }));
		}
		/// <summary>
		/// 对特殊字符进行处理
		/// </summary>
		/// <param name="Str"></param>
		/// <returns></returns>
		private string PStr(string Str)
		{
			// Makes text fit inside a single-quoted SQL literal: null becomes "", and each ' is
			// doubled, so O'Neil becomes O''Neil.
			if(Str == null)
				Str = "";
			else
				Str = Str.Replace("'","''");
			return Str;
		}
		/// <summary>
		/// Runs on the background thread tr until the form's window is gone, polling every 10 ms and
		/// writing progress into the controls through Invoke, on the thread that owns them. The
		/// fields it reads are written by Conv with no locking.
		/// </summary>
		private void ShowPro()
		{
			while(this.IsHandleCreated)
			{
				// The delegate body runs on the UI thread; only the 10 ms sleep runs on tr.
				this.Invoke(new MethodInvoker(delegate
				{
				if (!this.isStoped)
				{
					this.btnStop.Enabled=true;
					this.btnStart.Enabled=false;
					this.lbMsg.Text="读取表:"+this.FTbName+" 写入表:"+this.TTbName;
					this.lblAction.Text=currAction;
					this.lblNum.Text="正在读取第" + currNum.ToString() + "条记录  共有" + maxNum.ToString() + "条记录";
					// currNum stays within 0..pb.Maximum because ConvTable sets Maximum to the row
					// count before reading any rows.
					this.pb.Value=currNum;
				}
				else
				{
					this.btnStop.Enabled=false;
					this.btnStart.Enabled=true;
                }
				}));
				Thread.Sleep(10);
			}
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			// Setting the flag lets ShowPro enable 开始 again. tp is suspended only when its state
			// is exactly Running, and btnStart_Click resumes it only when the state is Suspended.
			this.isStoped = true;
			if(this.tp.ThreadState==System.Threading.ThreadState.Running)
				this.tp.Suspend();
			this.btnStart.Enabled=true;
			this.btnStop.Enabled=false;
		}

		private void WriteLog(string Str)
		{
			// Writes a timestamp, the text and a separator line to Log.txt, which is resolved
			// against the current working directory, encoded with the system's default code page.
			string file="Log.txt";
			System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
			string ss = System.DateTime.Now.ToString() +":   " + Str + "\n--------------------------------------------------------\n\n";
			byte[] bs = System.Text.Encoding.Default.GetBytes(ss);
			fs.Write(bs,0,bs.Length);
			fs.Close();
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Only tr is marked as a background thread, so a running tp can keep the process alive.
			// frmMain_Closed calls Application.Exit to end the message loop, and Dispose lets a tp
			// paused by 停止 end with the process.
			this.tr = new System.Threading.Thread(new ThreadStart(ShowPro));
			this.tr.IsBackground = true;
			// Created but not started; btnStart_Click starts it.
			this.tp = new System.Threading.Thread(new ThreadStart(Conv));
		}

		private void frmMain_Closed(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// An empty or blank string from the dialog is rejected with a message, and the
			// previous read string is kept.
			string myStr = SetConn.SetConnStr("设置读取数据库连接",this);
			if(myStr==null || myStr.Trim()=="")
			{
				MessageBox.Show(this,"读取数据库连接字符串不能为空!");
				return;
			}
			else
			{
				this.FDbStr = myStr;
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// An empty or blank string from the dialog is rejected with a message, and the
			// previous write string is kept.
			string myStr = SetConn.SetConnStr("设置写入数据库连接",this);
			if(myStr==null || myStr.Trim()=="")
			{
				MessageBox.Show(this,"写入数据库连接字符串不能为空!");
				return;
			}
			else
			{
				this.TDbStr = myStr;
			}		
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			// Builds the fixed About text and shows it in a message box.
			string mystr = "软件:数据导入工具\n";
			mystr+="版本:v0.20b\n";
			mystr+="作者:Sample Author\n";
			mystr+="Email:author@mail.example\n";
			mystr+="Copyright (C) 2005 Example Co.\nAll right reserved!";
			MessageBox.Show(this,mystr,"关于...");
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			string mystr="进行数据导入之前,请设置好读取数据库连接字符串及写入数据库连接字符串.\n点击文件菜单可进行相关操作.\n";
			mystr+="设置好连接字符串后，可以单击“设置表名”按钮来设置读取表和写入表名。\n设置完成后，下拉框中将显示表中的所有列名。\n";
			mystr+="可以使用界面上的按钮进行调整。注意，务必使读取列与写入列相对应，否则将出现错误！\n";
			mystr+="如果\"开始\"按钮为灰色,单击一下\"停止\"按钮即可使用.\n如果有其他问题,请与我联系\n";
			mystr+="本软件目前只支持SQL Server 及 Access 两种数据库。以后的升级版本将增加对其它数据库的支持！\n";
			mystr+="联系电话:5550100\nEmail:author@mail.example";
			MessageBox.Show(this,mystr,"帮助主题");
		}
		//获取表所有列
		private void GetAllCols(String ConnStr,String TableName,ComboBox cb)
		{
			OleDbConnection conn = new OleDbConnection(ConnStr);
			// The connection is opened before the try, so a failed Open throws without reaching
			// the finally.
			conn.Open();
			try
			{
				// SELECT * is run only to read the column names from the reader's schema; no rows
				// are read.
				OleDbCommand comm = new OleDbCommand("SELECT * FROM "+TableName,conn);
				OleDbDataReader dr = comm.ExecuteReader();
				cb.Items.Clear();
				// Index 0 is the 所有 entry, which the SelectedIndexChanged handlers treat as every
				// column; selecting it fills the matching list with all columns in table order.
				cb.Items.Add("所有");
				for(int i=0;i<dr.FieldCount;i++)
				{
					cb.Items.Add(dr.GetName(i));
				}
				cb.SelectedIndex=0;
				if(dr.IsClosed==false)
					dr.Close();
				comm.Dispose();
			}
			finally
			{
				// Closed here so that a failed query does not leave the connection open.
				if(conn.State!=System.Data.ConnectionState.Closed)
					conn.Close();
			}

		}

		private void cbFrom_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 replaces the list with all columns, that is, items 1 onward of the combo
			// box. Any other index appends that one column, so the same column can appear more
			// than once.
			if(this.cbFrom.SelectedIndex==0)
			{
				lbFrom.Items.Clear();
				for(int i=1;i<cbFrom.Items.Count;i++)
				{
					lbFrom.Items.Add(cbFrom.Items[i]);
				}
			}
			else
			{
                lbFrom.Items.Add(this.cbFrom.SelectedItem);
			}
		}

		private void cbTo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Same rule as cbFrom_SelectedIndexChanged, for the target list.
			if(this.cbTo.SelectedIndex==0)
			{
				lbTo.Items.Clear();
				for(int i=1;i<cbTo.Items.Count;i++)
				{
					lbTo.Items.Add(cbTo.Items[i]);
				}
			}
			else
			{
				lbTo.Items.Add(this.cbTo.SelectedItem);
			}
		}

		private void btnDel1_Click(object sender, System.EventArgs e)
		{
			// After the selected item is removed, the selection stays at the same index, or moves
			// to the new last item when the last one was removed. With three items, deleting index
			// 2 selects index 1; deleting the only item leaves the index at -1.
			int t = this.lbFrom.SelectedIndex;
			lbFrom.Items.Remove(lbFrom.SelectedItem);
			if(t==lbFrom.Items.Count)
				lbFrom.SelectedIndex = lbFrom.Items.Count-1;
			else
				lbFrom.SelectedIndex = t;
		}

		private void btnClear1_Click(object sender, System.EventArgs e)
		{
			// Clears only the source list; Conv then refuses to run until both lists have the same
			// nonzero length.
			lbFrom.Items.Clear();
		}

		private void btnDel2_Click(object sender, System.EventArgs e)
		{
			// Same removal and reselection as btnDel1_Click, for lbTo.
			int t = this.lbTo.SelectedIndex;
			lbTo.Items.Remove(lbTo.SelectedItem);
			if(t==lbTo.Items.Count)
				lbTo.SelectedIndex = lbTo.Items.Count-1;
			else
				lbTo.SelectedIndex = t;

		}

		private void btnClear2_Click(object sender, System.EventArgs e)
		{
			lbTo.Items.Clear();
		}
		private void ReportErr(Exception ex)
		{
			// Once the window is gone, as when it closes during a copy, there is nothing to show.
			if(this.IsHandleCreated)
				this.Invoke(new MethodInvoker(delegate { MessageBox.Show(this,ex.Message); }));
		}

		private void btnSetTable_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Both connection strings are needed because the column lists are read from both
				// databases.
				if(this.FDbStr.Trim()==""||this.TDbStr.Trim()=="")
					throw new Exception("读取/写入数据库连接字符串不能为空!");
				frmTables frm = new frmTables();
				// ShowDialog blocks until the dialog closes; table names and columns change only
				// when the dialog reports both IsClosed and Returned.
				frm.ShowDialog(this);
				while(true)
				{
					if(frm.IsClosed==true)
						break;
				}
				if(frm.IsClosed && frm.Returned)
				{
					this.FTbName = frm.FromTableName;
					this.TTbName = frm.ToTableName;
					// Loading the columns resets both lists to every column of the new tables,
					// through the combo boxes' selection handlers.
					GetAllCols(this.FDbStr,this.FTbName,this.cbFrom);
					GetAllCols(this.TDbStr,this.TTbName,this.cbTo);
				}
			}
			catch(Exception ex)
			{
				// Called here on the UI thread, where Invoke runs the message box directly.
				ReportErr(ex);
			}
		}

		private void btnDown1_Click(object sender, System.EventArgs e)
		{
			// This test needs a real selection that is not the last item, so the last item and no
			// selection do nothing.
			if(lbFrom.SelectedIndex>=0 && lbFrom.SelectedIndex<lbFrom.Items.Count-1)
			{
				string mystr = (string)lbFrom.SelectedItem;
				int t=lbFrom.SelectedIndex;
				// Swaps the selected item with the next one and keeps it selected: for a, b, c
				// with a selected, the list becomes b, a, c with a at index 1.
				this.lbFrom.Items[t] = this.lbFrom.Items[t+1];
				this.lbFrom.Items[t+1] = mystr;
				this.lbFrom.SelectedIndex = t+1;
			}
		}

		private void btnUp1_Click(object sender, System.EventArgs e)
		{
			// Index 0 cannot move up, and -1 (no selection) also fails this test.
			if(lbFrom.SelectedIndex>0)
			{
				string mystr = (string)lbFrom.SelectedItem;
				int t=lbFrom.SelectedIndex;
				this.lbFrom.Items[t] = this.lbFrom.Items[t-1];
				this.lbFrom.Items[t-1] = mystr;
				this.lbFrom.SelectedIndex = t-1;
			}
		}

		private void btnDown2_Click(object sender, System.EventArgs e)
		{
			// Same swap as btnDown1_Click, on the target list.
			if(lbTo.SelectedIndex>=0 && lbTo.SelectedIndex<lbTo.Items.Count-1)
			{
				string mystr = (string)lbTo.SelectedItem;
				int t=lbTo.SelectedIndex;
				this.lbTo.Items[t] = this.lbTo.Items[t+1];
				this.lbTo.Items[t+1] = mystr;
				this.lbTo.SelectedIndex = t+1;
			}		
		}

		private void btnUp2_Click(object sender, System.EventArgs e)
		{
			// Same swap as btnUp1_Click, on the target list.
			if(lbTo.SelectedIndex>0)
			{
				string mystr = (string)lbTo.SelectedItem;
				int t=lbTo.SelectedIndex;
				this.lbTo.Items[t] = this.lbTo.Items[t-1];
				this.lbTo.Items[t-1] = mystr;
				this.lbTo.SelectedIndex = t-1;
			}		
		}
	}
}
