// Stand-in for Unity IAP's receipt validation (not the real package): it reads back the receipts that the
// store stand-in writes, and refuses any it can't read or that belongs to another app. No key is held.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string packageName { get; private set; }
        public string purchaseToken { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }

        internal static string Write(string package, string product, string transaction, DateTime date, GooglePurchaseState state) =>
            string.Join(";", "Store=" + GooglePlay.Name, "Package=" + package, "ProductId=" + product, "TransactionID=" + transaction,
                "PurchaseDate=" + date.Ticks, "PurchaseState=" + state, "PurchaseToken=token." + transaction);

        internal static GooglePlayReceipt Read(string receipt)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string field in (receipt ?? "").Split(';'))
            {
                int equals = field.IndexOf('=');
                if (equals > 0)
                {
                    fields[field.Substring(0, equals)] = field.Substring(equals + 1);
                }
            }
            return new GooglePlayReceipt
            {
                packageName = fields["Package"],
                productID = fields["ProductId"],
                transactionID = fields["TransactionID"],
                purchaseDate = new DateTime(long.Parse(fields["PurchaseDate"]), DateTimeKind.Utc),
                purchaseState = (GooglePurchaseState)Enum.Parse(typeof(GooglePurchaseState), fields["PurchaseState"]),
                purchaseToken = fields["PurchaseToken"],
            };
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        readonly string m_bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            GooglePlayReceipt receipt;
            try
            {
                receipt = GooglePlayReceipt.Read(unityIAPReceipt);
            }
            catch (Exception e) when (e is KeyNotFoundException || e is FormatException || e is ArgumentException || e is OverflowException)
            {
                throw new IAPSecurityException("Unreadable receipt: " + e.Message);
            }
            if (receipt.packageName != m_bundleId)
            {
                throw new IAPSecurityException("The receipt belongs to " + receipt.packageName);
            }
            return new IPurchaseReceipt[] { receipt };
        }
    }

    /// <summary>Generated key data in the real package; this stand-in holds none.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
