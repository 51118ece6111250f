/*
 * Drives a payment terminal from a small window by sending sale, reversal and balance requests
 * asynchronously. Each outcome goes to a BankomatPaymentProvider, or to a message box when none is
 * set. Requests start either from the provider (onPurchase, onBalance) or from the form's own
 * buttons, which pass a null provider. Each start calls setRequestInProgress(true), which locks
 * the buttons until a completion event or a timeout tick calls it with false. The terminal's
 * status events rewrite the display label. The last successful sale's sequence number is kept so
 * the Reversal button can undo it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SIX.TimApi;
using IntraSell_DLL;


namespace BankomatPaymentEcr
{
    public partial class BankomatForm : Form
    {
        /// <summary>
        /// Created once per form in the constructor and released by DisposeTerminal, which also
        /// runs when the form closes.
        /// </summary>
        private Terminal terminal;
        /// <summary>
        /// Receives the outcome of the current request. Each onPurchase or onBalance call replaces
        /// it, and it is null when the request came from the form's own buttons.
        /// </summary>
        private BankomatPaymentProvider paymentProvider { get; set; }
        public decimal amount { get; set; }
        public string currency { get; set; }

        /// <summary>
        /// Milliseconds. It is copied into the command timer on each purchase, so it overrides the
        /// interval set in the designer.
        /// </summary>
        private int COMMAND_TIMEOUT = 60000;
        /// <summary>
        /// Sequence number of the last successful sale. Empty means there is nothing to reverse,
        /// and the Reversal button stays disabled.
        /// </summary>
        private string reversableTrxRefNum = "";
        /// <summary>
        /// Read by setReversableTransaction so that a completed sale does not enable Reversal while
        /// another request is running.
        /// </summary>
        private bool requestInProgress = false;

        public BankomatForm()
        {
            InitializeComponent();

            TerminalSettings terminalSettings = new TerminalSettings();
            terminal = new Terminal(terminalSettings);
            // Handlers are attached before any request can be sent, so every completion event
            // reaches this form.
            terminal.TerminalStatusChanged += terminal_TerminalStatusChanged;
            terminal.TransactionCompleted += terminal_TransactionCompleted;
            terminal.BalanceCompleted += terminal_BalanceCompleted;
            terminal.PosId = "Kassa1";
        }

        void terminal_TerminalStatusChanged(object sender, TerminalStatus trmStatus)
        {
            lbDisplay.Text = "";
            // Each status update replaces the whole label text, one line per display row.
            foreach (string s in trmStatus.DisplayContent)
            {
                lbDisplay.Text += s + "\r\n";
            }
        }

        void terminal_TransactionCompleted(object sender, Terminal.TransactionCompletedEventArgs transactionCompletedEventArgs)
        {
            ModuleLog.WriteLog("terminal_TransactionCompleted");
            // This also stops the command timer, so the timeout tick cannot fire for a request
            // that has already completed.
            setRequestInProgress(false);
            if (transactionCompletedEventArgs.TimError == null)
            {  //successful command execute check transaction result ....
                ModuleLog.WriteLog("terminal_TransactionCompleted OK");
                // Purchase
                if (transactionCompletedEventArgs.TransactionResponse.TransactionType == Constants.TransactionType.P_SALE_REQUEST)
                {
                    setReversableTransaction(transactionCompletedEventArgs.TransactionResponse.TransactionInformation.TransSeq);
                }
                else
                {
                    setReversableTransaction("");
                }

                if (paymentProvider != null)
                {
                    // A reversal is reported as a negative amount: after a sale of 12.50, the
                    // reversal reports -12.50. The value comes from the amount field, which
                    // onPurchase last set.
                    paymentProvider.OnPurchaseOK(transactionCompletedEventArgs.TransactionResponse.TransactionType == Constants.TransactionType.P_REVERSE ? -1 * amount : amount);
                }
            }
            else
            {
                ModuleLog.WriteLog("Transaction failed: " + transactionCompletedEventArgs.TimError.ErrorMessage);
                if (paymentProvider != null)
                    paymentProvider.OnPurchaseFailed("Transaction failed: " + transactionCompletedEventArgs.TimError.ErrorMessage);
                else
                    MessageBox.Show(transactionCompletedEventArgs.TimError.ErrorMessage, "Transaction failed");
            }
        }
        /// <summary>
        /// The balance timer is stopped here because setRequestInProgress only stops the command
        /// timer.
        /// </summary>
        void terminal_BalanceCompleted(object sender, Terminal.BalanceCompletedEventArgs balanceCompletedEventArgs)
        {
            timerBalanceTimeout.Stop();
            setRequestInProgress(false);

            if (balanceCompletedEventArgs.Error != null)
            {
                // The error text is built from the exception message, then an arrow, then the
                // terminal's error message.
                string error = "";
                if (balanceCompletedEventArgs.Error != null)
                    error += balanceCompletedEventArgs.Error.Message + "->";
                error += balanceCompletedEventArgs.TimError.ErrorMessage;
                if (paymentProvider != null)
                    paymentProvider.OnBalanceFailed("Balance failed. TIM Error:" + error);
                else
                    MessageBox.Show(error, "Balance failed");
            }
            else
            {
                BalanceResponse balanceResponse = balanceCompletedEventArgs.BalanceResponse;
                // Only the merchant receipt text is passed on. With no provider, a successful
                // balance is not shown anywhere.
                string merchantReceipt = balanceResponse.PrintData.MerchantReceipt;
                if (paymentProvider != null)
                {
                    paymentProvider.OnBalanceOK(merchantReceipt);
                }
            }

        }

        /// <summary>
        /// Keeps the stored number and the Reversal button in step: the button is enabled only when
        /// no request is running and a number is stored.
        /// </summary>
        private void setReversableTransaction(string transactionReferenceNumber)
        {
            reversableTrxRefNum = transactionReferenceNumber;
            btnReversal.Enabled = (requestInProgress == false) && (transactionReferenceNumber != "");
        }

        /// <summary>
        /// Starts a sale and returns at once. The result arrives through
        /// terminal_TransactionCompleted or, after COMMAND_TIMEOUT ms, through
        /// timerCommandTimeout_Tick. A TimException unlocks the buttons and is rethrown to the
        /// caller.
        /// </summary>
        public void onPurchase(BankomatPaymentProvider paymentProvider, decimal amount, string currency)
        {  //Async method execution example:transaction is handled with terminal transaction completed event
            try
            {
                ModuleLog.WriteLog("onPurchase start with: " +  amount+ " "+currency);
                this.amount = amount;
                this.currency = currency;
                // F2 formatting follows the current culture, and onReversal parses this text back
                // to get the reversal amount.
                tbAmount.Text = amount.ToString("F2");
                tbCurrency.Text = currency;
                this.paymentProvider = paymentProvider;                
                setRequestInProgress(true);
                // Clears any reversal data that onReversal left on the terminal, so the sale
                // carries no sequence number.
                terminal.TransactionData = null;
                terminal.TransactionAsync(Constants.TransactionType.P_SALE_REQUEST, new Amount(amount, currency));
                //Command result
                timerCommandTimeout.Interval = COMMAND_TIMEOUT;
                timerCommandTimeout.Enabled = true;
                timerCommandTimeout.Start();
            }
            catch (TimException e)
            {
                setRequestInProgress(false);
                ModuleLog.WriteLog("onPurchase failed: " + e.ErrorMessage);
                throw e;
            }
        }
        /// <summary>
        /// Fires once. It cancels the pending request on the terminal, reports a failure whose text
        /// includes the interval (for example 60000), then stops itself.
        /// </summary>
        private void timerCommandTimeout_Tick(object sender, EventArgs e)
        {
            setRequestInProgress(false);
            terminal.Cancel();
            if (paymentProvider != null)
            {
                paymentProvider.OnPurchaseFailed("Transaction failed after timeout of " + timerCommandTimeout.Interval + " millisconds.");
            }
            timerCommandTimeout.Enabled = false;
            timerCommandTimeout.Stop();
        }
        /// <summary>
        /// Same pattern for a balance request, which times out after the 15000 ms set in the
        /// designer.
        /// </summary>
        private void timerBalanceTimeout_Tick(object sender, EventArgs e)
        {
            setRequestInProgress(false);
            terminal.Cancel();
            if (paymentProvider != null)
            {
                paymentProvider.OnBalanceFailed("Balance failed after timeout of " + timerBalanceTimeout.Interval + " millisconds.");
            }
            timerBalanceTimeout.Enabled = false;
            timerBalanceTimeout.Stop();
           
        }
        /// <summary>
        /// Asks the terminal to abort the running request. It does not change the button state
        /// itself.
        /// </summary>
        public void onCancel()
        {
            try
            {
                terminal.Cancel();
            }
            catch (TimException e)
            {
                ModuleLog.WriteLog("onCancel failed: " + e.ErrorMessage);
                throw e;
            }
        }
        /// <summary>
        /// Reverses the stored sale using the amount parsed from tbAmount and the currency field.
        /// No timer is armed here, so the result comes only through terminal_TransactionCompleted.
        /// </summary>
        private void onReversal()
        {
            try
            {
                setRequestInProgress(true);
                TransactionData transactionData = new TransactionData();
                transactionData.TransSeq = reversableTrxRefNum;

                terminal.TransactionData = transactionData;
                terminal.TransactionAsync(Constants.TransactionType.P_REVERSE, new Amount(Convert.ToDecimal(tbAmount.Text), currency));
            }
            catch (TimException e)
            {
                setRequestInProgress(false);
                ModuleLog.WriteLog("onReversal failed: " + e.ErrorMessage);
                throw e;
            }
        }
        /// <summary>
        /// Starts a balance request and arms timerBalanceTimeout. The result arrives through
        /// terminal_BalanceCompleted or through the timer tick.
        /// </summary>
        public void onBalance(BankomatPaymentProvider paymentProvider)
        {
            try
            {
                this.paymentProvider = paymentProvider; 
                setRequestInProgress(true);
                terminal.BalanceAsync();
                timerBalanceTimeout.Enabled = true;
                timerBalanceTimeout.Start();
            }
            catch (TimException e)
            {   
                setRequestInProgress(false);
                ModuleLog.WriteLog("onBalance failed: " + e.ErrorMessage);
                throw e;
            }
        }

        /// <summary>
        /// The single place that maps the busy flag to button states. While busy, only Cancel is
        /// enabled. When idle, Purchase and Balance are enabled, Reversal is enabled only if a sale
        /// number is stored, and the command timer is stopped.
        /// </summary>
        private void setRequestInProgress(bool inProgress)
        {
            requestInProgress = inProgress;
            btnPurchase.Enabled = !inProgress;
            btnReversal.Enabled = (!inProgress) && (reversableTrxRefNum != "");
            btnCancel.Enabled = inProgress;
            btnBalance.Enabled = !inProgress;
            if (!inProgress)
            {
                timerCommandTimeout.Stop();
            }
        }


        private void btnPurchase_Click(object sender, EventArgs e)
        {
            // A null provider means a failure is shown in a message box instead of being
            // forwarded.
            onPurchase(null,Convert.ToDecimal(tbAmount.Text),tbCurrency.Text );           
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            onCancel();
        }

        private void btnBalance_Click(object sender, EventArgs e)
        {
            onBalance(null);
        }

        private void btnReversal_Click(object sender, EventArgs e)
        {
            onReversal();
        }

        /// <summary>
        /// Releases the terminal, then the library-wide resources. It is called from FormClosing
        /// and by the provider.
        /// </summary>
        public void DisposeTerminal()
        {
            try
            {
                terminal.Dispose();
                Terminal.TimApiDispose();
            }
            catch (TimException e)
            {
                setRequestInProgress(false);
                ModuleLog.WriteLog("Dispose failed: " + e.ErrorMessage);
                throw e;
            } 
        }

        private void BankomatForm_FormClosing(object sender, FormClosingEventArgs e) 
        {
            DisposeTerminal();
        }

        #region INI File handling
        /// <summary>
        /// Keeps one shared copy of TimApi.cfg under c:\IntraSell_Net. On first run, the
        /// working-directory copy seeds the shared one. On every load, the shared copy overwrites
        /// the local one, so edits to the shared file take effect.
        /// </summary>
        private void BankomatForm_Load(object sender, EventArgs e)
        {
            //if no TimApi.cfg exist in the IntraSell_Net folder, copy it from module folder
            if (!System.IO.File.Exists("c:\\IntraSell_Net\\TimApi.cfg"))
                System.IO.File.Copy("TimApi.cfg", "c:\\IntraSell_Net\\TimApi.cfg");

            //if exist copy it from the IntraSell_Net folder to module folder
            if (System.IO.File.Exists("c:\\IntraSell_Net\\TimApi.cfg"))
            {
                System.IO.File.Delete("TimApi.cfg");
                System.IO.File.Copy("c:\\IntraSell_Net\\TimApi.cfg", "TimApi.cfg");
            }
        }
        #endregion INI File handling

        private void buttonPurchaseOK_Click(object sender, EventArgs e)
        {
            if (paymentProvider != null)
            {
                paymentProvider.OnPurchaseOK(-1 * amount);
            }
        }

        
    }
}
