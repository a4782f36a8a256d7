namespace Cloud_Drive_Migrator
{
    partial class frmAddSourceDrive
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ImageComboBox.ImageComboBoxItem imageComboBoxItem1 = new ImageComboBox.ImageComboBoxItem();
            ImageComboBox.ImageComboBoxItem imageComboBoxItem2 = new ImageComboBox.ImageComboBoxItem();
            ImageComboBox.ImageComboBoxItem imageComboBoxItem3 = new ImageComboBox.ImageComboBoxItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddSourceDrive));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.selectDriveComboBox = new ImageComboBox.ImageComboBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.driveIdTextBox = new System.Windows.Forms.TextBox();
            this.loginButton = new System.Windows.Forms.Button();
            this.adminOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.addButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.adminOptionHelpButton = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.selectAllCheckBox = new System.Windows.Forms.CheckBox();
            this.userAccountsListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.userAccountsPanel = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            this.userAccountsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Open Sans Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(24, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select Drive";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Open Sans Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(24, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 18);
            this.label2.TabIndex = 1;
            this.label2.Text = "Drive ID";
            // 
            // selectDriveComboBox
            // 
            this.selectDriveComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.selectDriveComboBox.ImageList = this.imageList1;
            this.selectDriveComboBox.Indent = 0;
            this.selectDriveComboBox.ItemHeight = 20;
            imageComboBoxItem1.Font = null;
            imageComboBoxItem1.Image = "1";
            imageComboBoxItem1.ImageIndex = 1;
            imageComboBoxItem1.IndentLevel = 0;
            imageComboBoxItem1.Item = null;
            imageComboBoxItem1.Text = "GDrive";
            imageComboBoxItem2.Font = null;
            imageComboBoxItem2.Image = "0";
            imageComboBoxItem2.ImageIndex = 0;
            imageComboBoxItem2.IndentLevel = 0;
            imageComboBoxItem2.Item = null;
            imageComboBoxItem2.Text = "DropBox";
            imageComboBoxItem3.Font = null;
            imageComboBoxItem3.Image = "2";
            imageComboBoxItem3.ImageIndex = 2;
            imageComboBoxItem3.IndentLevel = 0;
            imageComboBoxItem3.Item = null;
            imageComboBoxItem3.Text = "OneDrive";
            this.selectDriveComboBox.Items.AddRange(new ImageComboBox.ImageComboBoxItem[] {
            imageComboBoxItem1,
            imageComboBoxItem2,
            imageComboBoxItem3});
            this.selectDriveComboBox.Location = new System.Drawing.Point(110, 22);
            this.selectDriveComboBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.selectDriveComboBox.Name = "selectDriveComboBox";
            this.selectDriveComboBox.Size = new System.Drawing.Size(244, 26);
            this.selectDriveComboBox.TabIndex = 2;
            this.selectDriveComboBox.Text = "Select any option";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "dropbox_cb.png");
            this.imageList1.Images.SetKeyName(1, "gdrive_cb.png");
            this.imageList1.Images.SetKeyName(2, "onedrive_cb.png");
            // 
            // driveIdTextBox
            // 
            this.driveIdTextBox.Location = new System.Drawing.Point(110, 51);
            this.driveIdTextBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.driveIdTextBox.Name = "driveIdTextBox";
            this.driveIdTextBox.Size = new System.Drawing.Size(244, 25);
            this.driveIdTextBox.TabIndex = 3;
            // 
            // loginButton
            // 
            this.loginButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(148)))), ((int)(((byte)(0)))));
            this.loginButton.FlatAppearance.BorderSize = 0;
            this.loginButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.loginButton.Font = new System.Drawing.Font("Open Sans Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loginButton.ForeColor = System.Drawing.Color.White;
            this.loginButton.Location = new System.Drawing.Point(395, 31);
            this.loginButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new System.Drawing.Size(87, 36);
            this.loginButton.TabIndex = 4;
            this.loginButton.Text = "Login";
            this.loginButton.UseVisualStyleBackColor = false;
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // adminOptionCheckBox
            // 
            this.adminOptionCheckBox.AutoSize = true;
            this.adminOptionCheckBox.Font = new System.Drawing.Font("Open Sans Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.adminOptionCheckBox.Location = new System.Drawing.Point(131, 80);
            this.adminOptionCheckBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.adminOptionCheckBox.Name = "adminOptionCheckBox";
            this.adminOptionCheckBox.Size = new System.Drawing.Size(107, 21);
            this.adminOptionCheckBox.TabIndex = 5;
            this.adminOptionCheckBox.Text = "Administrator";
            this.adminOptionCheckBox.UseVisualStyleBackColor = true;
            this.adminOptionCheckBox.CheckedChanged += new System.EventHandler(this.adminOptionCheckBox_CheckedChanged);
            // 
            // addButton
            // 
            this.addButton.BackColor = System.Drawing.Color.White;
            this.addButton.Enabled = false;
            this.addButton.FlatAppearance.BorderSize = 0;
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(280, 9);
            this.addButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(87, 32);
            this.addButton.TabIndex = 8;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = false;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.White;
            this.cancelButton.FlatAppearance.BorderSize = 0;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(413, 9);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(87, 32);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // adminOptionHelpButton
            // 
            this.adminOptionHelpButton.FlatAppearance.BorderSize = 0;
            this.adminOptionHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.adminOptionHelpButton.ForeColor = System.Drawing.Color.Blue;
            this.adminOptionHelpButton.Location = new System.Drawing.Point(249, 77);
            this.adminOptionHelpButton.Name = "adminOptionHelpButton";
            this.adminOptionHelpButton.Size = new System.Drawing.Size(30, 25);
            this.adminOptionHelpButton.TabIndex = 11;
            this.adminOptionHelpButton.Text = "[?]";
            this.adminOptionHelpButton.UseVisualStyleBackColor = true;
            this.adminOptionHelpButton.Click += new System.EventHandler(this.adminOptionHelpButton_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(55)))), ((int)(((byte)(80)))));
            this.panel2.Controls.Add(this.addButton);
            this.panel2.Controls.Add(this.cancelButton);
            this.panel2.Location = new System.Drawing.Point(0, 300);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(521, 51);
            this.panel2.TabIndex = 13;
            // 
            // selectAllCheckBox
            // 
            this.selectAllCheckBox.AutoSize = true;
            this.selectAllCheckBox.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectAllCheckBox.Location = new System.Drawing.Point(15, 4);
            this.selectAllCheckBox.Name = "selectAllCheckBox";
            this.selectAllCheckBox.Size = new System.Drawing.Size(78, 21);
            this.selectAllCheckBox.TabIndex = 14;
            this.selectAllCheckBox.Text = "Select All";
            this.selectAllCheckBox.UseVisualStyleBackColor = true;
            this.selectAllCheckBox.CheckedChanged += new System.EventHandler(this.selectAllCheckBox_CheckedChanged);
            // 
            // userAccountsListView
            // 
            this.userAccountsListView.CheckBoxes = true;
            this.userAccountsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.userAccountsListView.GridLines = true;
            this.userAccountsListView.Location = new System.Drawing.Point(15, 30);
            this.userAccountsListView.Name = "userAccountsListView";
            this.userAccountsListView.Size = new System.Drawing.Size(473, 155);
            this.userAccountsListView.TabIndex = 15;
            this.userAccountsListView.UseCompatibleStateImageBehavior = false;
            this.userAccountsListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "User Accounts";
            this.columnHeader1.Width = 470;
            // 
            // userAccountsPanel
            // 
            this.userAccountsPanel.Controls.Add(this.selectAllCheckBox);
            this.userAccountsPanel.Controls.Add(this.userAccountsListView);
            this.userAccountsPanel.Enabled = false;
            this.userAccountsPanel.Location = new System.Drawing.Point(12, 104);
            this.userAccountsPanel.Name = "userAccountsPanel";
            this.userAccountsPanel.Size = new System.Drawing.Size(497, 190);
            this.userAccountsPanel.TabIndex = 16;
            // 
            // frmAddSourceDrive
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(521, 351);
            this.Controls.Add(this.userAccountsPanel);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.adminOptionHelpButton);
            this.Controls.Add(this.adminOptionCheckBox);
            this.Controls.Add(this.loginButton);
            this.Controls.Add(this.driveIdTextBox);
            this.Controls.Add(this.selectDriveComboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Open Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximumSize = new System.Drawing.Size(537, 390);
            this.MinimumSize = new System.Drawing.Size(537, 390);
            this.Name = "frmAddSourceDrive";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmAddDrive_Load);
            this.panel2.ResumeLayout(false);
            this.userAccountsPanel.ResumeLayout(false);
            this.userAccountsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private ImageComboBox.ImageComboBox selectDriveComboBox;
        private System.Windows.Forms.TextBox driveIdTextBox;
        private System.Windows.Forms.Button loginButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button adminOptionHelpButton;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.CheckBox selectAllCheckBox;
        private System.Windows.Forms.ListView userAccountsListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Panel userAccountsPanel;
        public System.Windows.Forms.CheckBox adminOptionCheckBox;
    }
}
