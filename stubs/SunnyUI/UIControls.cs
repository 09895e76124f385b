// Stand-in for the Sunny.UI library's controls (panel, button, progress bar, rich text box, text
// box, combo box), which no package registry serves: plain WinForms controls that take the
// properties the designer files set.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    [Flags]
    public enum UICornerRadiusSides { LeftTop = 1, RightTop = 2 }

    public enum UIDropDownStyle { DropDownList }

    /// <summary>A container with a fill colour and a border on the chosen sides.</summary>
    public class UIPanel : UserControl
    {
        private Color rectColor = Color.FromArgb(140, 140, 140);
        private ToolStripStatusLabelBorderSides rectSides = ToolStripStatusLabelBorderSides.All;

        public UIPanel() { DoubleBuffered = true; }

        public int Radius { get; set; }
        public UICornerRadiusSides RadiusSides { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public bool ShowText { get; set; } = true;
        public Color FillColor { get => BackColor; set => BackColor = value; }
        public Color FillColor2 { get; set; }
        public Color RectColor { get => rectColor; set { rectColor = value; Invalidate(); } }
        public ToolStripStatusLabelBorderSides RectSides { get => rectSides; set { rectSides = value; Invalidate(); } }

        /// <summary>
        /// Radius, RadiusSides, FillColor2, Style and TextAlignment are only stored, so corners
        /// stay square and text is always centred, while Sunny.UI draws rounded corners and honours
        /// the alignment.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int w = Width - 1, h = Height - 1;
            using (var pen = new Pen(rectColor))
            {
                if ((rectSides & ToolStripStatusLabelBorderSides.Left) != 0) e.Graphics.DrawLine(pen, 0, 0, 0, h);
                if ((rectSides & ToolStripStatusLabelBorderSides.Top) != 0) e.Graphics.DrawLine(pen, 0, 0, w, 0);
                if ((rectSides & ToolStripStatusLabelBorderSides.Right) != 0) e.Graphics.DrawLine(pen, w, 0, w, h);
                if ((rectSides & ToolStripStatusLabelBorderSides.Bottom) != 0) e.Graphics.DrawLine(pen, 0, h, w, h);
            }
            if (ShowText && !string.IsNullOrEmpty(Text))
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>
    /// RectHoverColor, RectPressColor, RectSelectedColor, FillSelectedColor, FillColor2, Style and
    /// TipsFont have no effect here; only the fill, hover fill, press fill and border colours reach
    /// the flat button.
    /// </summary>
    public class UIButton : Button
    {
        public UIButton()
        {
            FlatStyle = FlatStyle.Flat;
            ForeColor = Color.White;
            BackColor = Color.FromArgb(80, 160, 255);
            FlatAppearance.BorderSize = 1;
        }

        public Color FillColor { get => BackColor; set => BackColor = value; }
        public Color FillColor2 { get; set; }
        public Color FillHoverColor { get => FlatAppearance.MouseOverBackColor; set => FlatAppearance.MouseOverBackColor = value; }
        public Color FillPressColor { get => FlatAppearance.MouseDownBackColor; set => FlatAppearance.MouseDownBackColor = value; }
        public Color FillSelectedColor { get; set; }
        public Color RectColor { get => FlatAppearance.BorderColor; set => FlatAppearance.BorderColor = value; }
        public Color RectHoverColor { get; set; }
        public Color RectPressColor { get; set; }
        public Color RectSelectedColor { get; set; }
        public bool ShowFocusLine { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public Font TipsFont { get; set; }
    }

    public class UIProcessBar : Control
    {
        private int value, maximum = 100;

        public UIProcessBar() { DoubleBuffered = true; }

        public UIStyle Style { get; set; }
        public int Maximum { get => maximum; set { maximum = Math.Max(1, value); Invalidate(); } }
        public int Value { get => value; set { this.value = Math.Max(0, Math.Min(value, maximum)); Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var b = new SolidBrush(Color.FromArgb(80, 160, 255)))
                e.Graphics.FillRectangle(b, 0, 0, Width * value / maximum, Height);
            e.Graphics.DrawRectangle(Pens.Silver, 0, 0, Width - 1, Height - 1);
        }
    }

    public class UIRichTextBox : RichTextBox
    {
        public Color FillColor { get => BackColor; set => BackColor = value; }
        /// <summary>
        /// RectSides, ShowText, Style and TextAlignment are stored only, and no border is drawn.
        /// </summary>
        public ToolStripStatusLabelBorderSides RectSides { get; set; }
        public bool ShowText { get; set; }
        public UIStyle Style { get; set; }
        public ContentAlignment TextAlignment { get; set; }
    }

    /// <summary>A bordered panel holding one TextBox; Text is the box's text.</summary>
    public class UITextBox : UIPanel
    {
        private readonly TextBox box = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };

        public UITextBox()
        {
            BackColor = Color.White;
            Controls.Add(box);
        }

        public override string Text { get => box.Text; set => box.Text = value; }
        /// <summary>
        /// Watermark is stored but never drawn, unlike Sunny.UI, which shows it in an empty box.
        /// </summary>
        public string Watermark { get; set; }
        public Point ButtonSymbolOffset { get; set; }
    }

    /// <summary>A bordered panel holding one ComboBox and forwarding its list members.</summary>
    public class UIComboBox : UIPanel
    {
        private readonly ComboBox box = new ComboBox { Dock = DockStyle.Fill, FlatStyle = FlatStyle.Flat, DropDownStyle = ComboBoxStyle.DropDownList };

        public UIComboBox()
        {
            BackColor = Color.White;
            box.BindingContext = new BindingContext();
            Controls.Add(box);
        }

        public ComboBox.ObjectCollection Items => box.Items;
        public object DataSource { get => box.DataSource; set => box.DataSource = value; }
        public string DisplayMember { get => box.DisplayMember; set => box.DisplayMember = value; }
        public string ValueMember { get => box.ValueMember; set => box.ValueMember = value; }
        public object SelectedValue { get => box.SelectedValue; set => box.SelectedValue = value; }
        public string Watermark { get; set; }
        /// <summary>
        /// DropDownStyle is not passed on, so the inner box always stays a drop-down list, and
        /// Watermark is never drawn.
        /// </summary>
        public UIDropDownStyle DropDownStyle { get; set; }
    }
}
