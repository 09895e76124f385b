namespace NorlaDor
{
    partial class fpgPrintMonitor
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.uiPanel4 = new Sunny.UI.UIPanel();
            this.btnClearData = new Sunny.UI.UIButton();
            this.btnGetPrintTask = new Sunny.UI.UIButton();
            this.userName = new Sunny.UI.UITextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.printStatus = new Sunny.UI.UIComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnGetPrintData = new Sunny.UI.UIButton();
            this.addPrint = new Sunny.UI.UIButton();
            this.dgvTaskDetailList = new Sunny.UI.UIDataGridView();
            this.binDetail = new System.Windows.Forms.BindingSource(this.components);
            this.pgtDataPage = new Sunny.UI.UIPagination();
            this.pnlDataGrid = new Sunny.UI.UIPanel();
            this.Selected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.batchId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.printSchemeId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.specName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.printschemeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.printStatusName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.billTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.createTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.updataTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uiPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTaskDetailList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.binDetail)).BeginInit();
            this.pnlDataGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiPanel4
            // 
            this.uiPanel4.Controls.Add(this.btnClearData);
            this.uiPanel4.Controls.Add(this.btnGetPrintTask);
            this.uiPanel4.Controls.Add(this.userName);
            this.uiPanel4.Controls.Add(this.label1);
            this.uiPanel4.Controls.Add(this.printStatus);
            this.uiPanel4.Controls.Add(this.label3);
            this.uiPanel4.Controls.Add(this.btnGetPrintData);
            this.uiPanel4.Controls.Add(this.addPrint);
            this.uiPanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.uiPanel4.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiPanel4.Location = new System.Drawing.Point(0, 0);
            this.uiPanel4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiPanel4.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiPanel4.Name = "uiPanel4";
            this.uiPanel4.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.uiPanel4.Radius = 0;
            this.uiPanel4.RadiusSides = Sunny.UI.UICornerRadiusSides.LeftTop | Sunny.UI.UICornerRadiusSides.RightTop;
            this.uiPanel4.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.None;
            this.uiPanel4.Size = new System.Drawing.Size(1100, 50);
            this.uiPanel4.Style = Sunny.UI.UIStyle.Custom;
            this.uiPanel4.StyleCustomMode = true;
            this.uiPanel4.TabIndex = 142;
            this.uiPanel4.Text = null;
            this.uiPanel4.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnClearData
            // 
            this.btnClearData.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClearData.FillColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnClearData.FillColor2 = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnClearData.FillHoverColor = System.Drawing.Color.FromArgb(163, 163, 163);
            this.btnClearData.FillPressColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnClearData.FillSelectedColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnClearData.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.btnClearData.Location = new System.Drawing.Point(627, 7);
            this.btnClearData.MinimumSize = new System.Drawing.Size(1, 1);
            this.btnClearData.Name = "btnClearData";
            this.btnClearData.RectColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnClearData.RectHoverColor = System.Drawing.Color.FromArgb(163, 163, 163);
            this.btnClearData.RectPressColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnClearData.RectSelectedColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnClearData.ShowFocusLine = true;
            this.btnClearData.Size = new System.Drawing.Size(100, 35);
            this.btnClearData.Style = Sunny.UI.UIStyle.Gray;
            this.btnClearData.StyleCustomMode = true;
            this.btnClearData.TabIndex = 251;
            this.btnClearData.Text = "清空";
            this.btnClearData.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClearData.Click += new System.EventHandler(this.btnClearData_Click);
            // 
            // btnGetPrintTask
            // 
            this.btnGetPrintTask.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGetPrintTask.FillColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnGetPrintTask.FillColor2 = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnGetPrintTask.FillHoverColor = System.Drawing.Color.FromArgb(163, 163, 163);
            this.btnGetPrintTask.FillPressColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintTask.FillSelectedColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintTask.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.btnGetPrintTask.Location = new System.Drawing.Point(927, 7);
            this.btnGetPrintTask.MinimumSize = new System.Drawing.Size(1, 1);
            this.btnGetPrintTask.Name = "btnGetPrintTask";
            this.btnGetPrintTask.RectColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnGetPrintTask.RectHoverColor = System.Drawing.Color.FromArgb(163, 163, 163);
            this.btnGetPrintTask.RectPressColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintTask.RectSelectedColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintTask.ShowFocusLine = true;
            this.btnGetPrintTask.Size = new System.Drawing.Size(144, 35);
            this.btnGetPrintTask.Style = Sunny.UI.UIStyle.Gray;
            this.btnGetPrintTask.StyleCustomMode = true;
            this.btnGetPrintTask.TabIndex = 250;
            this.btnGetPrintTask.Text = "获取及打印测试";
            this.btnGetPrintTask.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnGetPrintTask.Visible = false;
            this.btnGetPrintTask.Click += new System.EventHandler(this.btnGetPrintTask_Click);
            // 
            // userName
            // 
            this.userName.ButtonSymbolOffset = new System.Drawing.Point(0, 0);
            this.userName.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.userName.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.userName.Location = new System.Drawing.Point(301, 7);
            this.userName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.userName.MinimumSize = new System.Drawing.Size(1, 1);
            this.userName.Name = "userName";
            this.userName.Padding = new System.Windows.Forms.Padding(5);
            this.userName.RectColor = System.Drawing.Color.Silver;
            this.userName.ShowText = false;
            this.userName.Size = new System.Drawing.Size(194, 35);
            this.userName.Style = Sunny.UI.UIStyle.Custom;
            this.userName.StyleCustomMode = true;
            this.userName.TabIndex = 249;
            this.userName.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.userName.Watermark = "菜名、桌台/订单号";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(246, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 25);
            this.label1.TabIndex = 248;
            this.label1.Text = "查找";
            // 
            // printStatus
            // 
            this.printStatus.DataSource = null;
            this.printStatus.DropDownStyle = Sunny.UI.UIDropDownStyle.DropDownList;
            this.printStatus.FillColor = System.Drawing.Color.White;
            this.printStatus.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.printStatus.Location = new System.Drawing.Point(95, 7);
            this.printStatus.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.printStatus.MinimumSize = new System.Drawing.Size(63, 0);
            this.printStatus.Name = "printStatus";
            this.printStatus.Padding = new System.Windows.Forms.Padding(0, 0, 30, 2);
            this.printStatus.Size = new System.Drawing.Size(141, 35);
            this.printStatus.Style = Sunny.UI.UIStyle.Custom;
            this.printStatus.TabIndex = 247;
            this.printStatus.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.printStatus.Watermark = "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Location = new System.Drawing.Point(10, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 25);
            this.label3.TabIndex = 246;
            this.label3.Text = "打印状态";
            // 
            // btnGetPrintData
            // 
            this.btnGetPrintData.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGetPrintData.FillColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnGetPrintData.FillColor2 = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnGetPrintData.FillHoverColor = System.Drawing.Color.FromArgb(163, 163, 163);
            this.btnGetPrintData.FillPressColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintData.FillSelectedColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintData.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.btnGetPrintData.Location = new System.Drawing.Point(505, 7);
            this.btnGetPrintData.MinimumSize = new System.Drawing.Size(1, 1);
            this.btnGetPrintData.Name = "btnGetPrintData";
            this.btnGetPrintData.RectColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.btnGetPrintData.RectHoverColor = System.Drawing.Color.FromArgb(163, 163, 163);
            this.btnGetPrintData.RectPressColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintData.RectSelectedColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.btnGetPrintData.ShowFocusLine = true;
            this.btnGetPrintData.Size = new System.Drawing.Size(100, 35);
            this.btnGetPrintData.Style = Sunny.UI.UIStyle.Gray;
            this.btnGetPrintData.StyleCustomMode = true;
            this.btnGetPrintData.TabIndex = 245;
            this.btnGetPrintData.Text = "查询";
            this.btnGetPrintData.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnGetPrintData.Click += new System.EventHandler(this.btnGetPrintData_Click);
            // 
            // addPrint
            // 
            this.addPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.addPrint.FillColor = System.Drawing.Color.FromArgb(110, 190, 40);
            this.addPrint.FillColor2 = System.Drawing.Color.FromArgb(110, 190, 40);
            this.addPrint.FillHoverColor = System.Drawing.Color.FromArgb(139, 203, 83);
            this.addPrint.FillPressColor = System.Drawing.Color.FromArgb(88, 152, 32);
            this.addPrint.FillSelectedColor = System.Drawing.Color.FromArgb(88, 152, 32);
            this.addPrint.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.addPrint.Location = new System.Drawing.Point(756, 7);
            this.addPrint.MinimumSize = new System.Drawing.Size(1, 1);
            this.addPrint.Name = "addPrint";
            this.addPrint.RectColor = System.Drawing.Color.FromArgb(110, 190, 40);
            this.addPrint.RectHoverColor = System.Drawing.Color.FromArgb(139, 203, 83);
            this.addPrint.RectPressColor = System.Drawing.Color.FromArgb(88, 152, 32);
            this.addPrint.RectSelectedColor = System.Drawing.Color.FromArgb(88, 152, 32);
            this.addPrint.ShowFocusLine = true;
            this.addPrint.Size = new System.Drawing.Size(100, 35);
            this.addPrint.Style = Sunny.UI.UIStyle.Green;
            this.addPrint.StyleCustomMode = true;
            this.addPrint.TabIndex = 244;
            this.addPrint.Text = "补打";
            this.addPrint.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.addPrint.Click += new System.EventHandler(this.addPrint_Click);
            // 
            // dgvTaskDetailList
            // 
            this.dgvTaskDetailList.AllowUserToAddRows = false;
            this.dgvTaskDetailList.AllowUserToDeleteRows = false;
            this.dgvTaskDetailList.AllowUserToResizeColumns = false;
            this.dgvTaskDetailList.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(243, 249, 255);
            this.dgvTaskDetailList.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvTaskDetailList.AutoGenerateColumns = false;
            this.dgvTaskDetailList.BackgroundColor = System.Drawing.Color.FromArgb(243, 249, 255);
            this.dgvTaskDetailList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.dgvTaskDetailList.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.dgvTaskDetailList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 12F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvTaskDetailList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvTaskDetailList.ColumnHeadersHeight = 30;
            this.dgvTaskDetailList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvTaskDetailList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Selected,
            this.batchId,
            this.printSchemeId,
            this.number,
            this.name,
            this.specName,
            this.printschemeName,
            this.printStatusName,
            this.deskName,
            this.billTypeName,
            this.createTime,
            this.updataTime,
            this.orderNo,
            this.orderNumber});
            this.dgvTaskDetailList.DataSource = this.binDetail;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 12F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(220, 236, 255);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvTaskDetailList.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgvTaskDetailList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvTaskDetailList.EnableHeadersVisualStyles = false;
            this.dgvTaskDetailList.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.dgvTaskDetailList.GridColor = System.Drawing.Color.Gainsboro;
            this.dgvTaskDetailList.Location = new System.Drawing.Point(0, 0);
            this.dgvTaskDetailList.Margin = new System.Windows.Forms.Padding(0);
            this.dgvTaskDetailList.Name = "dgvTaskDetailList";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(243, 249, 255);
            dataGridViewCellStyle4.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(80, 160, 255);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvTaskDetailList.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvTaskDetailList.RowHeadersVisible = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(220, 236, 255);
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.dgvTaskDetailList.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.dgvTaskDetailList.RowTemplate.Height = 29;
            this.dgvTaskDetailList.ScrollBarRectColor = System.Drawing.Color.FromArgb(80, 160, 255);
            this.dgvTaskDetailList.SelectedIndex = -1;
            this.dgvTaskDetailList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTaskDetailList.Size = new System.Drawing.Size(1100, 507);
            this.dgvTaskDetailList.Style = Sunny.UI.UIStyle.Custom;
            this.dgvTaskDetailList.StyleCustomMode = true;
            this.dgvTaskDetailList.TabIndex = 143;
            this.dgvTaskDetailList.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvprinttaskdetailList_ColumnHeaderMouseClick);
            // 
            // pgtDataPage
            // 
            this.pgtDataPage.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.pgtDataPage.BackColor = System.Drawing.Color.White;
            this.pgtDataPage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pgtDataPage.FillColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.pgtDataPage.FillColor2 = System.Drawing.Color.FromArgb(248, 248, 248);
            this.pgtDataPage.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.pgtDataPage.Location = new System.Drawing.Point(0, 557);
            this.pgtDataPage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pgtDataPage.MinimumSize = new System.Drawing.Size(1, 1);
            this.pgtDataPage.Name = "pgtDataPage";
            this.pgtDataPage.PageSize = 40;
            this.pgtDataPage.RectColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.pgtDataPage.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.None;
            this.pgtDataPage.ShowJumpButton = false;
            this.pgtDataPage.ShowText = false;
            this.pgtDataPage.Size = new System.Drawing.Size(1100, 43);
            this.pgtDataPage.Style = Sunny.UI.UIStyle.Custom;
            this.pgtDataPage.StyleCustomMode = true;
            this.pgtDataPage.TabIndex = 144;
            this.pgtDataPage.Text = null;
            this.pgtDataPage.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.pgtDataPage.PageChanged += new Sunny.UI.UIPagination.OnPageChangeEventHandler(this.pgtDataPage_PageChanged);
            // 
            // pnlDataGrid
            // 
            this.pnlDataGrid.Controls.Add(this.dgvTaskDetailList);
            this.pnlDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDataGrid.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pnlDataGrid.Location = new System.Drawing.Point(0, 50);
            this.pnlDataGrid.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDataGrid.MinimumSize = new System.Drawing.Size(1, 1);
            this.pnlDataGrid.Name = "pnlDataGrid";
            this.pnlDataGrid.Radius = 0;
            this.pnlDataGrid.RadiusSides = Sunny.UI.UICornerRadiusSides.LeftTop | Sunny.UI.UICornerRadiusSides.RightTop;
            this.pnlDataGrid.RectColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.pnlDataGrid.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.pnlDataGrid.Size = new System.Drawing.Size(1100, 507);
            this.pnlDataGrid.Style = Sunny.UI.UIStyle.Custom;
            this.pnlDataGrid.StyleCustomMode = true;
            this.pnlDataGrid.TabIndex = 145;
            this.pnlDataGrid.Text = null;
            this.pnlDataGrid.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Selected
            // 
            this.Selected.DataPropertyName = "Selected";
            this.Selected.FalseValue = "0";
            this.Selected.HeaderText = "选择";
            this.Selected.Name = "Selected";
            this.Selected.TrueValue = "1";
            this.Selected.Width = 70;
            // 
            // batchId
            // 
            this.batchId.DataPropertyName = "batchId";
            this.batchId.HeaderText = "批次号";
            this.batchId.Name = "batchId";
            this.batchId.Visible = false;
            // 
            // printSchemeId
            // 
            this.printSchemeId.DataPropertyName = "printSchemeId";
            this.printSchemeId.HeaderText = "打印方案";
            this.printSchemeId.Name = "printSchemeId";
            this.printSchemeId.Visible = false;
            // 
            // number
            // 
            this.number.DataPropertyName = "number";
            this.number.HeaderText = "菜品编码";
            this.number.Name = "number";
            this.number.ReadOnly = true;
            this.number.Visible = false;
            this.number.Width = 120;
            // 
            // name
            // 
            this.name.DataPropertyName = "name";
            this.name.HeaderText = "菜品名称";
            this.name.Name = "name";
            this.name.Width = 150;
            // 
            // specName
            // 
            this.specName.DataPropertyName = "specName";
            this.specName.HeaderText = "菜品规格";
            this.specName.Name = "specName";
            this.specName.Width = 80;
            // 
            // printschemeName
            // 
            this.printschemeName.DataPropertyName = "printschemeName";
            this.printschemeName.HeaderText = "打印机名";
            this.printschemeName.Name = "printschemeName";
            this.printschemeName.Width = 130;
            // 
            // printStatusName
            // 
            this.printStatusName.DataPropertyName = "printStatusName";
            this.printStatusName.HeaderText = "打印状态";
            this.printStatusName.Name = "printStatusName";
            this.printStatusName.ReadOnly = true;
            this.printStatusName.Width = 90;
            // 
            // deskName
            // 
            this.deskName.DataPropertyName = "deskName";
            this.deskName.HeaderText = "桌台号";
            this.deskName.Name = "deskName";
            this.deskName.ReadOnly = true;
            this.deskName.Width = 90;
            // 
            // billTypeName
            // 
            this.billTypeName.DataPropertyName = "billTypeName";
            this.billTypeName.HeaderText = "小票类型";
            this.billTypeName.Name = "billTypeName";
            this.billTypeName.Width = 90;
            // 
            // createTime
            // 
            this.createTime.DataPropertyName = "createTime";
            dataGridViewCellStyle6.Format = "F";
            dataGridViewCellStyle6.NullValue = null;
            this.createTime.DefaultCellStyle = dataGridViewCellStyle6;
            this.createTime.HeaderText = "下单时间";
            this.createTime.Name = "createTime";
            this.createTime.Width = 170;
            // 
            // updataTime
            // 
            this.updataTime.DataPropertyName = "updataTime";
            dataGridViewCellStyle7.Format = "F";
            dataGridViewCellStyle7.NullValue = null;
            this.updataTime.DefaultCellStyle = dataGridViewCellStyle7;
            this.updataTime.HeaderText = "打印时间";
            this.updataTime.Name = "updataTime";
            this.updataTime.Width = 170;
            // 
            // orderNo
            // 
            this.orderNo.DataPropertyName = "orderNo";
            this.orderNo.HeaderText = "订单编号";
            this.orderNo.Name = "orderNo";
            this.orderNo.ReadOnly = true;
            this.orderNo.Width = 120;
            // 
            // orderNumber
            // 
            this.orderNumber.DataPropertyName = "orderNumber";
            this.orderNumber.HeaderText = "取餐号";
            this.orderNumber.Name = "orderNumber";
            this.orderNumber.ReadOnly = true;
            this.orderNumber.Width = 80;
            // 
            // fpgPrintMonitor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1100, 600);
            this.Controls.Add(this.pnlDataGrid);
            this.Controls.Add(this.pgtDataPage);
            this.Controls.Add(this.uiPanel4);
            this.Name = "fpgPrintMonitor";
            this.PageIndex = 1002;
            this.Text = "FPage2";
            this.ReceiveParams += new Sunny.UI.OnReceiveParams(this.fpgPrintMonitor_ReceiveParams);
            this.uiPanel4.ResumeLayout(false);
            this.uiPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTaskDetailList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.binDetail)).EndInit();
            this.pnlDataGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Sunny.UI.UIPanel uiPanel4;
        private Sunny.UI.UITextBox userName;
        private System.Windows.Forms.Label label1;
        private Sunny.UI.UIComboBox printStatus;
        private System.Windows.Forms.Label label3;
        private Sunny.UI.UIButton btnGetPrintData;
        private Sunny.UI.UIButton addPrint;
        private Sunny.UI.UIDataGridView dgvTaskDetailList;
        private Sunny.UI.UIPagination pgtDataPage;
        private System.Windows.Forms.BindingSource binDetail;
        private Sunny.UI.UIPanel pnlDataGrid;
        private Sunny.UI.UIButton btnGetPrintTask;
        private Sunny.UI.UIButton btnClearData;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Selected;
        private System.Windows.Forms.DataGridViewTextBoxColumn batchId;
        private System.Windows.Forms.DataGridViewTextBoxColumn printSchemeId;
        private System.Windows.Forms.DataGridViewTextBoxColumn number;
        private System.Windows.Forms.DataGridViewTextBoxColumn name;
        private System.Windows.Forms.DataGridViewTextBoxColumn specName;
        private System.Windows.Forms.DataGridViewTextBoxColumn printschemeName;
        private System.Windows.Forms.DataGridViewTextBoxColumn printStatusName;
        private System.Windows.Forms.DataGridViewTextBoxColumn deskName;
        private System.Windows.Forms.DataGridViewTextBoxColumn billTypeName;
        private System.Windows.Forms.DataGridViewTextBoxColumn createTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn updataTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn orderNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn orderNumber;
    }
}
