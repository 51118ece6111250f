// Stands in for the IntraSell till: it loads the payment plug-in as the till does and shows the
// provider's buttons, the sale's amount, the host's Cancel and the provider's events, and no more.
using System;
using System.Windows.Forms;
using BankomatPaymentEcr;
using IntraSell_DLL;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // InitProvider runs before the provider's buttons are fetched and added to the panel
            // below.
            InterfacePaymentProvider provider = new BankomatPaymentProvider();
            provider.InitProvider();

            Form till = new Form { Text = "IntraSell (example host)", Width = 640, Height = 420 };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            NumericUpDown amount = new NumericUpDown { DecimalPlaces = 2, Maximum = 100000, Width = 120 };
            TextBox currency = new TextBox { Text = "EUR", Width = 50 };
            Button cancel = new Button { Text = "Cancel", Width = 85, Height = 65 };
            Button terminal = new Button { Text = "Terminal window", Width = 85, Height = 65 };
            ListBox events = new ListBox { Width = 600, Height = 220 };

            // One handler serves both controls and always sends the current amount and currency
            // together; SetAmount is not called until either one changes.
            EventHandler setAmount = (s, e) => provider.SetAmount(amount.Value, currency.Text);
            amount.ValueChanged += setAmount;
            currency.TextChanged += setAmount;
            cancel.Click += (s, e) => provider.Cancel(amount.Value);
            terminal.Click += (s, e) =>
            {
                BankomatForm form = new BankomatForm();
                form.Show();
                // The window is a new BankomatForm, separate from the provider, and it gets the
                // current amount and currency with null as its first argument.
                form.onPurchase(null, amount.Value, currency.Text);
            };
            provider.PurchaseOK += value => events.Items.Add("PurchaseOK " + value.ToString("F2"));
            provider.PurchaseFailed += reason => events.Items.Add("PurchaseFailed " + reason);
            provider.PurchaseTimeout += () => events.Items.Add("PurchaseTimeout");
            // A balance receipt has several CRLF-separated lines, which are joined with " | " to
            // fit one ListBox row.
            provider.BalanceOK += receipt => events.Items.Add("BalanceOK " + receipt.Replace("\r\n", " | "));
            provider.BalanceFailed += reason => events.Items.Add("BalanceFailed " + reason);
            // The provider is disposed when the till closes, after Application.Run has shown it.
            till.FormClosed += (s, e) => provider.DisposeProvider();

            // The payment and balance buttons come from the provider, so their look and actions
            // are its own.
            panel.Controls.AddRange(new Control[] { amount, currency, provider.GetPaymentButton(), provider.GetBalanceButton(), cancel, terminal, events });
            till.Controls.Add(panel);
            Application.Run(till);
        }
    }
}
