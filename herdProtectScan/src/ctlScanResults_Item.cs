/*
 * Draws one row of the scan results list for a single detected file and carries out the user's
 * actions on that file. Collapsed, the row shows the file icon, name, publisher, detection count
 * and path. Expanded, it also shows one line per engine detection and a recommendation text. The
 * constructor stores the FileObject, derives the publisher label and calls blNormal, which sets
 * the recommendation text and the remove-recommended and removed flags that painting and the
 * buttons read. A mouse-down toggles between blExpand, which creates the Details and action
 * buttons on first use and grows the row, and ctlScanResults_Item_DoubleClick, which collapses it.
 * Remove confirms with the user and queues RemoveWorker on the thread pool, which quarantines the
 * file, records the outcome, and then hides the action button or the whole row.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using calbeBex;
using calbeBex.Utilities;

namespace herdProtectScan
{
    /// <summary>
    /// Owner-drawn row: all text and icons come from the Paint handler at fixed pixel offsets, and
    /// only the two buttons and the context menu are real child components.
    /// </summary>
    internal class ctlScanResults_Item : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set once in the constructor and read by blNormal, Paint, the button handlers and
        /// RemoveWorker, which all dereference it and its ScanObject without null checks.
        /// </summary>
        internal FileObject detectedFileObject = null;
        /// <summary>
        /// Either the signer name with one trailing space or the raw publisher string; Paint draws
        /// it only when it is non-empty.
        /// </summary>
        internal string displayPublisher = "";
        
        /// <summary>
        /// True between blExpand and the collapse method; Paint uses it to add the background fill,
        /// the detection lines and the recommendation.
        /// </summary>
        internal bool IsExpanded = false;
        /// <summary>
        /// Height restored on collapse; the expanded height is computed from the detection count in
        /// blExpand.
        /// </summary>
        internal int HeighCollapsed = 54;
        
        /// <summary>
        /// Small shell icon for the file, owned by this control and disposed in Dispose; Paint
        /// skips drawing when it is null.
        /// </summary>
        private System.Drawing.Icon oIcon = null;
        /// <summary>
        /// Created on the first expand and then only hidden and shown again, so later expands reuse
        /// the same button.
        /// </summary>
        private ctlButton cmdDetails = null;
        /// <summary>
        /// Not created when the file was already gone at expand time, which is why every use
        /// outside blExpand checks it for null or runs only after it exists.
        /// </summary>
        private ctlButton cmdAction = null;
        /// <summary>
        /// Text drawn at the bottom of the expanded row; an empty string means nothing is drawn
        /// there.
        /// </summary>
        private string Reccomendation = "";
        /// <summary>
        /// Only ever set to true in blNormal; in quarantine mode it makes the Remove menu item
        /// bold.
        /// </summary>
        private bool ReccomendationRemove = false;
        /// <summary>
        /// Set when the file is missing at load or after a successful quarantine; it changes the
        /// path line in Paint and stops blExpand from creating the action button.
        /// </summary>
        private bool isRemoved = false;
        /// <summary>
        /// Created lazily by HideControl and disposed with the control.
        /// </summary>
        private AnimationManager animationManager1;
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip menuActions;
        private ToolStripMenuItem menuItemView;
        private ToolStripMenuItem menuItemRemove;

        // Create.
        internal ctlScanResults_Item(FileObject e)
        {
            try
            {
                // Must be assigned before blNormal and the icon lookup below, both of which read
                // it.
                this.detectedFileObject = e;

                // A signer name such as "XYZ" becomes "XYZ " (4 characters) so Paint can place it
                // straight after the file name; with an empty signer name the publisher is used as
                // it is, which may itself be empty.
                this.displayPublisher = e.FileSignerName.Length > 0 ? e.FileSignerName + " " : e.FilePublisher;

                this.DoubleBuffered = true;
                // Creates the components container and the View/Remove context menu and hooks
                // MouseDown; the later BackColor assignment overrides the designer's white with
                // the same colour.
                this.InitializeComponent();
                this.BackColor = Color.FromArgb(255, 255, 255);
                this.Paint += this.ctlScanResults_Item_Paint;
                this.Resize += this.ctlScanResults_Item_Resize;

                // Runs once at creation, so the recommendation and removed state reflect the file
                // system at the moment the row is built.
                this.blNormal();

                // Makes any resize repaint the whole control, which the layout needs because every
                // element is positioned from Width and Height.
                this.ResizeRedraw = true;

                this.oIcon = FileImagingUtils.getFileIconSmall(e.FilePath);

                // Set after InitializeComponent so the designer defaults do not replace it; the
                // buttons later copy this font.
                this.Font = Program.oResourceManager.Font_Default;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed construction can leave a partly
                // initialised row in the list.
                Manager.logError("ctlScanResults_Item", "new", "", "ctlScanResults_Item" + "  -  ", ex);
            }
        }

        /// <summary>
        /// Chooses the recommendation by testing the branches in order, where the first match wins:
        /// explicit safe flags come first, then three ProbablySafe variants, then the harmful
        /// determinations. For the first three texts "engine" gets an "s" unless there is exactly
        /// one detection, so a count of 1 gives "engine." and a count of 3 or 0 gives "engines.".
        /// When no branch matches, the text stays empty and no recommendation is painted.
        /// </summary>
        internal void blNormal()
        {
            // Either the scan object's flag or the FileObject's own IsSafe check is enough to pick
            // the safe text, even when the determination says otherwise.
            if( this.detectedFileObject.ScanObject.IsSafe || this.detectedFileObject.IsSafe() )
            {
                this.Reccomendation = "This file has been marked safe by anti-virus engine" + (this.detectedFileObject.ScanObject.ScanDetections.Count == 1 ? "" : "s") + ".";
            }
            else if( this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.ProbablySafe && this.detectedFileObject.IsProbablySafe() )
            {
                this.Reccomendation = "This file has been marked harmless by anti-virus engine" + (this.detectedFileObject.ScanObject.ScanDetections.Count == 1 ? "" : "s") + "."; 
            }
            else if (this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.ProbablySafe && this.detectedFileObject.IsProbablyIgnorable())
            {
                this.Reccomendation = "This file has been marked possibly harmless by anti-virus engine" + (this.detectedFileObject.ScanObject.ScanDetections.Count == 1 ? "" : "s") + "."; 
            }
            else if (this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.ProbablySafe)
            {
                this.Reccomendation = "This file has been marked possibly harmless by anti-virus engines."; 
            }
            else if( this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.PossiblyHarmful )
            {
                this.Reccomendation = "This file has been marked possibly harmful by anti-virus engines.  We recommend that you remove this file unless it is certain that it is safe."; 
                this.ReccomendationRemove = true;
            }
            else if( this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.ProbablyHarmless || this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.ProbablyHarmful )
            {
                // A single text serves both determinations, with only the word "harmful" or
                // "harmless" switched in.
                this.Reccomendation = "This file has been marked probably " + (this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.ProbablyHarmful ? "harmful" : "harmless") + " by anti-virus engines.  We recommend that you remove this file if you are not certain that it is safe."; 
                this.ReccomendationRemove = true;
            }

            // Tested last so that a missing file replaces whatever recommendation was chosen
            // above; the remove flag set earlier is left as it is.
            if (!File.Exists(this.detectedFileObject.FilePath))
            {
                this.isRemoved = true;
                this.Reccomendation = "This file no longer exists.";
            }
        }
        
        /// <summary>
        /// Detaches the paint and resize handlers and releases the icon, the two buttons and the
        /// animation manager before the base class disposes the remaining child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // The container holds the context menu created in InitializeComponent, so the
                    // menu is released here.
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    this.Paint -= this.ctlScanResults_Item_Paint;
                    this.Resize -= this.ctlScanResults_Item_Resize;

                    if( this.oIcon != null )
                    {
                        this.oIcon.Dispose();
                        this.oIcon = null;
                    }

                    // The buttons are also in Controls; disposing and nulling them here, with the
                    // IsDisposed check, means they are not disposed a second time through this
                    // path.
                    if (this.cmdDetails != null && !this.cmdDetails.IsDisposed)
                    {
                        this.cmdDetails.Click -= this.cmdDetails_Click;
                        this.cmdDetails.Dispose();
                        this.cmdDetails = null;
                    }

                    if (this.cmdAction != null && !this.cmdAction.IsDisposed)
                    {
                        this.cmdAction.Click -= this.cmdActions_Click;
                        this.cmdAction.Dispose();
                        this.cmdAction = null;
                    }

                    if (this.animationManager1 != null)
                    {
                        this.animationManager1.Dispose();
                        this.animationManager1 = null;
                    }
                }
                
                // Runs inside the try, so a failure in base disposal is logged rather than thrown.
                base.Dispose(disposing);
            }
            catch( Exception ex )
            {
                Manager.logError("ctlScanResults_Item", "Dispose", "", ""  + "  -  ", ex);
            }
        }

        /// <summary>
        /// Paints the row at fixed positions: the icon at (10,10), the name and publisher on the
        /// line at y=10, the detection count near the right edge at y=18, and the path or removed
        /// notice at y=28. When expanded, it also fills a light background and adds one 22-pixel
        /// line per detection plus the recommendation near the bottom.
        /// </summary>
        private void ctlScanResults_Item_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                // Every rectangle below is derived from the control's current Width and Height, so
                // a resize changes where the elements land.
                Rectangle oRectangle = new Rectangle(0, 0, this.Width, this.Height);
                if (this.IsExpanded)
                {
                    using (Brush oBrush = new SolidBrush(Color.FromArgb(252, 252, 252)))
                    {
                        e.Graphics.FillRectangle(oBrush, oRectangle);
                    }
                }

                // One-pixel separator along the bottom edge (y = Height - 1), drawn in both states
                // so stacked rows look divided.
                using (Pen oPen = new Pen(Color.FromArgb(238, 238, 238), 1.0f))
                {
                    e.Graphics.DrawLine(oPen, oRectangle.Left, oRectangle.Height - 1, oRectangle.Width, oRectangle.Height - 1);
                }

                if (this.oIcon != null)
                {
                    e.Graphics.DrawIcon(this.oIcon, new Rectangle(10, 10, 16, 16));
                }

                // The count brush is red when the determination's enum value is greater than
                // Unknown and grey otherwise, so it depends on the declaration order of
                // ScanDeterminations.
                using (Font oFontEm = Program.oResourceManager.Font_Default_Bold)
                using (Brush oBrushNormal = new SolidBrush(Color.FromArgb(60, 60, 60)))
                using (Brush oBrushLight = new SolidBrush(Color.FromArgb(120, 120, 120)))
                using (Brush oBrushRC = new SolidBrush(this.detectedFileObject.ScanObject.ScanDetermination > ScanObject.ScanDeterminations.Unknown ? Color.FromArgb(170, 8, 40) : Color.FromArgb(100, 100, 100)))
                using (StringFormat oStringFormat = new StringFormat())
                {
                    oStringFormat.Alignment = StringAlignment.Near;
                    oStringFormat.LineAlignment = StringAlignment.Center;
                    oStringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    // Single-line text with an ellipsis, so long names and paths are cut to their
                    // rectangles rather than wrapping into the next line.
                    oStringFormat.Trimming = StringTrimming.EllipsisCharacter;

                    // The name box is Width - 100 pixels wide, leaving room for the count on the
                    // right; at a width of 350 the name gets 250 pixels starting at x=32.
                    e.Graphics.DrawString(this.detectedFileObject.FileName, oFontEm, oBrushNormal, new Rectangle(32, 10, this.Width - (14 + 26 + 60), 16), oStringFormat);

                    if( this.displayPublisher.Length > 0 )
                    {
                        // The publisher starts just after the measured width of the bold name, for
                        // example at x=152 when the name measures 120 pixels.
                        SizeF oSize = e.Graphics.MeasureString(this.detectedFileObject.FileName, oFontEm);
                        e.Graphics.DrawString(this.displayPublisher, this.Font, oBrushNormal, new Rectangle(32 + (int)oSize.Width, 10, this.Width - 40 + (int)oSize.Width, 16), oStringFormat);
                    }

                    // Two-digit counts are shifted 6 pixels further left than single digits, for
                    // example x=323 for 7 and x=317 for 12 at a width of 350.
                    e.Graphics.DrawString(this.detectedFileObject.ScanObject.ScanDetections.Count.ToString(), this.Font, oBrushRC, new Rectangle(this.Width - (this.detectedFileObject.ScanObject.ScanDetections.Count < 10 ? 27 : 33), 18, 44, 16), oStringFormat);
                            
                    // A removed file whose stored path contains a "\quarantine\" segment gets the
                    // removed notice; any other removed file gets the not-found notice.
                    if (this.isRemoved && this.detectedFileObject.FilePath.Contains("\\quarantine\\"))
                    {
                        e.Graphics.DrawString("This file had been removed.", this.Font, oBrushLight, new Rectangle(32, 28, this.Width - (14 + 26 + 60 + 20), 16), oStringFormat);
                    }
                    else if (this.isRemoved)
                    {
                        e.Graphics.DrawString("The file was not found in the location indicated below.", this.Font, oBrushLight, new Rectangle(32, 28, this.Width - (14 + 26 + 60 + 20), 16), oStringFormat);
                    }
                    else
                    {
                        // Files that are still present show their full path, trimmed with an
                        // ellipsis to Width - 120 pixels.
                        e.Graphics.DrawString(this.detectedFileObject.FilePath, this.Font, oBrushLight, new Rectangle(32, 28, this.Width - (14 + 26 + 60 + 20), 16), oStringFormat);
                    }

                    if (this.IsExpanded)
                    {
                        // Starts at 34 and is advanced before each draw, so the first detection
                        // line is at y=56 and the second at y=78; with two detections the height
                        // from blExpand is 154 and the recommendation sits at y=117.
                        int intV = 34;

                        foreach (ScanDetection oScanDetection in this.detectedFileObject.ScanObject.ScanDetections)
                        {
                            intV = intV + 22;

                            // The top tile of the sprite sheet is the fallback for any engine name
                            // not matched below.
                            Rectangle rectangleEngine = new Rectangle(0, 0, 16, 16);

                            // Lowercased once so every comparison below is case-insensitive.
                            string strEngineLowercase = oScanDetection.Engine.ToLower();

                            // Maps each engine name to the vertical offset of its 16x16 tile in
                            // the sprite sheet; several names share an offset, and the first
                            // matching branch wins.
                            if( strEngineLowercase == "avast" )
                            {
                                rectangleEngine = new Rectangle(0, 32, 16, 16);
                            }
                            else if (strEngineLowercase == "avg")
                            {
                                rectangleEngine = new Rectangle(0, 64, 16, 16);
                            }
                            else if (strEngineLowercase == "avira")
                            {
                                rectangleEngine = new Rectangle(0, 96, 16, 16);
                            }
                            else if (strEngineLowercase == "avg8")
                            {
                                rectangleEngine = new Rectangle(0, 128, 16, 16);
                            }
                            else if (strEngineLowercase == "bitdefender")
                            {
                                rectangleEngine = new Rectangle(0, 160, 16, 16);
                            }
                            else if (strEngineLowercase == "clamav")
                            {
                                rectangleEngine = new Rectangle(0, 191, 16, 16);
                            }
                            else if (strEngineLowercase == "comododb")
                            {
                                rectangleEngine = new Rectangle(0, 221, 16, 16);
                            }
                            else if (strEngineLowercase == "comodomd5")
                            {
                                rectangleEngine = new Rectangle(0, 253, 16, 16);
                            }
                            else if (strEngineLowercase == "comodo")
                            {
                                rectangleEngine = new Rectangle(0, 253, 16, 16);
                            }
                            else if (strEngineLowercase == "comodoheuristics")
                            {
                                rectangleEngine = new Rectangle(0, 284, 16, 16);
                            }
                            else if (strEngineLowercase == "comodoheur")
                            {
                                rectangleEngine = new Rectangle(0, 284, 16, 16);
                            }
                            else if (strEngineLowercase == "fprot")
                            {
                                rectangleEngine = new Rectangle(0, 316, 16, 16);
                            }
                            else if (strEngineLowercase == "hauri")
                            {
                                rectangleEngine = new Rectangle(0, 350, 16, 16);
                            }
                            else if (strEngineLowercase == "hauri2")
                            {
                                rectangleEngine = new Rectangle(0, 350, 16, 16);
                            }
                            else if (strEngineLowercase == "ikarus")
                            {
                                rectangleEngine = new Rectangle(0, 382, 16, 16);
                            }
                            else if (strEngineLowercase == "kaspersky")
                            {
                                rectangleEngine = new Rectangle(0, 414, 16, 16);
                            }
                            else if (strEngineLowercase == "kasperskyheur")
                            {
                                rectangleEngine = new Rectangle(0, 414, 16, 16);
                            }
                            else if (strEngineLowercase == "malwaredefender")
                            {
                                rectangleEngine = new Rectangle(0, 444, 16, 16);
                            }
                            else if (strEngineLowercase == "mcafee")
                            {
                                rectangleEngine = new Rectangle(0, 477, 16, 16);
                            }
                            else if (strEngineLowercase == "microsoft")
                            {
                                rectangleEngine = new Rectangle(0, 510, 16, 16);
                            }
                            else if (strEngineLowercase == "nod32")
                            {
                                rectangleEngine = new Rectangle(0, 539, 16, 16);
                            }
                            else if (strEngineLowercase == "panda")
                            {
                                rectangleEngine = new Rectangle(0, 572, 16, 16);
                            }
                            else if (strEngineLowercase == "pctools")
                            {
                                rectangleEngine = new Rectangle(0, 605, 16, 16);
                            }
                            else if (strEngineLowercase == "pandaurl")
                            {
                                rectangleEngine = new Rectangle(0, 636, 16, 16);
                            }
                            else if (strEngineLowercase == "quickheal")
                            {
                                rectangleEngine = new Rectangle(0, 669, 16, 16);
                            }
                            else if (strEngineLowercase == "qurk")
                            {
                                rectangleEngine = new Rectangle(0, 700, 16, 16);
                            }
                            else if (strEngineLowercase == "rising")
                            {
                                rectangleEngine = new Rectangle(0, 732, 16, 16);
                            }
                            else if (strEngineLowercase == "sophos")
                            {
                                rectangleEngine = new Rectangle(0, 764, 16, 16);
                            }
                            else if (strEngineLowercase == "amiti")
                            {
                                rectangleEngine = new Rectangle(0, 796, 16, 16);
                            }
                            else if (strEngineLowercase == "securityrisk")
                            {
                                rectangleEngine = new Rectangle(0, 828, 16, 16);
                            }
                            else if (strEngineLowercase == "sunbelt")
                            {
                                rectangleEngine = new Rectangle(0, 860, 16, 16);
                            }
                            else if (strEngineLowercase == "symantec")
                            {
                                rectangleEngine = new Rectangle(0, 892, 16, 16);
                            }
                            else if (strEngineLowercase == "twister")
                            {
                                rectangleEngine = new Rectangle(0, 925, 16, 16);
                            }
                            else if (strEngineLowercase == "virusbuster")
                            {
                                rectangleEngine = new Rectangle(0, 958, 16, 16);
                            }
                            else if (strEngineLowercase == "virit")
                            {
                                rectangleEngine = new Rectangle(0, 990, 16, 16);
                            }
                            else if (strEngineLowercase == "viretool")
                            {
                                rectangleEngine = new Rectangle(0, 1021, 16, 16);
                            }
                            else if (strEngineLowercase == "visionone")
                            {
                                rectangleEngine = new Rectangle(0, 1053, 16, 16);
                            }
                            else if (strEngineLowercase == "windefender")
                            {
                                rectangleEngine = new Rectangle(0, 1083, 16, 16);
                            }
                            else if (strEngineLowercase == "totaldefense")
                            {
                                rectangleEngine = new Rectangle(0, 1114, 16, 16);
                            }
                            else if (strEngineLowercase == "trendmicro")
                            {
                                rectangleEngine = new Rectangle(0, 1147, 16, 16);
                            }
                            else if (strEngineLowercase == "md5m")
                            {
                                rectangleEngine = new Rectangle(0, 1180, 16, 16);
                            }
                            else if (strEngineLowercase == "fortinet")
                            {
                                rectangleEngine = new Rectangle(0, 1212, 16, 16);
                            }
                            else if (strEngineLowercase == "intellivrti")
                            {
                                rectangleEngine = new Rectangle(0, 1244, 16, 16);
                            }
                            else if (strEngineLowercase == "inthreat")
                            {
                                rectangleEngine = new Rectangle(0, 1276, 16, 16);
                            }
                            else if( strEngineLowercase == "s68517internet" )
                            {
                                rectangleEngine = new Rectangle(0, 1308, 16, 16);
                            }
                            else if( strEngineLowercase == "tacticalexposurefile" )
                            {
                                rectangleEngine = new Rectangle(0, 1341, 16, 16);
                            }
                            else if (strEngineLowercase == "totaldefense")
                            {
                                rectangleEngine = new Rectangle(0, 1371, 16, 16);
                            }
                            else if (strEngineLowercase == "trustlook")
                            {
                                rectangleEngine = new Rectangle(0, 1404, 16, 16);
                            }
                            else if (strEngineLowercase == "editdistancefilter")
                            {
                                rectangleEngine = new Rectangle(0, 1438, 16, 16);
                            }
                            else if (strEngineLowercase == "k7")
                            {
                                rectangleEngine = new Rectangle(0, 1470, 16, 16);
                            }
                            else if (strEngineLowercase == "k7gw")
                            {
                                rectangleEngine = new Rectangle(0, 1501, 16, 16);
                            }
                            else if (strEngineLowercase == "emsisoft")
                            {
                                rectangleEngine = new Rectangle(0, 1532, 16, 16);
                            }
                            else if (strEngineLowercase == "tencent")
                            {
                                rectangleEngine = new Rectangle(0, 1597, 16, 16);
                            }
                            else if (strEngineLowercase == "baidu")
                            {
                                rectangleEngine = new Rectangle(0, 1630, 16, 16);
                            }
                            else if (strEngineLowercase == "drweb")
                            {
                                rectangleEngine = new Rectangle(0, 1663, 16, 16);
                            }
                            else if (strEngineLowercase == "securityrisk")
                            {
                                rectangleEngine = new Rectangle(0, 1694, 16, 16);
                            }
                            else if (strEngineLowercase == "ahnlablist")
                            {
                                rectangleEngine = new Rectangle(0, 1726, 16, 16);
                            }
                            else if (strEngineLowercase == "tehtris")
                            {
                                rectangleEngine = new Rectangle(0, 1758, 16, 16);
                            }
                            else if (strEngineLowercase == "trelliasoft")
                            {
                                rectangleEngine = new Rectangle(0, 1790, 16, 16);
                            }
                            else if (strEngineLowercase == "mrw")
                            {
                                rectangleEngine = new Rectangle(0, 1822, 16, 16);
                            }
                            else if (strEngineLowercase == "avwebgardissustom")
                            {
                                rectangleEngine = new Rectangle(0, 1852, 16, 16);
                            }
                            else if (strEngineLowercase == "decare")
                            {
                                rectangleEngine = new Rectangle(0, 1886, 16, 16);
                            }
                            else if( strEngineLowercase == "malwarebytes" )
                            {
                                rectangleEngine = new Rectangle(0, 1918, 16, 16);
                            }
                            else if( strEngineLowercase == "gridinsoft" )
                            {
                                rectangleEngine = new Rectangle(0, 1950, 16, 16);
                            }

                            // Copies the selected 16x16 tile to x=33, two pixels below the line's
                            // top so it is centred on the text.
                            e.Graphics.DrawImage((this.IsExpanded ? Program.oResourceManager.Bitmap_enginesprites_250 : Program.oResourceManager.Bitmap_enginesprites), new Rectangle(33, 2 + intV, 16, 16), rectangleEngine, GraphicsUnit.Pixel);

                            // Each line reads "engine name - detection name", or the engine name
                            // followed by the determination in parentheses when the detection name
                            // is empty.
                            e.Graphics.DrawString(oScanDetection.EngineName + (oScanDetection.DetectionName.Length > 0 ? " - " + oScanDetection.DetectionName + "" : " (" + oScanDetection.Determination.ToString() + ")"), this.Font, oBrushNormal, new Rectangle(53, intV, this.Width - 30, 22), oStringFormat);
                        }

                        // Drawn 37 pixels above the bottom and limited to Width - 190 pixels,
                        // which keeps it clear of the buttons placed in the bottom-right corner by
                        // blExpand.
                        if (this.Reccomendation.Length > 0)
                        {
                            e.Graphics.DrawString(this.Reccomendation, this.Font, oBrushNormal, new Rectangle(32, this.Height - 37, this.Width - (40 + 150), 16), oStringFormat);
                        }
                    }
                }
            }
            catch
            {
                // This quick-attempt paint will not log errors.
            }
        }

        
        /// <summary>
        /// Collapses the row despite its name: it restores the collapsed height and hides the
        /// buttons rather than disposing them, so the next expand reuses them. MouseDown calls it
        /// when the row is already expanded.
        /// </summary>
        internal void ctlScanResults_Item_DoubleClick()
        {
            try
            {
                this.IsExpanded = false;
                this.Height = this.HeighCollapsed;

                if (this.cmdDetails != null)
                {
                    this.cmdDetails.Visible = false;
                }
                if (this.cmdAction != null)
                {
                    this.cmdAction.Visible = false;
                }

                // Forces a repaint so the expanded background and detection lines are cleared at
                // once.
                this.Invalidate();
            }
            catch( Exception ex )
            {
                Manager.logError("ctlScanResults_Item", "ctlScanResults_Item_DoubleClick", "", "ctlScanResults_Item_DoubleClick" + "  -  ", ex);
            }
        }

        /// <summary>
        /// Expands the row. The Details button is created on first use, and the action button is
        /// created on first use only if the file is still present. The method then sets the height
        /// from the detection count, places the buttons in the bottom-right corner, and asks the
        /// parent results list to scroll to this row.
        /// </summary>
        internal void blExpand()
        {                            
            try
            {
                // Layout is suspended while buttons are added and the height changes, so the
                // parent does not lay out each intermediate state.
                this.SuspendLayout();

                if (this.cmdDetails == null)
                {
                    this.cmdDetails = new ctlButton();
                    this.cmdDetails.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    this.cmdDetails.ForeColor = Color.FromArgb(60, 60, 60);
                    this.cmdDetails.Name = "Details";
                    this.cmdDetails.Size = new System.Drawing.Size(60, 30);
                    this.cmdDetails.TabIndex = 1;
                    this.cmdDetails.Text = "Details";
                    this.cmdDetails.UseVisualStyleBackColor = false;
                    this.cmdDetails.Font = this.Font;
                    this.cmdDetails.Click += new System.EventHandler(this.cmdDetails_Click);
                    this.Controls.Add(cmdDetails);
                }
                // A file already marked removed gets no action button, so the later code guards
                // cmdAction with a null check.
                if (this.cmdAction == null && !this.isRemoved)
                {
                    this.cmdAction = new ctlButton();
                    this.cmdAction.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    this.cmdAction.ForeColor = Color.FromArgb(60, 60, 60);
                    this.cmdAction.Name = "Remove";
                    this.cmdAction.Size = new System.Drawing.Size(60, 30);
                    this.cmdAction.TabIndex = 2;
                    // The label follows the same QuarantineMode flag that cmdActions_Click tests:
                    // with it the click opens the View/Remove menu, and without it the file is
                    // shown in Explorer.
                    this.cmdAction.Text = Program.QuarantineMode ? "Remove" : "View";
                    this.cmdAction.UseVisualStyleBackColor = false;
                    this.cmdAction.Font = this.Font;
                    this.cmdAction.Click += new System.EventHandler(this.cmdActions_Click);
                    this.Controls.Add(cmdAction);
                }

                this.IsExpanded = true;
                // 22 pixels per detection line plus 110 for the header and button area; for
                // example, 3 detections give a height of 176.
                this.Height = (this.detectedFileObject.ScanObject.ScanDetections.Count * 22) + 110;

                this.Invalidate();

                this.cmdDetails.Visible = true;
                // Placed after the height change so it lands at the new bottom: Details sits 12
                // pixels from the right edge and 14 from the bottom, for example at (278,132) for
                // a 350x176 row, with the action button 8 pixels to its left at (210,132).
                this.cmdDetails.Location = new Point(this.Width - this.cmdDetails.Width - 12, this.Height - this.cmdDetails.Height - 14);
                if (this.cmdAction != null)
                {
                    this.cmdAction.Visible = true;
                    this.cmdAction.Location = new Point(this.Width - this.cmdDetails.Width - this.cmdAction.Width - 20, this.Height - this.cmdDetails.Height - 14);
                }

                // The cast assumes the row is hosted on frmMain; the scroll uses the file's SHA1
                // to find this row and runs after the height change so the new size is scrolled
                // into view.
                frmMain oFrmMain = (frmMain)this.ParentForm;
                oFrmMain.octlScanResults.ctlScanResults_ScrollTo(this.detectedFileObject.SHA1);

                // Resumes without forcing an immediate layout pass.
                this.ResumeLayout(false);
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults_Item", "blExpand", "", "blExpand" + "  -  ", ex);
            }
        }

        
        /// <summary>
        /// Opens the file's online details page in the browser, passing the SHA1, the installation
        /// UUID and the running assembly version as query parameters.
        /// </summary>
        private void cmdDetails_Click(object sender, System.EventArgs e)
        {
            try
            {
                ProcessesUtils.executeProcessWebBrowser("https://scanresults.example/details.aspx?sha1=" + this.detectedFileObject.SHA1 + "&uuid=" + Manager.UUID + "&v=" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), true);
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults_Item", "cmdDetails_Click", "", "cmdDetails_Click" + "  -  ", ex);
            }
        }

        /// <summary>
        /// Outside quarantine mode the button opens Explorer directly; in quarantine mode it drops
        /// the View/Remove menu just below the button.
        /// </summary>
        private void cmdActions_Click(object sender, System.EventArgs e)
        {
            if (!Program.QuarantineMode)
            {
                this.ActView();
            }
            else
            {
                if( this.ReccomendationRemove )
                {
                    // Bolds Remove only when blNormal recommended removal; once bold, it stays
                    // bold for this row.
                    this.menuItemRemove.Font = new Font(this.menuItemRemove.Font, FontStyle.Bold);
                }

                this.menuActions.Show(this.cmdAction, 0, this.cmdAction.Height);
            }
        }

        private void menuView_Click(object sender, System.EventArgs e)
        {
            this.ActView();
        }

        /// <summary>
        /// Opens Explorer with the file selected; the path is quoted so paths with spaces stay a
        /// single argument.
        /// </summary>
        private void ActView()
        {
            try
            {
                string strFileDirectory = new FileInfo(this.detectedFileObject.FilePath).DirectoryName;

                ProcessesUtils.executeProcess("explorer.exe", "/select,\"" + this.detectedFileObject.FilePath + "\"", ProcessWindowStyle.Normal);
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults_Item", "ActView", "", "ActView" + "  -  ", ex);
            }
        }

        /// <summary>
        /// Handler for the Remove menu item; it only forwards to RemoveMenu.
        /// </summary>
        private void menuNeverRemove_Click(object sender, System.EventArgs e)
        {
            RemoveMenu();
        }

        /// <summary>
        /// Asks for confirmation, and for files that look safe, unknown or probably safe it asks a
        /// second time. Both prompts default to Cancel, and any answer other than Yes stops. The
        /// actual removal is queued on the thread pool so the dialog's thread returns straight
        /// away.
        /// </summary>
        private void RemoveMenu()
        {
            if (MessageBox.Show(Program.ofrmMain, "Would you like to remove\"" + this.detectedFileObject.FileName + "\"? This action will delete the file." + Environment.NewLine + Environment.NewLine + "We will create a backup on disk before removal.", "herdProtect: Remove \"" + this.detectedFileObject.FileName + "\"?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3) != DialogResult.Yes)
            {
                return;
            }
            if (this.detectedFileObject.ScanObject.IsSafe || this.detectedFileObject.IsSafe() || this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.Unknown || this.detectedFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.ProbablySafe)
            {
                if (MessageBox.Show(Program.ofrmMain, "Are sure you would like to remove\"" + this.detectedFileObject.FileName + "\"?\r\n\r\nThis file does not appear to be malicious.\r\nWe will create a backup on disk before removal.", "herdProtect: Remove \"" + this.detectedFileObject.FileName + "\"?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3) != DialogResult.Yes)
                {
                    return;
                }
            }
            // RemoveWorker receives no state object; it reads everything it needs from this
            // control's fields.
            ThreadPool.QueueUserWorkItem(new WaitCallback(RemoveWorker));
        }

        /// <summary>
        /// Left empty; repainting on resize is already handled by ResizeRedraw.
        /// </summary>
        private void ctlScanResults_Item_Resize(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Builds the context menu inside the components container, so Dispose releases it, and
        /// hooks MouseDown, the row's only click handling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuActions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.menuActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuActions
            // 
            this.menuActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemView,
            this.menuItemRemove});
            this.menuActions.Name = "menuActions";
            this.menuActions.Size = new System.Drawing.Size(118, 48);
            // 
            // menuItemView
            // 
            this.menuItemView.Name = "menuItemView";
            this.menuItemView.Size = new System.Drawing.Size(117, 22);
            this.menuItemView.Text = "&View";
            this.menuItemView.Click += new System.EventHandler(this.menuView_Click);
            // 
            // menuItemRemove
            // 
            this.menuItemRemove.Name = "menuItemRemove";
            this.menuItemRemove.Size = new System.Drawing.Size(117, 22);
            this.menuItemRemove.Text = "&Remove";
            this.menuItemRemove.Click += new System.EventHandler(this.menuNeverRemove_Click);
            // 
            // ctlScanResults_Item
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ctlScanResults_Item";
            this.Size = new System.Drawing.Size(350, 45);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ctlScanResults_Item_MouseDown);
            this.menuActions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        
        /// <summary>
        /// Runs on a thread-pool thread. It blocks the results list, warns about processes still
        /// using the file, quarantines the file, writes and sends the result, unblocks the list,
        /// and then tells the user the outcome. The steps run in this order so the list stays
        /// blocked for the whole removal and is unblocked before the final message box.
        /// </summary>
        private void RemoveWorker(object e)
        {
            try
            {
            // Start off blocking all actions to the scanner results control.
            ((frmMain)this.ParentForm).octlScanResults.ctlScanResults_ShowRemovingProgress(true);

            // Filled by the quarantine call with its detail text, which is then logged and
            // possibly sent.
            string strResult = "";

            // The three flags record the quarantine outcome and the user's answer to the
            // running-process warning, and together they select the result branch below.
            bool blResultSuccess = true;
            bool blBeenTold = false;
            bool blSkipped = false;

            // Look to see if any processes are running from the file we are about
            // to quarantine.  If there are, show a warning.
            
            List<int> lstProcessIDs = Quarantine.getOwnedProcesses( this.detectedFileObject );
            // The warning is shown only when at least one process is tied to the file.
            if (lstProcessIDs.Count > 0)
            {
                List<String> lstProcessNames = new List<String>();

                // Just record each process name one time.
                foreach (int intPID in lstProcessIDs)
                {
                    string strProcessName = ProcessesUtils.getProcessName(intPID);
                    // Several processes of the same program yield a single name, so three
                    // processes of one program list it once and use the singular wording.
                    if (!lstProcessNames.Contains(strProcessName))
                    {
                        lstProcessNames.Add(strProcessName);
                    }
                }

                // Display message.
                string strWarningMessage = "\"" + this.detectedFileObject.FileName + "\" is executing." + (lstProcessNames.Count == 1 ? "  The file is that of the application:" : "  The following processes are using it:") + Environment.NewLine + Environment.NewLine;
                foreach (string strProcess in lstProcessNames)
                {
                    strWarningMessage += strProcess + Environment.NewLine;
                }
                strWarningMessage += Environment.NewLine;

                strWarningMessage += "If you continue, \"" + this.detectedFileObject.FileName + "\" will attempt to be closed before it is removed." + Environment.NewLine
                   + Environment.NewLine
                   + (lstProcessNames.Count == 1 ? "It is" : "They are") + " recommended that you cancel this operation and re-run the scan after the process is first closed.  Alternatively, you can close the \"running\" application, and continue removing the file.";
                
                // Yes continues with both flags false; No continues with blSkipped and blBeenTold
                // set; Cancel unblocks the list and returns before any quarantine attempt.
                DialogResult oDialogResult = Program.ofrmMain.DialogMessage(strWarningMessage, "Cancel this file removal?", MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button1, MessageBoxIcon.Asterisk);

                if (oDialogResult == DialogResult.No)
                {
                    blSkipped = true;
                    blBeenTold = true;
                }
                else if (oDialogResult == DialogResult.Cancel)
                {
                    // Just cancel the whole thing.
                    ((frmMain)this.ParentForm).octlScanResults.ctlScanResults_ShowRemovingProgress(false);
                    return;
                }
            }

            // Try to quarantine the file.
            String strQuarantineResult = "";
            // A non-empty return value is treated as success everywhere below; the out parameters
            // supply the detail text and a separate success flag.
            strQuarantineResult = Quarantine.quarantineFileObject(this.detectedFileObject, blSkipped, out strResult, out blResultSuccess);

            // Record the removal results.
            string strResultPath = Path.Combine(Path.Combine(Manager.CurrentDirectory, "temp"), "autoonscan_r_" + this.detectedFileObject.SHA1 + "_" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + ".log");
            // The log file is written only when there is detail text, creating the temp folder
            // first if needed.
            if (strResult.Length > 0)
            {
                if (!Directory.Exists(Path.Combine(Manager.CurrentDirectory, "temp")))
                {
                    Directory.CreateDirectory(Path.Combine(Manager.CurrentDirectory, "temp"));
                }
                FileSystemUtils.writeFile(strResultPath, strResult, false);
            }

            // Send removal results.
            APIManager.sendRemovalResults(this.detectedFileObject.SHA1, (strQuarantineResult.Length > 0), (strQuarantineResult.Length == 0 && strResult.Length > 20 ? strResult : ""));

            // Stop blocking actions to the scanner results control.
            ((frmMain)this.ParentForm).octlScanResults.ctlScanResults_ShowRemovingProgress(false);

            // On success, a confirmed result or a user who had been warned marks the row removed
            // and hides the action button; otherwise the row itself is animated away.
            if (strQuarantineResult.Length > 0)
            {
                // Quarantine was successfull.
                if (blResultSuccess || blBeenTold)
                {
                    Program.ofrmMain.DialogMessage("File quarantine succeeded.", "File Quarantine", MessageBoxButtons.OK, MessageBoxDefaultButton.Button1, MessageBoxIcon.Information);

                    this.isRemoved = true;

                    // The button is changed through Invoke when this code is off the control's
                    // thread, which is the normal case for a queued work item.
                    if (this.InvokeRequired)
                    {
                        MethodInvoker del = new MethodInvoker(HideActionButton);
                        this.Invoke(del);
                    }
                    else
                    {
                        this.cmdAction.Visible = false;
                    }
                }
                else
                {
                    try
                    {
                        // Animates the row closed on the control's thread; if that invoke throws,
                        // the catch falls back to hiding the row immediately.
                        if( this.InvokeRequired )
                        {
                            MethodInvoker del = new MethodInvoker(HideControl);
                            this.Invoke(del);
                        }
                    }
                    catch
                    {
                        if (this.InvokeRequired)
                        {
                            MethodInvoker del = new MethodInvoker(MakeIgnored);
                            this.Invoke(del);
                        }
                    }
                }
            }
            else
            {
                // On failure, the result log path is launched so the user can read the detail
                // text.
                Program.ofrmMain.DialogMessage("File quarantine failed.", "File Quarantine", MessageBoxButtons.OK, MessageBoxDefaultButton.Button1, MessageBoxIcon.Hand);
                ProcessesUtils.executeProcess(strResultPath, "");
            }

            strResult = "";
            }
            catch (Exception ex)
            {
                // Errors are logged, and the list is unblocked on a best-effort basis, with any
                // second failure swallowed.
                Manager.logError("ctlScanResults_Item", "RemoveWorker", "", "RemoveWorker" + "  -  ", ex);
                try
                {
                    ((frmMain)this.ParentForm).octlScanResults.ctlScanResults_ShowRemovingProgress(false);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Invoke target used by RemoveWorker to hide the action button on the control's thread.
        /// </summary>
        private void HideActionButton()
        {
            this.cmdAction.Visible = false;
        }

        /// <summary>
        /// After a 20 ms delay, shrinks Height to 0 over 200 ms and then sets Visible to false;
        /// Clear drops any sequence still queued before the new one is added.
        /// </summary>
        private void HideControl()
        {
            if (this.animationManager1 == null)
            {
                this.animationManager1 = new AnimationManager();
            }

            animationManager1.Clear();
            animationManager1.Add(new AnimationSequence(new Animation[] {
				    new DelayAnimation( new TimeSpan(0, 0, 0, 0, 20) ),
				    new PropertyAnimation("Height", this, 0, new TimeSpan(0, 0, 0, 0, 200), new IntegerAnimator()),
				    new PropertyAnimation("Visible", this, false)
				}));
        }

        /// <summary>
        /// Hides the row at once without animation when the animated removal could not be started.
        /// </summary>
        private void MakeIgnored()
        {
            this.Hide();
        }

        /// <summary>
        /// Any mouse button toggles the row: a collapsed row expands and an expanded one collapses.
        /// </summary>
        private void ctlScanResults_Item_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (!this.IsExpanded)
                {
                    this.blExpand();
                }
                else
                {
                    this.ctlScanResults_Item_DoubleClick();
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults_Item", "ctlScanResults_Item_MouseDown", "", ""  + "  -  ", ex);
            }
        }
        
    }
}
