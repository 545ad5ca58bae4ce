using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using MelriTix.Core.Extensions;
using MelriTix.Core.Repositories;
using MelriTix.Core.Settings;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;

namespace MelriTix.Core.Services
{
    /// <summary>
    /// Base of the data services: the stored backend settings and token, the connection state, and
    /// a wrapper for backend calls.
    /// </summary>
    public class BaseDataService
    {
        /// <summary>
        /// Cache key of the ids of the items the user has read.
        /// </summary>
        private const string ReadItemsKey = "readItems";

        /// <summary>
        /// True when the phone reports internet access, read at each call.
        /// </summary>
        public bool IsConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;

        #region Stored settings
        /// <summary>
        /// The stored "Token" that signs the user in, the same as LorverelSettings.Token.
        /// </summary>
        public string AccessToken
        {
            get => LorverelSettings.Token;
            set => LorverelSettings.Token = value;
        }

        public string BackendUrl
        {
            get => LorverelSettings.BackendUrl;
            set => LorverelSettings.BackendUrl = value;
        }

        public string Domain
        {
            get => LorverelSettings.Domain;
            set => LorverelSettings.Domain = value;
        }

        public int ApplicationId
        {
            get => LorverelSettings.ApplicationId;
            set => LorverelSettings.ApplicationId = value;
        }

        public string LogoUrl
        {
            get => LorverelSettings.LogoUrl;
            set => LorverelSettings.LogoUrl = value;
        }

        public string Color1
        {
            get => LorverelSettings.Color1;
            set => LorverelSettings.Color1 = value;
        }

        public string Color2
        {
            get => LorverelSettings.Color2;
            set => LorverelSettings.Color2 = value;
        }

        public string Color3
        {
            get => LorverelSettings.Color3;
            set => LorverelSettings.Color3 = value;
        }

        public string Username
        {
            get => LorverelSettings.UserName;
            set => LorverelSettings.UserName = value;
        }
        #endregion

        /// <summary>
        /// Runs a backend call. An exception from it is printed and reported; it is then thrown on
        /// when throwException is true, else the fallback is returned.
        /// </summary>
        public async Task<T> ExecuteRemote<T>(Func<Task<T>> remoteCall, T fallback = default, bool throwException = true)
        {
            try
            {
                return await remoteCall();
            }
            catch (Exception ex)
            {
                ex.Print();
                Crashes.TrackError(ex);
                if (throwException)
                {
                    throw;
                }
                return fallback;
            }
        }

        #region Read items
        /// <summary>
        /// Adds the id to the stored read ids; an id already there is not added again.
        /// </summary>
        public static async Task InsertReadItemAsync(string id)
        {
            var readIds = await GetReadItemsKeysAsync();
            if (!readIds.Contains(id))
            {
                readIds.Add(id);
                await BlobCacheProvider.LorverelBlobCache.InsertObject(ReadItemsKey, readIds);
            }
        }

        /// <summary>
        /// The stored read ids, empty when none are stored.
        /// </summary>
        public static async Task<List<string>> GetReadItemsKeysAsync()
        {
            return await BlobCacheProvider.LorverelBlobCache.GetOrCreateObject(ReadItemsKey, () => new List<string>());
        }
        #endregion
    }
}
