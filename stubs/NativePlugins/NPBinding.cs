// Stand-in for the Native Plugins (cloud key-value store, billing, game services, native dialogs).
// Plain: the cloud store is a folder under persistentDataPath, nothing is bought, no network is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    public static CloudServices CloudServices { get; private set; }
    public static Billing Billing { get; private set; }
    public static GameServices GameServices { get; private set; }
    public static NativeUI UI { get; private set; }

    static NPBinding() { CreateServices(); }

    private static void CreateServices()
    {
        CloudServices = new CloudServices();
        Billing = new Billing();
        GameServices = new GameServices();
        UI = new NativeUI();
    }

    /// <summary>Host side: every service as on a new start (the cloud's stored values stay).</summary>
    public static void HostReset()
    {
        CreateServices();
        CloudServices.ClearEvents();
        Billing.ClearEvents();
    }
}

namespace VoxelBusters.NativePlugins
{
    public enum eCloudDataStoreValueChangeReason { SERVER, INITIAL_SYNC, QUOTA_VIOLATION, STORE_ACCOUNT_CHANGED }

    public class CloudServices
    {
        public delegate void KeyValueStoreDidInitialise(bool _success);

        public delegate void KeyValueStoreDidChangeExternally(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys);

        public static event KeyValueStoreDidInitialise KeyValueStoreDidInitialiseEvent;

        public static event KeyValueStoreDidChangeExternally KeyValueStoreDidChangeExternallyEvent;

        /// <summary>Host side: how many of the next Initialise calls fail.</summary>
        public int FailingInitialisations;

        internal static void ClearEvents()
        {
            KeyValueStoreDidInitialiseEvent = null;
            KeyValueStoreDidChangeExternallyEvent = null;
        }

        private static string PathOf(string key)
        {
            var folder = Path.Combine(Application.persistentDataPath, "CloudKeyValueStore");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, key);
        }

        /// <summary>Answers on the next frame, as the service answers later over the network.</summary>
        public void Initialise()
        {
            var success = FailingInitialisations <= 0;
            FailingInitialisations--;
            Engine.nextFrame.Add(() => { if (KeyValueStoreDidInitialiseEvent != null) KeyValueStoreDidInitialiseEvent(success); });
        }

        public string GetString(string key) { return File.Exists(PathOf(key)) ? File.ReadAllText(PathOf(key)) : null; }

        public void SetString(string key, string value) { File.WriteAllText(PathOf(key), value); }

        /// <summary>Host side: a value changed by another device.</summary>
        public void ChangeExternally(string key, string value)
        {
            SetString(key, value);
            if (KeyValueStoreDidChangeExternallyEvent != null) KeyValueStoreDidChangeExternallyEvent(eCloudDataStoreValueChangeReason.SERVER, new[] { key });
        }
    }

    public class BillingProduct
    {
        public string ProductIdentifier;
        public string Name;
    }

    public class Billing
    {
        public delegate void RequestForBillingProductsCompletion(BillingProduct[] _products, string _error);

        public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;

        /// <summary>Host side: what the store offers.</summary>
        public List<BillingProduct> Products = new List<BillingProduct> { new BillingProduct { ProductIdentifier = "unlock_all_levels", Name = "Unlock all levels" } };

        private readonly HashSet<string> purchased = new HashSet<string>();

        internal static void ClearEvents() { DidFinishRequestForBillingProductsEvent = null; }

        /// <summary>Host side: how many of the next product requests fail.</summary>
        public int FailingRequests;

        public void RequestForBillingProducts()
        {
            var success = FailingRequests <= 0;
            FailingRequests--;
            if (DidFinishRequestForBillingProductsEvent != null) DidFinishRequestForBillingProductsEvent(success ? Products.ToArray() : null, success ? null : "Request failed");
        }

        /// <summary>Nothing is bought here: false unless a test's own call marked the product.</summary>
        public bool IsProductPurchased(BillingProduct product) { return product != null && purchased.Contains(product.ProductIdentifier); }

        /// <summary>For a test's own call only.</summary>
        public void MarkPurchasedForTest(BillingProduct product) { purchased.Add(product.ProductIdentifier); }
    }

    public class LocalUser
    {
        internal GameServices services;

        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = services.AuthenticationSucceeds;
            onCompletion(IsAuthenticated, IsAuthenticated ? null : "Authentication failed");
        }
    }

    public class GameServices
    {
        /// <summary>Host side: whether the service exists, whether a login succeeds and whether a report does.</summary>
        public bool Available = true;
        public bool AuthenticationSucceeds = true;
        public bool ReportSucceeds = true;

        /// <summary>Host side: the last percentage reported per achievement id.</summary>
        public readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();

        public GameServices() { LocalUser = new LocalUser { services = this }; }

        public LocalUser LocalUser { get; private set; }

        public bool IsAvailable() { return Available; }

        public void ReportProgressWithGlobalID(string globalID, double percentageCompleted, Action<bool, string> onCompletion)
        {
            if (ReportSucceeds) ReportedProgress[globalID] = percentageCompleted;
            onCompletion(ReportSucceeds, ReportSucceeds ? null : "Report failed");
        }
    }

    public class AlertDialog
    {
        public string Title;
        public string Message;
        public string[] Buttons;
        internal Action<string> onCompletion;
    }

    public class NativeUI
    {
        /// <summary>Host side: the dialog waiting for an answer, or null.</summary>
        public AlertDialog OpenDialog { get; private set; }

        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, Action<string> onCompletion)
        {
            OpenDialog = new AlertDialog { Title = title, Message = message, Buttons = buttons, onCompletion = onCompletion };
        }

        /// <summary>Host side: presses one of the open dialog's buttons.</summary>
        public bool Answer(string button)
        {
            var dialog = OpenDialog;
            if (dialog == null || !dialog.Buttons.Contains(button)) return false;
            OpenDialog = null;
            dialog.onCompletion(button);
            return true;
        }
    }
}
