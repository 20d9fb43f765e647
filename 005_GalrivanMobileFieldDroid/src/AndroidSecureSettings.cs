/*
 * Keeps per-user key/value settings in platform secure storage by packing them into Xamarin.Auth
 * Account objects, one per user name, and writing the whole list as one JSON string under the
 * service id "IMA-Client". The synchronous interface methods block on the async helpers. Every
 * write is a read-modify-write: load the full list, change one account, then serialize and store
 * the whole list again. Keys are lower-cased on every path, so "PIN" and "pin" name the same
 * setting.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Essentials;


namespace Galrivan.Mobile.Field.Droid
{
    public class AndroidSecureSettings : ISecureSettings
    {
        #region ISecureSettings Implementation

        public void AddOrUpdateSetting(string userName, string key, string value)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentException("AndroidSecureSettings.AddOrUpdateSetting: userName must not be empty");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("AndroidSecureSettings.AddOrUpdateSetting: key must not be empty");
            }

            // Task.Run puts the async lookup on a thread pool thread, so blocking on Result does
            // not wait on the caller's synchronization context.
            var accounts = Task.Run(async () => await FindAccountsForServiceAsync("IMA-Client")).Result;
            if (accounts != null)
            {
                // SingleOrDefault relies on there being at most one account per user name, which
                // SaveAsync keeps true by removing same-named entries before adding.
                Account matchAccount = accounts.SingleOrDefault(item => item.Username == userName);

                if (matchAccount != null)
                {
                    // The old entry is removed before Add because Dictionary.Add throws on an
                    // existing key; for example, storing ("ann", "PIN", "2") over "1" removes
                    // "pin", then adds "pin" = "2".
                    if (matchAccount.Properties.ContainsKey(key.ToLowerInvariant()))
                    {
                        matchAccount.Properties.Remove(key.ToLowerInvariant());
                    }
                    matchAccount.Properties.Add(key.ToLowerInvariant(), value);

                    Task.Run(() => SaveAsync(matchAccount, "IMA-Client")).Wait();
                    return;
                }

                // There is no account yet for this user, so one is created holding only this
                // setting.
                Account account = new Account
                {
                    Username = userName
                };

                account.Properties.Add(key.ToLowerInvariant(), value);

                Task.Run(() => SaveAsync(account, "IMA-Client")).Wait();
            }
        }


        public string GetSetting(string userName, string key)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentException("AndroidSecureSettings.AddOrUpdateSetting: userName must not be empty");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("AndroidSecureSettings.GetSetting: key must not be empty");
            }

            var accounts = Task.Run(async ()=> await FindAccountsForServiceAsync("IMA-Client")).Result;

            if (accounts != null)
            {
                var matchAccount = accounts.SingleOrDefault(item => item.Username == userName);

                if (matchAccount != null)
                {
                    if (matchAccount.Properties.ContainsKey(key.ToLowerInvariant()))
                    {
                        return matchAccount.Properties[key.ToLowerInvariant()];
                    }
                }
            }

            // Null covers both an unknown user and a user without this key.
            return null;
        }

        public void RemoveSetting(string userName, string key)
        {
            var accounts = Task.Run(async () => await FindAccountsForServiceAsync("IMA-Client")).Result;

            if (accounts != null)
            {
                Account existingAccount = accounts.SingleOrDefault(item => item.Username == userName);

                if (existingAccount != null)
                {
                    // A missing key leaves storage untouched, and nothing is written back.
                    if (existingAccount.Properties.ContainsKey(key.ToLowerInvariant()))
                    {
                        existingAccount.Properties.Remove(key.ToLowerInvariant());

                        if (existingAccount.Properties.Count == 0)
                        {
                            //if no properties existing after remove, remove the account
                            Task.Run(() => RemoveAccountAsync(existingAccount, "IMA-Client")).Wait();
                        }
                        else
                        {
                            //more than one property existed, save account without removed property
                            Task.Run(() => SaveAsync(existingAccount, "IMA-Client")).Wait();
                        }
                    }
                }
            }
        }
        #endregion

        #region Xamarin.Auth Replacement Methods

        public static async Task RemoveAccountAsync(Account account, string serviceId)
        {
            List<Account> savedAccounts = await FindAccountsForServiceAsync(serviceId).ConfigureAwait(false);
            // Matches by user name only, so every stored copy of this user is dropped, whatever
            // its properties.
            savedAccounts.RemoveAll(a => a.Username == account.Username);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(savedAccounts);
            await Xamarin.Essentials.SecureStorage.SetAsync(serviceId, json).ConfigureAwait(false);
        }

        public static async Task SaveAsync(Account account, string serviceId)
        {
            List<Account> savedAccounts = await FindAccountsForServiceAsync(serviceId).ConfigureAwait(false);
            // Replaces the stored account wholesale, so the saved copy ends up exactly equal to
            // the account passed in.
            savedAccounts.RemoveAll(a => a.Username == account.Username);
            savedAccounts.Add(account);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(savedAccounts);
            await Xamarin.Essentials.SecureStorage.SetAsync(serviceId, json).ConfigureAwait(false);
        }

        public static async Task<List<Account>> FindAccountsForServiceAsync(string serviceId)
        {
            var json = await Xamarin.Essentials.SecureStorage.GetAsync(serviceId).ConfigureAwait(false);
            // Any deserialization exception is swallowed and yields an empty list, so callers
            // start from a fresh list instead of failing.
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Account>>(json);
            }
            catch
            {
                return new List<Account>();
            }
        }

        #endregion
    }
}
