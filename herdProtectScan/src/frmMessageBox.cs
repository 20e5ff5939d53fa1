/*
 * Shows a custom dialog that takes the same arguments as a standard message box. The constructor
 * turns the button set into a list of results, assigns them to the three buttons in reverse order
 * and stores each button's result in a field. Each click handler copies its button's field into
 * DialogResult. Mouse presses on the message, icon and bottom panel are passed to the base form's
 * header handler.
 */
namespace herdProtectScan
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class frmMessageBox : frmBase
    {
        private IContainer components;
        private ctlDblBufferPanel panelBottom;
        private ctlButton ctlButton2;
        private ctlButton ctlButton1;
        private Label labelMain;
        private PictureBox imgIcon;
        private ctlButton ctlButton3;
        /// <summary>
        /// Result each button returns, in the same order as ctlButton1..3; a hidden button keeps
        /// DialogResult.None.
        /// </summary>
        private DialogResult Button1;
        private DialogResult Button2;
        private DialogResult Button3;

        /// <summary>
        /// A message with the buttons of a standard message box: the last button of the set stands
        /// rightmost (ctlButton1), and the icon is the system's.
        /// </summary>
        internal frmMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            InitializeComponent();
            labelMain.Text = text;
            Text = caption;
            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                // Covers MessageBoxButtons.OK and any other value: a single OK button.
                default: results = new[] { DialogResult.OK }; break;
            }
            ctlButton[] controls = { ctlButton1, ctlButton2, ctlButton3 };
            DialogResult[] fields = new DialogResult[3];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].Visible = i < results.Length;
                if (i < results.Length)
                {
                    // Reversed so that ctlButton1 gets the last result; for YesNoCancel,
                    // ctlButton1 shows Cancel, ctlButton2 No and ctlButton3 Yes.
                    fields[i] = results[results.Length - 1 - i];
                    controls[i].Text = fields[i].ToString();
                }
            }
            Button1 = fields[0];
            Button2 = fields[1];
            Button3 = fields[2];
            // The index is clamped to the number of results, so Button3 with YesNo becomes 1.
            // Reversing it again finds the control, here controls[0], which holds No.
            int defaultIndex = Math.Min(results.Length - 1, defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0);
            AcceptButton = controls[results.Length - 1 - defaultIndex];
            // Error, Stop, Warning and Information share the values of Hand, Exclamation and
            // Asterisk, so they map here too. MessageBoxIcon.None leaves the picture empty.
            Icon systemIcon = icon == MessageBoxIcon.Hand ? SystemIcons.Error : icon == MessageBoxIcon.Question ? SystemIcons.Question
                : icon == MessageBoxIcon.Exclamation ? SystemIcons.Warning : icon == MessageBoxIcon.Asterisk ? SystemIcons.Information : null;
            if (systemIcon != null)
            {
                imgIcon.SizeMode = PictureBoxSizeMode.StretchImage;
                imgIcon.Image = systemIcon.ToBitmap();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ctlButton1 = new ctlButton();
            ctlButton2 = new ctlButton();
            ctlButton3 = new ctlButton();
            panelBottom = new ctlDblBufferPanel();
            labelMain = new Label();
            imgIcon = new PictureBox();
            panelBottom.SuspendLayout();
            ((ISupportInitialize)imgIcon).BeginInit();
            SuspendLayout();
            ctlButton1.Anchor = AnchorStyles.Right;
            ctlButton1.BackColor = Color.White;
            ctlButton1.Location = new Point(330, 8);
            ctlButton1.Name = StringTable.getString(104);
            ctlButton1.Size = new Size(100, 30);
            ctlButton1.TabIndex = 0;
            ctlButton1.Text = StringTable.getString(128);
            ctlButton1.Click += new EventHandler(ctlButton1_Click);
            ctlButton2.Anchor = AnchorStyles.Right;
            ctlButton2.BackColor = Color.White;
            ctlButton2.Location = new Point(224, 8);
            ctlButton2.Name = StringTable.getString(152);
            ctlButton2.Size = new Size(100, 30);
            ctlButton2.TabIndex = 1;
            ctlButton2.Text = StringTable.getString(176);
            ctlButton2.Click += new EventHandler(ctlButton2_Click);
            ctlButton3.Anchor = AnchorStyles.Right;
            ctlButton3.BackColor = Color.White;
            ctlButton3.Location = new Point(118, 8);
            ctlButton3.Name = StringTable.getString(200);
            ctlButton3.Size = new Size(100, 30);
            ctlButton3.TabIndex = 2;
            ctlButton3.Text = StringTable.getString(224);
            ctlButton3.Click += new EventHandler(ctlButton3_Click);
            panelBottom.Controls.Add(ctlButton3);
            panelBottom.Controls.Add(ctlButton2);
            panelBottom.Controls.Add(ctlButton1);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new Point(0, 262);
            panelBottom.Name = StringTable.getString(248);
            panelBottom.Size = new Size(440, 49);
            panelBottom.TabIndex = 0;
            panelBottom.MouseDown += new MouseEventHandler(panelBottom_MouseDown);
            labelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            labelMain.Location = new Point(60, 46);
            labelMain.Name = StringTable.getString(274);
            labelMain.Size = new Size(400, 192);
            labelMain.TabIndex = 1;
            labelMain.Text = StringTable.getString(296);
            labelMain.MouseDown += new MouseEventHandler(labelMain_MouseDown);
            imgIcon.Location = new Point(23, 46);
            imgIcon.Name = StringTable.getString(312);
            imgIcon.Size = new Size(26, 26);
            imgIcon.TabIndex = 2;
            imgIcon.TabStop = false;
            imgIcon.MouseDown += new MouseEventHandler(imgIcon_MouseDown);
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ClientSize = new Size(512, 311);
            Controls.Add(imgIcon);
            Controls.Add(labelMain);
            Controls.Add(panelBottom);
            Name = StringTable.getString(330);
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable.getString(360);
            Controls.SetChildIndex(panelBottom, 0);
            Controls.SetChildIndex(labelMain, 0);
            Controls.SetChildIndex(imgIcon, 0);
            panelBottom.ResumeLayout(false);
            ((ISupportInitialize)imgIcon).EndInit();
            ResumeLayout(false);
        }

        private void ctlButton1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a form shown with ShowDialog and hands this value to the
            // caller.
            DialogResult = Button1;
        }

        private void ctlButton2_Click(object sender, EventArgs e)
        {
            DialogResult = Button2;
        }

        private void ctlButton3_Click(object sender, EventArgs e)
        {
            DialogResult = Button3;
        }

        private void labelMain_MouseDown(object sender, MouseEventArgs e)
        {
            // Forwarded to the inherited header handler so a press here acts like a press on the
            // header.
            panelHeader_MouseDown(sender, e);
        }

        private void panelBottom_MouseDown(object sender, MouseEventArgs e)
        {
            panelHeader_MouseDown(sender, e);
        }

        private void imgIcon_MouseDown(object sender, MouseEventArgs e)
        {
            panelHeader_MouseDown(sender, e);
        }
    }
}
