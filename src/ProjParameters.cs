// ---------------------
//
//  ProjParameters.cs
//
// Form för att mata in egna parametrar för transformation.
//
// ---------------------
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Text;

namespace OCADtransformer
{
	/// <summary>
	/// A dialog for entering two sets of map projection parameters: one for converting plane x, y
	/// to geodetic latitude and longitude, and one for the reverse direction. The values are typed
	/// in or loaded from a parameter file. The constructor puts the fourteen numeric text boxes
	/// into `controls`, and both the comma-to-point rewrite and the validation walk that list. OK
	/// packs each group into a slash-separated string and raises ValueUpdated. Closing and Cancel
	/// only hide the form, so its fields keep their values between showings.
	/// </summary>
	public class ProjParameters : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox grbPlaneToGeodParam;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TextBox txbFromFE;
		private System.Windows.Forms.TextBox txbFromFN;
		private System.Windows.Forms.TextBox txbFromScale;
		private System.Windows.Forms.TextBox txbFromLatOrigo;
		private System.Windows.Forms.TextBox txbFromCentralM;
		private System.Windows.Forms.TextBox txbFromInvFlatt;
		private System.Windows.Forms.TextBox txbFromEll;
		private System.Windows.Forms.TextBox txbFromName;
		private System.Windows.Forms.TextBox txbToFE;
		private System.Windows.Forms.TextBox txbToFN;
		private System.Windows.Forms.TextBox txbToScale;
		private System.Windows.Forms.TextBox txbToLatOrigo;
		private System.Windows.Forms.TextBox txbToCentralM;
		private System.Windows.Forms.TextBox txbToInvFlatt;
		private System.Windows.Forms.TextBox txbToEll;
		private System.Windows.Forms.TextBox txbToName;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// butOK_Click invokes this directly without a null check, so a handler must be attached
		/// before the user can press OK.
		/// </summary>
		public event ValueUpdatedEventHandler ValueUpdated;
		/// <summary>
		/// Holds only the numeric parameter boxes, never the two name boxes, in the order added by
		/// the constructor.
		/// </summary>
		private ArrayList controls = new ArrayList();
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Number format whose decimal separator is "."; it is used only to parse the seconds part
		/// in ConvertToDecimalDegree.
		/// </summary>
		private NumberFormatInfo ni = null;
		private System.Windows.Forms.Button butFromFile;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		public ProjParameters()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			controls.Add(txbFromCentralM);
			controls.Add(txbFromEll);
			controls.Add(txbFromFE);
			controls.Add(txbFromFN);
			controls.Add(txbFromInvFlatt);
			controls.Add(txbFromLatOrigo);
			controls.Add(txbFromScale);
			controls.Add(txbToCentralM);
			controls.Add(txbToEll);
			controls.Add(txbToFE);
			controls.Add(txbToFN);
			controls.Add(txbToInvFlatt);
			controls.Add(txbToLatOrigo);
			controls.Add(txbToScale);

			CultureInfo ci = CultureInfo.InstalledUICulture;        
			// The clone is needed because the culture's own NumberFormat may be read-only and
			// could not take the new separator.
			ni = (NumberFormatInfo)ci.NumberFormat.Clone();
			ni.NumberDecimalSeparator = ".";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose releases `components`, which owns the tooltip; finalizer
			// calls go straight to the base.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProjParameters));
			this.grbPlaneToGeodParam = new System.Windows.Forms.GroupBox();
			this.txbFromFE = new System.Windows.Forms.TextBox();
			this.txbFromFN = new System.Windows.Forms.TextBox();
			this.txbFromScale = new System.Windows.Forms.TextBox();
			this.txbFromLatOrigo = new System.Windows.Forms.TextBox();
			this.txbFromCentralM = new System.Windows.Forms.TextBox();
			this.txbFromInvFlatt = new System.Windows.Forms.TextBox();
			this.txbFromEll = new System.Windows.Forms.TextBox();
			this.txbFromName = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.txbToFE = new System.Windows.Forms.TextBox();
			this.txbToFN = new System.Windows.Forms.TextBox();
			this.txbToScale = new System.Windows.Forms.TextBox();
			this.txbToLatOrigo = new System.Windows.Forms.TextBox();
			this.txbToCentralM = new System.Windows.Forms.TextBox();
			this.txbToInvFlatt = new System.Windows.Forms.TextBox();
			this.txbToEll = new System.Windows.Forms.TextBox();
			this.txbToName = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.butFromFile = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.grbPlaneToGeodParam.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// grbPlaneToGeodParam
			// 
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromFE);
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromFN);
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromScale);
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromLatOrigo);
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromCentralM);
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromInvFlatt);
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromEll);
			this.grbPlaneToGeodParam.Controls.Add(this.txbFromName);
			this.grbPlaneToGeodParam.Controls.Add(this.label8);
			this.grbPlaneToGeodParam.Controls.Add(this.label7);
			this.grbPlaneToGeodParam.Controls.Add(this.label6);
			this.grbPlaneToGeodParam.Controls.Add(this.label5);
			this.grbPlaneToGeodParam.Controls.Add(this.label4);
			this.grbPlaneToGeodParam.Controls.Add(this.label3);
			this.grbPlaneToGeodParam.Controls.Add(this.label2);
			this.grbPlaneToGeodParam.Controls.Add(this.label1);
			this.grbPlaneToGeodParam.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grbPlaneToGeodParam.Location = new System.Drawing.Point(8, 16);
			this.grbPlaneToGeodParam.Name = "grbPlaneToGeodParam";
			this.grbPlaneToGeodParam.Size = new System.Drawing.Size(232, 224);
			this.grbPlaneToGeodParam.TabIndex = 0;
			this.grbPlaneToGeodParam.TabStop = false;
			this.grbPlaneToGeodParam.Text = "Parameterar från plan x, y till geod lat, lon";
			// 
			// txbFromFE
			// 
			this.txbFromFE.Location = new System.Drawing.Point(120, 192);
			this.txbFromFE.Name = "txbFromFE";
			this.txbFromFE.TabIndex = 11;
			this.txbFromFE.Text = "";
			this.toolTip1.SetToolTip(this.txbFromFE, "Koordinattillägg längs östliga axeln");
			// 
			// txbFromFN
			// 
			this.txbFromFN.Location = new System.Drawing.Point(120, 168);
			this.txbFromFN.Name = "txbFromFN";
			this.txbFromFN.TabIndex = 10;
			this.txbFromFN.Text = "";
			this.toolTip1.SetToolTip(this.txbFromFN, "Koordinattillägg längs nordliga axeln");
			// 
			// txbFromScale
			// 
			this.txbFromScale.Location = new System.Drawing.Point(120, 144);
			this.txbFromScale.Name = "txbFromScale";
			this.txbFromScale.TabIndex = 9;
			this.txbFromScale.Text = "";
			this.toolTip1.SetToolTip(this.txbFromScale, "Skalreduktionsfaktor längsmed medelmeridian");
			// 
			// txbFromLatOrigo
			// 
			this.txbFromLatOrigo.Location = new System.Drawing.Point(120, 120);
			this.txbFromLatOrigo.Name = "txbFromLatOrigo";
			this.txbFromLatOrigo.TabIndex = 8;
			this.txbFromLatOrigo.Text = "";
			this.toolTip1.SetToolTip(this.txbFromLatOrigo, "Latitud för origo i grader minuter sekunder");
			// 
			// txbFromCentralM
			// 
			this.txbFromCentralM.Location = new System.Drawing.Point(120, 96);
			this.txbFromCentralM.Name = "txbFromCentralM";
			this.txbFromCentralM.TabIndex = 7;
			this.txbFromCentralM.Text = "";
			this.toolTip1.SetToolTip(this.txbFromCentralM, "Medelmeridin i grader minuter sekunder");
			// 
			// txbFromInvFlatt
			// 
			this.txbFromInvFlatt.Location = new System.Drawing.Point(120, 72);
			this.txbFromInvFlatt.Name = "txbFromInvFlatt";
			this.txbFromInvFlatt.TabIndex = 6;
			this.txbFromInvFlatt.Text = "";
			this.toolTip1.SetToolTip(this.txbFromInvFlatt, "Ellipsoidens avplattning (ange det inverterade värdet)");
			// 
			// txbFromEll
			// 
			this.txbFromEll.Location = new System.Drawing.Point(120, 48);
			this.txbFromEll.Name = "txbFromEll";
			this.txbFromEll.TabIndex = 5;
			this.txbFromEll.Text = "";
			this.toolTip1.SetToolTip(this.txbFromEll, "Ellipsoidens halva storaxel");
			// 
			// txbFromName
			// 
			this.txbFromName.Location = new System.Drawing.Point(120, 24);
			this.txbFromName.Name = "txbFromName";
			this.txbFromName.TabIndex = 4;
			this.txbFromName.Text = "";
			this.toolTip1.SetToolTip(this.txbFromName, "Projektionens namn (unikt)");
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 192);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(112, 23);
			this.label8.TabIndex = 7;
			this.label8.Text = "Östligt tillägg (FE):";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 168);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(112, 23);
			this.label7.TabIndex = 6;
			this.label7.Text = "Nordligt tillägg (FN):";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 144);
			this.label6.Name = "label6";
			this.label6.TabIndex = 5;
			this.label6.Text = "Skalfaktor:";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 120);
			this.label5.Name = "label5";
			this.label5.TabIndex = 4;
			this.label5.Text = "Origo:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 96);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 23);
			this.label4.TabIndex = 3;
			this.label4.Text = "Central meridian:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(112, 23);
			this.label3.TabIndex = 2;
			this.label3.Text = "Inv. avplattning (1/f):";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "Ellipsoid (a):";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "Namn:";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label19);
			this.groupBox2.Controls.Add(this.label18);
			this.groupBox2.Controls.Add(this.label17);
			this.groupBox2.Controls.Add(this.txbToFE);
			this.groupBox2.Controls.Add(this.txbToFN);
			this.groupBox2.Controls.Add(this.txbToScale);
			this.groupBox2.Controls.Add(this.txbToLatOrigo);
			this.groupBox2.Controls.Add(this.txbToCentralM);
			this.groupBox2.Controls.Add(this.txbToInvFlatt);
			this.groupBox2.Controls.Add(this.txbToEll);
			this.groupBox2.Controls.Add(this.txbToName);
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.label12);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox2.Location = new System.Drawing.Point(248, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(232, 224);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Parametrar från geod lat, lon till plan x, y";
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(8, 72);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(112, 24);
			this.label19.TabIndex = 34;
			this.label19.Text = "Inv. avplattning (1/f):";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(8, 48);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(104, 24);
			this.label18.TabIndex = 33;
			this.label18.Text = "Ellipsoid (a):";
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(8, 24);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(104, 24);
			this.label17.TabIndex = 32;
			this.label17.Text = "Namn:";
			// 
			// txbToFE
			// 
			this.txbToFE.Location = new System.Drawing.Point(120, 192);
			this.txbToFE.Name = "txbToFE";
			this.txbToFE.TabIndex = 19;
			this.txbToFE.Text = "";
			this.toolTip1.SetToolTip(this.txbToFE, "Koordinattillägg längs östliga axeln");
			// 
			// txbToFN
			// 
			this.txbToFN.Location = new System.Drawing.Point(120, 168);
			this.txbToFN.Name = "txbToFN";
			this.txbToFN.TabIndex = 18;
			this.txbToFN.Text = "";
			this.toolTip1.SetToolTip(this.txbToFN, "Koordinattillägg längs nordliga axeln");
			// 
			// txbToScale
			// 
			this.txbToScale.Location = new System.Drawing.Point(120, 144);
			this.txbToScale.Name = "txbToScale";
			this.txbToScale.TabIndex = 17;
			this.txbToScale.Text = "";
			this.toolTip1.SetToolTip(this.txbToScale, "Skalreduktionsfaktor längsmed medelmeridian");
			// 
			// txbToLatOrigo
			// 
			this.txbToLatOrigo.Location = new System.Drawing.Point(120, 120);
			this.txbToLatOrigo.Name = "txbToLatOrigo";
			this.txbToLatOrigo.TabIndex = 16;
			this.txbToLatOrigo.Text = "";
			this.toolTip1.SetToolTip(this.txbToLatOrigo, "Latitud för origo i grader minuter sekunder");
			// 
			// txbToCentralM
			// 
			this.txbToCentralM.Location = new System.Drawing.Point(120, 96);
			this.txbToCentralM.Name = "txbToCentralM";
			this.txbToCentralM.TabIndex = 15;
			this.txbToCentralM.Text = "";
			this.toolTip1.SetToolTip(this.txbToCentralM, "Medelmeridin i grader minuter sekunder");
			// 
			// txbToInvFlatt
			// 
			this.txbToInvFlatt.Location = new System.Drawing.Point(120, 72);
			this.txbToInvFlatt.Name = "txbToInvFlatt";
			this.txbToInvFlatt.TabIndex = 14;
			this.txbToInvFlatt.Text = "";
			this.toolTip1.SetToolTip(this.txbToInvFlatt, "Ellipsoidens avplattning (ange det inverterade värdet)");
			// 
			// txbToEll
			// 
			this.txbToEll.Location = new System.Drawing.Point(120, 48);
			this.txbToEll.Name = "txbToEll";
			this.txbToEll.TabIndex = 13;
			this.txbToEll.Text = "";
			this.toolTip1.SetToolTip(this.txbToEll, "Ellipsoidens halva storaxel");
			// 
			// txbToName
			// 
			this.txbToName.Location = new System.Drawing.Point(120, 24);
			this.txbToName.Name = "txbToName";
			this.txbToName.TabIndex = 12;
			this.txbToName.Text = "";
			this.toolTip1.SetToolTip(this.txbToName, "Projektionens namn (unikt)");
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 192);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(112, 23);
			this.label9.TabIndex = 23;
			this.label9.Text = "Östligt tillägg (FE):";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 168);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(112, 23);
			this.label10.TabIndex = 22;
			this.label10.Text = "Nordligt tillägg (FN):";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 144);
			this.label11.Name = "label11";
			this.label11.TabIndex = 21;
			this.label11.Text = "Skalfaktor:";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(8, 120);
			this.label12.Name = "label12";
			this.label12.TabIndex = 20;
			this.label12.Text = "Origo:";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(8, 96);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(120, 23);
			this.label13.TabIndex = 19;
			this.label13.Text = "Central meridian:";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(0, 0);
			this.label14.Name = "label14";
			this.label14.TabIndex = 0;
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(0, 0);
			this.label15.Name = "label15";
			this.label15.TabIndex = 0;
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(0, 0);
			this.label16.Name = "label16";
			this.label16.TabIndex = 0;
			// 
			// butOK
			// 
			this.butOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butOK.Location = new System.Drawing.Point(344, 248);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(64, 24);
			this.butOK.TabIndex = 2;
			this.butOK.Text = "OK";
			this.toolTip1.SetToolTip(this.butOK, "Paramterar läses in i programmet.");
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butCancel.Location = new System.Drawing.Point(416, 248);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(64, 24);
			this.butCancel.TabIndex = 3;
			this.butCancel.Text = "Avbryt";
			this.toolTip1.SetToolTip(this.butCancel, "Avbryter, stänger dialogen");
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// butFromFile
			// 
			this.butFromFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butFromFile.Location = new System.Drawing.Point(8, 248);
			this.butFromFile.Name = "butFromFile";
			this.butFromFile.Size = new System.Drawing.Size(64, 24);
			this.butFromFile.TabIndex = 1;
			this.butFromFile.Text = "Från fil ...";
			this.toolTip1.SetToolTip(this.butFromFile, "Hämta parametrar från fil (tr-fil eller tri-fil)");
			this.butFromFile.Click += new System.EventHandler(this.butFromFile_Click);
			// 
			// ProjParameters
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 276);
			this.Controls.Add(this.butFromFile);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.grbPlaneToGeodParam);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProjParameters";
			this.ShowInTaskbar = false;
			this.Text = "Egna projektionsparametrar";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ProjParameters_Closing);
			this.grbPlaneToGeodParam.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ProjParameters_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the close and hiding instead keeps the instance and its entered values,
			// so the owner can show the same form again.
			e.Cancel = true;
			this.Visible = false;
		}


		private void butOK_Click(object sender, System.EventArgs e)
		{		
			// Först ta bort ev kommatecken och ersätt dessa med punkt
			foreach (System.Windows.Forms.Control c in controls)
			{
				// Turns input such as "0,9996" into "0.9996" so that IsNumeric, which parses with
				// the invariant culture, accepts it, and so the strings sent out use points.
				c.Text = c.Text.Replace(",", ".");
			}

			// Ok, kontrollera att alla är numeriska värden.
			bool all_are_numerical_values = CheckValidValues();

			// On any invalid field nothing is sent and the form stays open with the normalized
			// text.
			if (all_are_numerical_values == true)
			{
				// Field order is ellipsoid a, inverse flattening, central meridian, origin
				// latitude, scale, FN, FE. For example, a = 6378137 and 1/f = 298.257222101, with
				// 15.8, 0, 1, 0 and 1500000, gives "Eget
				// frånsystem/6378137/298.257222101/15.8/0/1/0/1500000".
				string from_parameters = "Eget frånsystem/" + txbFromEll.Text + "/" + txbFromInvFlatt.Text + "/" + txbFromCentralM.Text + "/" +
					txbFromLatOrigo.Text + "/" + txbFromScale.Text + "/" + txbFromFN.Text + "/" + txbFromFE.Text;

				string to_parameters = "Eget tillsystem/" + txbToEll.Text + "/" + txbToInvFlatt.Text + "/" + txbToCentralM.Text + "/" +
					txbToLatOrigo.Text + "/" + txbToScale.Text + "/" + txbToFN.Text + "/" + txbToFE.Text;

				ValueUpdatedEventArgs args = new ValueUpdatedEventArgs(from_parameters, to_parameters);
				// The event is raised before Hide, so handlers run while the form is still
				// visible.
				ValueUpdated(this, args);
				this.Hide();				
			}
			else
				MessageBox.Show("Fel värden inmatade");

		}
		private void butCancel_Click(object sender, System.EventArgs e)
		{
			// Hides without raising ValueUpdated, and the edited text stays in the boxes.
			this.Hide();
		}

		/// <summary>
		/// Visits every box without stopping early. An empty box fails TryParse, so any blank
		/// numeric field rejects the whole form.
		/// </summary>
		private bool CheckValidValues()
		{
			bool all_are_numerical_values = true;
			foreach (Control c in controls)
			{
				if (c != txbFromName && c != txbToName)
				{
					if (!IsNumeric(c.Text))
						all_are_numerical_values = false;
				}
			}
			return all_are_numerical_values;
		}

		private static bool IsNumeric(object Expression)
		{
			double d;
			// With NumberStyles.Any and the invariant culture, the parse accepts surrounding
			// whitespace, a sign, an exponent and "." as the decimal point. A null argument
			// becomes an empty string and yields false.
			return Double.TryParse(Convert.ToString(Expression),NumberStyles.Any,NumberFormatInfo.InvariantInfo,out d);
		}


		/// <summary>
		/// Non-numeric tokens such as the leading "G" or empty strings from double spaces are
		/// skipped. The first numeric token counts as degrees, the second as minutes/60 and the
		/// third as seconds/3600, and any later numbers are ignored. For example, "G 15 48 36"
		/// gives 15 + 0.8 + 0.01 = 15.81.
		/// </summary>
		private string ConvertToDecimalDegree(string[] stringArray)
		{
			string Returnstring;
			int i = 0;
			double degree = 0;
			double minute = 0;
			double second = 0;
			
			foreach (string s in stringArray)
			{
				if (IsNumeric(s))
				{
					i++;
					switch(i)
					{
						case 1: degree = Convert.ToDouble(s);
							break;
						case 2: minute = Convert.ToDouble(s)/60;
							break;
						// Seconds are parsed with `ni`, so a decimal point in them is read as the
						// fraction separator.
						case 3: second = Double.Parse(s,ni)/3600;
							break;
					}
				}
				else
					if (s == "GON")
				{
					// Returns an empty string, which then fails validation when OK is pressed, so
					// the user must enter the value by hand.
					MessageBox.Show("Enheten i filen är GON, räkna om till DEG");
					Returnstring = "";
					return Returnstring;
				}
			}
			Returnstring = Convert.ToString(degree + minute + second);
			// Convert.ToString uses the current culture, so any decimal comma is rewritten to a
			// point to match the other fields.
			Returnstring = Returnstring.Replace(",",".");	
			return Returnstring;
		}

		private void butFromFile_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.Filter = "Gtrans-filer (*.tf *.tfi)|*.tf;*.tfi|Alla filer|*.*";

			if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK )
			{
				string filePath = openFileDialog1.FileName;
				try
				{
					using (StreamReader sr = new StreamReader(filePath,System.Text.Encoding.Default))
					{
						string line;
						bool inParameters = false;
						bool toSystem = false;
						char c = ' '; 
						while((line = sr.ReadLine()) != null)
						{
							// A line made only of "/" opens or closes a parameter block. Lines
							// outside a block are ignored, and the opening "/" line itself falls
							// through to the default case.
							if (line.Length == 1 && line.Substring(0,1) == "/")
							{
								if (inParameters)
									inParameters = false;
								else
									inParameters = true;
							}
							if (inParameters)
							{
								// The first space-separated token is the keyword, and the rest of
								// the line holds its arguments.
								string[] tokens = line.Split(c); // Avståndet mellan varje element tex FSYSTEM [namn] är alltså 1
								string token = tokens[0];

								// Keywords fill the from-system boxes until SYSTEM is seen; after
								// that they fill the to-system boxes for the rest of the file.
								if (!toSystem)
								{
									switch (token)
									{
										case "FSYSTEM":
											// Skips the keyword and one space and drops the line's
											// last character. For example, "FSYSTEM NAMEX" (13
											// chars) gives start 8 and length 4, which is "NAME".
											// A line no longer than the keyword throws, and the
											// catch below reports it.
											token = line.Substring(token.Length + 1,(line.Length - (token.Length + 2)));
											txbFromName.Text = token;
											break;
										case "TSYSTEM":
											token = line.Substring(token.Length + 1,(line.Length - (token.Length + 2)));
											txbToName.Text = token;
											break;
										case "ELLIPSOID":
											token = line.Substring(token.Length + 1,(line.Length - (token.Length + 2))).ToUpper();
											// Only these two names are recognized, after
											// upper-casing and trimming, and they fill a and 1/f
											// with fixed values. Any other name leaves both boxes
											// unchanged.
											if (token.Trim() == "GRS 80")
											{
												txbFromEll.Text = "6378137";
												txbFromInvFlatt.Text = "298.257222101";
											}
											else
												if (token.Trim() == "BESSEL")
											{
												txbFromEll.Text = "6377397.155";
												txbFromInvFlatt.Text = "299.1528128";
											}
											else
												MessageBox.Show("Du måste själv skriva in värden för ellipsoiden " + token);
											break;
										case "PROJ":
											// Unlike the other keywords, the length here keeps the
											// rest of the line up to its end.
											token = line.Substring(token.Length + 1,(line.Length - (token.Length + 1))).ToUpper();
											if (token.Trim() != "GAUSS")
												MessageBox.Show("Kartprojektionen måste vara av typen GAUSS");
											break;
										// Reads the next lines in a fixed order: an optional
										// second G line for the origin latitude (otherwise "0",
										// and that line is FN), then FE, then the scale. A
										// trailing "/" on the scale line is stripped. A missing or
										// empty line throws and ends the load in the catch.
										case "G":
											string returnString = ConvertToDecimalDegree(tokens);
											txbFromCentralM.Text = returnString;
											line = sr.ReadLine();
											if (line.Substring(0,1) == "G")
											{
												tokens = line.Split(c);
												returnString = ConvertToDecimalDegree(tokens);
												txbFromLatOrigo.Text = returnString;
												line = sr.ReadLine();
												txbFromFN.Text = line.Trim();
											}
											else
											{
												txbFromLatOrigo.Text = "0";
												txbFromFN.Text = line.Trim();
											}
											line = sr.ReadLine();
											txbFromFE.Text = line.Trim();
											line = sr.ReadLine();
											if (line.Substring(line.Length - 1,1) == "/")
												txbFromScale.Text = line.Substring(0,line.Length - 1).Trim();
											else
												txbFromScale.Text = line.Trim();
											break;
										case "S":
											MessageBox.Show("Medelmeridianen måste anges relativt GreenWich");
											break;
										case "SYSTEM":
											// Affects only later lines, and the from-system branch
											// is never used again for this file.
											toSystem = true;
											break;
										default:
											break;
									}
								}
								else
								{
									switch (token)
									{
										case "ELLIPSOID":
											token = line.Substring(token.Length + 1,(line.Length - (token.Length + 2))).ToUpper();
											if (token.Trim() == "GRS 80")
											{
												txbToEll.Text = "6378137";
												txbToInvFlatt.Text = "298.257222101";
											}
											else
												if (token.Trim() == "BESSEL")
											{
												txbToEll.Text = "6377397.155";
												txbToInvFlatt.Text = "299.1528128";
											}
											else
												MessageBox.Show("Du måste själv skriva in värden för ellipsoiden " + token);
											break;
										case "PROJ":
											token = line.Substring(token.Length + 1,(line.Length - (token.Length + 1))).ToUpper();
											if (token.Trim() != "GAUSS")
												MessageBox.Show("Kartprojektionen måste vara av typen GAUSS");
											break;
										case "G":
											string returnString = ConvertToDecimalDegree(tokens);
											txbToCentralM.Text = returnString;
											line = sr.ReadLine();
											if (line.Substring(0,1) == "G")
											{
												tokens = line.Split(c);
												returnString = ConvertToDecimalDegree(tokens);
												txbToLatOrigo.Text = returnString;
												line = sr.ReadLine();
												txbToFN.Text = line.Trim();
											}
											else
											{
												txbToLatOrigo.Text = "0";
												txbToFN.Text = line.Trim();
											}
											line = sr.ReadLine();
											txbToFE.Text = line.Trim();
											line = sr.ReadLine();
											if (line.Substring(line.Length - 1,1) == "/")
												txbToScale.Text = line.Substring(0,line.Length - 1).Trim();
											else
												txbToScale.Text = line.Trim();
											break;
										case "S":
											MessageBox.Show("Medelmeridianen måste anges relativt GreenWich");
											break;
										case "STOP":
											break;
										default:
											break;
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("Kan inte läsa filen:");
					Console.WriteLine(ex.Message);
					MessageBox.Show("Kan inte läsa filen:\r\n" + ex.Message);
				}
				
			}
		}

	}
}
