namespace Cloud_Drive_Migrator
{
    partial class frmMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.panel1 = new System.Windows.Forms.Panel();
            this.addSourceDriveButton = new System.Windows.Forms.Button();
            this.addDestinationDriveButton = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.sourceDrivesTreeView = new System.Windows.Forms.TreeView();
            this.exportDataGridView = new System.Windows.Forms.DataGridView();
            this.sourceDriveColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.destinationDriveColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.documentCountColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.durationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.filtersGroupBox = new System.Windows.Forms.GroupBox();
            this.dateFilterCheckBox = new System.Windows.Forms.CheckBox();
            this.fromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.toLabel = new System.Windows.Forms.Label();
            this.toDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.fileTypesFilterCheckBox = new System.Windows.Forms.CheckBox();
            this.fileTypesTextBox = new System.Windows.Forms.TextBox();
            this.migrationProgressBar = new System.Windows.Forms.ProgressBar();
            this.progressLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.migrateButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.migrationBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.exportDataGridView)).BeginInit();
            this.filtersGroupBox.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(55)))), ((int)(((byte)(80)))));
            this.panel1.Controls.Add(this.addSourceDriveButton);
            this.panel1.Controls.Add(this.addDestinationDriveButton);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(900, 51);
            this.panel1.TabIndex = 0;
            // 
            // addSourceDriveButton
            // 
            this.addSourceDriveButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(148)))), ((int)(((byte)(0)))));
            this.addSourceDriveButton.FlatAppearance.BorderSize = 0;
            this.addSourceDriveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addSourceDriveButton.Font = new System.Drawing.Font("Open Sans Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addSourceDriveButton.ForeColor = System.Drawing.Color.White;
            this.addSourceDriveButton.Location = new System.Drawing.Point(12, 9);
            this.addSourceDriveButton.Name = "addSourceDriveButton";
            this.addSourceDriveButton.Size = new System.Drawing.Size(160, 32);
            this.addSourceDriveButton.TabIndex = 0;
            this.addSourceDriveButton.Text = "Add Source Drive";
            this.addSourceDriveButton.UseVisualStyleBackColor = false;
            this.addSourceDriveButton.Click += new System.EventHandler(this.addSourceDriveButton_Click);
            // 
            // addDestinationDriveButton
            // 
            this.addDestinationDriveButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(148)))), ((int)(((byte)(0)))));
            this.addDestinationDriveButton.FlatAppearance.BorderSize = 0;
            this.addDestinationDriveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addDestinationDriveButton.Font = new System.Drawing.Font("Open Sans Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addDestinationDriveButton.ForeColor = System.Drawing.Color.White;
            this.addDestinationDriveButton.Location = new System.Drawing.Point(184, 9);
            this.addDestinationDriveButton.Name = "addDestinationDriveButton";
            this.addDestinationDriveButton.Size = new System.Drawing.Size(190, 32);
            this.addDestinationDriveButton.TabIndex = 1;
            this.addDestinationDriveButton.Text = "Add Destination Drive";
            this.addDestinationDriveButton.UseVisualStyleBackColor = false;
            this.addDestinationDriveButton.Click += new System.EventHandler(this.addDestinationDriveButton_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "folder.png");
            this.imageList1.Images.SetKeyName(1, "file.png");
            this.imageList1.Images.SetKeyName(2, "drives.png");
            this.imageList1.Images.SetKeyName(3, "gdrive.png");
            this.imageList1.Images.SetKeyName(4, "onedrive.png");
            this.imageList1.Images.SetKeyName(5, "dropbox.png");
            // 
            // sourceDrivesTreeView
            // 
            this.sourceDrivesTreeView.CheckBoxes = true;
            this.sourceDrivesTreeView.ImageIndex = 0;
            this.sourceDrivesTreeView.ImageList = this.imageList1;
            this.sourceDrivesTreeView.Location = new System.Drawing.Point(12, 63);
            this.sourceDrivesTreeView.Name = "sourceDrivesTreeView";
            this.sourceDrivesTreeView.SelectedImageIndex = 0;
            this.sourceDrivesTreeView.Size = new System.Drawing.Size(330, 420);
            this.sourceDrivesTreeView.TabIndex = 2;
            this.sourceDrivesTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.sourceDrivesTreeView_AfterCheck);
            // 
            // exportDataGridView
            // 
            this.exportDataGridView.AllowUserToAddRows = false;
            this.exportDataGridView.AllowUserToDeleteRows = false;
            this.exportDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.exportDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.sourceDriveColumn,
            this.destinationDriveColumn,
            this.documentCountColumn,
            this.durationColumn});
            this.exportDataGridView.Location = new System.Drawing.Point(354, 63);
            this.exportDataGridView.Name = "exportDataGridView";
            this.exportDataGridView.RowHeadersVisible = false;
            this.exportDataGridView.Size = new System.Drawing.Size(534, 300);
            this.exportDataGridView.TabIndex = 3;
            // 
            // sourceDriveColumn
            // 
            this.sourceDriveColumn.HeaderText = "Source Drive";
            this.sourceDriveColumn.Name = "sourceDriveColumn";
            this.sourceDriveColumn.ReadOnly = true;
            this.sourceDriveColumn.Width = 170;
            // 
            // destinationDriveColumn
            // 
            this.destinationDriveColumn.HeaderText = "Destination Drive";
            this.destinationDriveColumn.Name = "destinationDriveColumn";
            this.destinationDriveColumn.Width = 170;
            // 
            // documentCountColumn
            // 
            this.documentCountColumn.HeaderText = "Documents";
            this.documentCountColumn.Name = "documentCountColumn";
            this.documentCountColumn.ReadOnly = true;
            this.documentCountColumn.Width = 90;
            // 
            // durationColumn
            // 
            this.durationColumn.HeaderText = "Duration";
            this.durationColumn.Name = "durationColumn";
            this.durationColumn.ReadOnly = true;
            this.durationColumn.Width = 90;
            // 
            // filtersGroupBox
            // 
            this.filtersGroupBox.Controls.Add(this.dateFilterCheckBox);
            this.filtersGroupBox.Controls.Add(this.fromDateTimePicker);
            this.filtersGroupBox.Controls.Add(this.toLabel);
            this.filtersGroupBox.Controls.Add(this.toDateTimePicker);
            this.filtersGroupBox.Controls.Add(this.fileTypesFilterCheckBox);
            this.filtersGroupBox.Controls.Add(this.fileTypesTextBox);
            this.filtersGroupBox.Location = new System.Drawing.Point(354, 369);
            this.filtersGroupBox.Name = "filtersGroupBox";
            this.filtersGroupBox.Size = new System.Drawing.Size(534, 84);
            this.filtersGroupBox.TabIndex = 4;
            this.filtersGroupBox.TabStop = false;
            this.filtersGroupBox.Text = "Filters";
            // 
            // dateFilterCheckBox
            // 
            this.dateFilterCheckBox.AutoSize = true;
            this.dateFilterCheckBox.Location = new System.Drawing.Point(10, 22);
            this.dateFilterCheckBox.Name = "dateFilterCheckBox";
            this.dateFilterCheckBox.Size = new System.Drawing.Size(120, 21);
            this.dateFilterCheckBox.TabIndex = 0;
            this.dateFilterCheckBox.Text = "Created from";
            this.dateFilterCheckBox.UseVisualStyleBackColor = true;
            // 
            // fromDateTimePicker
            // 
            this.fromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.fromDateTimePicker.Location = new System.Drawing.Point(150, 20);
            this.fromDateTimePicker.Name = "fromDateTimePicker";
            this.fromDateTimePicker.Size = new System.Drawing.Size(130, 25);
            this.fromDateTimePicker.TabIndex = 1;
            // 
            // toLabel
            // 
            this.toLabel.AutoSize = true;
            this.toLabel.Location = new System.Drawing.Point(290, 24);
            this.toLabel.Name = "toLabel";
            this.toLabel.Size = new System.Drawing.Size(20, 18);
            this.toLabel.TabIndex = 2;
            this.toLabel.Text = "to";
            // 
            // toDateTimePicker
            // 
            this.toDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.toDateTimePicker.Location = new System.Drawing.Point(320, 20);
            this.toDateTimePicker.Name = "toDateTimePicker";
            this.toDateTimePicker.Size = new System.Drawing.Size(130, 25);
            this.toDateTimePicker.TabIndex = 3;
            // 
            // fileTypesFilterCheckBox
            // 
            this.fileTypesFilterCheckBox.AutoSize = true;
            this.fileTypesFilterCheckBox.Location = new System.Drawing.Point(10, 52);
            this.fileTypesFilterCheckBox.Name = "fileTypesFilterCheckBox";
            this.fileTypesFilterCheckBox.Size = new System.Drawing.Size(120, 21);
            this.fileTypesFilterCheckBox.TabIndex = 4;
            this.fileTypesFilterCheckBox.Text = "File types";
            this.fileTypesFilterCheckBox.UseVisualStyleBackColor = true;
            // 
            // fileTypesTextBox
            // 
            this.fileTypesTextBox.Location = new System.Drawing.Point(150, 50);
            this.fileTypesTextBox.Name = "fileTypesTextBox";
            this.fileTypesTextBox.Size = new System.Drawing.Size(300, 25);
            this.fileTypesTextBox.TabIndex = 5;
            // 
            // migrationProgressBar
            // 
            this.migrationProgressBar.Location = new System.Drawing.Point(354, 462);
            this.migrationProgressBar.Name = "migrationProgressBar";
            this.migrationProgressBar.Size = new System.Drawing.Size(330, 21);
            this.migrationProgressBar.TabIndex = 5;
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.Location = new System.Drawing.Point(690, 464);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(0, 18);
            this.progressLabel.TabIndex = 6;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(55)))), ((int)(((byte)(80)))));
            this.panel2.Controls.Add(this.migrateButton);
            this.panel2.Controls.Add(this.stopButton);
            this.panel2.Location = new System.Drawing.Point(0, 495);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(900, 51);
            this.panel2.TabIndex = 7;
            // 
            // migrateButton
            // 
            this.migrateButton.BackColor = System.Drawing.Color.White;
            this.migrateButton.FlatAppearance.BorderSize = 0;
            this.migrateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.migrateButton.Location = new System.Drawing.Point(668, 9);
            this.migrateButton.Name = "migrateButton";
            this.migrateButton.Size = new System.Drawing.Size(100, 32);
            this.migrateButton.TabIndex = 0;
            this.migrateButton.Text = "Migrate";
            this.migrateButton.UseVisualStyleBackColor = false;
            this.migrateButton.Click += new System.EventHandler(this.migrateButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.BackColor = System.Drawing.Color.White;
            this.stopButton.Enabled = false;
            this.stopButton.FlatAppearance.BorderSize = 0;
            this.stopButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.stopButton.Location = new System.Drawing.Point(786, 9);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(100, 32);
            this.stopButton.TabIndex = 1;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = false;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // migrationBackgroundWorker
            // 
            this.migrationBackgroundWorker.WorkerReportsProgress = true;
            this.migrationBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.migrationBackgroundWorker_DoWork);
            this.migrationBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.migrationBackgroundWorker_ProgressChanged);
            this.migrationBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.migrationBackgroundWorker_RunWorkerCompleted);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 546);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.sourceDrivesTreeView);
            this.Controls.Add(this.exportDataGridView);
            this.Controls.Add(this.filtersGroupBox);
            this.Controls.Add(this.migrationProgressBar);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Open Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.exportDataGridView)).EndInit();
            this.filtersGroupBox.ResumeLayout(false);
            this.filtersGroupBox.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button addSourceDriveButton;
        private System.Windows.Forms.Button addDestinationDriveButton;
        private System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.TreeView sourceDrivesTreeView;
        public System.Windows.Forms.DataGridView exportDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn sourceDriveColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn destinationDriveColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn documentCountColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn durationColumn;
        private System.Windows.Forms.GroupBox filtersGroupBox;
        private System.Windows.Forms.CheckBox dateFilterCheckBox;
        private System.Windows.Forms.DateTimePicker fromDateTimePicker;
        private System.Windows.Forms.Label toLabel;
        private System.Windows.Forms.DateTimePicker toDateTimePicker;
        private System.Windows.Forms.CheckBox fileTypesFilterCheckBox;
        private System.Windows.Forms.TextBox fileTypesTextBox;
        private System.Windows.Forms.ProgressBar migrationProgressBar;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button migrateButton;
        private System.Windows.Forms.Button stopButton;
        public System.ComponentModel.BackgroundWorker migrationBackgroundWorker;
    }
}
