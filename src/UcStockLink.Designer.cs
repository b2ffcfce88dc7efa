namespace CheckStock {
	partial class UcStockLink {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.llName = new System.Windows.Forms.LinkLabel();
			this.tbMemo = new System.Windows.Forms.TextBox();
			this.btnStandard = new System.Windows.Forms.Button();
			this.cbCheck1 = new System.Windows.Forms.CheckBox();
			this.btnDirect = new System.Windows.Forms.Button();
			this.tbPrice = new System.Windows.Forms.TextBox();
			this.lblDiff = new System.Windows.Forms.Label();
			this.btnSelection = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// llName
			// 
			this.llName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.llName.AutoSize = true;
			this.llName.Location = new System.Drawing.Point(22, 4);
			this.llName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.llName.Name = "llName";
			this.llName.Size = new System.Drawing.Size(56, 12);
			this.llName.TabIndex = 0;
			this.llName.TabStop = true;
			this.llName.Text = "linkLabel1";
			this.llName.MouseLeave += new System.EventHandler(this.llName_MouseLeave);
			this.llName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llName_LinkClicked);
			this.llName.MouseEnter += new System.EventHandler(this.llName_MouseEnter);
			// 
			// tbMemo
			// 
			this.tbMemo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbMemo.Location = new System.Drawing.Point(63, 20);
			this.tbMemo.Margin = new System.Windows.Forms.Padding(2);
			this.tbMemo.Name = "tbMemo";
			this.tbMemo.Size = new System.Drawing.Size(180, 19);
			this.tbMemo.TabIndex = 1;
			this.tbMemo.TextChanged += new System.EventHandler(this.tbMemo_TextChanged);
			// 
			// btnStandard
			// 
			this.btnStandard.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btnStandard.Location = new System.Drawing.Point(2, 0);
			this.btnStandard.Name = "btnStandard";
			this.btnStandard.Size = new System.Drawing.Size(19, 20);
			this.btnStandard.TabIndex = 2;
			this.btnStandard.Text = "比";
			this.btnStandard.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnStandard.UseVisualStyleBackColor = true;
			this.btnStandard.Click += new System.EventHandler(this.btnStandard_Click);
			// 
			// cbCheck1
			// 
			this.cbCheck1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbCheck1.AutoSize = true;
			this.cbCheck1.Font = new System.Drawing.Font("MS UI Gothic", 2.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cbCheck1.Location = new System.Drawing.Point(245, 4);
			this.cbCheck1.Name = "cbCheck1";
			this.cbCheck1.Size = new System.Drawing.Size(22, 14);
			this.cbCheck1.TabIndex = 3;
			this.cbCheck1.Text = " ";
			this.cbCheck1.UseVisualStyleBackColor = true;
			this.cbCheck1.CheckedChanged += new System.EventHandler(this.cbCheck1_CheckedChanged);
			// 
			// btnDirect
			// 
			this.btnDirect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDirect.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btnDirect.Location = new System.Drawing.Point(270, 2);
			this.btnDirect.Name = "btnDirect";
			this.btnDirect.Size = new System.Drawing.Size(19, 19);
			this.btnDirect.TabIndex = 4;
			this.btnDirect.Text = "買";
			this.btnDirect.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnDirect.UseVisualStyleBackColor = true;
			this.btnDirect.Click += new System.EventHandler(this.btnDirect_Click);
			// 
			// tbPrice
			// 
			this.tbPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbPrice.Location = new System.Drawing.Point(291, 2);
			this.tbPrice.Margin = new System.Windows.Forms.Padding(2);
			this.tbPrice.Name = "tbPrice";
			this.tbPrice.Size = new System.Drawing.Size(45, 19);
			this.tbPrice.TabIndex = 5;
			this.tbPrice.TextChanged += new System.EventHandler(this.tbPrice_TextChanged);
			// 
			// lblDiff
			// 
			this.lblDiff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDiff.AutoSize = true;
			this.lblDiff.Location = new System.Drawing.Point(248, 24);
			this.lblDiff.Name = "lblDiff";
			this.lblDiff.Size = new System.Drawing.Size(35, 12);
			this.lblDiff.TabIndex = 6;
			this.lblDiff.Text = "label1";
			// 
			// btnSelection
			// 
			this.btnSelection.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btnSelection.Location = new System.Drawing.Point(2, 20);
			this.btnSelection.Name = "btnSelection";
			this.btnSelection.Size = new System.Drawing.Size(60, 19);
			this.btnSelection.TabIndex = 7;
			this.btnSelection.UseVisualStyleBackColor = true;
			this.btnSelection.Click += new System.EventHandler(this.btnSelection_Click);
			// 
			// UcStockLink
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnSelection);
			this.Controls.Add(this.tbMemo);
			this.Controls.Add(this.lblDiff);
			this.Controls.Add(this.btnDirect);
			this.Controls.Add(this.tbPrice);
			this.Controls.Add(this.cbCheck1);
			this.Controls.Add(this.btnStandard);
			this.Controls.Add(this.llName);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "UcStockLink";
			this.Size = new System.Drawing.Size(340, 41);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public System.Windows.Forms.LinkLabel llName;
		public System.Windows.Forms.TextBox tbMemo;
		public System.Windows.Forms.CheckBox cbCheck1;
		public System.Windows.Forms.Button btnStandard;
		private System.Windows.Forms.TextBox tbPrice;
		public System.Windows.Forms.Button btnDirect;
		public System.Windows.Forms.Button btnSelection;
		public System.Windows.Forms.Label lblDiff;
	}
}
