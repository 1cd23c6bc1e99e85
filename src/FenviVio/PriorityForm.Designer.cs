namespace FenviVio
{
    partial class PriorityForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriorityForm));
            this.pbMain = new System.Windows.Forms.PictureBox();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.stsControlName = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsControlValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiPaste = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
            this.ssMain.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbMain
            // 
            this.pbMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbMain.Location = new System.Drawing.Point(0, 0);
            this.pbMain.Margin = new System.Windows.Forms.Padding(0);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(514, 502);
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
            // ssMain
            // 
            this.ssMain.BackColor = System.Drawing.Color.Gainsboro;
            this.ssMain.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsControlName,
            this.stsControlValue});
            this.ssMain.Location = new System.Drawing.Point(0, 510);
            this.ssMain.Name = "ssMain";
            this.ssMain.Padding = new System.Windows.Forms.Padding(2, 0, 28, 0);
            this.ssMain.Size = new System.Drawing.Size(514, 38);
            this.ssMain.TabIndex = 5;
            this.ssMain.Text = "statusStrip1";
            // 
            // stsControlName
            // 
            this.stsControlName.AutoSize = false;
            this.stsControlName.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsControlName.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsControlName.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.stsControlName.Name = "stsControlName";
            this.stsControlName.Size = new System.Drawing.Size(125, 33);
            this.stsControlName.Text = "control name";
            // 
            // stsControlValue
            // 
            this.stsControlValue.AutoSize = false;
            this.stsControlValue.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.stsControlValue.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.stsControlValue.Name = "stsControlValue";
            this.stsControlValue.Size = new System.Drawing.Size(100, 33);
            this.stsControlValue.Text = "val";
            // 
            // contextMenu
            // 
            this.contextMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiCopy,
            this.cmiPaste});
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new System.Drawing.Size(254, 80);
            // 
            // cmiCopy
            // 
            this.cmiCopy.Name = "cmiCopy";
            this.cmiCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.cmiCopy.Size = new System.Drawing.Size(253, 38);
            this.cmiCopy.Text = "Copy";
            this.cmiCopy.ToolTipText = "Copy these FX settings";
            // 
            // cmiPaste
            // 
            this.cmiPaste.Enabled = false;
            this.cmiPaste.Name = "cmiPaste";
            this.cmiPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.cmiPaste.Size = new System.Drawing.Size(253, 38);
            this.cmiPaste.Text = "Paste";
            this.cmiPaste.ToolTipText = "Paste last copied FX settings";
            // 
            // PriorityForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(514, 548);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.pbMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "PriorityForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Priority Form";
            this.Load += new System.EventHandler(this.PriorityForm_Load);
            this.VisibleChanged += new System.EventHandler(this.PriorityForm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.PictureBox pbMain;
        private System.Windows.Forms.StatusStrip ssMain;
        internal System.Windows.Forms.ToolStripStatusLabel stsControlName;
        internal System.Windows.Forms.ToolStripStatusLabel stsControlValue;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem cmiCopy;
        private System.Windows.Forms.ToolStripMenuItem cmiPaste;
    }
}
