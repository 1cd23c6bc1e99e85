using System.Windows.Forms;

namespace FenviVio
{
    public partial class MainForm : Form
    {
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
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsbtZoomAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsZeroInputKnobs = new System.Windows.Forms.ToolStripMenuItem();
            this.tsZeroInputFaders = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsZeroOutputFaders = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsZeroAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtPresets = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsUserPreset1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsUserPreset2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsUserPreset3 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsUserPreset4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsFactoryPreset1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsFactoryPreset2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsFactoryPreset3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtSettins = new System.Windows.Forms.ToolStripButton();
            this.tsbtAmp = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtInfo = new System.Windows.Forms.ToolStripButton();
            this.tsbtCalibrate = new System.Windows.Forms.ToolStripButton();
            this.tsbtLoopTest = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtNetworkInfo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtPriority = new System.Windows.Forms.ToolStripButton();
            this.tsbtResetAmp = new System.Windows.Forms.ToolStripButton();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.stsControlName = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsControlValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsTxMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsCommStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsSavePendingStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.pbMain = new System.Windows.Forms.PictureBox();
            this.loopCurrentTimer = new System.Windows.Forms.Timer(this.components);
            this.ampStatusTimer = new System.Windows.Forms.Timer(this.components);
            this.ampSavePendingTimer = new System.Windows.Forms.Timer(this.components);
            this.tsMain.SuspendLayout();
            this.ssMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
            this.SuspendLayout();
            // 
            // tsMain
            // 
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtZoomAll,
            this.toolStripSeparator1,
            this.toolStripDropDownButton1,
            this.toolStripSeparator2,
            this.tsbtPresets,
            this.toolStripSeparator4,
            this.tsbtSave,
            this.toolStripSeparator5,
            this.tsbtOpen,
            this.toolStripSeparator6,
            this.tsbtSettins,
            this.tsbtAmp,
            this.toolStripSeparator9,
            this.tsbtInfo,
            this.tsbtCalibrate,
            this.tsbtLoopTest,
            this.toolStripSeparator10,
            this.tsbtNetworkInfo,
            this.toolStripSeparator11,
            this.tsbtPriority,
            this.tsbtResetAmp});
            this.tsMain.Location = new System.Drawing.Point(0, 0);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(1024, 25);
            this.tsMain.TabIndex = 0;
            // 
            // tool strip buttons and menus
            // 
            this.tsbtZoomAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtZoomAll.Name = "tsbtZoomAll";
            this.tsbtZoomAll.Text = "Zoom All";
            this.tsbtZoomAll.Click += new System.EventHandler(this.tsbtZoomAll_Click);
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsZeroInputKnobs,
            this.tsZeroInputFaders,
            this.toolStripSeparator3,
            this.tsZeroOutputFaders,
            this.toolStripSeparator8,
            this.tsZeroAll});
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Text = "Zero";
            this.tsZeroInputKnobs.Name = "tsZeroInputKnobs";
            this.tsZeroInputKnobs.Text = "Zero Input Knobs";
            this.tsZeroInputKnobs.Click += new System.EventHandler(this.tsZeroInputKnobs_Click);
            this.tsZeroInputFaders.Name = "tsZeroInputFaders";
            this.tsZeroInputFaders.Text = "Zero Input Faders";
            this.tsZeroInputFaders.Click += new System.EventHandler(this.tsZeroInputFaders_Click);
            this.tsZeroOutputFaders.Name = "tsZeroOutputFaders";
            this.tsZeroOutputFaders.Text = "Zero Output Faders";
            this.tsZeroOutputFaders.Click += new System.EventHandler(this.tsZeroOutputFaders_Click);
            this.tsZeroAll.Name = "tsZeroAll";
            this.tsZeroAll.Text = "Zero All";
            this.tsZeroAll.Click += new System.EventHandler(this.tsZeroAll_Click);
            this.tsbtPresets.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtPresets.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsUserPreset1,
            this.tsUserPreset2,
            this.tsUserPreset3,
            this.tsUserPreset4,
            this.toolStripSeparator7,
            this.tsFactoryPreset1,
            this.tsFactoryPreset2,
            this.tsFactoryPreset3});
            this.tsbtPresets.Name = "tsbtPresets";
            this.tsbtPresets.Text = "Presets";
            this.tsbtPresets.DropDownOpening += new System.EventHandler(this.tsbtPresets_DropDownOpening);
            this.tsUserPreset1.Name = "tsUserPreset1";
            this.tsUserPreset1.Text = "User Preset #1";
            this.tsUserPreset1.Click += new System.EventHandler(this.tsPreset_Click);
            this.tsUserPreset2.Name = "tsUserPreset2";
            this.tsUserPreset2.Text = "User Preset #2";
            this.tsUserPreset2.Click += new System.EventHandler(this.tsPreset_Click);
            this.tsUserPreset3.Name = "tsUserPreset3";
            this.tsUserPreset3.Text = "User Preset #3";
            this.tsUserPreset3.Click += new System.EventHandler(this.tsPreset_Click);
            this.tsUserPreset4.Name = "tsUserPreset4";
            this.tsUserPreset4.Text = "User Preset #4";
            this.tsUserPreset4.Click += new System.EventHandler(this.tsPreset_Click);
            this.tsFactoryPreset1.Name = "tsFactoryPreset1";
            this.tsFactoryPreset1.Text = "Factory Preset #1";
            this.tsFactoryPreset1.Click += new System.EventHandler(this.tsPreset_Click);
            this.tsFactoryPreset2.Name = "tsFactoryPreset2";
            this.tsFactoryPreset2.Text = "Factory Preset #2";
            this.tsFactoryPreset2.Click += new System.EventHandler(this.tsPreset_Click);
            this.tsFactoryPreset3.Name = "tsFactoryPreset3";
            this.tsFactoryPreset3.Text = "Factory Preset #3";
            this.tsFactoryPreset3.Click += new System.EventHandler(this.tsPreset_Click);
            this.tsbtSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtSave.Name = "tsbtSave";
            this.tsbtSave.Text = "Save";
            this.tsbtSave.Click += new System.EventHandler(this.tsbtSave_Click);
            this.tsbtOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtOpen.Name = "tsbtOpen";
            this.tsbtOpen.Text = "Open";
            this.tsbtOpen.Click += new System.EventHandler(this.tsbtOpen_Click);
            this.tsbtSettins.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtSettins.Name = "tsbtSettins";
            this.tsbtSettins.Text = "Settings";
            this.tsbtSettins.Click += new System.EventHandler(this.tsbtSettins_Click);
            this.tsbtAmp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.tsbtAmp.Name = "tsbtAmp";
            this.tsbtAmp.Text = "Amp";
            this.tsbtAmp.Click += new System.EventHandler(this.tsbtAmp_Click);
            this.tsbtInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtInfo.Name = "tsbtInfo";
            this.tsbtInfo.Text = "Info";
            this.tsbtInfo.Click += new System.EventHandler(this.tsbtInfo_Click);
            this.tsbtCalibrate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtCalibrate.Name = "tsbtCalibrate";
            this.tsbtCalibrate.Text = "Calibrate";
            this.tsbtCalibrate.Click += new System.EventHandler(this.tsbtCalibrate_Click);
            this.tsbtLoopTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtLoopTest.Name = "tsbtLoopTest";
            this.tsbtLoopTest.Text = "Loop Test";
            this.tsbtLoopTest.Click += new System.EventHandler(this.tsbtLoopTest_Click);
            this.tsbtNetworkInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtNetworkInfo.Name = "tsbtNetworkInfo";
            this.tsbtNetworkInfo.Text = "Network Info";
            this.tsbtNetworkInfo.Click += new System.EventHandler(this.tsbtNetworkInfo_Click);
            this.tsbtPriority.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtPriority.Name = "tsbtPriority";
            this.tsbtPriority.Text = "Priority";
            this.tsbtPriority.Click += new System.EventHandler(this.tsbtPriority_Click);
            this.tsbtResetAmp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtResetAmp.Name = "tsbtResetAmp";
            this.tsbtResetAmp.Text = "Reset Amp";
            this.tsbtResetAmp.Click += new System.EventHandler(this.tsbtResetAmp_Click);
            // 
            // ssMain
            // 
            this.ssMain.BackColor = System.Drawing.Color.Gainsboro;
            this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsControlName,
            this.stsControlValue,
            this.toolStripStatusLabel1,
            this.stsTxMessage,
            this.toolStripStatusLabel2,
            this.stsCommStatus,
            this.stsSavePendingStatus});
            this.ssMain.Location = new System.Drawing.Point(0, 744);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new System.Drawing.Size(1024, 24);
            this.ssMain.TabIndex = 2;
            this.stsControlName.AutoSize = false;
            this.stsControlName.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsControlName.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsControlName.Name = "stsControlName";
            this.stsControlName.Size = new System.Drawing.Size(150, 19);
            this.stsControlValue.AutoSize = false;
            this.stsControlValue.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsControlValue.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsControlValue.Name = "stsControlValue";
            this.stsControlValue.Size = new System.Drawing.Size(100, 19);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Text = "Tx:";
            this.stsTxMessage.AutoSize = false;
            this.stsTxMessage.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsTxMessage.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsTxMessage.Name = "stsTxMessage";
            this.stsTxMessage.Size = new System.Drawing.Size(220, 19);
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Text = "Port:";
            this.stsCommStatus.AutoSize = false;
            this.stsCommStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsCommStatus.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsCommStatus.Name = "stsCommStatus";
            this.stsCommStatus.Size = new System.Drawing.Size(180, 19);
            this.stsCommStatus.Text = "Closed";
            this.stsSavePendingStatus.Name = "stsSavePendingStatus";
            this.stsSavePendingStatus.Size = new System.Drawing.Size(120, 19);
            // 
            // pbMain
            // 
            this.pbMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbMain.BackColor = System.Drawing.Color.Black;
            this.pbMain.Location = new System.Drawing.Point(0, 25);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(1024, 719);
            this.pbMain.TabIndex = 1;
            this.pbMain.TabStop = false;
            this.pbMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pbMain_Paint);
            this.pbMain.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseDoubleClick);
            this.pbMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseDown);
            this.pbMain.MouseEnter += new System.EventHandler(this.pbMain_MouseEnter);
            this.pbMain.MouseLeave += new System.EventHandler(this.pbMain_MouseLeave);
            this.pbMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseMove);
            this.pbMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseUp);
            this.pbMain.Resize += new System.EventHandler(this.pbMain_Resize);
            // 
            // timers
            // 
            this.loopCurrentTimer.Interval = 500;
            this.loopCurrentTimer.Tick += new System.EventHandler(this.loopCurrentTimer_Tick);
            this.ampStatusTimer.Interval = 2000;
            this.ampStatusTimer.Tick += new System.EventHandler(this.ampStatusTimer_Tick);
            this.ampSavePendingTimer.Tick += new System.EventHandler(this.ampSavePendingTimer_Tick);
            this.AmpSavePendingTime = 3000;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.pbMain);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.tsMain);
            this.Name = "MainForm";
            this.Text = "Digi Loop Mixer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
