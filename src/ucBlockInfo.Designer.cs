namespace ObvaDex
{
    partial class ucBlockInfo
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.cbCompNames = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbMaterial = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbConnType = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbBrand = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cbModel = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbNotes = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbDimension = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbSystem = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbScale = new System.Windows.Forms.ComboBox();
            this.btnChangeBlockTypes = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.lblID = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.cbCert = new System.Windows.Forms.ComboBox();
            this.btnBringCache = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // cbCompNames
            // 
            this.cbCompNames.FormattingEnabled = true;
            this.cbCompNames.Location = new System.Drawing.Point(127, 88);
            this.cbCompNames.Name = "cbCompNames";
            this.cbCompNames.Size = new System.Drawing.Size(206, 21);
            this.cbCompNames.TabIndex = 8;
            this.cbCompNames.SelectedIndexChanged += new System.EventHandler(this.cbCompNames_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Component Names : ";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(95, 91);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(10, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "-";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 302);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Material : ";
            // 
            // cbMaterial
            // 
            this.cbMaterial.FormattingEnabled = true;
            this.cbMaterial.Location = new System.Drawing.Point(127, 299);
            this.cbMaterial.Name = "cbMaterial";
            this.cbMaterial.Size = new System.Drawing.Size(206, 21);
            this.cbMaterial.TabIndex = 11;
            this.cbMaterial.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 329);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(97, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "Connection Type : ";
            // 
            // cbConnType
            // 
            this.cbConnType.FormattingEnabled = true;
            this.cbConnType.Location = new System.Drawing.Point(127, 326);
            this.cbConnType.Name = "cbConnType";
            this.cbConnType.Size = new System.Drawing.Size(206, 21);
            this.cbConnType.TabIndex = 13;
            this.cbConnType.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 356);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 13);
            this.label7.TabIndex = 16;
            this.label7.Text = "Brand : ";
            // 
            // cbBrand
            // 
            this.cbBrand.FormattingEnabled = true;
            this.cbBrand.Location = new System.Drawing.Point(127, 353);
            this.cbBrand.Name = "cbBrand";
            this.cbBrand.Size = new System.Drawing.Size(206, 21);
            this.cbBrand.TabIndex = 15;
            this.cbBrand.SelectedIndexChanged += new System.EventHandler(this.cbBrand_SelectedIndexChanged);
            this.cbBrand.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(14, 383);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(45, 13);
            this.label8.TabIndex = 19;
            this.label8.Text = "Model : ";
            // 
            // cbModel
            // 
            this.cbModel.FormattingEnabled = true;
            this.cbModel.Location = new System.Drawing.Point(127, 380);
            this.cbModel.Name = "cbModel";
            this.cbModel.Size = new System.Drawing.Size(206, 21);
            this.cbModel.TabIndex = 18;
            this.cbModel.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(14, 410);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(44, 13);
            this.label9.TabIndex = 21;
            this.label9.Text = "Notes : ";
            // 
            // cbNotes
            // 
            this.cbNotes.FormattingEnabled = true;
            this.cbNotes.Location = new System.Drawing.Point(127, 407);
            this.cbNotes.Name = "cbNotes";
            this.cbNotes.Size = new System.Drawing.Size(206, 21);
            this.cbNotes.TabIndex = 20;
            this.cbNotes.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 275);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 25;
            this.label1.Text = "Dimension : ";
            // 
            // cbDimension
            // 
            this.cbDimension.FormattingEnabled = true;
            this.cbDimension.Location = new System.Drawing.Point(127, 272);
            this.cbDimension.Name = "cbDimension";
            this.cbDimension.Size = new System.Drawing.Size(206, 21);
            this.cbDimension.TabIndex = 24;
            this.cbDimension.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 248);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 13);
            this.label3.TabIndex = 23;
            this.label3.Text = "System : ";
            // 
            // cbSystem
            // 
            this.cbSystem.FormattingEnabled = true;
            this.cbSystem.Location = new System.Drawing.Point(127, 245);
            this.cbSystem.Name = "cbSystem";
            this.cbSystem.Size = new System.Drawing.Size(206, 21);
            this.cbSystem.TabIndex = 22;
            this.cbSystem.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 221);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(43, 13);
            this.label10.TabIndex = 27;
            this.label10.Text = "Scale : ";
            // 
            // cbScale
            // 
            this.cbScale.FormattingEnabled = true;
            this.cbScale.Location = new System.Drawing.Point(127, 218);
            this.cbScale.Name = "cbScale";
            this.cbScale.Size = new System.Drawing.Size(206, 21);
            this.cbScale.TabIndex = 26;
            this.cbScale.TextChanged += new System.EventHandler(this.btnApply_Click);
            // 
            // btnChangeBlockTypes
            // 
            this.btnChangeBlockTypes.Location = new System.Drawing.Point(199, 115);
            this.btnChangeBlockTypes.Name = "btnChangeBlockTypes";
            this.btnChangeBlockTypes.Size = new System.Drawing.Size(134, 23);
            this.btnChangeBlockTypes.TabIndex = 28;
            this.btnChangeBlockTypes.Text = "Change Block Type";
            this.btnChangeBlockTypes.UseVisualStyleBackColor = true;
            this.btnChangeBlockTypes.Click += new System.EventHandler(this.btnChangeBlockTypes_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(14, 184);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(27, 13);
            this.label11.TabIndex = 29;
            this.label11.Text = "ID : ";
            // 
            // lblID
            // 
            this.lblID.AutoSize = true;
            this.lblID.Location = new System.Drawing.Point(134, 184);
            this.lblID.Name = "lblID";
            this.lblID.Size = new System.Drawing.Size(10, 13);
            this.lblID.TabIndex = 30;
            this.lblID.Text = "-";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(14, 437);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(71, 13);
            this.label12.TabIndex = 32;
            this.label12.Text = "Certification : ";
            // 
            // cbCert
            // 
            this.cbCert.FormattingEnabled = true;
            this.cbCert.Location = new System.Drawing.Point(127, 434);
            this.cbCert.Name = "cbCert";
            this.cbCert.Size = new System.Drawing.Size(206, 21);
            this.cbCert.TabIndex = 31;
            this.cbCert.TextChanged += new System.EventHandler(this.btnApply_Click);
            this.cbCert.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbCert_KeyPress);
            // 
            // btnBringCache
            // 
            this.btnBringCache.Location = new System.Drawing.Point(224, 461);
            this.btnBringCache.Name = "btnBringCache";
            this.btnBringCache.Size = new System.Drawing.Size(109, 23);
            this.btnBringCache.TabIndex = 33;
            this.btnBringCache.Text = "Bring From Cache";
            this.btnBringCache.UseVisualStyleBackColor = true;
            this.btnBringCache.Click += new System.EventHandler(this.btnBringCache_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ObvaDex.Properties.Resources.Valvivel_Software_Logo_20;
            this.pictureBox1.Location = new System.Drawing.Point(78, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(188, 79);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 34;
            this.pictureBox1.TabStop = false;
            // 
            // ucBlockInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnBringCache);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.cbCert);
            this.Controls.Add(this.lblID);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.btnChangeBlockTypes);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.cbScale);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbDimension);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbSystem);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbNotes);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cbModel);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbBrand);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbConnType);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbMaterial);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbCompNames);
            this.Name = "ucBlockInfo";
            this.Size = new System.Drawing.Size(336, 566);
            this.Load += new System.EventHandler(this.ucBlockInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbCompNames;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbMaterial;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbConnType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbBrand;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cbModel;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbNotes;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbDimension;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbSystem;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbScale;
        private System.Windows.Forms.Button btnChangeBlockTypes;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label lblID;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cbCert;
        private System.Windows.Forms.Button btnBringCache;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
