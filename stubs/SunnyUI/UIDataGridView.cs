// Stand-in for the Sunny.UI library's data grid and pager, which no package registry serves.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIDataGridView : DataGridView
    {
        public UIDataGridView()
        {
            // A tick on a checkbox column bound to a number is written to the row at once as the
            // column's TrueValue/FalseValue; the grid's own Boolean commit is not used.
            CellContentClick += (s, e) =>
            {
                if (e.RowIndex < 0 || !(Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn col) || col.ReadOnly) return;
                var cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
                bool on = Convert.ToString(cell.Value) == Convert.ToString(col.TrueValue);
                CancelEdit();
                cell.Value = int.Parse(Convert.ToString(on ? col.FalseValue : col.TrueValue));
            };
            // Drawn here, because the tick shows only for a Boolean value otherwise.
            CellPainting += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || !(Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn col)) return;
                e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
                bool on = e.Value is bool b ? b : Convert.ToString(e.Value) == Convert.ToString(col.TrueValue);
                var box = new Rectangle(e.CellBounds.X + (e.CellBounds.Width - 13) / 2, e.CellBounds.Y + (e.CellBounds.Height - 13) / 2, 13, 13);
                ControlPaint.DrawCheckBox(e.Graphics, box, (on ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
                e.Handled = true;
            };
            DataError += (s, e) =>
            {
                if (Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn && (e.Context & DataGridViewDataErrorContexts.Commit) != 0)
                {
                    e.ThrowException = false;
                    CancelEdit();
                }
            };
        }

        /// <summary>
        /// ScrollBarRectColor, Style and StyleCustomMode are stored only, so the grid keeps the
        /// plain WinForms look rather than a Sunny.UI theme.
        /// </summary>
        public Color ScrollBarRectColor { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }

        public int SelectedIndex
        {
            get => CurrentRow?.Index ?? -1;
            set
            {
                ClearSelection();
                if (value >= 0 && value < Rows.Count) Rows[value].Selected = true;
            }
        }
    }

    /// <summary>A pager: previous/next buttons and the page number. Setting TotalCount or PageSize
    /// only redraws it; PageChanged is raised when the user moves to another page.</summary>
    public class UIPagination : UIPanel
    {
        public delegate void OnPageChangeEventHandler(object sender, object pagingSource, int pageIndex, int count);

        public event OnPageChangeEventHandler PageChanged;

        private readonly Button prev = new Button { Text = "<", Size = new Size(40, 30), FlatStyle = FlatStyle.Flat };
        private readonly Button next = new Button { Text = ">", Size = new Size(40, 30), FlatStyle = FlatStyle.Flat };
        private readonly Label info = new Label { AutoSize = true };
        private int pageSize = 20, totalCount, activePage = 1;

        public UIPagination()
        {
            prev.Click += (s, e) => ActivePage = activePage - 1;
            next.Click += (s, e) => ActivePage = activePage + 1;
            Controls.Add(prev);
            Controls.Add(info);
            Controls.Add(next);
            UpdatePager();
        }

        /// <summary>
        /// ShowJumpButton is stored, but no page-jump box is ever shown, unlike Sunny.UI; this
        /// pager offers only the previous and next buttons.
        /// </summary>
        public bool ShowJumpButton { get; set; }
        private int PageCount => Math.Max(1, (totalCount + pageSize - 1) / pageSize);
        public int PageSize { get => pageSize; set { pageSize = Math.Max(1, value); UpdatePager(); } }
        public int TotalCount { get => totalCount; set { totalCount = Math.Max(0, value); UpdatePager(); } }

        private int ActivePage
        {
            get => activePage;
            set
            {
                int page = Math.Max(1, Math.Min(value, PageCount));
                if (page == activePage) return;
                activePage = page;
                UpdatePager();
                PageChanged?.Invoke(this, null, activePage, pageSize);
            }
        }

        private void UpdatePager()
        {
            if (activePage > PageCount) activePage = PageCount;
            info.Text = $"第 {activePage} / {PageCount} 页，共 {totalCount} 条";
            prev.Enabled = activePage > 1;
            next.Enabled = activePage < PageCount;
            prev.Location = new Point(10, 6);
            info.Location = new Point(60, 11);
            next.Location = new Point(70 + info.PreferredWidth, 6);
        }
    }
}
