// Stand-in for IntraSell_DLL, the library of the IntraSell till that loads this plug-in.
// It holds only what the plug-in uses: the provider interface and the till's log.
using System;
using System.IO;
using System.Windows.Forms;

namespace IntraSell_DLL
{
    public interface InterfacePaymentProvider
    {
        delegate void PurchaseOKEventHandler(decimal amount);
        delegate void PurchaseFailedEventHandler(string reason);
        delegate void BalanceFailedEventHandler(string reason);
        delegate void PurchaseTimeoutEventHandler();
        delegate void BalanceOKEventHandler(string merchantReceipt);

        event PurchaseOKEventHandler PurchaseOK;
        event PurchaseFailedEventHandler PurchaseFailed;
        event BalanceFailedEventHandler BalanceFailed;
        event PurchaseTimeoutEventHandler PurchaseTimeout;
        event BalanceOKEventHandler BalanceOK;

        Button GetPaymentButton();
        Button GetBalanceButton();
        void SetAmount(decimal amount, string currency);
        void Purchase(decimal amount, string currency);
        void Cancel(decimal amount);
        void Balance();
        void InitProvider();
        void DisposeProvider();
    }

    public static class ModuleLog
    {
        public static void WriteLog(string text)
        {
            File.AppendAllText("IntraSell.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
        }
    }
}
