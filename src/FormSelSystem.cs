/*
 * Dialog for choosing a pipe system, a dimension, a material and a colour. Load resets addClicked
 * and fills the lists: systems and dimensions come from the repositories, and materials come
 * sorted by name from a short-lived entity context. Add asks csLayerHandler for the matching pipe
 * layer and copies its index and the chosen ids, names and codes into the static fields. These
 * results are static, so they outlive the form but are shared by every instance; they must be read
 * after ShowDialog returns and before the dialog is shown again.
 */
#region using
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
#endregion

namespace ObvaDex
{
	/// <summary>
	/// Modal dialog for the pipe commands (npidDrawPipe, npidDefineLine, npidEditLine). The choice
	/// is handed back through the static fields below, which the commands read after ShowDialog
	/// returns.
	/// </summary>
	public class FormSelSystem : Form
	{
		#region Datas
		private Label lblProjectName;
		private PictureBox pictureBox1;
		private Label lblSystem;
		private ComboBox cbSystem;
		private Label lblDimension;
		private ComboBox cbDimension;
		private Label lblMaterial;
		private ComboBox cbMaterial;
		private Label lblColour;
		private ComboBox cbColour;
		private Button btnAdd;

		/// <summary>True only when the dialog was closed with Add.</summary>
		internal static bool addClicked = false;
		/// <summary>Index of the layer NPID::system::PIPE::dimension-materialCode.</summary>
		internal static int layerIndex = -1;
		/// <summary>
		/// These hold the last choice made with Add. Load does not clear them, so after a dismissed
		/// dialog they still hold the previous values, and only addClicked tells the two cases
		/// apart.
		/// </summary>
		internal static int selSysID;
		internal static int selDimID;
		internal static int selMaterialID;
		internal static string selSystem;
		internal static string selSystemCode;
		internal static string selMaterial;
		internal static string selMaterialCode;

		private IContainer components = null;
		#endregion

		#region Constructor
		public FormSelSystem()
		{
			InitializeComponent();

			Icon = Properties.Resources.ico_PID;
		}
		#endregion

		#region Main Method
		private void FormSelSystem_Load(object sender, EventArgs e)
		{
			// Closing the dialog any other way than with Add must leave the commands with false.
			addClicked = false;

			lblProjectName.Text = Properties.Settings.Default.projectName;

			cbSystem.DisplayMember = "Name";
			cbSystem.ValueMember = "ID";
			cbSystem.DataSource = DataAccessLayer.repoPipeSystem.GetRecords();

			cbDimension.DisplayMember = "Name";
			cbDimension.ValueMember = "ID";
			cbDimension.DataSource = DataAccessLayer.repoDimension.GetRecords();

			using (pnidEntities ctx = new pnidEntities())
			{
				cbMaterial.DisplayMember = "Name";
				cbMaterial.ValueMember = "ID";
				cbMaterial.DataSource = ctx.pidMaterial.OrderBy(r => r.Name).ToList();
			}

			// The colour list is filled in the designer, so index 0, Black, is always there and
			// the colour never starts unselected.
			cbColour.SelectedIndex = 0;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// SelectedItem is null when a list is empty, for example when there are no materials;
			// the as-casts send that case, and any item of another type, to the check below.
			var sys = cbSystem.SelectedItem as pidSystem;
			var dim = cbDimension.SelectedItem as pidDimension;
			var mat = cbMaterial.SelectedItem as pidMaterial;

			if (sys == null || dim == null || mat == null)
			{
				csLogger.msgBox("Please select a system, a dimension and a material!");
				return;
			}

			// The leaf layer name "<dimension>-<material code>" is parsed back by
			// csMethods.getDimensionFromLayer and CmdLabelPipes.
			layerIndex = Logic.Handlers.csLayerHandler.getPipeLayerIndex(sys.Name, dim.Name + "-" + mat.Code, Color.FromName(cbColour.Text));

			selSysID = sys.ID;
			selSystem = sys.Name;
			selSystemCode = sys.Code;
			selDimID = dim.ID;
			selMaterialID = mat.ID;
			selMaterial = mat.Name;
			selMaterialCode = mat.Code;

			addClicked = true;
			this.Close();
		}
		#endregion

		#region Form Designer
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
			this.lblProjectName = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblSystem = new System.Windows.Forms.Label();
			this.cbSystem = new System.Windows.Forms.ComboBox();
			this.lblDimension = new System.Windows.Forms.Label();
			this.cbDimension = new System.Windows.Forms.ComboBox();
			this.lblMaterial = new System.Windows.Forms.Label();
			this.cbMaterial = new System.Windows.Forms.ComboBox();
			this.lblColour = new System.Windows.Forms.Label();
			this.cbColour = new System.Windows.Forms.ComboBox();
			this.btnAdd = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// lblProjectName
			// 
			this.lblProjectName.AutoSize = true;
			this.lblProjectName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblProjectName.Location = new System.Drawing.Point(27, 99);
			this.lblProjectName.Name = "lblProjectName";
			this.lblProjectName.Size = new System.Drawing.Size(12, 16);
			this.lblProjectName.TabIndex = 0;
			this.lblProjectName.Text = "-";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::ObvaDex.Properties.Resources.Valvivel_Software_Logo_20;
			this.pictureBox1.Location = new System.Drawing.Point(83, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(188, 79);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 10;
			this.pictureBox1.TabStop = false;
			// 
			// lblSystem
			// 
			this.lblSystem.AutoSize = true;
			this.lblSystem.Location = new System.Drawing.Point(27, 133);
			this.lblSystem.Name = "lblSystem";
			this.lblSystem.Size = new System.Drawing.Size(50, 13);
			this.lblSystem.TabIndex = 1;
			this.lblSystem.Text = "System : ";
			// 
			// cbSystem
			// 
			this.cbSystem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSystem.FormattingEnabled = true;
			this.cbSystem.Location = new System.Drawing.Point(98, 130);
			this.cbSystem.Name = "cbSystem";
			this.cbSystem.Size = new System.Drawing.Size(244, 21);
			this.cbSystem.TabIndex = 2;
			// 
			// lblDimension
			// 
			this.lblDimension.AutoSize = true;
			this.lblDimension.Location = new System.Drawing.Point(27, 160);
			this.lblDimension.Name = "lblDimension";
			this.lblDimension.Size = new System.Drawing.Size(65, 13);
			this.lblDimension.TabIndex = 3;
			this.lblDimension.Text = "Dimension : ";
			// 
			// cbDimension
			// 
			this.cbDimension.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDimension.FormattingEnabled = true;
			this.cbDimension.Location = new System.Drawing.Point(98, 157);
			this.cbDimension.Name = "cbDimension";
			this.cbDimension.Size = new System.Drawing.Size(244, 21);
			this.cbDimension.TabIndex = 4;
			// 
			// lblMaterial
			// 
			this.lblMaterial.AutoSize = true;
			this.lblMaterial.Location = new System.Drawing.Point(27, 187);
			this.lblMaterial.Name = "lblMaterial";
			this.lblMaterial.Size = new System.Drawing.Size(53, 13);
			this.lblMaterial.TabIndex = 5;
			this.lblMaterial.Text = "Material : ";
			// 
			// cbMaterial
			// 
			this.cbMaterial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMaterial.FormattingEnabled = true;
			this.cbMaterial.Location = new System.Drawing.Point(98, 184);
			this.cbMaterial.Name = "cbMaterial";
			this.cbMaterial.Size = new System.Drawing.Size(244, 21);
			this.cbMaterial.TabIndex = 6;
			// 
			// lblColour
			// 
			this.lblColour.AutoSize = true;
			this.lblColour.Location = new System.Drawing.Point(27, 214);
			this.lblColour.Name = "lblColour";
			this.lblColour.Size = new System.Drawing.Size(46, 13);
			this.lblColour.TabIndex = 7;
			this.lblColour.Text = "Colour : ";
			// 
			// cbColour
			// 
			this.cbColour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbColour.FormattingEnabled = true;
			this.cbColour.Items.AddRange(new object[] {
			"Black",
			"Red",
			"Blue",
			"Green",
			"Orange",
			"Magenta",
			"Cyan",
			"Brown",
			"Purple",
			"Gray"});
			this.cbColour.Location = new System.Drawing.Point(98, 211);
			this.cbColour.Name = "cbColour";
			this.cbColour.Size = new System.Drawing.Size(244, 21);
			this.cbColour.TabIndex = 8;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(267, 245);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 9;
			this.btnAdd.Text = "Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// FormSelSystem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(354, 280);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblProjectName);
			this.Controls.Add(this.lblSystem);
			this.Controls.Add(this.cbSystem);
			this.Controls.Add(this.lblDimension);
			this.Controls.Add(this.cbDimension);
			this.Controls.Add(this.lblMaterial);
			this.Controls.Add(this.cbMaterial);
			this.Controls.Add(this.lblColour);
			this.Controls.Add(this.cbColour);
			this.Controls.Add(this.btnAdd);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSelSystem";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select System";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormSelSystem_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
