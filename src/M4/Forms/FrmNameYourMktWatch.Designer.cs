namespace M4.Forms
{
    partial class FrmNameYourMktWatch
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox nameYourMWTextBox;
        private Nevron.UI.WinForm.Controls.NButton openButton;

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
            this.nameYourMWTextBox = new System.Windows.Forms.TextBox();
            this.openButton = new Nevron.UI.WinForm.Controls.NButton();
            this.SuspendLayout();
            // 
            // nameYourMWTextBox
            // 
            this.nameYourMWTextBox.Location = new System.Drawing.Point(9, 19);
            this.nameYourMWTextBox.Name = "nameYourMWTextBox";
            this.nameYourMWTextBox.Size = new System.Drawing.Size(241, 20);
            this.nameYourMWTextBox.TabIndex = 0;
            // 
            // openButton
            // 
            this.openButton.Font = new System.Drawing.Font("Open Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.openButton.Name = "openButton";
            this.openButton.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            this.openButton.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            this.openButton.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            this.openButton.Palette.CheckedDark = System.Drawing.Color.FromArgb(58, 58, 58);
            this.openButton.Palette.CheckedLight = System.Drawing.Color.FromArgb(80, 80, 80);
            this.openButton.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            this.openButton.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            this.openButton.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            this.openButton.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            this.openButton.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            this.openButton.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            this.openButton.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            this.openButton.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            this.openButton.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            this.openButton.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            this.openButton.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            this.openButton.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            this.openButton.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            this.openButton.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            this.openButton.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            this.openButton.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            this.openButton.Size = new System.Drawing.Size(74, 23);
            this.openButton.TabIndex = 1;
            this.openButton.Text = "Open MW";
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Location = new System.Drawing.Point(265, 17);
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // FrmNameYourMktWatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(348, 56);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.nameYourMWTextBox);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(364, 95);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(364, 95);
            this.Name = "FrmNameYourMktWatch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Market Watch Name";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
