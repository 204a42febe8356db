/*
 * Shows a modal dialog that asks for one OLE DB connection string. SetConnStr builds a new
 * SetConn, sets its title and shows it over the owner, then returns the typed text only when the
 * dialog ends with OK.
 */
using System;
using System.Windows.Forms;

namespace DbConvent
{
	/// <summary>
	/// 设置数据库连接字符串的对话框。
	/// </summary>
	public class SetConn : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtConn;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SetConn()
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
			this.txtConn = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "OLE DB 连接字符串:";
			// 
			// txtConn
			// 
			this.txtConn.Location = new System.Drawing.Point(16, 40);
			this.txtConn.Name = "txtConn";
			this.txtConn.Size = new System.Drawing.Size(448, 21);
			this.txtConn.TabIndex = 1;
			this.txtConn.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(304, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "确定";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(392, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "取消";
			// 
			// SetConn
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(480, 117);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtConn);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetConn";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 显示标题为title的对话框，返回输入的连接字符串；取消时返回空字符串。
		/// </summary>
		public static string SetConnStr(string title,frmMain owner)
		{
			SetConn frm = new SetConn();
			frm.Text = title;
			string myStr = "";
			// btnOK and btnCancel carry DialogResult values and are also the AcceptButton and
			// CancelButton, so Enter and Escape end ShowDialog too; any result other than OK
			// leaves myStr empty.
			if(frm.ShowDialog(owner)==System.Windows.Forms.DialogResult.OK)
				myStr = frm.txtConn.Text;
			// A form shown with ShowDialog is only hidden when it closes, so it is disposed here,
			// after its text has been read.
			frm.Dispose();
			return myStr;
		}
	}
}
