namespace OfflineUpdater
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.label_AppRoot = new System.Windows.Forms.Label();
            this.textBox_Path = new System.Windows.Forms.TextBox();
            this.button_ChangePath = new System.Windows.Forms.Button();
            this.progressBar_Main = new System.Windows.Forms.ProgressBar();
            this.button_Update = new System.Windows.Forms.Button();
            this.button_Exit = new System.Windows.Forms.Button();
            this.richTextBox_Remark = new System.Windows.Forms.RichTextBox();
            this.label_Remark = new System.Windows.Forms.Label();
            this.button_init = new System.Windows.Forms.Button();
            this.radioButton_Update32 = new System.Windows.Forms.RadioButton();
            this.radioButton_Update64 = new System.Windows.Forms.RadioButton();
            this.panel_Bit = new System.Windows.Forms.Panel();
            this.radioButton_BothUpdate = new System.Windows.Forms.RadioButton();
            this.panel_Bit.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_AppRoot
            // 
            this.label_AppRoot.AutoSize = true;
            this.label_AppRoot.Location = new System.Drawing.Point(12, 19);
            this.label_AppRoot.Name = "label_AppRoot";
            this.label_AppRoot.Size = new System.Drawing.Size(53, 12);
            this.label_AppRoot.TabIndex = 0;
            this.label_AppRoot.Text = "程序路径";
            // 
            // textBox_Path
            // 
            this.textBox_Path.Location = new System.Drawing.Point(82, 15);
            this.textBox_Path.Name = "textBox_Path";
            this.textBox_Path.ReadOnly = true;
            this.textBox_Path.Size = new System.Drawing.Size(263, 21);
            this.textBox_Path.TabIndex = 1;
            // 
            // button_ChangePath
            // 
            this.button_ChangePath.Location = new System.Drawing.Point(270, 43);
            this.button_ChangePath.Name = "button_ChangePath";
            this.button_ChangePath.Size = new System.Drawing.Size(75, 23);
            this.button_ChangePath.TabIndex = 2;
            this.button_ChangePath.Text = "更改路径";
            this.button_ChangePath.UseVisualStyleBackColor = true;
            this.button_ChangePath.Click += new System.EventHandler(this.button_ChangePath_Click);
            // 
            // progressBar_Main
            // 
            this.progressBar_Main.Location = new System.Drawing.Point(14, 198);
            this.progressBar_Main.Name = "progressBar_Main";
            this.progressBar_Main.Size = new System.Drawing.Size(331, 15);
            this.progressBar_Main.TabIndex = 3;
            // 
            // button_Update
            // 
            this.button_Update.Location = new System.Drawing.Point(189, 220);
            this.button_Update.Name = "button_Update";
            this.button_Update.Size = new System.Drawing.Size(75, 23);
            this.button_Update.TabIndex = 4;
            this.button_Update.Text = "立即更新";
            this.button_Update.UseVisualStyleBackColor = true;
            this.button_Update.Click += new System.EventHandler(this.button_Update_Click);
            // 
            // button_Exit
            // 
            this.button_Exit.Location = new System.Drawing.Point(270, 220);
            this.button_Exit.Name = "button_Exit";
            this.button_Exit.Size = new System.Drawing.Size(75, 23);
            this.button_Exit.TabIndex = 5;
            this.button_Exit.Text = "退出";
            this.button_Exit.UseVisualStyleBackColor = true;
            this.button_Exit.Click += new System.EventHandler(this.button_Exit_Click);
            // 
            // richTextBox_Remark
            // 
            this.richTextBox_Remark.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.richTextBox_Remark.Location = new System.Drawing.Point(14, 86);
            this.richTextBox_Remark.Name = "richTextBox_Remark";
            this.richTextBox_Remark.ReadOnly = true;
            this.richTextBox_Remark.Size = new System.Drawing.Size(331, 105);
            this.richTextBox_Remark.TabIndex = 6;
            this.richTextBox_Remark.Text = "";
            // 
            // label_Remark
            // 
            this.label_Remark.AutoSize = true;
            this.label_Remark.Location = new System.Drawing.Point(12, 71);
            this.label_Remark.Name = "label_Remark";
            this.label_Remark.Size = new System.Drawing.Size(53, 12);
            this.label_Remark.TabIndex = 7;
            this.label_Remark.Text = "更新说明";
            // 
            // button_init
            // 
            this.button_init.Location = new System.Drawing.Point(223, 43);
            this.button_init.Name = "button_init";
            this.button_init.Size = new System.Drawing.Size(42, 23);
            this.button_init.TabIndex = 8;
            this.button_init.Text = "初始化";
            this.button_init.UseVisualStyleBackColor = true;
            this.button_init.Visible = false;
            this.button_init.Click += new System.EventHandler(this.button_init_Click);
            // 
            // radioButton_Update32
            // 
            this.radioButton_Update32.AutoSize = true;
            this.radioButton_Update32.Checked = true;
            this.radioButton_Update32.Location = new System.Drawing.Point(5, 4);
            this.radioButton_Update32.Name = "radioButton_Update32";
            this.radioButton_Update32.Size = new System.Drawing.Size(47, 16);
            this.radioButton_Update32.TabIndex = 9;
            this.radioButton_Update32.TabStop = true;
            this.radioButton_Update32.Text = "32位";
            this.radioButton_Update32.UseVisualStyleBackColor = true;
            this.radioButton_Update32.CheckedChanged += new System.EventHandler(this.radioButton_UpdateBit_CheckedChanged);
            // 
            // radioButton_Update64
            // 
            this.radioButton_Update64.AutoSize = true;
            this.radioButton_Update64.Location = new System.Drawing.Point(55, 4);
            this.radioButton_Update64.Name = "radioButton_Update64";
            this.radioButton_Update64.Size = new System.Drawing.Size(47, 16);
            this.radioButton_Update64.TabIndex = 10;
            this.radioButton_Update64.Text = "64位";
            this.radioButton_Update64.UseVisualStyleBackColor = true;
            this.radioButton_Update64.CheckedChanged += new System.EventHandler(this.radioButton_UpdateBit_CheckedChanged);
            // 
            // panel_Bit
            // 
            this.panel_Bit.Controls.Add(this.radioButton_BothUpdate);
            this.panel_Bit.Controls.Add(this.radioButton_Update32);
            this.panel_Bit.Controls.Add(this.radioButton_Update64);
            this.panel_Bit.Location = new System.Drawing.Point(8, 42);
            this.panel_Bit.Name = "panel_Bit";
            this.panel_Bit.Size = new System.Drawing.Size(179, 24);
            this.panel_Bit.TabIndex = 11;
            this.panel_Bit.Visible = false;
            // 
            // radioButton_BothUpdate
            // 
            this.radioButton_BothUpdate.AutoSize = true;
            this.radioButton_BothUpdate.Location = new System.Drawing.Point(105, 4);
            this.radioButton_BothUpdate.Name = "radioButton_BothUpdate";
            this.radioButton_BothUpdate.Size = new System.Drawing.Size(65, 16);
            this.radioButton_BothUpdate.TabIndex = 11;
            this.radioButton_BothUpdate.Text = "32/64位";
            this.radioButton_BothUpdate.UseVisualStyleBackColor = true;
            this.radioButton_BothUpdate.CheckedChanged += new System.EventHandler(this.radioButton_UpdateBit_CheckedChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(356, 252);
            this.Controls.Add(this.panel_Bit);
            this.Controls.Add(this.button_init);
            this.Controls.Add(this.label_Remark);
            this.Controls.Add(this.richTextBox_Remark);
            this.Controls.Add(this.button_Exit);
            this.Controls.Add(this.button_Update);
            this.Controls.Add(this.progressBar_Main);
            this.Controls.Add(this.button_ChangePath);
            this.Controls.Add(this.textBox_Path);
            this.Controls.Add(this.label_AppRoot);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "velteria";
            this.panel_Bit.ResumeLayout(false);
            this.panel_Bit.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label_AppRoot;
        private System.Windows.Forms.TextBox textBox_Path;
        private System.Windows.Forms.Button button_ChangePath;
        private System.Windows.Forms.ProgressBar progressBar_Main;
        private System.Windows.Forms.Button button_Update;
        private System.Windows.Forms.Button button_Exit;
        private System.Windows.Forms.RichTextBox richTextBox_Remark;
        private System.Windows.Forms.Label label_Remark;
        private System.Windows.Forms.Button button_init;
        private System.Windows.Forms.RadioButton radioButton_Update32;
        private System.Windows.Forms.RadioButton radioButton_Update64;
        private System.Windows.Forms.Panel panel_Bit;
        private System.Windows.Forms.RadioButton radioButton_BothUpdate;
    }
}
