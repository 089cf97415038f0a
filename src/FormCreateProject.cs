/*
 * Lets the user type a project name and stores it as a new pidProject row under the configured
 * company id. Load shows the current project name from the settings. Create trims the name and
 * rejects an empty one, then saves it in a fresh entity context. It reports the outcome by message
 * box and closes the form only after a successful save.
 */
#region using
using System;
using System.ComponentModel;
using System.Windows.Forms;
#endregion

namespace ObvaDex
{
	/// <summary>
	/// Adds a project for this company (npidCreateProject).
	/// </summary>
	public class FormCreateProject : Form
	{
		#region Datas
		private Label lblProjectName;
		private PictureBox pictureBox1;
		private Label lblName;
		private TextBox tbName;
		private Button btnCreate;

		private IContainer components = null;
		#endregion

		#region Constructor
		public FormCreateProject()
		{
			InitializeComponent();

			Icon = Properties.Resources.ico_PID;
		}
		#endregion

		#region Main Method
		private void FormCreateProject_Load(object sender, EventArgs e)
		{
			lblProjectName.Text = Properties.Settings.Default.projectName;
		}

		private void btnCreate_Click(object sender, EventArgs e)
		{
			var name = tbName.Text.Trim();
			// A name made only of spaces trims to empty and is refused as well.
			if (name == "")
			{
				csLogger.msgBox("Please enter a project name!");
				return;
			}

			try
			{
				using (pnidEntities ctx = new pnidEntities())
				{
					ctx.pidProject.Add(new pidProject { Name = name, CompanyID = csAppConfig.CompanyID });
					ctx.SaveChanges();
				}
			}
			catch (Exception)
			{
				// Any exception from the add or the save lands here, and the form stays open so
				// the user can correct the name and retry.
				csLogger.msgBox("Failed to create the project!");
				return;
			}

			csLogger.msgBox("Project '" + name + "' created successfully.");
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
			this.lblName = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.btnCreate = new System.Windows.Forms.Button();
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
			this.pictureBox1.TabIndex = 4;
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
			// btnCreate
			// 
			this.btnCreate.Location = new System.Drawing.Point(267, 164);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(75, 23);
			this.btnCreate.TabIndex = 3;
			this.btnCreate.Text = "Create";
			this.btnCreate.UseVisualStyleBackColor = true;
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// FormCreateProject
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(354, 199);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblProjectName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.btnCreate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCreateProject";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Create Project";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormCreateProject_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
