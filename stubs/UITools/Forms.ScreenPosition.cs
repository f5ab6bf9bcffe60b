// Stand-in for the parts of TORMETO.UITools.TormetoDialog that the data sync dialogs use: keeping the dialog
// inside the working area of its screen, and the automatic start position (a dialog placed by hand is moved inside
// the screen when it is shown, unless the caller turns this off and places it itself).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.UITools
{
    public partial class TormetoDialog
    {
        /// <summary>表示するときに位置を画面内に自動で合わせるか（既定は true）。</summary>
        public bool AutoStartPosition { get; set; } = true;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (AutoStartPosition && StartPosition == FormStartPosition.Manual)
            {
                AjustInScreen();
            }
        }

        /// <summary>ダイアログが画面の作業領域からはみ出さないように位置を合わせます。</summary>
        public void AjustInScreen()
        {
            Rectangle area = Screen.FromRectangle(Bounds).WorkingArea;
            int x = Math.Max(area.Left, Math.Min(Left, area.Right - Width));
            int y = Math.Max(area.Top, Math.Min(Top, area.Bottom - Height));
            Location = new Point(x, y);
        }
    }
}
