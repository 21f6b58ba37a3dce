/*
 * Lays out a status strip made of three labels and two progress bars that start hidden.
 * RefreshLayoutImpl fills the texts from the base class's context, work and session data and
 * decides which bars are visible. It then calls AdjustLayout, which splits the width among the
 * user, context and work parts. The visible bars are placed at the right end of the context part.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Framework.Shared.GUIBase.Wo5.BaseForms
{
    /// <summary>
    /// Status bar of the main windows: the user on the left (as wide as the window's button bar),
    /// the context information of the focused control in the middle, the work information on the
    /// right. While an operation reports through it (it is an IOperationFeedback), its current
    /// step and progress replace the context information.
    /// </summary>
    public class Wo5StatusBar : global::IxvoTia.Wo5.GUITools.OKFeedbackControlBase
    {
        private readonly Label UserLabel;
        private readonly Label ContextLabel;
        private readonly Label WorkLabel;
        private readonly ProgressBar MainProgress;
        private readonly ProgressBar SubProgress;
        private string _UserInfo = string.Empty;

        public Wo5StatusBar()
            : base()
        {
            SuspendLayout();
            UserLabel = NewLabel(ContentAlignment.MiddleLeft);
            ContextLabel = NewLabel(ContentAlignment.MiddleLeft);
            WorkLabel = NewLabel(ContentAlignment.MiddleRight);
            WorkLabel.AutoEllipsis = true;
            // Both bars run from 0 to 1000, so a promille value maps directly onto the bar.
            MainProgress = new ProgressBar { Maximum = 1000, Visible = false };
            SubProgress = new ProgressBar { Maximum = 1000, Visible = false };
            Controls.AddRange(new Control[] { UserLabel, ContextLabel, WorkLabel, MainProgress, SubProgress });
            Size = new Size(600, 22);
            ResumeLayout(false);
            // ResumeLayout(false) does not lay the children out, so the first placement is done
            // here explicitly.
            AdjustLayout();
        }

        private static Label NewLabel(ContentAlignment Alignment)
        {
            return new Label
            {
                AutoSize = false,
                TextAlign = Alignment,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
            };
        }

        /// <summary>
        /// The logged-on user shown on the left.
        /// </summary>
        [Category("KIT.Appearance")]
        public string UserInfo
        {
            get { return _UserInfo; }
            set
            {
                // Null is stored as empty, so the getter never returns null.
                _UserInfo = value ?? string.Empty;
                UserLabel.Text = _UserInfo;
            }
        }

        protected override void AdjustLayout()
        {
            // Guards calls made before the constructor body has created the labels.
            if (UserLabel == null)
                return;
            int height = ClientSize.Height;
            // Without a button bar width, the user part falls back to 110 pixels.
            int userWidth = ButtonBarWidth > 0 ? ButtonBarWidth : 110;
            int workWidth = System.Math.Max(0, ClientSize.Width / 4);
            UserLabel.Bounds = new Rectangle(0, 0, userWidth, height);
            WorkLabel.Bounds = new Rectangle(ClientSize.Width - workWidth, 0, workWidth, height);
            int middle = System.Math.Max(0, ClientSize.Width - userWidth - workWidth);
            bool bars = MainProgress.Visible || SubProgress.Visible;
            // Example: a 600 x 22 strip with no button bar gives user 110, work 150 and middle
            // 340. With a bar shown, barWidth is min(200, 170) = 170, so the context label gets
            // 170 and the bar starts at x = 280, 166 wide.
            int barWidth = bars ? System.Math.Min(200, middle / 2) : 0;
            ContextLabel.Bounds = new Rectangle(userWidth, 0, middle - barWidth, height);
            int barTop = 3, barHeight = System.Math.Max(4, height - 6);
            if (MainProgress.Visible && SubProgress.Visible)
            {
                // With both bars shown they split the height: (22 - 6) / 2 = 8, so main sits at
                // top 3 and sub at top 11.
                barHeight = System.Math.Max(2, (height - 6) / 2);
                MainProgress.Bounds = new Rectangle(userWidth + middle - barWidth, barTop, barWidth - 4, barHeight);
                SubProgress.Bounds = new Rectangle(userWidth + middle - barWidth, barTop + barHeight, barWidth - 4, barHeight);
            }
            else
            {
                MainProgress.Bounds = new Rectangle(userWidth + middle - barWidth, barTop, System.Math.Max(0, barWidth - 4), barHeight);
                // At most one bar is visible here, so both share one slot and whichever is shown
                // fills it.
                SubProgress.Bounds = MainProgress.Bounds;
            }
        }

        /// <summary>
        /// Without a running operation the context and work information are shown; with one its
        /// current step and the bars its feedback uses.
        /// </summary>
        protected override void RefreshLayoutImpl(Session S)
        {
            WorkLabel.Text = WorkInfo ?? string.Empty;
            WorkLabel.ForeColor = WorkInfoColor.IsEmpty ? ForeColor : WorkInfoColor;
            if (S == null)
            {
                ContextLabel.Text = ContextInfo ?? string.Empty;
                MainProgress.Visible = false;
                SubProgress.Visible = false;
            }
            else
            {
                ContextLabel.Text = S.useDoingMessageFeedback && !string.IsNullOrEmpty(S.BackgroundMessage)
                    ? S.BackgroundMessage
                    : ContextInfo ?? string.Empty;
                // The upper hex digit of the mode drives the main bar and the lower digit the sub
                // bar, so each bar is compared against its own unit, 0x10 or 0x01.
                PromilleMode mode = getPromilleMode(S);
                SetBar(MainProgress, ((int)mode) & 0xF0, 0x10, S.MainProgressPromille);
                SetBar(SubProgress, ((int)mode) & 0x0F, 0x01, S.SubProgresPromille);
            }
            // Bar visibility may just have changed, so the split of the middle part is recomputed.
            AdjustLayout();
        }

        /// <summary>
        /// Off hides the bar; running shows a marquee; stepping advances it; promille shows the
        /// value.
        /// </summary>
        private static void SetBar(ProgressBar Bar, int Mode, int Unit, int Promille)
        {
            if (Mode == 0)
            {
                Bar.Visible = false;
                return;
            }
            Bar.Visible = true;
            // A mode equal to one unit selects the marquee, two units selects stepping, and any
            // other non-zero value shows the promille.
            if (Mode == Unit)
            {
                Bar.Style = ProgressBarStyle.Marquee;
            }
            else if (Mode == 2 * Unit)
            {
                Bar.Style = ProgressBarStyle.Continuous;
                // Each refresh adds 50 and wraps past the maximum: 1000 becomes 1050 % 1001 = 49.
                Bar.Value = (Bar.Value + 50) % (Bar.Maximum + 1);
            }
            else
            {
                Bar.Style = ProgressBarStyle.Continuous;
                // An out-of-range promille is clamped, for example -5 shows 0 and 1200 shows 1000.
                Bar.Value = System.Math.Max(0, System.Math.Min(Bar.Maximum, Promille));
            }
        }
    }
}
