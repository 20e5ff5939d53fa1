/*
 * Fills a list of quarantined items, one row per GUID from Quarantine.getQuarnatinedGUIDs. Each
 * row shows the file name, a tooltip with the display name, and the quarantine date.
 * InitializeComponent must create the controls before loadDetails adds rows to listViewQurantined.
 */
using calbeBex;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using herdProtectScan.Utilities;

namespace herdProtectScan
{
    class frmQuarantine : frmBase
    {
        private IContainer components;
        private ctlDblBufferPanel panelDetectionsOuter;
        private Label lblDetails;
        private Label lblDetails2;
        private ListView listViewQurantined;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;

        private void loadDetails()
        {
            try
            {
                List<string> guids = calbeBex.Quarantine.getQuarnatinedGUIDs();

                lblDetails.Text = guids.Count == 1 ? "The following items are quarantined and will not autorun:" : "The following items are quarantined and will not autorun:";
                lblDetails2.Text = guids.Count == 1 ? "Double-click an item to restore." : "Double-click an item to restore.";

                foreach (string key in guids)
                {
                    ASEPObject o;
                    DateTime qd;

                    // A failure on one entry is logged and skipped, so the remaining entries still
                    // get rows.
                    try
                    {
                        o = (ASEPObject)Quarantine.getQuarantineASEPObject(key);

                        ListViewItem li = new ListViewItem();

                        li.Text = Common.getFileName(o.FilePath);
                        li.ToolTipText = o.DisplayName;
                        li.Tag = key;

                        // If the stored date does not parse, qd stays DateTime.MinValue and that
                        // date is shown.
                        DateTime.TryParse(o.QuarantineDate, out qd);

                        li.SubItems.Add(qd.ToShortDateString());

                        listViewQurantined.Items.Add(li);
                    }
                    catch (Exception ex)
                    {
                        calbeBex.Manager.logError(herdProtectEULA.ttlConsts.LOG_LINE, this.Name, "loadDetails", "ASEP", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the per-item try reach here, such as fetching the GUID
                // list, in which case no rows are added.
                calbeBex.Manager.logError(herdProtectEULA.ttlConsts.LOG_LINE, this.Name, "loadDetails", "Main", ex);
            }
        }

 
        /// <summary>
        /// Disposes the designer container, if one was created, before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list view docks inside the 572x337 panel; the panel's one-pixel padding leaves it
        /// 570x335 with a grey border around it.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelDetectionsOuter = new herdProtectScan.ctlDblBufferPanel();
            this.lblDetails = new System.Windows.Forms.Label();
            this.lblDetails2 = new System.Windows.Forms.Label();
            this.listViewQurantined = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panelDetectionsOuter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDetectionsOuter
            // 
            this.panelDetectionsOuter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDetectionsOuter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
            this.panelDetectionsOuter.Controls.Add(this.listViewQurantined);
            this.panelDetectionsOuter.Location = new System.Drawing.Point(14, 71);
            this.panelDetectionsOuter.Name = "panelDetectionsOuter";
            this.panelDetectionsOuter.Padding = new System.Windows.Forms.Padding(1);
            this.panelDetectionsOuter.Size = new System.Drawing.Size(572, 337);
            this.panelDetectionsOuter.TabIndex = 11;
            // 
            // lblDetails
            // 
            this.lblDetails.AutoSize = true;
            this.lblDetails.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lblDetails.Location = new System.Drawing.Point(15, 29);
            this.lblDetails.Name = "lblDetails";
            this.lblDetails.Size = new System.Drawing.Size(283, 13);
            this.lblDetails.TabIndex = 12;
            this.lblDetails.Text = "The following items are quarantined and will not autorun:";
            // 
            // lblDetails2
            // 
            this.lblDetails2.AutoSize = true;
            this.lblDetails2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.lblDetails2.Location = new System.Drawing.Point(15, 44);
            this.lblDetails2.Name = "lblDetails2";
            this.lblDetails2.Size = new System.Drawing.Size(346, 13);
            this.lblDetails2.TabIndex = 13;
            this.lblDetails2.Text = "Double-click an item to restore.";
            // 
            // listViewQurantined
            // 
            this.listViewQurantined.BackColor = System.Drawing.Color.White;
            this.listViewQurantined.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewQurantined.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewQurantined.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewQurantined.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this.listViewQurantined.FullRowSelect = true;
            this.listViewQurantined.GridLines = true;
            this.listViewQurantined.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewQurantined.Location = new System.Drawing.Point(1, 1);
            this.listViewQurantined.MultiSelect = false;
            this.listViewQurantined.Name = "listViewQurantined";
            this.listViewQurantined.ShowItemToolTips = true;
            this.listViewQurantined.Size = new System.Drawing.Size(570, 335);
            this.listViewQurantined.TabIndex = 0;
            this.listViewQurantined.UseCompatibleStateImageBehavior = false;
            this.listViewQurantined.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "File";
            this.columnHeader1.Width = 448;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Last Updated";
            this.columnHeader2.Width = 100;
            // 
            // frmQuarantine
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(600, 424);
            this.Controls.Add(this.lblDetails2);
            this.Controls.Add(this.panelDetectionsOuter);
            this.Controls.Add(this.lblDetails);
            this.MaximizeBox = false;
            this.Name = "frmQuarantine";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Quarantined Files";
            this.Controls.SetChildIndex(this.lblDetails, 0);
            this.Controls.SetChildIndex(this.panelDetectionsOuter, 0);
            this.Controls.SetChildIndex(this.lblDetails2, 0);
            this.panelDetectionsOuter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
