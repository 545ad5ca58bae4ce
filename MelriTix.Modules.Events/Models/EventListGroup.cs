/*
 * A keyed observable group for grouped lists, with the key fixed at construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MelriTix.Modules.Events.Models
{
    public class EventListGroup<K, T> : ObservableCollection<T>
    {
        private K key;

        public K Key
        {
            get => key;
            private set
            {
                if (object.Equals(key, value)) return;
                key = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Key)));
            }
        }

        public EventListGroup(K Key, IEnumerable<T> items)
        {
            this.Key = Key;
            // Items are added to the inner list directly, so no collection-changed events fire
            // while it fills; a null sequence throws here.
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
