// Stand-in for SIX.TimApi, SIX's API for its payment terminals. A terminal is a device, so this is a plain
// simulated terminal, one for the process: it takes one request at a time and answers it after about two
// seconds, as if the card were presented, on the SynchronizationContext that made the Terminal.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SIX.TimApi
{
    public static class Constants
    {
        public enum TransactionType { P_SALE_REQUEST, P_REVERSE }
    }

    public class TerminalSettings
    {
    }

    public class Amount
    {
        public Amount(decimal value, string currency)
        {
            Value = value;
            Currency = currency;
        }

        public decimal Value { get; }
        public string Currency { get; }
    }

    public class TransactionData
    {
        public string TransSeq { get; set; }
    }

    public class TransactionInformation
    {
        public string TransSeq { get; set; }
    }

    public class TransactionResponse
    {
        public Constants.TransactionType TransactionType { get; set; }
        public TransactionInformation TransactionInformation { get; set; }
    }

    public class PrintData
    {
        public string MerchantReceipt { get; set; }
    }

    public class BalanceResponse
    {
        public PrintData PrintData { get; set; }
    }

    public class TerminalStatus
    {
        public List<string> DisplayContent { get; set; }
    }

    public class TimException : Exception
    {
        public TimException(string errorMessage) : base(errorMessage)
        {
        }

        public string ErrorMessage { get { return Message; } }
    }

    public class Terminal : IDisposable
    {
        public class TransactionCompletedEventArgs : EventArgs
        {
            public TimException TimError { get; set; }
            public TransactionResponse TransactionResponse { get; set; }
        }

        public class BalanceCompletedEventArgs : EventArgs
        {
            public Exception Error { get; set; }
            public TimException TimError { get; set; }
            public BalanceResponse BalanceResponse { get; set; }
        }

        // The simulated device: its last sequence number, the sales since the last balance, and the running
        // request, which is handed null when the card is presented or the reason when it is cancelled.
        private static readonly object device = new object();
        private static int lastTransSeq = 0;
        private static readonly Dictionary<string, Amount> sales = new Dictionary<string, Amount>();
        private static Action<string> running;

        private readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        private bool disposed = false;

        public event EventHandler<TerminalStatus> TerminalStatusChanged;
        public event EventHandler<TransactionCompletedEventArgs> TransactionCompleted;
        public event EventHandler<BalanceCompletedEventArgs> BalanceCompleted;

        public string PosId { get; set; }
        public TransactionData TransactionData { get; set; }

        /// <summary>
        /// The settings are ignored here and every Terminal shares the one simulated device,
        /// whereas the real Terminal uses its settings to reach a particular terminal.
        /// </summary>
        public Terminal(TerminalSettings settings)
        {
        }

        public void TransactionAsync(Constants.TransactionType type, Amount amount)
        {
            string transSeq = TransactionData == null ? null : TransactionData.TransSeq;
            Start((type == Constants.TransactionType.P_SALE_REQUEST ? "Purchase " : "Reversal ") + amount.Value.ToString("F2") + " " + amount.Currency, error =>
            {
                if (error == null && type == Constants.TransactionType.P_SALE_REQUEST)
                {
                    if (amount.Value <= 0)
                        error = "Invalid amount: " + amount.Value.ToString("F2");
                    else
                        sales.Add(transSeq = (++lastTransSeq).ToString(), amount);
                }
                else if (error == null && (transSeq == null || !sales.Remove(transSeq)))
                {
                    error = "No open sale with TransSeq " + transSeq + " to reverse";
                }
                TransactionCompletedEventArgs args = new TransactionCompletedEventArgs();
                if (error != null)
                    args.TimError = new TimException(error);
                else
                    args.TransactionResponse = new TransactionResponse { TransactionType = type, TransactionInformation = new TransactionInformation { TransSeq = transSeq } };
                Raise(error ?? "Approved", () => TransactionCompleted?.Invoke(this, args));
            });
        }

        public void BalanceAsync()
        {
            Start("Balance", error =>
            {
                BalanceCompletedEventArgs args = new BalanceCompletedEventArgs();
                if (error != null)
                {
                    args.Error = new OperationCanceledException("Balance not done");
                    args.TimError = new TimException(error);
                }
                else
                {
                    string totals = string.Concat(sales.Values.GroupBy(a => a.Currency).Select(g =>
                        g.Key + ": " + g.Count() + " sales, total " + g.Sum(a => a.Value).ToString("F2") + "\r\n"));
                    sales.Clear();
                    args.BalanceResponse = new BalanceResponse { PrintData = new PrintData {
                        MerchantReceipt = "Merchant receipt, balance of " + PosId + "\r\n" + totals } };
                }
                Raise(error ?? "Balance done", () => BalanceCompleted?.Invoke(this, args));
            });
        }

        public void Cancel()
        {
            lock (device)
            {
                if (running != null)
                    Finish(running, "Request cancelled");
            }
        }

        public void Dispose()
        {
            disposed = true;
        }

        public static void TimApiDispose()
        {
            // the simulated terminal holds nothing that outlives the process
        }

        private void Start(string request, Action<string> complete)
        {
            lock (device)
            {
                if (running != null)
                    throw new TimException("Terminal busy: another request is running");
                running = complete;
            }
            Raise(request + "\r\nPlease present card", null);
            Task.Delay(2000).ContinueWith(t => Finish(complete, null));
        }

        private static void Finish(Action<string> request, string reason)
        {
            lock (device)
            {
                if (running != request)
                    return;
                running = null;
                request(reason);
            }
        }

        // Shows the display lines, then raises the request's event, on the Terminal's context.
        private void Raise(string display, Action completed)
        {
            TerminalStatus status = new TerminalStatus { DisplayContent = display.Split(new[] { "\r\n" }, StringSplitOptions.None).ToList() };
            context.Post(state =>
            {
                if (disposed)
                    return;
                TerminalStatusChanged?.Invoke(this, status);
                completed?.Invoke();
            }, null);
        }
    }
}
