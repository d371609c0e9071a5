namespace M4.Forms
{
    partial class frmEvtevo2FaQuestions
    {
        private System.ComponentModel.IContainer components = null;
        private Nevron.UI.WinForm.Controls.NButton saveButton;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEvtevo2FaQuestions));
            this.saveButton = new Nevron.UI.WinForm.Controls.NButton();
            this.SuspendLayout();
            // 
            // saveButton
            // 
            this.saveButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.saveButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.saveButton.Location = new System.Drawing.Point(5, 478);
            this.saveButton.Name = "saveButton";
            this.saveButton.Palette.Scheme = (Nevron.UI.WinForm.Controls.ColorScheme)5;
            this.saveButton.Size = new System.Drawing.Size(584, 27);
            this.saveButton.TabIndex = 0;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = false;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // frmEvtevo2FaQuestions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(0, 480);
            this.ClientSize = new System.Drawing.Size(594, 511);
            this.Controls.Add(this.saveButton);
            this.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmEvtevo2FaQuestions";
            this.Padding = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Palette.Scheme = (Nevron.UI.WinForm.Controls.ColorScheme)5;
            this.Sizable = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Modify 2FAuth Questions";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmEvtevo2FaQuestions_Load);
            this.ResumeLayout(false);
        }
    }
}
