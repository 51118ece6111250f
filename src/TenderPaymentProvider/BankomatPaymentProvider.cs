/*
 * Plugs the terminal form into the host's InterfacePaymentProvider contract. It hands out two
 * lazily built buttons. Clicking them, or calling Purchase or Balance, shows a shared BankomatForm
 * and starts the request with this provider as the receiver. The form calls back through the On*
 * methods, and each raises the matching interface event, hides the form and re-enables both
 * buttons. setButtonStatus(false) disabled those buttons when the request began.
 */
using System;
using IntraSell_DLL;
using System.Windows.Forms;

namespace BankomatPaymentEcr
{
    public class BankomatPaymentProvider: InterfacePaymentProvider  {


        public event InterfacePaymentProvider.PurchaseOKEventHandler PurchaseOK;        
        /// <summary>
        /// Handlers receive the signed amount from the form, which is negative for a reversal.
        /// </summary>
        public  virtual void OnPurchaseOK(decimal amount)
        {
            if (PurchaseOK != null) PurchaseOK(amount);
            HideForm();
            setButtonStatus(true);
        }

        /// <summary>
        /// Exceptions from hiding the form are shown in a message box and not thrown back into the
        /// terminal callback path.
        /// </summary>
        void HideForm()
        {
            try
            {
                if (form != null)
                    form.Hide();   
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Hide form");
            }
        }

        public event InterfacePaymentProvider.PurchaseFailedEventHandler PurchaseFailed;
        public event InterfacePaymentProvider.BalanceFailedEventHandler BalanceFailed;


        public virtual void OnPurchaseFailed(string reason)
        {
            if (PurchaseFailed != null) PurchaseFailed(reason);
            HideForm();
            setButtonStatus(true);
        }

        public virtual void OnBalanceFailed(string reason)
        {
            if (BalanceFailed != null) BalanceFailed(reason);
            HideForm();
            setButtonStatus(true);
        }

        public event InterfacePaymentProvider.PurchaseTimeoutEventHandler PurchaseTimeout;
        public  virtual void OnPurchaseTimeout(EventArgs e)
        {
            if (PurchaseTimeout != null) PurchaseTimeout();
            HideForm();
            setButtonStatus(true);
        }
       
        public event InterfacePaymentProvider.BalanceOKEventHandler BalanceOK;
        public virtual void OnBalanceOK(string merchantReceipt)
        {
            if (BalanceOK != null) BalanceOK(merchantReceipt);
            HideForm();
            setButtonStatus(true);
        }

        #region Properties
        /// <summary>
        /// One form is reused across requests and rebuilt after it has been closed and disposed.
        /// </summary>
        private BankomatForm form;
        private Button btnPayment;
        private Button btnBalance;    
        /// <summary>
        /// Amount and currency for the next purchase, set through SetAmount or Purchase.
        /// </summary>
        private decimal _amount = 0;
        private string _currency = "EUR";
        
        public decimal amount
        {
            get { return _amount; }   // get method   
            set { _amount = value; }  // set method
        }
  
        public string currency
        {
            get { return _currency; }   // get method
            set { _currency = value; }  // set method
        }

        #endregion

        /// <summary>
        /// Built on the first call and cached, so repeated calls return the same control and
        /// setButtonStatus can reach it.
        /// </summary>
        public Button GetPaymentButton()
        {
            if (btnPayment == null)
                {
                btnPayment = new Button();
                btnPayment.BackgroundImage = global::BankomatPaymentEcr.Properties.Resources.MobileECR;
                btnPayment.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
                btnPayment.Width = 85;
                btnPayment.Height = 65;
                btnPayment.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
                btnPayment.Text = "Six Payment";
                btnPayment.Click += new EventHandler(btnSixPayment_Click);
            }
            return btnPayment;
        }

        public Button GetBalanceButton()
        {
            if (btnBalance == null)
            {
                btnBalance = new Button();
                btnBalance.BackgroundImage = global::BankomatPaymentEcr.Properties.Resources.MobileECR;
                btnBalance.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
                btnBalance.Width = 85;
                btnBalance.Height = 65;
                btnBalance.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
                btnBalance.Text = "Balance";
                btnBalance.Click += new EventHandler(btnBalance_Click);
            }
            return btnBalance;
        }

        void btnSixPayment_Click(object sender, EventArgs e)
        {
            try
            {                 
                setButtonStatus(false);
                // A disposed form cannot be shown again, so a new one is created, and that builds
                // a new terminal instance.
                if (form == null || form.IsDisposed)
                    form = new BankomatForm();
                form.Show();
                // Any exception, including the TimException rethrown by onPurchase, is reported as
                // a purchase failure. That also hides the form and re-enables the buttons.
                form.onPurchase(this,amount, currency);   
            }
            catch (Exception ex)
            {
                OnPurchaseFailed(ex.Message);
            }
        }
        void btnBalance_Click(object sender, EventArgs e)
        {
            Balance();
        }

        public void SetAmount(decimal amount, string currency)
        {
            this.amount = amount;
            this.currency = currency;            
        }
       
        /// <summary>
        /// Stores the values, then runs the same path as a click on the payment button.
        /// </summary>
        public void Purchase(decimal amount, string currency)
        {
             this.amount = amount;
             this.currency = currency;
             btnSixPayment_Click(null, null);
        }

        /// <summary>
        /// Does nothing when no form has been created yet.
        /// </summary>
        public void Cancel(decimal amount)
        { 
            if (form != null)
                form.onCancel();
        }

        public void Balance()
        {
            try
            {  
                setButtonStatus(false);
                if (form == null || form.IsDisposed)
                    form = new BankomatForm();
                form.Show();
                // Failures while starting are routed through OnBalanceFailed, which re-enables the
                // buttons disabled just above.
                form.onBalance(this);
            }
            catch (Exception e)
            {
                OnBalanceFailed(e.Message);
            }
        }

        public void InitProvider()
        {
        }
 
        /// <summary>
        /// Releases the terminal, closes the form and drops the cached buttons, so the next Get
        /// call builds new ones. Errors are shown in a message box and not thrown.
        /// </summary>
        public void DisposeProvider()
        {
            try
            {
                if (form != null)
                {
                    form.DisposeTerminal();
                    form.Close();
                    form = null;
                    btnPayment = null;
                    btnBalance = null;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Dispose form");
            }
        }

        /// <summary>
        /// Buttons that have not been created yet are skipped.
        /// </summary>
        void setButtonStatus(bool enabled)
        {
            if (btnPayment != null)
                btnPayment.Enabled = enabled;
            if (btnBalance != null)
                btnBalance.Enabled = enabled;
        }
    }
}
