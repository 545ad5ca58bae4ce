/*
 * Extends a map pin with bindable data for a custom callout: item identity, status, image, date,
 * coordinates and display text. Each setter returns early when the new value equals the stored
 * one. Otherwise it stores the value and calls OnPropertyChanged, which takes the property name
 * from the caller, so bound views refresh only on real changes. No setter here reads or writes any
 * base Pin property.
 */
using System;
using Xamarin.Forms.Maps;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace MelriTix.Modules.Events.Models
{ 
    public class CalloutPin : Pin
    {
        private Guid itemId;
        private string status;
        private string calloutImage;
        private string actionDate;
        private int type;
        private bool hasMarkerImage;
        private double longitude;
        private double latitude;
        private string title;
        private string subTitle;
        private Color defaultPinColor;
        private bool showCallout;
        private ImageSource image;

        public  CalloutPin()
        {
            // The field starts false, so this assignment runs the setter, raises a change
            // notification and makes marker images the default.
            HasMarkerImage = true;
        }

        /// <summary>
        /// Item id
        /// </summary>
        public Guid ItemId
        {
            get => itemId;
            set
            {
                // Guid compares by value, so assigning the same id again raises nothing.
                if (itemId == value) return;
                itemId = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Item Status
        /// </summary>
        public string Status
        {
            get => status;
            set
            {
                // Ordinal comparison is case-sensitive, so a change in letter case alone counts as
                // a change and notifies; null and null are equal.
                if (string.Equals(status, value, StringComparison.Ordinal)) return;
                status = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Callout image
        /// </summary>
        public string CalloutImage
        {
            get => calloutImage;
            set
            {
                if (string.Equals(calloutImage, value, StringComparison.Ordinal)) return;
                calloutImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Event Date
        /// </summary>
        public string ActionDate
        {
            get => actionDate;
            set
            {
                if (string.Equals(actionDate, value, StringComparison.Ordinal)) return;
                actionDate = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Event -1, Issue-2 etc
        /// </summary>
        public int Type
        {
            get => type;
            set
            {
                // Plain int code with no check against EventType or any range, so any value is
                // stored.
                if (type == value) return;
                type = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Has marker image
        /// </summary>
        public bool HasMarkerImage
        {
            get => hasMarkerImage;
            set
            {
                if (hasMarkerImage == value) return;
                hasMarkerImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Item Longitude
        /// </summary>
        public double Longitude
        {
            get => longitude;
            set
            {
                // Double equality: NaN never equals itself, so assigning NaN notifies every time,
                // while 0.0 and -0.0 are equal and do not.
                if (longitude == value) return;
                longitude = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Item Latitude
        /// </summary>
        public double Latitude
        {
            get => latitude;
            set
            {
                if (latitude == value) return;
                latitude = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Event title
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal)) return;
                title = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Event Venue
        /// </summary>
        public string Subtitle
        {
            get => subTitle;
            set
            {
                if (string.Equals(subTitle, value, StringComparison.Ordinal)) return;
                subTitle = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Pin Color
        /// </summary>
        public Color DefaultPinColor
        {
            get => defaultPinColor;
            set
            {
                // Uses Color's equality operator, so a color with identical components counts as
                // unchanged.
                if (defaultPinColor == value) return;
                defaultPinColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Flag for whether the callout is shown; it is only stored and notified here and affects
        /// no other property.
        /// </summary>
        public bool ShowCallout
        {
            get => showCallout;
            set
            {
                if (showCallout == value) return;
                showCallout = value;
                OnPropertyChanged();
            }
        }

        public ImageSource Image
        {
            get => image;
            set
            {
                // object.Equals treats two nulls as equal and otherwise calls the instance's
                // Equals, so a new but equivalent source may still notify.
                if (object.Equals(image, value)) return;
                image = value;
                OnPropertyChanged();
            }
        }
    }
}
