/*
 * Lists the projects whose CompanyID equals the configured company, sorted by name. Select writes
 * the chosen id and name into the user settings, saves them, logs the change and closes the form.
 */
#region using
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
#endregion

namespace ObvaDex
{
	/// <summary>
	/// Chooses the current project among this company's projects (npidSelectProject). The choice
	/// is kept in the settings projectId and projectName.
	/// </summary>
	public class FormSelectProject : Form
	{
		#region Datas
		private Label lblProjectName;
		private PictureBox pictureBox1;
		private Label lblProject;
		private ComboBox cbProject;
		private Button btnSelect;

		private IContainer components = null;
		#endregion

		#region Constructor
		public FormSelectProject()
		{
			InitializeComponent();

			Icon = Properties.Resources.ico_PID;
		}
		#endregion

		#region Main Method
		private void FormSelectProject_Load(object sender, EventArgs e)
		{
			lblProjectName.Text = Properties.Settings.Default.projectName;

			using (pnidEntities ctx = new pnidEntities())
			{
				cbProject.DisplayMember = "Name";
				cbProject.ValueMember = "ID";
				cbProject.DataSource = ctx.pidProject.Where(r => r.CompanyID == csAppConfig.CompanyID).OrderBy(r => r.Name).ToList();
			}

			// The current project, if it is in the list, is preselected.
			for (int i = 0; i < cbProject.Items.Count; i++)
			{
				// With no match the combo box keeps the selection it got from binding, which for a
				// non-empty list is the first item, so Select would then pick the alphabetically
				// first project.
				if ((cbProject.Items[i] as pidProject).ID == Properties.Settings.Default.projectId)
				{
					cbProject.SelectedIndex = i;
					break;
				}
			}
		}

		private void btnSelect_Click(object sender, EventArgs e)
		{
			var project = cbProject.SelectedItem as pidProject;
			// This is null when the company has no projects.
			if (project == null)
			{
				csLogger.msgBox("Please select a project!");
				return;
			}

			Properties.Settings.Default.projectId = project.ID;
			Properties.Settings.Default.projectName = project.Name;
			// Saving makes the choice outlast the session; the other forms read projectName from
			// these settings in their Load handlers.
			Properties.Settings.Default.Save();

			csLogger.log("Current project: " + project.Name);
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
			this.lblProject = new System.Windows.Forms.Label();
			this.cbProject = new System.Windows.Forms.ComboBox();
			this.btnSelect = new System.Windows.Forms.Button();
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
			// lblProject
			// 
			this.lblProject.AutoSize = true;
			this.lblProject.Location = new System.Drawing.Point(27, 133);
			this.lblProject.Name = "lblProject";
			this.lblProject.Size = new System.Drawing.Size(49, 13);
			this.lblProject.TabIndex = 1;
			this.lblProject.Text = "Project : ";
			// 
			// cbProject
			// 
			this.cbProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProject.FormattingEnabled = true;
			this.cbProject.Location = new System.Drawing.Point(98, 130);
			this.cbProject.Name = "cbProject";
			this.cbProject.Size = new System.Drawing.Size(244, 21);
			this.cbProject.TabIndex = 2;
			// 
			// btnSelect
			// 
			this.btnSelect.Location = new System.Drawing.Point(267, 164);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(75, 23);
			this.btnSelect.TabIndex = 3;
			this.btnSelect.Text = "Select";
			this.btnSelect.UseVisualStyleBackColor = true;
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// FormSelectProject
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(354, 199);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblProjectName);
			this.Controls.Add(this.lblProject);
			this.Controls.Add(this.cbProject);
			this.Controls.Add(this.btnSelect);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSelectProject";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select Project";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormSelectProject_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
