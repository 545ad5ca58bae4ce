using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MelriTix.Core.ViewModels
{
    /// <summary>
    /// One group of a grouped picker list: the items under their group key.
    /// </summary>
    public class ItemPickerListGrouping<TKey, TItem> : ObservableCollection<TItem>
    {
        public ItemPickerListGrouping(TKey key, IEnumerable<TItem> items) : base(items)
        {
            Key = key;
        }

        public TKey Key { get; }
    }
}
