/*
 * A fixed-size dialog that shows the saved project name and the brand records returned by
 * repoBrand. Add and Delete each call the repository, report the result through csLogger, then
 * reload the whole list. The list therefore mirrors the database after each attempted change,
 * whether or not it worked.
 */
#region using
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObvaDex.DataAccessLayer;
using ObvaDex.Logic.Objects;
#endregion

namespace ObvaDex.View.Forms
{
	/// <summary>
	/// Library settings (npidSettings): the brands offered to this company, added and deleted
	/// through repoBrand.
	/// </summary>
	public class FormSettings : Form
	{
		#region Datas
		private Label lblProjectName;
		private PictureBox pictureBox1;
		private Label lblBrands;
		private ListBox lbBrands;
		private TextBox tbBrand;
		private Button btnAddBrand;
		private Button btnDeleteBrand;

		private IContainer components = null;
		#endregion

		#region Constructor
		public FormSettings()
		{
			InitializeComponent();

			Icon = Properties.Resources.ico_PID;
		}
		#endregion

		#region Main Method
		private void FormSettings_Load(object sender, EventArgs e)
		{
			lblProjectName.Text = Properties.Settings.Default.projectName;

			loadBrands();
		}

		/// <summary>
		/// Fills the list with the brands visible to this company. The items are the pidBrand
		/// records, so their IDs stay at hand for Delete; the list shows their names.
		/// </summary>
		void loadBrands()
		{
			lbBrands.Items.Clear();
			lbBrands.Items.AddRange(repoBrand.GetRecords().ToArray());
		}

		private void btnAddBrand_Click(object sender, EventArgs e)
		{
			// Surrounding spaces are dropped, so a name made only of spaces counts as empty, and "
			// Foo " is stored as "Foo".
			var name = tbBrand.Text.Trim();
			if (name == "")
			{
				csLogger.msgBox("Please enter a brand name!");
				return;
			}

			// The text box is cleared only on Successful, so after AlreadyExist or any other
			// result the typed name stays and can be edited and retried.
			switch (repoBrand.Create(name))
			{
				case csEnums.DatabaseRecordCreateResult.Successful:
					csLogger.log("Brand '" + name + "' added.");
					tbBrand.Text = "";
					break;
				case csEnums.DatabaseRecordCreateResult.AlreadyExist:
					csLogger.msgBox("Brand '" + name + "' already exists!");
					break;
				default:
					csLogger.msgBox("Failed to add brand '" + name + "'!");
					break;
			}

			// The list is reloaded after every outcome, not only after success, so it matches
			// whatever the database now holds.
			loadBrands();
		}

		private void btnDeleteBrand_Click(object sender, EventArgs e)
		{
			// The items are pidBrand records (see loadBrands), so their IDs come straight from the
			// selection; MultiExtended lets several be picked at once.
			var ids = lbBrands.SelectedItems.Cast<pidBrand>().Select(r => r.ID).ToList();
			if (ids.Count == 0)
			{
				csLogger.msgBox("Please select the brand(s) to delete!");
				return;
			}

			// All selected IDs go in one call; any result other than Successful gives a single
			// failure message for the whole set.
			if (repoBrand.Delete(ids) == csEnums.DatabaseRecordDeleteResult.Successful)
				csLogger.log(ids.Count + " brand(s) deleted.");
			else
				csLogger.msgBox("Failed to delete the selected brand(s)!");

			loadBrands();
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
			this.lblBrands = new System.Windows.Forms.Label();
			this.lbBrands = new System.Windows.Forms.ListBox();
			this.tbBrand = new System.Windows.Forms.TextBox();
			this.btnAddBrand = new System.Windows.Forms.Button();
			this.btnDeleteBrand = new System.Windows.Forms.Button();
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
			// lblBrands
			// 
			this.lblBrands.AutoSize = true;
			this.lblBrands.Location = new System.Drawing.Point(27, 133);
			this.lblBrands.Name = "lblBrands";
			this.lblBrands.Size = new System.Drawing.Size(49, 13);
			this.lblBrands.TabIndex = 1;
			this.lblBrands.Text = "Brands : ";
			// 
			// lbBrands
			// 
			this.lbBrands.DisplayMember = "Name";
			this.lbBrands.FormattingEnabled = true;
			this.lbBrands.Location = new System.Drawing.Point(30, 152);
			this.lbBrands.Name = "lbBrands";
			this.lbBrands.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbBrands.Size = new System.Drawing.Size(312, 264);
			this.lbBrands.TabIndex = 2;
			// 
			// tbBrand
			// 
			this.tbBrand.Location = new System.Drawing.Point(30, 426);
			this.tbBrand.Name = "tbBrand";
			this.tbBrand.Size = new System.Drawing.Size(231, 20);
			this.tbBrand.TabIndex = 3;
			// 
			// btnAddBrand
			// 
			this.btnAddBrand.Location = new System.Drawing.Point(267, 424);
			this.btnAddBrand.Name = "btnAddBrand";
			this.btnAddBrand.Size = new System.Drawing.Size(75, 23);
			this.btnAddBrand.TabIndex = 4;
			this.btnAddBrand.Text = "Add";
			this.btnAddBrand.UseVisualStyleBackColor = true;
			this.btnAddBrand.Click += new System.EventHandler(this.btnAddBrand_Click);
			// 
			// btnDeleteBrand
			// 
			this.btnDeleteBrand.Location = new System.Drawing.Point(267, 456);
			this.btnDeleteBrand.Name = "btnDeleteBrand";
			this.btnDeleteBrand.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteBrand.TabIndex = 5;
			this.btnDeleteBrand.Text = "Delete";
			this.btnDeleteBrand.UseVisualStyleBackColor = true;
			this.btnDeleteBrand.Click += new System.EventHandler(this.btnDeleteBrand_Click);
			// 
			// FormSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(354, 491);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblProjectName);
			this.Controls.Add(this.lblBrands);
			this.Controls.Add(this.lbBrands);
			this.Controls.Add(this.tbBrand);
			this.Controls.Add(this.btnAddBrand);
			this.Controls.Add(this.btnDeleteBrand);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Settings";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormSettings_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
