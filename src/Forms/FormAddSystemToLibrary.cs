/*
 * Takes a system name and a code, refuses empty fields and names already in use, and inserts a new
 * pidSystem row owned by the configured company. The duplicate check and the insert share one
 * entity context, opened anew on each click. Each outcome is reported by message box, and the
 * fields are not cleared afterwards.
 */
#region using
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
#endregion

namespace ObvaDex.Forms
{
	/// <summary>
	/// Adds a pipe system to this company's library (npidAddSystemToLibrary). The form stays open
	/// after an add, so several systems can be added in a row.
	/// </summary>
	public class FormAddSystemToLibrary : Form
	{
		#region Datas
		private Label lblProjectName;
		private PictureBox pictureBox1;
		private Label lblName;
		private TextBox tbName;
		private Label lblCode;
		private TextBox tbCode;
		private Button btnAdd;

		private IContainer components = null;
		#endregion

		#region Constructor
		public FormAddSystemToLibrary()
		{
			InitializeComponent();

			Icon = Properties.Resources.ico_PID;
		}
		#endregion

		#region Main Method
		private void FormAddSystemToLibrary_Load(object sender, EventArgs e)
		{
			lblProjectName.Text = Properties.Settings.Default.projectName;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			var name = tbName.Text.Trim();
			var code = tbCode.Text.Trim();
			if (name == "" || code == "")
			{
				csLogger.msgBox("Please enter a system name and code!");
				return;
			}

			using (pnidEntities db = new pnidEntities())
			{
				// As for brands in repoBrand.Create: a system shared with everyone (CompanyID 1) or
				// owned by this company blocks a duplicate name.
				var rec = db.pidSystem.Where(r => r.Name == name & new[] { 1, csAppConfig.CompanyID }.Contains(r.CompanyID)).FirstOrDefault();
				// With CompanyID 7, a name held by company 1 or by company 7 blocks the add, while
				// the same name held only by company 3 does not.
				if (rec != null)
				{
					csLogger.msgBox("System '" + name + "' already exists!");
					return;
				}

				try
				{
					// Only the name is checked for duplicates, so the code may repeat one already
					// in use.
					db.pidSystem.Add(new pidSystem { Name = name, Code = code, CompanyID = csAppConfig.CompanyID });
					db.SaveChanges();
				}
				catch (Exception)
				{
					// A failed save is reported and the form stays open for another try.
					csLogger.msgBox("Failed to add system '" + name + "'!");
					return;
				}
			}

			csLogger.msgBox("System '" + name + "' added successfully.");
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
			this.lblName = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lblCode = new System.Windows.Forms.Label();
			this.tbCode = new System.Windows.Forms.TextBox();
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
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(27, 133);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(44, 13);
			this.lblName.TabIndex = 1;
			this.lblName.Text = "Name : ";
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(98, 130);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(244, 20);
			this.tbName.TabIndex = 2;
			// 
			// lblCode
			// 
			this.lblCode.AutoSize = true;
			this.lblCode.Location = new System.Drawing.Point(27, 160);
			this.lblCode.Name = "lblCode";
			this.lblCode.Size = new System.Drawing.Size(41, 13);
			this.lblCode.TabIndex = 3;
			this.lblCode.Text = "Code : ";
			// 
			// tbCode
			// 
			this.tbCode.Location = new System.Drawing.Point(98, 157);
			this.tbCode.Name = "tbCode";
			this.tbCode.Size = new System.Drawing.Size(244, 20);
			this.tbCode.TabIndex = 4;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(267, 191);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 5;
			this.btnAdd.Text = "Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// FormAddSystemToLibrary
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(354, 226);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblProjectName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.lblCode);
			this.Controls.Add(this.tbCode);
			this.Controls.Add(this.btnAdd);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddSystemToLibrary";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add System To Library";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormAddSystemToLibrary_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
