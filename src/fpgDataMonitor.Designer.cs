namespace NorlaDor
{
	partial class fpgDataMonitor
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing) timer_data.Dispose();
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要修改
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.pnlCenterLog = new Sunny.UI.UIPanel();
			this.btnClearLog = new Sunny.UI.UIButton();
			this.btnStockDataEx = new Sunny.UI.UIButton();
			this.btnExchangData = new Sunny.UI.UIButton();
			this.uiProcessBar1 = new Sunny.UI.UIProcessBar();
			this.lbl_msg = new System.Windows.Forms.Label();
			this.rtxDataLog = new Sunny.UI.UIRichTextBox();
			this.pnlBotton = new Sunny.UI.UIPanel();
			this.uiPanel2 = new Sunny.UI.UIPanel();
			this.pnlCenterLog.SuspendLayout();
			this.uiPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlCenterLog
			// 
			this.pnlCenterLog.Controls.Add(this.uiProcessBar1);
			this.pnlCenterLog.Controls.Add(this.lbl_msg);
			this.pnlCenterLog.Controls.Add(this.btnClearLog);
			this.pnlCenterLog.Controls.Add(this.btnStockDataEx);
			this.pnlCenterLog.Controls.Add(this.btnExchangData);
			this.pnlCenterLog.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCenterLog.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.pnlCenterLog.Location = new System.Drawing.Point(0, 0);
			this.pnlCenterLog.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.pnlCenterLog.MinimumSize = new System.Drawing.Size(1, 1);
			this.pnlCenterLog.Name = "pnlCenterLog";
			this.pnlCenterLog.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
			this.pnlCenterLog.Radius = 0;
			this.pnlCenterLog.RadiusSides = ((Sunny.UI.UICornerRadiusSides)((Sunny.UI.UICornerRadiusSides.LeftTop | Sunny.UI.UICornerRadiusSides.RightTop)));
			this.pnlCenterLog.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom;
			this.pnlCenterLog.Size = new System.Drawing.Size(1000, 59);
			this.pnlCenterLog.Style = Sunny.UI.UIStyle.Custom;
			this.pnlCenterLog.StyleCustomMode = true;
			this.pnlCenterLog.TabIndex = 143;
			this.pnlCenterLog.Text = null;
			this.pnlCenterLog.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnClearLog
			// 
			this.btnClearLog.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnClearLog.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
			this.btnClearLog.FillColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
			this.btnClearLog.FillHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(163)))), ((int)(((byte)(163)))));
			this.btnClearLog.FillPressColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnClearLog.FillSelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnClearLog.Font = new System.Drawing.Font("微软雅黑", 12F);
			this.btnClearLog.Location = new System.Drawing.Point(255, 12);
			this.btnClearLog.MinimumSize = new System.Drawing.Size(1, 1);
			this.btnClearLog.Name = "btnClearLog";
			this.btnClearLog.RectColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
			this.btnClearLog.RectHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(163)))), ((int)(((byte)(163)))));
			this.btnClearLog.RectPressColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnClearLog.RectSelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnClearLog.ShowFocusLine = true;
			this.btnClearLog.Size = new System.Drawing.Size(100, 35);
			this.btnClearLog.Style = Sunny.UI.UIStyle.Gray;
			this.btnClearLog.StyleCustomMode = true;
			this.btnClearLog.TabIndex = 89;
			this.btnClearLog.Text = "清空日志";
			this.btnClearLog.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnClearLog.Click += new System.EventHandler(this.btnClearLog_Click);
			// 
			// btnStockDataEx
			// 
			this.btnStockDataEx.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnStockDataEx.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
			this.btnStockDataEx.FillColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
			this.btnStockDataEx.FillHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(163)))), ((int)(((byte)(163)))));
			this.btnStockDataEx.FillPressColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnStockDataEx.FillSelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnStockDataEx.Font = new System.Drawing.Font("微软雅黑", 12F);
			this.btnStockDataEx.Location = new System.Drawing.Point(132, 12);
			this.btnStockDataEx.MinimumSize = new System.Drawing.Size(1, 1);
			this.btnStockDataEx.Name = "btnStockDataEx";
			this.btnStockDataEx.RectColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
			this.btnStockDataEx.RectHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(163)))), ((int)(((byte)(163)))));
			this.btnStockDataEx.RectPressColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnStockDataEx.RectSelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
			this.btnStockDataEx.ShowFocusLine = true;
			this.btnStockDataEx.Size = new System.Drawing.Size(100, 35);
			this.btnStockDataEx.Style = Sunny.UI.UIStyle.Gray;
			this.btnStockDataEx.StyleCustomMode = true;
			this.btnStockDataEx.TabIndex = 66;
			this.btnStockDataEx.Text = "停止同步";
			this.btnStockDataEx.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnStockDataEx.Click += new System.EventHandler(this.btnStockDataEx_Click);
			// 
			// btnExchangData
			// 
			this.btnExchangData.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnExchangData.Enabled = false;
			this.btnExchangData.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(110)))), ((int)(((byte)(190)))), ((int)(((byte)(40)))));
			this.btnExchangData.FillColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(110)))), ((int)(((byte)(190)))), ((int)(((byte)(40)))));
			this.btnExchangData.FillHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(203)))), ((int)(((byte)(83)))));
			this.btnExchangData.FillPressColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(152)))), ((int)(((byte)(32)))));
			this.btnExchangData.FillSelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(152)))), ((int)(((byte)(32)))));
			this.btnExchangData.Font = new System.Drawing.Font("微软雅黑", 12F);
			this.btnExchangData.Location = new System.Drawing.Point(18, 12);
			this.btnExchangData.MinimumSize = new System.Drawing.Size(1, 1);
			this.btnExchangData.Name = "btnExchangData";
			this.btnExchangData.RectColor = System.Drawing.Color.FromArgb(((int)(((byte)(110)))), ((int)(((byte)(190)))), ((int)(((byte)(40)))));
			this.btnExchangData.RectHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(203)))), ((int)(((byte)(83)))));
			this.btnExchangData.RectPressColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(152)))), ((int)(((byte)(32)))));
			this.btnExchangData.RectSelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(152)))), ((int)(((byte)(32)))));
			this.btnExchangData.ShowFocusLine = true;
			this.btnExchangData.Size = new System.Drawing.Size(100, 35);
			this.btnExchangData.Style = Sunny.UI.UIStyle.Green;
			this.btnExchangData.StyleCustomMode = true;
			this.btnExchangData.TabIndex = 65;
			this.btnExchangData.Text = "同步数据";
			this.btnExchangData.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnExchangData.Click += new System.EventHandler(this.btnExchangData_Click);
			// 
			// uiProcessBar1
			// 
			this.uiProcessBar1.Font = new System.Drawing.Font("微软雅黑", 12F);
			this.uiProcessBar1.Location = new System.Drawing.Point(419, 12);
			this.uiProcessBar1.MinimumSize = new System.Drawing.Size(70, 1);
			this.uiProcessBar1.Name = "uiProcessBar1";
			this.uiProcessBar1.Size = new System.Drawing.Size(318, 28);
			this.uiProcessBar1.Style = Sunny.UI.UIStyle.Custom;
			this.uiProcessBar1.TabIndex = 85;
			this.uiProcessBar1.Value = 10;
			this.uiProcessBar1.Visible = false;
			// 
			// lbl_msg
			// 
			this.lbl_msg.AutoSize = true;
			this.lbl_msg.Location = new System.Drawing.Point(742, 16);
			this.lbl_msg.Name = "lbl_msg";
			this.lbl_msg.Size = new System.Drawing.Size(42, 21);
			this.lbl_msg.TabIndex = 84;
			this.lbl_msg.Text = "提示";
			this.lbl_msg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbl_msg.Visible = false;
			// 
			// rtxDataLog
			// 
			this.rtxDataLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtxDataLog.FillColor = System.Drawing.Color.White;
			this.rtxDataLog.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.rtxDataLog.Location = new System.Drawing.Point(0, 0);
			this.rtxDataLog.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.rtxDataLog.MinimumSize = new System.Drawing.Size(1, 1);
			this.rtxDataLog.Name = "rtxDataLog";
			this.rtxDataLog.Padding = new System.Windows.Forms.Padding(2);
			this.rtxDataLog.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.None;
			this.rtxDataLog.ShowText = false;
			this.rtxDataLog.Size = new System.Drawing.Size(1000, 521);
			this.rtxDataLog.Style = Sunny.UI.UIStyle.Custom;
			this.rtxDataLog.TabIndex = 144;
			this.rtxDataLog.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pnlBotton
			// 
			this.pnlBotton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBotton.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.pnlBotton.Location = new System.Drawing.Point(0, 580);
			this.pnlBotton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.pnlBotton.MinimumSize = new System.Drawing.Size(1, 1);
			this.pnlBotton.Name = "pnlBotton";
			this.pnlBotton.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
			this.pnlBotton.Radius = 0;
			this.pnlBotton.RadiusSides = ((Sunny.UI.UICornerRadiusSides)((Sunny.UI.UICornerRadiusSides.LeftTop | Sunny.UI.UICornerRadiusSides.RightTop)));
			this.pnlBotton.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Top;
			this.pnlBotton.Size = new System.Drawing.Size(1000, 5);
			this.pnlBotton.Style = Sunny.UI.UIStyle.Custom;
			this.pnlBotton.StyleCustomMode = true;
			this.pnlBotton.TabIndex = 145;
			this.pnlBotton.Text = null;
			this.pnlBotton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// uiPanel2
			// 
			this.uiPanel2.Controls.Add(this.rtxDataLog);
			this.uiPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uiPanel2.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.uiPanel2.Location = new System.Drawing.Point(0, 59);
			this.uiPanel2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.uiPanel2.MinimumSize = new System.Drawing.Size(1, 1);
			this.uiPanel2.Name = "uiPanel2";
			this.uiPanel2.Radius = 0;
			this.uiPanel2.RadiusSides = ((Sunny.UI.UICornerRadiusSides)((Sunny.UI.UICornerRadiusSides.LeftTop | Sunny.UI.UICornerRadiusSides.RightTop)));
			this.uiPanel2.RectColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.uiPanel2.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.None;
			this.uiPanel2.Size = new System.Drawing.Size(1000, 521);
			this.uiPanel2.Style = Sunny.UI.UIStyle.Custom;
			this.uiPanel2.StyleCustomMode = true;
			this.uiPanel2.TabIndex = 146;
			this.uiPanel2.Text = null;
			this.uiPanel2.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// fpgDataMonitor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(1000, 585);
			this.Controls.Add(this.uiPanel2);
			this.Controls.Add(this.pnlBotton);
			this.Controls.Add(this.pnlCenterLog);
			this.Name = "fpgDataMonitor";
			this.PageIndex = 1001;
			this.Text = "FPage1";
			this.ReceiveParams += new Sunny.UI.OnReceiveParams(this.fpgDataMonitor_ReceiveParams);
			this.pnlCenterLog.ResumeLayout(false);
			this.pnlCenterLog.PerformLayout();
			this.uiPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private System.Windows.Forms.Timer timer2;
		private Sunny.UI.UIPanel pnlCenterLog;
		private Sunny.UI.UIButton btnStockDataEx;
		private Sunny.UI.UIButton btnExchangData;
		private Sunny.UI.UIProcessBar uiProcessBar1;
		private System.Windows.Forms.Label lbl_msg;
		private Sunny.UI.UIRichTextBox rtxDataLog;
		private Sunny.UI.UIButton btnClearLog;
		private Sunny.UI.UIPanel pnlBotton;
		private Sunny.UI.UIPanel uiPanel2;
	}
}
