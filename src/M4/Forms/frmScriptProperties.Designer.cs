using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using M4;

namespace M4.Forms
{

    partial class frmScriptProperties
    {

        private IContainer components = null;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private Nevron.UI.WinForm.Controls.NDataGridView scriptPropertynGridView;
        private DataGridViewTextBoxColumn scriptProperty;
        private DataGridViewTextBoxColumn propertyValue;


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
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new DataGridViewCellStyle();
            var dataGridViewCellStyle4 = new DataGridViewCellStyle();
            var dataGridViewCellStyle5 = new DataGridViewCellStyle();
            var dataGridViewCellStyle6 = new DataGridViewCellStyle();
            var dataGridViewCellStyle7 = new DataGridViewCellStyle();
            var resources = new ComponentResourceManager(typeof(frmScriptProperties));
            scriptPropertynGridView = new Nevron.UI.WinForm.Controls.NDataGridView();
            scriptProperty = new DataGridViewTextBoxColumn();
            propertyValue = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)scriptPropertynGridView).BeginInit();
            SuspendLayout();
            // 
            // scriptPropertynGridView
            // 
            scriptPropertynGridView.AllowDrop = true;
            scriptPropertynGridView.AllowUserToAddRows = false;
            scriptPropertynGridView.AllowUserToDeleteRows = false;
            scriptPropertynGridView.AllowUserToOrderColumns = true;
            scriptPropertynGridView.AllowUserToResizeRows = false;
            scriptPropertynGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            scriptPropertynGridView.BackgroundColor = Color.White;
            scriptPropertynGridView.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = Color.WhiteSmoke;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            scriptPropertynGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            scriptPropertynGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            scriptPropertynGridView.Columns.AddRange(new DataGridViewColumn[] {
            scriptProperty,
            propertyValue});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.ButtonShadow;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            scriptPropertynGridView.DefaultCellStyle = dataGridViewCellStyle2;
            scriptPropertynGridView.Dock = DockStyle.Fill;
            scriptPropertynGridView.EnableHeadersVisualStyles = false;
            scriptPropertynGridView.GridColor = SystemColors.ControlDarkDark;
            scriptPropertynGridView.Location = new Point(0, 0);
            scriptPropertynGridView.MultiSelect = false;
            scriptPropertynGridView.Name = "scriptPropertynGridView";
            scriptPropertynGridView.ReadOnly = true;
            scriptPropertynGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.ButtonShadow;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            scriptPropertynGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            scriptPropertynGridView.RowHeadersVisible = false;
            scriptPropertynGridView.RowHeadersWidth = 4;
            scriptPropertynGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            scriptPropertynGridView.Size = new Size(334, 580);
            scriptPropertynGridView.TabIndex = 1;
            // 
            // scriptProperty
            // 
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            scriptProperty.DefaultCellStyle = dataGridViewCellStyle4;
            scriptProperty.HeaderText = "Property";
            scriptProperty.MinimumWidth = 50;
            scriptProperty.Name = "scriptProperty";
            scriptProperty.ReadOnly = true;
            // 
            // propertyValue
            // 
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            propertyValue.DefaultCellStyle = dataGridViewCellStyle5;
            propertyValue.HeaderText = "Value";
            propertyValue.MinimumWidth = 50;
            propertyValue.Name = "propertyValue";
            propertyValue.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle6;
            dataGridViewTextBoxColumn1.HeaderText = "Property";
            dataGridViewTextBoxColumn1.MinimumWidth = 50;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.Width = 164;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle7;
            dataGridViewTextBoxColumn2.HeaderText = "Value";
            dataGridViewTextBoxColumn2.MinimumWidth = 50;
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.Width = 164;
            // 
            // frmScriptProperties
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(334, 580);
            Controls.Add(scriptPropertynGridView);
            Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            MaximizeBox = false;
            MaximumSize = new Size(350, 618);
            MinimumSize = new Size(350, 618);
            Name = "frmScriptProperties";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Scrip Info";
            Load += new System.EventHandler(frmScriptProperties_Load);
            KeyDown += new KeyEventHandler(frmScriptProperties_KeyDown);
            ((ISupportInitialize)scriptPropertynGridView).EndInit();
            ResumeLayout(false);

        }

    }

}
