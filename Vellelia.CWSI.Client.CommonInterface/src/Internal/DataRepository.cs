/*
 * Keeps user-defined string key/value data in a concurrent dictionary. The data can be reached in
 * two ways: whole, as a Data object through the CWSI calls, and key by key through the ICallback
 * methods. Both views share the same dictionary, so a value set through one is seen by the other.
 */
using System.Collections.Concurrent;
using System.Linq;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class DataRepository : IDataRepository, ICallback
    {
        #region Fields

        private readonly ConcurrentDictionary<string, string> _dataDictionary = new ConcurrentDictionary<string, string>();

        #endregion Fields

        #region Methods

        #region IDataRepository Members

        /// <summary>
        /// Gets the data object.
        /// </summary>
        public ICWSIResponse<Data> GetData()
        {
            var data = new Data();
            foreach (var pair in _dataDictionary)
            {
                data.Content.Add(new Data.Pair() { Key = pair.Key, Value = pair.Value });
            }

            return new CWSIResponse<Data>(new Status { Code = HttpStatusCode.OK }, data);
        }

        /// <summary>
        /// Sets the data model object.
        /// </summary>
        /// <param name="data">The data model object.</param>
        public ICWSIResponse SetData(Data data)
        {
            if (data == null || data.Content == null)
            {
                // The request is rejected before any entry is touched. A null Data and a null
                // Content give the same BAD_REQUEST.
                return new CWSIResponse(new Status { Code = HttpStatusCode.BAD_REQUEST, Message = "Invalid/Unsupported data" });
            }

            foreach (var pair in data.Content)
            {
                // TryAdd never overwrites. If a key already exists, the old value is kept, and
                // duplicate keys within one request keep the first value.
                _dataDictionary.TryAdd(pair.Key, pair.Value);
            }

            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ICWSIResponse RemoveData()
        {
            _dataDictionary.Clear();
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        /// <summary>
        /// Returns null when the key is absent.
        /// </summary>
        public string GetUserDefinedData(string sKey)
        {
            string value;
            _dataDictionary.TryGetValue(sKey, out value);
            return value;
        }

        public string[] GetUserDefinedKeys()
        {
            // An empty store gives null rather than an empty array.
            if (_dataDictionary.IsEmpty)
            {
                return null;
            }

            return _dataDictionary.Keys.ToArray();
        }

        public bool RemoveUserDefinedData(string sKey)
        {
            string value;
            return _dataDictionary.TryRemove(sKey, out value);
        }

        public void SetUserDefinedData(string sKey, string sValue)
        {
            // Adds the key or replaces its value. This differs from SetData, which leaves existing
            // keys unchanged.
            _dataDictionary.AddOrUpdate(sKey, sValue, (key, oldValue) => sValue);
        }

        #endregion IDataRepository Members

        #endregion Methods
    }
}
