/*
 * Drives BankomatPaymentProvider through the till's interface and reads each outcome from the one
 * string its event handlers write into result. A request is started, and WaitUntil then pumps the
 * Windows Forms message loop until an event arrives, because the simulated terminal answers about
 * two seconds later by posting to the context installed in the constructor. The tests check the
 * provider's results, the BankomatForm it opens, the terminal display, the log and the
 * configuration file. Dispose cancels whatever is still running so that the next test finds the
 * terminal free.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IntraSell_DLL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BankomatPaymentEcr.Tests
{
    // Each test drives the plug-in as the till does, on a thread with a Windows Forms message loop;
    // the simulated terminal is one for the process, so the tests run one at a time.
    public class BankomatPaymentProviderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test starts with a fresh
        /// provider and a fresh set of handlers.
        /// </summary>
        private readonly BankomatPaymentProvider provider = new BankomatPaymentProvider();
        /// <summary>
        /// Each handler overwrites this field, so it holds only the latest event; null means no
        /// event has arrived yet.
        /// </summary>
        private string result;

        public BankomatPaymentProviderTests()
        {
            // The stub Terminal captures SynchronizationContext.Current when it is built, so its
            // answers are posted to this thread and run only while WaitUntil calls DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            InterfacePaymentProvider host = provider;
            host.PurchaseOK += amount => result = "PurchaseOK " + amount.ToString("F2");
            host.PurchaseFailed += reason => result = "PurchaseFailed " + reason;
            host.BalanceOK += receipt => result = "BalanceOK " + receipt;
            host.BalanceFailed += reason => result = "BalanceFailed " + reason;
            host.InitProvider();
        }

        public void Dispose()
        {
            // The simulated terminal is static, and Start throws "Terminal busy" while a request
            // runs, so a request a test leaves open must be cancelled here.
            provider.Cancel(0m);
            provider.DisposeProvider();
        }

        /// <summary>
        /// Gives up after ten seconds, well beyond the stub's two-second answer, and then fails the
        /// test with "timed out" instead of hanging.
        /// </summary>
        private static void WaitUntil(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        private string Run(Action request)
        {
            // Clears the field first so that an event left over from an earlier step cannot end
            // the wait.
            result = null;
            request();
            WaitUntil(() => result != null);
            return result;
        }

        private static Control Find(Form form, string name)
        {
            // Searches only the form's direct children, and Single throws unless exactly one
            // control has that name.
            return form.Controls.Find(name, false).Single();
        }

        [Fact]
        public void PurchaseEndsInPurchaseOkOrTheTerminalsReason()
        {
            // Removes the configuration file so the assertion below proves that a purchase writes
            // it again.
            File.Delete("c:\\IntraSell_Net\\TimApi.cfg");
            provider.SetAmount(12.5m, "EUR");
            result = null;
            provider.GetPaymentButton().PerformClick();
            // The button stays disabled while the purchase runs and is enabled again once it ends,
            // as checked after the result.
            Assert.False(provider.GetPaymentButton().Enabled);
            BankomatForm form = Application.OpenForms.OfType<BankomatForm>().Single();
            Assert.True(form.Visible);
            Assert.Equal(12.5m.ToString("F2"), Find(form, "tbAmount").Text);
            Assert.True(Find(form, "btnCancel").Enabled);
            WaitUntil(() => Find(form, "lbDisplay").Text.Contains("Please present card"));
            WaitUntil(() => result != null);
            Assert.Equal("PurchaseOK " + 12.5m.ToString("F2"), result);
            Assert.False(form.Visible);
            Assert.True(provider.GetPaymentButton().Enabled);
            Assert.True(File.Exists("c:\\IntraSell_Net\\TimApi.cfg"));
            Assert.Contains("terminal_TransactionCompleted OK", File.ReadAllText("IntraSell.log"));
            // The stub rejects any amount of zero or less with "Invalid amount: 0.00", and the
            // provider reports it after "Transaction failed: ".
            Assert.Equal("PurchaseFailed Transaction failed: Invalid amount: " + 0m.ToString("F2"), Run(() => provider.Purchase(0m, "EUR")));
        }

        [Fact]
        public void BalanceReceiptCountsTheSalesSinceTheLastBalance()
        {
            // The stub's sales are static and survive across tests, and a balance clears them, so
            // this first balance leaves only this test's sales.
            Run(provider.Balance);
            Run(() => provider.Purchase(10m, "EUR"));
            Run(() => provider.Purchase(2.5m, "EUR"));
            provider.SetAmount(4m, "CHF");
            // The button sends the amount and currency last passed to SetAmount, CHF 4, rather
            // than the EUR of the earlier purchases.
            Run(provider.GetPaymentButton().PerformClick);
            Assert.Equal("CHF", Find(Application.OpenForms.OfType<BankomatForm>().Single(), "tbCurrency").Text);
            string receipt = Run(provider.Balance);
            // The stub groups sales by currency: 10 + 2.5 gives "EUR: 2 sales, total 12.50", and
            // the single CHF sale gives 4.00.
            Assert.Contains("EUR: 2 sales, total " + 12.5m.ToString("F2"), receipt);
            Assert.Contains("CHF: 1 sales, total " + 4m.ToString("F2"), receipt);
            Assert.DoesNotContain("EUR", Run(provider.Balance));
        }

        [Fact]
        public void ReversalButtonTakesTheSaleOutOfTheBalance()
        {
            Run(provider.Balance);
            BankomatForm form = new BankomatForm();
            form.Show();
            // A BankomatForm made here, apart from the provider, starts its own purchase; the test
            // waits for the Reversal button that is enabled once the sale exists.
            form.onPurchase(null, 7m, "EUR");
            WaitUntil(() => Find(form, "btnReversal").Enabled);
            ((Button)Find(form, "btnReversal")).PerformClick();
            WaitUntil(() => Find(form, "lbDisplay").Text.StartsWith("Reversal"));
            string display = Find(form, "lbDisplay").Text;
            WaitUntil(() => Find(form, "btnPurchase").Enabled);
            Assert.False(Find(form, "btnReversal").Enabled);
            form.Close();
            Assert.StartsWith("Reversal " + 7m.ToString("F2") + " EUR", display);
            Run(() => provider.Purchase(7m, "EUR"));
            form = Application.OpenForms.OfType<BankomatForm>().Single();
            form.Show();
            // A reversal started from the provider's form comes back as PurchaseOK with the amount
            // negated, -7.00.
            Assert.Equal("PurchaseOK " + (-7m).ToString("F2"), Run(((Button)Find(form, "btnReversal")).PerformClick));
            // Both 7.00 sales were reversed, and the stub removed them by their sequence numbers,
            // so the balance has no EUR line.
            Assert.DoesNotContain("EUR", Run(provider.Balance));
        }

        [Fact]
        public void CancelEndsTheRunningRequest()
        {
            Assert.StartsWith("PurchaseFailed Transaction failed: ", Run(() =>
            {
                provider.Purchase(5m, "EUR");
                // Cancel finishes the request at once with "Request cancelled"; when the
                // two-second delay later ends, Finish finds another request or none running and
                // does nothing.
                provider.Cancel(5m);
            }));
            Assert.StartsWith("PurchaseFailed Transaction failed: ", Run(() =>
            {
                provider.Purchase(5m, "EUR");
                ((Button)Find(Application.OpenForms.OfType<BankomatForm>().Single(), "btnCancel")).PerformClick();
            }));
            // The provider joins the balance's Error message, "Balance not done", and the
            // terminal's reason after "->".
            Assert.Equal("BalanceFailed Balance failed. TIM Error:Balance not done->Request cancelled", Run(() =>
            {
                provider.Balance();
                provider.Cancel(0m);
            }));
        }

        [Fact]
        public void TimeoutEndsTheRequestAtTheTerminal()
        {
            Run(() => provider.Purchase(1m, "EUR"));
            BankomatForm form = Application.OpenForms.OfType<BankomatForm>().Single();
            // The first purchase makes sure the form exists; lowering its private timeout to one
            // second, below the stub's two, makes the next purchase time out.
            typeof(BankomatForm).GetField("COMMAND_TIMEOUT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, 1000);
            Assert.Equal("PurchaseFailed Transaction failed after timeout of 1000 millisconds.", Run(() => provider.Purchase(2m, "EUR")));
            Assert.True(Find(form, "btnPurchase").Enabled);
            // After the timeout the request is cancelled at the terminal, and its late
            // PurchaseFailed overwrites result.
            WaitUntil(() => Find(form, "lbDisplay").Text.StartsWith("Request cancelled"));
            Assert.StartsWith("PurchaseFailed", result);
            ((System.Windows.Forms.Timer)typeof(BankomatForm).GetField("timerBalanceTimeout", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Interval = 1000;
            Assert.Equal("BalanceFailed Balance failed after timeout of 1000 millisconds.", Run(provider.Balance));
            Assert.True(Find(form, "btnBalance").Enabled);
            WaitUntil(() => Find(form, "lbDisplay").Text.StartsWith("Request cancelled"));
            Assert.StartsWith("BalanceFailed", result);
        }

        [Fact]
        public void DisposedProviderStartsAFreshTerminal()
        {
            Run(() => provider.Purchase(1m, "EUR"));
            provider.DisposeProvider();
            // Disposing the provider closes its form, and the next purchase still succeeds on a
            // new one.
            Assert.Empty(Application.OpenForms.OfType<BankomatForm>());
            Assert.Equal("PurchaseOK " + 3m.ToString("F2"), Run(() => provider.Purchase(3m, "EUR")));
        }
    }
}
