// ---------------------
//
//  About.cs
//
// Form som visar vilket program det är.
//
// ---------------------
using System;
using System.Windows.Forms;

namespace OCADtransformer
{
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProgram;
		private System.Windows.Forms.Button butOK;

		public About()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblProgram = new System.Windows.Forms.Label();
			this.butOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProgram
			// 
			this.lblProgram.Location = new System.Drawing.Point(16, 16);
			this.lblProgram.Name = "lblProgram";
			this.lblProgram.Size = new System.Drawing.Size(240, 48);
			this.lblProgram.TabIndex = 0;
			this.lblProgram.Text = "OCAD-transformer\r\nTransformerar koordinaterna i OCAD 8- och 9-filer.";
			// 
			// butOK
			// 
			this.butOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butOK.Location = new System.Drawing.Point(184, 72);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(72, 24);
			this.butOK.TabIndex = 1;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// About
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 108);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.lblProgram);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.Text = "Om OCAD-transformer";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.About_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Closing only hides the form, so the same instance can be shown again.
		/// </summary>
		private void About_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			this.Visible = false;
		}

		private void butOK_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}
	}
}
