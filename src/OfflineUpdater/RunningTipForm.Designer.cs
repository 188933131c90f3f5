namespace OfflineUpdater
{
    partial class RunningTipForm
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
            this.label_Tip = new System.Windows.Forms.Label();
            this.listBox_Process = new System.Windows.Forms.ListBox();
            this.button_Kill = new System.Windows.Forms.Button();
            this.button_Retry = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Tip
            // 
            this.label_Tip.AutoSize = true;
            this.label_Tip.Location = new System.Drawing.Point(12, 12);
            this.label_Tip.Name = "label_Tip";
            this.label_Tip.Size = new System.Drawing.Size(233, 12);
            this.label_Tip.TabIndex = 0;
            this.label_Tip.Text = "以下程序正在运行，更新前需要结束：";
            // 
            // listBox_Process
            // 
            this.listBox_Process.ItemHeight = 12;
            this.listBox_Process.Location = new System.Drawing.Point(14, 32);
            this.listBox_Process.Name = "listBox_Process";
            this.listBox_Process.Size = new System.Drawing.Size(331, 100);
            this.listBox_Process.TabIndex = 1;
            // 
            // button_Kill
            // 
            this.button_Kill.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.button_Kill.Location = new System.Drawing.Point(108, 140);
            this.button_Kill.Name = "button_Kill";
            this.button_Kill.Size = new System.Drawing.Size(75, 23);
            this.button_Kill.TabIndex = 2;
            this.button_Kill.Text = "结束进程";
            this.button_Kill.UseVisualStyleBackColor = true;
            // 
            // button_Retry
            // 
            this.button_Retry.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.button_Retry.Location = new System.Drawing.Point(189, 140);
            this.button_Retry.Name = "button_Retry";
            this.button_Retry.Size = new System.Drawing.Size(75, 23);
            this.button_Retry.TabIndex = 3;
            this.button_Retry.Text = "重试";
            this.button_Retry.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(270, 140);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 4;
            this.button_Cancel.Text = "取消";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // RunningTipForm
            // 
            this.AcceptButton = this.button_Kill;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(356, 175);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Retry);
            this.Controls.Add(this.button_Kill);
            this.Controls.Add(this.listBox_Process);
            this.Controls.Add(this.label_Tip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RunningTipForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "程序正在运行";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label_Tip;
        private System.Windows.Forms.ListBox listBox_Process;
        private System.Windows.Forms.Button button_Kill;
        private System.Windows.Forms.Button button_Retry;
        private System.Windows.Forms.Button button_Cancel;
    }
}
