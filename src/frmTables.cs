/*
 * Shows a modal dialog that takes a source table name and a destination table name. Only
 * btnOK_Click copies the two text boxes into FromTableName and ToTableName and sets Returned
 * before it closes the form. Cancel closes the form without touching those fields, so callers tell
 * the two outcomes apart by Returned. The Closed handler sets IsClosed whichever way the form
 * ends.
 */
using System;
using System.Windows.Forms;

namespace DbConvent
{
	/// <summary>
	/// 设置读取表名及写入表名的对话框。
	/// </summary>
	public class frmTables : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtFrom;
		private System.Windows.Forms.TextBox txtTo;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		public bool IsClosed=false;
		public bool Returned=false;
		public string FromTableName="";
		public string ToTableName="";
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmTables()
		{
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
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtFrom = new System.Windows.Forms.TextBox();
			this.txtTo = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "读取表名:";
			// 
			// txtFrom
			// 
			this.txtFrom.Location = new System.Drawing.Point(104, 14);
			this.txtFrom.Name = "txtFrom";
			this.txtFrom.Size = new System.Drawing.Size(176, 21);
			this.txtFrom.TabIndex = 1;
			this.txtFrom.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "写入表名:";
			// 
			// txtTo
			// 
			this.txtTo.Location = new System.Drawing.Point(104, 46);
			this.txtTo.Name = "txtTo";
			this.txtTo.Size = new System.Drawing.Size(176, 21);
			this.txtTo.TabIndex = 3;
			this.txtTo.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(120, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(208, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "取消";
			// 
			// frmTables
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(296, 125);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtTo);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFrom);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmTables";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "设置表名";
			this.Closed += new System.EventHandler(this.frmTables_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// btnOK has no DialogResult, so closing the modal form here ends ShowDialog with Cancel;
		/// the answer lives in the public fields instead.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Returned = true;
			this.FromTableName = this.txtFrom.Text;
			this.ToTableName = this.txtTo.Text;
			this.Close();
		}

		private void frmTables_Closed(object sender, System.EventArgs e)
		{
			this.IsClosed = true;
		}
	}
}
