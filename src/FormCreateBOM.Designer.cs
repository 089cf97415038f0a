namespace ObvaDex
{
    partial class FormCreateBOM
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
            this.lblProjectName = new System.Windows.Forms.Label();
            this.btnCopy = new System.Windows.Forms.Button();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.colID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDim = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colConn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMaterial = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBrand = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNotes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnAddtoDoc = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProjectName
            // 
            this.lblProjectName.AutoSize = true;
            this.lblProjectName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProjectName.Location = new System.Drawing.Point(12, 22);
            this.lblProjectName.Name = "lblProjectName";
            this.lblProjectName.Size = new System.Drawing.Size(12, 16);
            this.lblProjectName.TabIndex = 0;
            this.lblProjectName.Text = "-";
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopy.Location = new System.Drawing.Point(1228, 467);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(75, 23);
            this.btnCopy.TabIndex = 2;
            this.btnCopy.Text = "Copy";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // dgv
            // 
            this.dgv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colID,
            this.ColumnName,
            this.ColumnCount,
            this.colDim,
            this.colConn,
            this.colMaterial,
            this.colBrand,
            this.colModel,
            this.colNotes});
            this.dgv.Location = new System.Drawing.Point(12, 91);
            this.dgv.Name = "dgv";
            this.dgv.Size = new System.Drawing.Size(1291, 370);
            this.dgv.TabIndex = 3;
            // 
            // colID
            // 
            this.colID.HeaderText = "ID";
            this.colID.Name = "colID";
            // 
            // ColumnName
            // 
            this.ColumnName.HeaderText = "DESCRIPTION";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.Width = 200;
            // 
            // ColumnCount
            // 
            this.ColumnCount.HeaderText = "QTY";
            this.ColumnCount.Name = "ColumnCount";
            // 
            // colDim
            // 
            this.colDim.HeaderText = "DIMENSION";
            this.colDim.Name = "colDim";
            // 
            // colConn
            // 
            this.colConn.HeaderText = "CONNECTION";
            this.colConn.Name = "colConn";
            this.colConn.Width = 140;
            // 
            // colMaterial
            // 
            this.colMaterial.HeaderText = "MATERIAL";
            this.colMaterial.Name = "colMaterial";
            this.colMaterial.Width = 140;
            // 
            // colBrand
            // 
            this.colBrand.HeaderText = "BRAND";
            this.colBrand.Name = "colBrand";
            this.colBrand.Width = 140;
            // 
            // colModel
            // 
            this.colModel.HeaderText = "MODEL";
            this.colModel.Name = "colModel";
            this.colModel.Width = 160;
            // 
            // colNotes
            // 
            this.colNotes.HeaderText = "NOTES";
            this.colNotes.Name = "colNotes";
            this.colNotes.Width = 160;
            // 
            // btnAddtoDoc
            // 
            this.btnAddtoDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddtoDoc.Location = new System.Drawing.Point(1147, 467);
            this.btnAddtoDoc.Name = "btnAddtoDoc";
            this.btnAddtoDoc.Size = new System.Drawing.Size(75, 23);
            this.btnAddtoDoc.TabIndex = 4;
            this.btnAddtoDoc.Text = "Add to Doc";
            this.btnAddtoDoc.UseVisualStyleBackColor = true;
            this.btnAddtoDoc.Click += new System.EventHandler(this.btnAddtoDoc_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::ObvaDex.Properties.Resources.Valvivel_Software_Logo_20;
            this.pictureBox1.Location = new System.Drawing.Point(1118, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(188, 79);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 32;
            this.pictureBox1.TabStop = false;
            // 
            // FormCreateBOM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1318, 506);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnAddtoDoc);
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.lblProjectName);
            this.MinimumSize = new System.Drawing.Size(1334, 514);
            this.Name = "FormCreateBOM";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bill Of Materials";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.FormCreateBOM_Activated);
            this.Load += new System.EventHandler(this.FormCreateBOM_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblProjectName;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.Button btnAddtoDoc;
        private System.Windows.Forms.DataGridViewTextBoxColumn colID;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDim;
        private System.Windows.Forms.DataGridViewTextBoxColumn colConn;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMaterial;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBrand;
        private System.Windows.Forms.DataGridViewTextBoxColumn colModel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNotes;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
