namespace Obbetro.Forms
{
    partial class frmPledgeUnPledge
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
            this.lblClientId = new System.Windows.Forms.Label();
            this.lblExchange = new System.Windows.Forms.Label();
            this.lblQty = new System.Windows.Forms.Label();
            this.lblSegment = new System.Windows.Forms.Label();
            this.lblTrascType = new System.Windows.Forms.Label();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.lblISIN = new System.Windows.Forms.Label();
            this.txtBxISIN = new System.Windows.Forms.TextBox();
            this.txtBxTrnscTpe = new System.Windows.Forms.TextBox();
            this.txtBxQty = new System.Windows.Forms.TextBox();
            this.txtBxClientId = new System.Windows.Forms.TextBox();
            this.txtBxExchng = new System.Windows.Forms.TextBox();
            this.txtSeg = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblClientId
            // 
            this.lblClientId.AutoSize = true;
            this.lblClientId.Location = new System.Drawing.Point(17, 124);
            this.lblClientId.Name = "lblClientId";
            this.lblClientId.Size = new System.Drawing.Size(59, 17);
            this.lblClientId.TabIndex = 3;
            this.lblClientId.Text = "Client Id :";
            // 
            // lblExchange
            // 
            this.lblExchange.AutoSize = true;
            this.lblExchange.Location = new System.Drawing.Point(17, 155);
            this.lblExchange.Name = "lblExchange";
            this.lblExchange.Size = new System.Drawing.Size(68, 17);
            this.lblExchange.TabIndex = 4;
            this.lblExchange.Text = "Exchange :";
            // 
            // lblQty
            // 
            this.lblQty.AutoSize = true;
            this.lblQty.Location = new System.Drawing.Point(17, 90);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new System.Drawing.Size(33, 17);
            this.lblQty.TabIndex = 2;
            this.lblQty.Text = "Qty :";
            // 
            // lblSegment
            // 
            this.lblSegment.AutoSize = true;
            this.lblSegment.Location = new System.Drawing.Point(17, 186);
            this.lblSegment.Name = "lblSegment";
            this.lblSegment.Size = new System.Drawing.Size(64, 17);
            this.lblSegment.TabIndex = 5;
            this.lblSegment.Text = "Segment :";
            // 
            // lblTrascType
            // 
            this.lblTrascType.AutoSize = true;
            this.lblTrascType.Location = new System.Drawing.Point(17, 57);
            this.lblTrascType.Name = "lblTrascType";
            this.lblTrascType.Size = new System.Drawing.Size(110, 17);
            this.lblTrascType.TabIndex = 1;
            this.lblTrascType.Text = "Transaction Type :";
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(113, 224);
            this.btnSubmit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(101, 27);
            this.btnSubmit.TabIndex = 6;
            this.btnSubmit.Text = "Submit";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // lblISIN
            // 
            this.lblISIN.AutoSize = true;
            this.lblISIN.Location = new System.Drawing.Point(17, 24);
            this.lblISIN.Name = "lblISIN";
            this.lblISIN.Size = new System.Drawing.Size(36, 17);
            this.lblISIN.TabIndex = 0;
            this.lblISIN.Text = "ISIN :";
            // 
            // txtBxISIN
            // 
            this.txtBxISIN.Location = new System.Drawing.Point(162, 20);
            this.txtBxISIN.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.txtBxISIN.Name = "txtBxISIN";
            this.txtBxISIN.Size = new System.Drawing.Size(135, 24);
            this.txtBxISIN.TabIndex = 7;
            // 
            // txtBxTrnscTpe
            // 
            this.txtBxTrnscTpe.Location = new System.Drawing.Point(162, 52);
            this.txtBxTrnscTpe.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.txtBxTrnscTpe.Name = "txtBxTrnscTpe";
            this.txtBxTrnscTpe.Size = new System.Drawing.Size(135, 24);
            this.txtBxTrnscTpe.TabIndex = 8;
            // 
            // txtBxQty
            // 
            this.txtBxQty.Location = new System.Drawing.Point(162, 84);
            this.txtBxQty.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.txtBxQty.Name = "txtBxQty";
            this.txtBxQty.Size = new System.Drawing.Size(135, 24);
            this.txtBxQty.TabIndex = 9;
            // 
            // txtBxClientId
            // 
            this.txtBxClientId.Location = new System.Drawing.Point(162, 116);
            this.txtBxClientId.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.txtBxClientId.Name = "txtBxClientId";
            this.txtBxClientId.Size = new System.Drawing.Size(135, 24);
            this.txtBxClientId.TabIndex = 10;
            // 
            // txtBxExchng
            // 
            this.txtBxExchng.Location = new System.Drawing.Point(162, 148);
            this.txtBxExchng.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.txtBxExchng.Name = "txtBxExchng";
            this.txtBxExchng.Size = new System.Drawing.Size(135, 24);
            this.txtBxExchng.TabIndex = 11;
            // 
            // txtSeg
            // 
            this.txtSeg.Location = new System.Drawing.Point(162, 179);
            this.txtSeg.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.txtSeg.Name = "txtSeg";
            this.txtSeg.Size = new System.Drawing.Size(135, 24);
            this.txtSeg.TabIndex = 12;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtSeg);
            this.panel1.Controls.Add(this.txtBxExchng);
            this.panel1.Controls.Add(this.txtBxClientId);
            this.panel1.Controls.Add(this.txtBxQty);
            this.panel1.Controls.Add(this.txtBxTrnscTpe);
            this.panel1.Controls.Add(this.txtBxISIN);
            this.panel1.Controls.Add(this.lblISIN);
            this.panel1.Controls.Add(this.btnSubmit);
            this.panel1.Controls.Add(this.lblTrascType);
            this.panel1.Controls.Add(this.lblSegment);
            this.panel1.Controls.Add(this.lblQty);
            this.panel1.Controls.Add(this.lblExchange);
            this.panel1.Controls.Add(this.lblClientId);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(337, 275);
            this.panel1.TabIndex = 8;
            // 
            // frmPledgeUnPledge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 275);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmPledgeUnPledge";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label lblClientId;
        private System.Windows.Forms.Label lblExchange;
        private System.Windows.Forms.Label lblQty;
        private System.Windows.Forms.Label lblSegment;
        private System.Windows.Forms.Label lblTrascType;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Label lblISIN;
        private System.Windows.Forms.TextBox txtBxISIN;
        private System.Windows.Forms.TextBox txtBxTrnscTpe;
        private System.Windows.Forms.TextBox txtBxQty;
        private System.Windows.Forms.TextBox txtBxClientId;
        private System.Windows.Forms.TextBox txtBxExchng;
        private System.Windows.Forms.TextBox txtSeg;
        private System.Windows.Forms.Panel panel1;
    }
}
