// Stand-in for the Sunny.UI library (page base, its parameter event and its dialogs), which no
// package registry serves. Only the members the restaurant pages call.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    /// <summary>
    /// Imitates the Sunny.UI page base and message boxes with plain WinForms: a page is a
    /// borderless child form that fills its host and gets values through RaiseReceiveParams.
    /// ShowInfoTip lays a label over the page and a timer removes it on its first tick, and
    /// UIMessageBox.Show ignores style, mask and topmost, returning true only when OK is pressed.
    /// </summary>
    public enum UIStyle { Custom, Green, Gray }

    public enum UIMessageBoxButtons { OK, OKCancel }

    public class UIPageParamsArgs : EventArgs
    {
        public UIPageParamsArgs(object value) { Value = value; }
        public object Value { get; }
    }

    public delegate void OnReceiveParams(object sender, UIPageParamsArgs e);

    /// <summary>A page: a borderless form that a host frame docks into one of its panels.</summary>
    public class UIPage : Form
    {
        public UIPage()
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;
        }

        public int PageIndex { get; set; }

        public event OnReceiveParams ReceiveParams;

        /// <summary>Lets the host frame hand a value to the page.</summary>
        public void RaiseReceiveParams(object sender, object value)
        {
            ReceiveParams?.Invoke(sender, new UIPageParamsArgs(value));
        }

        /// <summary>A short note over the page that closes by itself after delay ms.</summary>
        public void ShowInfoTip(string text, int delay)
        {
            var tip = new Label
            {
                Text = text, AutoSize = true, Padding = new Padding(12), BackColor = Color.FromArgb(80, 160, 255),
                ForeColor = Color.White, Font = new Font(Font.FontFamily, 12F)
            };
            Controls.Add(tip);
            tip.Location = new Point(Math.Max(0, (ClientSize.Width - tip.PreferredWidth) / 2), Math.Max(0, ClientSize.Height / 3));
            tip.BringToFront();
            var timer = new Timer { Interval = Math.Max(1, delay) };
            timer.Tick += (s, a) => { timer.Dispose(); Controls.Remove(tip); tip.Dispose(); };
            timer.Start();
        }

        public virtual bool ShowAskDialog(string msg)
        {
            return UIMessageBox.ShowDialog(msg, "询问", true);
        }
    }

    public static class UIMessageBox
    {
        public static bool Show(string text, string caption, UIStyle style, UIMessageBoxButtons buttons, bool showMask, bool topMost)
        {
            return ShowDialog(text, caption, buttons == UIMessageBoxButtons.OKCancel);
        }

        internal static bool ShowDialog(string text, string caption, bool ask)
        {
            using (var f = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen,
                ClientSize = new Size(380, 150), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var msg = new Label { Name = "msg", Text = text, Location = new Point(15, 15), Size = new Size(350, 75) };
                var ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(ask ? 180 : 270, 105), Size = new Size(90, 32) };
                f.Controls.Add(msg);
                f.Controls.Add(ok);
                f.AcceptButton = ok;
                if (ask)
                {
                    var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(275, 105), Size = new Size(90, 32) };
                    f.Controls.Add(cancel);
                    f.CancelButton = cancel;
                }
                return f.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
