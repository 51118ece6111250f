namespace BankomatPaymentEcr
{
    partial class BankomatForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BankomatForm));
            this.tbAmount = new System.Windows.Forms.TextBox();
            this.btnPurchase = new System.Windows.Forms.Button();
            this.btnReversal = new System.Windows.Forms.Button();
            this.btnBalance = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lbDisplay = new System.Windows.Forms.Label();
            this.tbCurrency = new System.Windows.Forms.TextBox();
            this.timerCommandTimeout = new System.Windows.Forms.Timer(this.components);
            this.timerBalanceTimeout = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // tbAmount
            // 
            this.tbAmount.Enabled = false;
            this.tbAmount.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbAmount.Location = new System.Drawing.Point(12, 127);
            this.tbAmount.Name = "tbAmount";
            this.tbAmount.Size = new System.Drawing.Size(175, 29);
            this.tbAmount.TabIndex = 1;
            this.tbAmount.Text = "0,00";
            this.tbAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnPurchase
            // 
            this.btnPurchase.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPurchase.Location = new System.Drawing.Point(12, 183);
            this.btnPurchase.Name = "btnPurchase";
            this.btnPurchase.Size = new System.Drawing.Size(260, 37);
            this.btnPurchase.TabIndex = 2;
            this.btnPurchase.Text = "Purchase";
            this.btnPurchase.UseVisualStyleBackColor = true;
            this.btnPurchase.Click += new System.EventHandler(this.btnPurchase_Click);
            // 
            // btnReversal
            // 
            this.btnReversal.Enabled = false;
            this.btnReversal.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReversal.Location = new System.Drawing.Point(12, 226);
            this.btnReversal.Name = "btnReversal";
            this.btnReversal.Size = new System.Drawing.Size(260, 37);
            this.btnReversal.TabIndex = 3;
            this.btnReversal.Text = "Reversal";
            this.btnReversal.UseVisualStyleBackColor = true;
            this.btnReversal.Click += new System.EventHandler(this.btnReversal_Click);
            // 
            // btnBalance
            // 
            this.btnBalance.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBalance.Location = new System.Drawing.Point(12, 269);
            this.btnBalance.Name = "btnBalance";
            this.btnBalance.Size = new System.Drawing.Size(260, 37);
            this.btnBalance.TabIndex = 4;
            this.btnBalance.Text = "Balance";
            this.btnBalance.UseVisualStyleBackColor = true;
            this.btnBalance.Click += new System.EventHandler(this.btnBalance_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Enabled = false;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(12, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(260, 37);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lbDisplay
            // 
            this.lbDisplay.BackColor = System.Drawing.SystemColors.Highlight;
            this.lbDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDisplay.Location = new System.Drawing.Point(12, 9);
            this.lbDisplay.Name = "lbDisplay";
            this.lbDisplay.Size = new System.Drawing.Size(260, 99);
            this.lbDisplay.TabIndex = 7;
            this.lbDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tbCurrency
            // 
            this.tbCurrency.Enabled = false;
            this.tbCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbCurrency.Location = new System.Drawing.Point(193, 127);
            this.tbCurrency.Name = "tbCurrency";
            this.tbCurrency.Size = new System.Drawing.Size(79, 29);
            this.tbCurrency.TabIndex = 9;
            this.tbCurrency.Text = "EUR";
            this.tbCurrency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // timerCommandTimeout
            // 
            this.timerCommandTimeout.Interval = 60000;
            this.timerCommandTimeout.Tick += new System.EventHandler(this.timerCommandTimeout_Tick);
            // 
            // timerBalanceTimeout
            // 
            this.timerBalanceTimeout.Interval = 15000;
            this.timerBalanceTimeout.Tick += new System.EventHandler(this.timerBalanceTimeout_Tick);
            // 
            // BankomatForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 360);
            this.Controls.Add(this.tbCurrency);
            this.Controls.Add(this.lbDisplay);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnBalance);
            this.Controls.Add(this.btnReversal);
            this.Controls.Add(this.btnPurchase);
            this.Controls.Add(this.tbAmount);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BankomatForm";
            this.Text = "Six Payment IntraSell Plugin";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BankomatForm_FormClosing);
            this.Load += new System.EventHandler(this.BankomatForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbAmount;
        private System.Windows.Forms.Button btnPurchase;
        private System.Windows.Forms.Button btnReversal;
        private System.Windows.Forms.Button btnBalance;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lbDisplay;
        private System.Windows.Forms.TextBox tbCurrency;
        private System.Windows.Forms.Timer timerCommandTimeout;
        private System.Windows.Forms.Timer timerBalanceTimeout;
    }
}
