/*
 * Shows a read-only amplifier status dialog for two loops and the temperatures. When the form
 * loads, it reads values already held by the owning MainForm: the packed loop flag word, a status
 * code and a test result for each loop, and the temperatures. It formats them as tab-aligned lines
 * in three multiline boxes. DL210 and DL210_20 models decode the flag word; other models map one
 * status code per loop to six Yes/No lines. DL211 is shown as single-loop. The text is built only
 * in the Load handler, so the parent's fields must be filled before the dialog is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FenviVio
{
	public class AmpStatusForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Source of every displayed value. It is dereferenced in the Load handler, so it must not
		/// be null.
		/// </summary>
		private MainForm parent;

		#region Designer Code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox loopATextBox;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox loopBTextBox;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox tempTextBox;
		#endregion
		public AmpStatusForm(MainForm parent)
		{			
			this.parent = parent;
			InitializeComponent();
		}

		private void AmpStatusForm_Load(object sender, System.EventArgs e)
		{			
			if ( parent.appState.AmpModel == AppState.eAmpModel.DL210 || parent.appState.AmpModel == AppState.eAmpModel.DL210_20)
			{
				uint loopFlags = parent.ampLoopStatus;
				// Loop A flags occupy the upper 16 bits. Each loop B mask below is the matching
				// loop A mask shifted right by 16, for example 0x20000000 >> 16 = 0x2000.
				bool loopAIsEnabled = (loopFlags & 0x20000000u) == 0x20000000u;
				loopATextBox.Text = String.Format("Enabled: \t\t\t{0}\r\n", (loopAIsEnabled == true ? "Yes" : "No") );
				// Sleeping comes from the per-loop status code (1), not from the flag word, on
				// every model.
				loopATextBox.Text += String.Format("Sleeping: \t\t\t{0}\r\n", (parent.ampLoopAStatus == 1 ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Shutdown Fault: \t\t{0}\r\n", 
					((loopFlags & 0x10000000u) == 0x10000000u ? "Yes" : "No"));
				// Reads "Yes" only when the loop is enabled and bit 0x01000000 is clear. For
				// example, flags 0x20000000 give enabled and "Yes", while 0x21000000 or 0x00000000
				// give "No".
				loopATextBox.Text += String.Format("Overcurrent: \t\t{0}\r\n", 
					(loopAIsEnabled == false || ((loopFlags & 0x01000000u) == 0x01000000u) ? "No" : "Yes"));
				loopATextBox.Text += String.Format("Clipping: \t\t\t{0}\r\n",
				  ((loopFlags & 0x02000000u) == 0x02000000u ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Amp Temperature Over 125: \t{0}\r\n",
                   ((loopFlags & 0x04000000u) == 0x04000000u ? "Yes" : "No"));		
				loopATextBox.Text += String.Format("Amp Temperature Over 100: \t{0}\r\n",
					((loopFlags & 0x08000000u) == 0x08000000u ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Loop: \t\t\t{0}\r\n", (parent.ampLoopATestResult == 0 ? "Open" : "OK")); 
				// Puts the caret at the start with no selection.
				loopATextBox.Select(0,0);

				bool loopBIsEnabled = (loopFlags & 0x2000u) == 0x2000u;
				loopBTextBox.Text = String.Format("Enabled: \t\t\t{0}\r\n",(loopBIsEnabled == true ? "Yes" : "No") );
				loopBTextBox.Text += String.Format("Sleeping: \t\t\t{0}\r\n", (parent.ampLoopBStatus == 1 ? "Yes" : "No"));
				loopBTextBox.Text += String.Format("Shutdown Fault: \t\t{0}\r\n",  
					((loopFlags & 0x1000u) == 0x1000u ? "Yes" : "No"));
				loopBTextBox.Text += String.Format("Overcurrent: \t\t{0}\r\n",
					(loopBIsEnabled == false || ((loopFlags & 0x0100u) == 0x0100u) ? "No" : "Yes"));
				loopBTextBox.Text += String.Format("Clipping: \t\t\t{0}\r\n",
					((loopFlags & 0x0200u) == 0x0200u ? "Yes" : "No"));
				loopBTextBox.Text += String.Format("Amp Temperature Over 125: \t{0}\r\n",
					((loopFlags & 0x0400u) == 0x0400u ? "Yes" : "No"));		
				loopBTextBox.Text += String.Format("Amp Temperature Over 100: \t{0}\r\n",
					((loopFlags & 0x0800u) == 0x0800u ? "Yes" : "No"));
				loopBTextBox.Text += String.Format("Loop: \t\t\t{0}\r\n", (parent.ampLoopBTestResult == 0 ? "Open" : "OK")); 
			}
			else
			{
				// The code is a single value from 0 to 5, so at most one of these six lines reads
				// "Yes". Code 0 means enabled, and any value outside 0..5 makes every line "No".
				loopATextBox.Text = String.Format("Enabled: \t\t\t{0}\r\n", (parent.ampLoopAStatus == 0 ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Sleeping: \t\t\t{0}\r\n", (parent.ampLoopAStatus == 1 ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Clipping: \t\t\t{0}\r\n", (parent.ampLoopAStatus == 2 ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Temperature Warning: \t{0}\r\n", (parent.ampLoopAStatus == 3 ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Shutdown Fault: \t\t{0}\r\n", (parent.ampLoopAStatus == 4 ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Unknown Error: \t\t{0}\r\n", (parent.ampLoopAStatus == 5 ? "Yes" : "No"));
				loopATextBox.Text += String.Format("Loop: \t\t\t{0}\r\n", (parent.ampLoopATestResult == 0 ? "Open" : "OK"));
				loopATextBox.Select(0,0);

				// DL211 has no loop B, so its box shows "N/A". The temperature block below
				// likewise omits Amp 2 for this model.
				if (parent.appState.AmpModel != AppState.eAmpModel.DL211)
				{
					loopBTextBox.Text = String.Format("Enabled: \t\t\t{0}\r\n", (parent.ampLoopBStatus == 0 ? "Yes" : "No"));
					loopBTextBox.Text += String.Format("Sleeping: \t\t\t{0}\r\n", (parent.ampLoopBStatus == 1 ? "Yes" : "No"));
					loopBTextBox.Text += String.Format("Clipping: \t\t\t{0}\r\n", (parent.ampLoopBStatus == 2 ? "Yes" : "No"));
					loopBTextBox.Text += String.Format("Temperature Warning: \t{0}\r\n", (parent.ampLoopBStatus == 3 ? "Yes" : "No"));
					loopBTextBox.Text += String.Format("Shutdown Fault: \t\t{0}\r\n", (parent.ampLoopBStatus == 4 ? "Yes" : "No"));
					loopBTextBox.Text += String.Format("Unknown Error: \t\t{0}\r\n", (parent.ampLoopBStatus == 5 ? "Yes" : "No"));
					loopBTextBox.Text += String.Format("Loop: \t\t\t{0}\r\n", (parent.ampLoopBTestResult == 0 ? "Open" : "OK"));
				}
				else
				{
					loopBTextBox.Text = "N/A";
				}
			}
			// Temperatures are printed with default formatting of whatever type the parent stores,
			// followed by °C. The system temperature line is always last.
			tempTextBox.Text =	String.Format("Amp 1 (Loop A) Temperature: \t{0} °C\r\n", parent.amp1Temperature);
			if ( parent.appState.AmpModel != AppState.eAmpModel.DL211 )
			{				
				tempTextBox.Text +=	String.Format("Amp 2 (Loop B) Temperature: \t{0} °C\r\n", parent.amp2Temperature);
			}
			tempTextBox.Text +=	String.Format("System Temperature: \t{0} °C\r\n", parent.ampTemperature);
		}

		/// <summary>
		/// When called with disposing true, this releases the designer component container if one
		/// was created, and then lets the base Form dispose its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		// Required method for Designer support - do not modify using code editor
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AmpStatusForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.loopATextBox = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.loopBTextBox = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.tempTextBox = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.loopATextBox);
			this.groupBox1.Location = new System.Drawing.Point(12, 5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(317, 137);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Loop A";
			// 
			// loopATextBox
			// 
			this.loopATextBox.Location = new System.Drawing.Point(6, 19);
			this.loopATextBox.Multiline = true;
			this.loopATextBox.Name = "loopATextBox";
			this.loopATextBox.ReadOnly = true;
			this.loopATextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.loopATextBox.Size = new System.Drawing.Size(305, 112);
			this.loopATextBox.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.loopBTextBox);
			this.groupBox2.Location = new System.Drawing.Point(12, 148);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(317, 137);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Loop B";
			// 
			// loopBTextBox
			// 
			this.loopBTextBox.Location = new System.Drawing.Point(6, 19);
			this.loopBTextBox.Multiline = true;
			this.loopBTextBox.Name = "loopBTextBox";
			this.loopBTextBox.ReadOnly = true;
			this.loopBTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.loopBTextBox.Size = new System.Drawing.Size(305, 112);
			this.loopBTextBox.TabIndex = 0;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.tempTextBox);
			this.groupBox3.Location = new System.Drawing.Point(12, 294);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(317, 83);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Temperature";
			// 
			// tempTextBox
			// 
			this.tempTextBox.Location = new System.Drawing.Point(6, 18);
			this.tempTextBox.Multiline = true;
			this.tempTextBox.Name = "tempTextBox";
			this.tempTextBox.ReadOnly = true;
			this.tempTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tempTextBox.Size = new System.Drawing.Size(305, 56);
			this.tempTextBox.TabIndex = 1;
			// 
			// AmpStatusForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(341, 389);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AmpStatusForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Amplifier Status";
			this.Load += new System.EventHandler(this.AmpStatusForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
