/*
 * A bindable group of events with long and short header names. The setters skip equal values and
 * raise PropertyChanged through the collection's own notification, so header bindings update
 * alongside item changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MelriTix.Modules.Events.Models
{
    public class EventGroupModel : ObservableCollection<Event>
    {
        private string longName;
        private string shortName;

        public string LongName
        {
            get => longName;
            set
            {
                // Ordinal, case-sensitive comparison, so a change in letter case alone notifies.
                if (string.Equals(longName, value, StringComparison.Ordinal)) return;
                longName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LongName)));
            }
        }
        public string ShortName
        {
            get => shortName;
            set
            {
                if (string.Equals(shortName, value, StringComparison.Ordinal)) return;
                shortName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShortName)));
            }
        }
    }
}
