// Stand-in for the licence and user-data web service (a SOAP service of the program's maker that
// can't be had here). The licence calls always refuse: no key is valid, none can be activated or
// made. The data calls keep real data, one JSON file per licence key (and one for public data)
// in the M4\jalvador folder of the user's local application data.
// Compiled into M4 (not Stubs): its events use the delegates of src/M4/jalvador/platform.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace M4.jalvador.platform
{
    public class Service : Component
    {
        private const string PublicStore = "Public";
        private const string AlertPrefix = "Alert";
        private static readonly object Sync = new object();

        private static string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "M4", "jalvador"); }
        }

        public event ActivateLicenseKeyCompletedEventHandler ActivateLicenseKeyCompleted;
        public event IsTrialModeCompletedEventHandler IsTrialModeCompleted;
        public event GetActivationsRemainingCompletedEventHandler GetActivationsRemainingCompleted;
        public event CreateLicenseKeyCompletedEventHandler CreateLicenseKeyCompleted;
        public event DeincrementLicenseKeyCompletedEventHandler DeincrementLicenseKeyCompleted;
        public event MarkLicenseAsPaidCompletedEventHandler MarkLicenseAsPaidCompleted;
        public event ListAllUserKeysCompletedEventHandler ListAllUserKeysCompleted;
        public event RemoveUserCompletedEventHandler RemoveUserCompleted;
        public event GetUserDataCompletedEventHandler GetUserDataCompleted;
        public event ListUserDataCompletedEventHandler ListUserDataCompleted;
        public event GetPublicDataCompletedEventHandler GetPublicDataCompleted;
        public event ListPublicDataCompletedEventHandler ListPublicDataCompleted;
        public event GetAlertsCompletedEventHandler GetAlertsCompleted;
        public event ClearAlertsCompletedEventHandler ClearAlertsCompleted;

        #region Licence (always refused)

        public string ValidateLicenseKey(string clientId, string clientPassword, string licenseKey, string userName)
        {
            return "";
        }

        public bool ActivateLicenseKey(string clientId, string clientPassword, string licenseKey, string userName)
        {
            return false;
        }

        public bool IsTrialMode(string clientId, string clientPassword, string licenseKey)
        {
            return false;
        }

        public int GetActivationsRemaining(string clientId, string clientPassword, string licenseKey)
        {
            return 0;
        }

        public string CreateLicenseKey(string clientId, string clientPassword, string userName)
        {
            return "";
        }

        public bool DeincrementLicenseKey(string clientId, string clientPassword, string licenseKey)
        {
            return false;
        }

        public bool MarkLicenseAsPaid(string clientId, string clientPassword, string licenseKey)
        {
            return false;
        }

        public object[] ListAllUserKeys(string clientId, string clientPassword)
        {
            return new object[0];
        }

        public bool RemoveUser(string clientId, string clientPassword, string licenseKey)
        {
            return false;
        }

        #endregion

        #region User data

        public string GetUserData(string clientId, string clientPassword, string licenseKey, string key)
        {
            lock (Sync)
            {
                string data;
                return Read(licenseKey).TryGetValue(key, out data) ? data : "";
            }
        }

        public object[] ListUserData(string clientId, string clientPassword, string licenseKey)
        {
            lock (Sync)
            {
                return Read(licenseKey).Keys.Cast<object>().ToArray();
            }
        }

        public string GetPublicData(string key)
        {
            lock (Sync)
            {
                return GetUserData(null, null, PublicStore, key);
            }
        }

        public object[] ListPublicData(string prefix)
        {
            lock (Sync)
            {
                return Read(PublicStore).Keys.Where(k => k.StartsWith(prefix)).Cast<object>().ToArray();
            }
        }

        public string GetAlerts(string clientId, string clientPassword, string licenseKey)
        {
            lock (Sync)
            {
                return string.Join("\n", Read(licenseKey).Where(e => e.Key.StartsWith(AlertPrefix)).Select(e => e.Value));
            }
        }

        public void ClearAlerts(string clientId, string clientPassword, string licenseKey)
        {
            lock (Sync)
            {
                var store = Read(licenseKey);
                foreach (var key in store.Keys.Where(k => k.StartsWith(AlertPrefix)).ToList())
                    store.Remove(key);
                Write(licenseKey, store);
            }
        }

        /// <summary>Stores data under the key; empty data removes the key.</summary>
        public void SetUserData(string clientId, string clientPassword, string licenseKey, string key, string data)
        {
            lock (Sync)
            {
                var store = Read(licenseKey);
                if (string.IsNullOrEmpty(data))
                    store.Remove(key);
                else
                    store[key] = data;
                Write(licenseKey, store);
            }
        }

        /// <summary>
        /// Records whether "user:broker" is logged in (1) or out (0). A record that can't be kept
        /// is dropped: a failing call would let the licence check through.
        /// </summary>
        public void LoggedUsers(string userName, int loggedIn)
        {
            lock (Sync)
            {
                try
                {
                    var store = Read("LoggedUsers");
                    store[userName] = loggedIn + " " + DateTime.Now.ToString("s");
                    Write("LoggedUsers", store);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException)
                {
                }
            }
        }

        /// <summary>The service's current time, in seconds since 1970-01-01 UTC.</summary>
        public long LatestTime(string versionDate, string userName)
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>Logs that the user's PiBridge was used.</summary>
        public void PiBLog(string userName)
        {
            lock (Sync)
            {
                Directory.CreateDirectory(Folder);
                File.AppendAllText(Path.Combine(Folder, "PiBridge.log"), DateTime.Now.ToString("s") + " " + userName + Environment.NewLine);
            }
        }
        #endregion

        #region Asynchronous calls

        public void ActivateLicenseKeyAsync(string clientId, string clientPassword, string licenseKey, string userName)
        {
            Run(() => ActivateLicenseKey(clientId, clientPassword, licenseKey, userName), (r, e) => ActivateLicenseKeyCompleted?.Invoke(this, new ActivateLicenseKeyCompletedEventArgs(r, e, false, null)));
        }

        public void IsTrialModeAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => IsTrialMode(clientId, clientPassword, licenseKey), (r, e) => IsTrialModeCompleted?.Invoke(this, new IsTrialModeCompletedEventArgs(r, e, false, null)));
        }

        public void GetActivationsRemainingAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => GetActivationsRemaining(clientId, clientPassword, licenseKey), (r, e) => GetActivationsRemainingCompleted?.Invoke(this, new GetActivationsRemainingCompletedEventArgs(r, e, false, null)));
        }

        public void CreateLicenseKeyAsync(string clientId, string clientPassword, string userName)
        {
            Run(() => CreateLicenseKey(clientId, clientPassword, userName), (r, e) => CreateLicenseKeyCompleted?.Invoke(this, new CreateLicenseKeyCompletedEventArgs(r, e, false, null)));
        }

        public void DeincrementLicenseKeyAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => DeincrementLicenseKey(clientId, clientPassword, licenseKey), (r, e) => DeincrementLicenseKeyCompleted?.Invoke(this, new DeincrementLicenseKeyCompletedEventArgs(r, e, false, null)));
        }

        public void MarkLicenseAsPaidAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => MarkLicenseAsPaid(clientId, clientPassword, licenseKey), (r, e) => MarkLicenseAsPaidCompleted?.Invoke(this, new MarkLicenseAsPaidCompletedEventArgs(r, e, false, null)));
        }

        public void ListAllUserKeysAsync(string clientId, string clientPassword)
        {
            Run(() => ListAllUserKeys(clientId, clientPassword), (r, e) => ListAllUserKeysCompleted?.Invoke(this, new ListAllUserKeysCompletedEventArgs(r, e, false, null)));
        }

        public void RemoveUserAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => RemoveUser(clientId, clientPassword, licenseKey), (r, e) => RemoveUserCompleted?.Invoke(this, new RemoveUserCompletedEventArgs(r, e, false, null)));
        }

        public void GetUserDataAsync(string clientId, string clientPassword, string licenseKey, string key)
        {
            Run(() => GetUserData(clientId, clientPassword, licenseKey, key), (r, e) => GetUserDataCompleted?.Invoke(this, new GetUserDataCompletedEventArgs(r, e, false, null)));
        }

        public void ListUserDataAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => ListUserData(clientId, clientPassword, licenseKey), (r, e) => ListUserDataCompleted?.Invoke(this, new ListUserDataCompletedEventArgs(r, e, false, null)));
        }

        public void GetPublicDataAsync(string key)
        {
            Run(() => GetPublicData(key), (r, e) => GetPublicDataCompleted?.Invoke(this, new GetPublicDataCompletedEventArgs(r, e, false, null)));
        }

        public void ListPublicDataAsync(string prefix)
        {
            Run(() => ListPublicData(prefix), (r, e) => ListPublicDataCompleted?.Invoke(this, new ListPublicDataCompletedEventArgs(r, e, false, null)));
        }

        public void GetAlertsAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => GetAlerts(clientId, clientPassword, licenseKey), (r, e) => GetAlertsCompleted?.Invoke(this, new GetAlertsCompletedEventArgs(r, e, false, null)));
        }

        public void ClearAlertsAsync(string clientId, string clientPassword, string licenseKey)
        {
            Run(() => { ClearAlerts(clientId, clientPassword, licenseKey); return null; }, (r, e) => ClearAlertsCompleted?.Invoke(this, new ClearAlertsCompletedEventArgs(r, e, false, null)));
        }

        /// <summary>Runs the call on the thread pool and hands its answer back on the caller's thread.</summary>
        private static void Run(Func<object> call, Action<object[], Exception> completed)
        {
            var operation = AsyncOperationManager.CreateOperation(null);
            ThreadPool.QueueUserWorkItem(state =>
            {
                object[] results = null;
                Exception error = null;
                try
                {
                    results = new[] { call() };
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                operation.PostOperationCompleted(s => completed(results, error), null);
            });
        }
        #endregion

        private static Dictionary<string, string> Read(string store)
        {
            var file = FileOf(store);
            return File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        private static void Write(string store, Dictionary<string, string> data)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FileOf(store), JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        /// <summary>The file of a store; characters a file name can't hold are replaced.</summary>
        private static string FileOf(string store)
        {
            var name = string.IsNullOrEmpty(store) ? "_" : store;
            foreach (var c in Path.GetInvalidFileNameChars().Concat(new[] { ':', '\\' }))
                name = name.Replace(c, '_');
            return Path.Combine(Folder, name + ".json");
        }
    }
}
