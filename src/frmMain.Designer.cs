namespace NorlaDor
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.lbl_msg = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.tm_exchange = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsUp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsm_file = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_downfile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsm_hosturl = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_ClearGoodsImg = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_clearmsg = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_checktotal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_SynGoodsImg = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUploadGoodsImg = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsm_AutoRun = new System.Windows.Forms.ToolStripMenuItem();
            this.erp_galnobex = new System.Windows.Forms.ToolStripMenuItem();
            this.ls_quatatia = new System.Windows.Forms.ToolStripMenuItem();
            this.ls_galnobex = new System.Windows.Forms.ToolStripMenuItem();
            this.erpQuatatia = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsm_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_star = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_stop = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_exitsys = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.pnl_status = new System.Windows.Forms.Panel();
            this.grp_ai = new System.Windows.Forms.GroupBox();
            this.btnBigPre = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lbl_getmsg = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.picGoods = new System.Windows.Forms.PictureBox();
            this.timer_checkfiles = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.pnl_status.SuspendLayout();
            this.grp_ai.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picGoods)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_msg
            // 
            this.lbl_msg.AutoSize = true;
            this.lbl_msg.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lbl_msg.Location = new System.Drawing.Point(5, 6);
            this.lbl_msg.Name = "lbl_msg";
            this.lbl_msg.Size = new System.Drawing.Size(29, 12);
            this.lbl_msg.TabIndex = 1;
            this.lbl_msg.Text = "提示";
            this.lbl_msg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_msg.Click += new System.EventHandler(this.lbl_msg_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(6, 23);
            this.progressBar1.Maximum = 27;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(513, 23);
            this.progressBar1.TabIndex = 2;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(533, 262);
            this.richTextBox1.TabIndex = 4;
            this.richTextBox1.Text = "";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "数据控制台";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsUp,
            this.tsExit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(137, 48);
            // 
            // tsUp
            // 
            this.tsUp.Name = "tsUp";
            this.tsUp.Size = new System.Drawing.Size(136, 22);
            this.tsUp.Text = "显示主界面";
            this.tsUp.Click += new System.EventHandler(this.tsUp_Click);
            // 
            // tsExit
            // 
            this.tsExit.Name = "tsExit";
            this.tsExit.Size = new System.Drawing.Size(136, 22);
            this.tsExit.Text = "退出";
            this.tsExit.Click += new System.EventHandler(this.tsExit_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm_file,
            this.tsm_star,
            this.tsm_stop,
            this.tsm_exitsys});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(533, 25);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // tsm_file
            // 
            this.tsm_file.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm_downfile,
            this.toolStripMenuItem1,
            this.tsm_hosturl,
            this.tsm_ClearGoodsImg,
            this.tsm_clearmsg,
            this.tsm_checktotal,
            this.tsm_SynGoodsImg,
            this.tsmUploadGoodsImg,
            this.toolStripMenuItem3,
            this.tsm_AutoRun,
            this.erpQuatatia,
            this.erp_galnobex,
            this.ls_quatatia,
            this.ls_galnobex,
            this.toolStripMenuItem2,
            this.tsm_Exit});
            this.tsm_file.Name = "tsm_file";
            this.tsm_file.Size = new System.Drawing.Size(58, 21);
            this.tsm_file.Text = "文件(&F)";
            // 
            // tsm_downfile
            // 
            this.tsm_downfile.Name = "tsm_downfile";
            this.tsm_downfile.Size = new System.Drawing.Size(269, 22);
            this.tsm_downfile.Text = "下载升级包";
            this.tsm_downfile.Click += new System.EventHandler(this.tsm_downfile_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(266, 6);
            // 
            // tsm_hosturl
            // 
            this.tsm_hosturl.Name = "tsm_hosturl";
            this.tsm_hosturl.Size = new System.Drawing.Size(269, 22);
            this.tsm_hosturl.Text = "服务器信息";
            this.tsm_hosturl.Click += new System.EventHandler(this.tsm_hosturl_Click);
            // 
            // tsm_ClearGoodsImg
            // 
            this.tsm_ClearGoodsImg.Name = "tsm_ClearGoodsImg";
            this.tsm_ClearGoodsImg.Size = new System.Drawing.Size(269, 22);
            this.tsm_ClearGoodsImg.Text = "清空下载图片记录";
            this.tsm_ClearGoodsImg.Click += new System.EventHandler(this.tsm_ClearGoodsImg_Click);
            // 
            // tsm_clearmsg
            // 
            this.tsm_clearmsg.Name = "tsm_clearmsg";
            this.tsm_clearmsg.Size = new System.Drawing.Size(269, 22);
            this.tsm_clearmsg.Text = "清空日志";
            this.tsm_clearmsg.Click += new System.EventHandler(this.tsm_clearmsg_Click);
            // 
            // tsm_checktotal
            // 
            this.tsm_checktotal.Name = "tsm_checktotal";
            this.tsm_checktotal.Size = new System.Drawing.Size(269, 22);
            this.tsm_checktotal.Text = "校验次卡库存";
            this.tsm_checktotal.Click += new System.EventHandler(this.tsm_checktotal_Click);
            // 
            // tsm_SynGoodsImg
            // 
            this.tsm_SynGoodsImg.Name = "tsm_SynGoodsImg";
            this.tsm_SynGoodsImg.Size = new System.Drawing.Size(269, 22);
            this.tsm_SynGoodsImg.Text = "同步AI拍照图片";
            this.tsm_SynGoodsImg.Click += new System.EventHandler(this.tsm_UpGoodsImg_Click);
            // 
            // tsmUploadGoodsImg
            // 
            this.tsmUploadGoodsImg.Name = "tsmUploadGoodsImg";
            this.tsmUploadGoodsImg.Size = new System.Drawing.Size(269, 22);
            this.tsmUploadGoodsImg.Text = "上传图片到后台";
            this.tsmUploadGoodsImg.Visible = false;
            this.tsmUploadGoodsImg.Click += new System.EventHandler(this.tsmUploadGoodsImg_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(266, 6);
            // 
            // tsm_AutoRun
            // 
            this.tsm_AutoRun.Name = "tsm_AutoRun";
            this.tsm_AutoRun.Size = new System.Drawing.Size(269, 22);
            this.tsm_AutoRun.Text = "开机自动启动";
            this.tsm_AutoRun.Visible = false;
            this.tsm_AutoRun.Click += new System.EventHandler(this.tsm_AutoRun_Click);
            // 
            // erp_galnobex
            // 
            this.erp_galnobex.Name = "erp_galnobex";
            this.erp_galnobex.Size = new System.Drawing.Size(269, 22);
            this.erp_galnobex.Text = "连接到http://erp.retailcloud-a.example";
            this.erp_galnobex.Visible = false;
            this.erp_galnobex.Click += new System.EventHandler(this.tsm_weldator_Click);
            // 
            // ls_quatatia
            // 
            this.ls_quatatia.Name = "ls_quatatia";
            this.ls_quatatia.Size = new System.Drawing.Size(269, 22);
            this.ls_quatatia.Text = "连接到http://ls.retailcloud-b.example";
            this.ls_quatatia.Visible = false;
            this.ls_quatatia.Click += new System.EventHandler(this.yun1galnobex_Click);
            // 
            // ls_galnobex
            // 
            this.ls_galnobex.Name = "ls_galnobex";
            this.ls_galnobex.Size = new System.Drawing.Size(269, 22);
            this.ls_galnobex.Text = "连接到http://ls.retailcloud-a.example";
            this.ls_galnobex.Visible = false;
            this.ls_galnobex.Click += new System.EventHandler(this.tsmYun1_Click);
            // 
            // erpQuatatia
            // 
            this.erpQuatatia.Name = "erpQuatatia";
            this.erpQuatatia.Size = new System.Drawing.Size(269, 22);
            this.erpQuatatia.Text = "连接到http://erp.retailcloud-b.example";
            this.erpQuatatia.Visible = false;
            this.erpQuatatia.Click += new System.EventHandler(this.setQuatatia_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(266, 6);
            // 
            // tsm_Exit
            // 
            this.tsm_Exit.Name = "tsm_Exit";
            this.tsm_Exit.Size = new System.Drawing.Size(269, 22);
            this.tsm_Exit.Text = "退出(&E)";
            this.tsm_Exit.Click += new System.EventHandler(this.btExit_Click);
            // 
            // tsm_star
            // 
            this.tsm_star.Name = "tsm_star";
            this.tsm_star.Size = new System.Drawing.Size(85, 21);
            this.tsm_star.Text = "同步数据(&G)";
            this.tsm_star.Click += new System.EventHandler(this.tsm_star_Click);
            // 
            // tsm_stop
            // 
            this.tsm_stop.Name = "tsm_stop";
            this.tsm_stop.Size = new System.Drawing.Size(59, 21);
            this.tsm_stop.Text = "停止(&T)";
            this.tsm_stop.Click += new System.EventHandler(this.tsm_stop_Click);
            // 
            // tsm_exitsys
            // 
            this.tsm_exitsys.Name = "tsm_exitsys";
            this.tsm_exitsys.Size = new System.Drawing.Size(59, 21);
            this.tsm_exitsys.Text = "关闭(&E)";
            this.tsm_exitsys.Click += new System.EventHandler(this.btExit_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 295);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 12);
            this.label2.TabIndex = 5;
            // 
            // pnl_status
            // 
            this.pnl_status.Controls.Add(this.lbl_msg);
            this.pnl_status.Controls.Add(this.progressBar1);
            this.pnl_status.Controls.Add(this.grp_ai);
            this.pnl_status.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnl_status.Location = new System.Drawing.Point(0, 287);
            this.pnl_status.Name = "pnl_status";
            this.pnl_status.Size = new System.Drawing.Size(533, 120);
            this.pnl_status.TabIndex = 6;
            // 
            // grp_ai
            // 
            this.grp_ai.Controls.Add(this.btnBigPre);
            this.grp_ai.Controls.Add(this.label8);
            this.grp_ai.Controls.Add(this.label1);
            this.grp_ai.Controls.Add(this.lbl_getmsg);
            this.grp_ai.Controls.Add(this.label7);
            this.grp_ai.Controls.Add(this.label3);
            this.grp_ai.Controls.Add(this.label4);
            this.grp_ai.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grp_ai.Location = new System.Drawing.Point(0, 68);
            this.grp_ai.Name = "grp_ai";
            this.grp_ai.Size = new System.Drawing.Size(533, 52);
            this.grp_ai.TabIndex = 3;
            this.grp_ai.TabStop = false;
            this.grp_ai.Text = "AI状态栏";
            // 
            // btnBigPre
            // 
            this.btnBigPre.Location = new System.Drawing.Point(415, 17);
            this.btnBigPre.Name = "btnBigPre";
            this.btnBigPre.Size = new System.Drawing.Size(104, 29);
            this.btnBigPre.TabIndex = 36;
            this.btnBigPre.Text = "获取图片";
            this.btnBigPre.UseVisualStyleBackColor = true;
            this.btnBigPre.Click += new System.EventHandler(this.btnBigPre_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.Red;
            this.label8.Location = new System.Drawing.Point(327, 25);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 33;
            this.label8.Text = "未知";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(136, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 34;
            this.label1.Text = "识别状态:";
            // 
            // lbl_getmsg
            // 
            this.lbl_getmsg.AutoSize = true;
            this.lbl_getmsg.ForeColor = System.Drawing.Color.Red;
            this.lbl_getmsg.Location = new System.Drawing.Point(193, 25);
            this.lbl_getmsg.Name = "lbl_getmsg";
            this.lbl_getmsg.Size = new System.Drawing.Size(41, 12);
            this.lbl_getmsg.TabIndex = 35;
            this.lbl_getmsg.Text = "未连接";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(267, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 12);
            this.label7.TabIndex = 32;
            this.label7.Text = "激活状态:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 30;
            this.label3.Text = "连接状态:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Red;
            this.label4.Location = new System.Drawing.Point(69, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 31;
            this.label4.Text = "未连接";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.picGoods);
            this.panel2.Controls.Add(this.richTextBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 25);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(533, 262);
            this.panel2.TabIndex = 7;
            // 
            // picGoods
            // 
            this.picGoods.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picGoods.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.picGoods.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.picGoods.Location = new System.Drawing.Point(314, 3);
            this.picGoods.Name = "picGoods";
            this.picGoods.Size = new System.Drawing.Size(216, 192);
            this.picGoods.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picGoods.TabIndex = 24;
            this.picGoods.TabStop = false;
            this.picGoods.Visible = false;
            // 
            // timer_checkfiles
            // 
            this.timer_checkfiles.Interval = 1000;
            this.timer_checkfiles.Tick += new System.EventHandler(this.timer_checkfiles_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(533, 407);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnl_status);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据控制台";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.contextMenuStrip1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.pnl_status.ResumeLayout(false);
            this.pnl_status.PerformLayout();
            this.grp_ai.ResumeLayout(false);
            this.grp_ai.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picGoods)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lbl_msg;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Timer tm_exchange;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsUp;
        private System.Windows.Forms.ToolStripMenuItem tsExit;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsm_file;
        private System.Windows.Forms.ToolStripMenuItem tsm_downfile;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsm_Exit;
        private System.Windows.Forms.ToolStripMenuItem tsm_hosturl;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem tsm_clearmsg;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStripMenuItem tsm_star;
        private System.Windows.Forms.ToolStripMenuItem tsm_stop;
        private System.Windows.Forms.ToolStripMenuItem tsm_exitsys;
        private System.Windows.Forms.Panel pnl_status;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolStripMenuItem tsm_checktotal;
        private System.Windows.Forms.ToolStripMenuItem tsm_ClearGoodsImg;
        private System.Windows.Forms.GroupBox grp_ai;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbl_getmsg;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnBigPre;
        private System.Windows.Forms.ToolStripMenuItem tsm_AutoRun;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        public System.Windows.Forms.PictureBox picGoods;
        private System.Windows.Forms.ToolStripMenuItem erp_galnobex;
        private System.Windows.Forms.ToolStripMenuItem tsmUploadGoodsImg;
        private System.Windows.Forms.ToolStripMenuItem ls_galnobex;
        private System.Windows.Forms.Timer timer_checkfiles;
        private System.Windows.Forms.ToolStripMenuItem ls_quatatia;
        private System.Windows.Forms.ToolStripMenuItem tsm_SynGoodsImg;
        private System.Windows.Forms.ToolStripMenuItem erpQuatatia;
    }
}
