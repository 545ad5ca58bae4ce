/*
 * Map pin that carries extra bindable state for a custom callout, such as text, image, color,
 * status and coordinates. Every property follows one pattern: a private backing field, a getter
 * that returns it, and a setter that stores the value and raises OnPropertyChanged with the
 * property's name only when the value really changes. Repeated assignments of the same value stay
 * silent, so bound views and renderers only react to real changes. Strings compare ordinally, the
 * image compares through object.Equals, and value types compare with !=.
 */
using System;
using Xamarin.Forms.Maps;
using Xamarin.Forms;
using MelriTix.Core.Helpers;

namespace MelriTix.Core.Models
{
    /// <summary>
    /// Extends the Xamarin.Forms.Maps Pin, so the OnPropertyChanged called by each setter is the
    /// inherited bindable-object notification that bound views listen to.
    /// </summary>
    public class CalloutPin:Pin
    {
        bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // The guard skips the notification when nothing changes; setting true twice raises
                // only one event.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }

        string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Ordinal comparison treats case differences as changes, so "Gate" to "gate"
                // notifies, while null to null does not.
                if (!string.Equals(_title, value, StringComparison.Ordinal))
                {
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }   

        string _subtitle;
        public string Subtitle
        {
            get
            {
                return _subtitle;
            }
            set
            {
                if (!string.Equals(_subtitle, value, StringComparison.Ordinal))
                {
                    _subtitle = value;
                    OnPropertyChanged(nameof(Subtitle));
                }
            }
        }

        bool _showCallout;
        public bool ShowCallout
        {
            get
            {
                return _showCallout;
            }
            set
            {
                if (_showCallout != value)
                {
                    _showCallout = value;
                    OnPropertyChanged(nameof(ShowCallout));
                }
            }
        }

        ImageSource _image;
        public ImageSource Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Static object.Equals copes with null on either side, so clearing an image that
                // is already null raises nothing; otherwise the ImageSource's own Equals decides.
                if (!Equals(_image, value))
                {
                    _image = value;
                    OnPropertyChanged(nameof(Image));
                }
            }
        }

        bool _isDraggable;
        public bool IsDraggable
        {
            get { return _isDraggable; }
            set
            {
                if (_isDraggable != value)
                {
                    _isDraggable = value;
                    OnPropertyChanged(nameof(IsDraggable));
                }
            }
        }

        Color _defaultPinColor;
        public Color DefaultPinColor
        {
            get { return _defaultPinColor; }
            set
            {
                // Color is a struct compared by its components, so assigning a new Color with the
                // same values counts as unchanged.
                if (_defaultPinColor != value)
                {
                    _defaultPinColor = value;
                    OnPropertyChanged(nameof(DefaultPinColor));
                }
            }
        }

        Guid _itemId;
        /// <summary>
        /// Starts as Guid.Empty until assigned.
        /// </summary>
        public Guid ItemId
        {
            get { return _itemId; }
            set
            {
                if (_itemId != value)
                {
                    _itemId = value;
                    OnPropertyChanged(nameof(ItemId));
                }
            }
        }

        string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                if (!string.Equals(_status, value, StringComparison.Ordinal))
                {
                    _status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        string _calloutImage;
        public string CalloutImage
        {
            get { return _calloutImage; }
            set
            {
                if (!string.Equals(_calloutImage, value, StringComparison.Ordinal))
                {
                    _calloutImage = value;
                    OnPropertyChanged(nameof(CalloutImage));
                }
            }
        }

        /// <summary>
        /// ActionDate is text, not a DateTime, so the same date written in a different format
        /// counts as a change and notifies.
        /// </summary>
        string _actionDate;
        public string ActionDate
        {
            get { return _actionDate; }
            set
            {
                if (!string.Equals(_actionDate, value, StringComparison.Ordinal))
                {
                    _actionDate = value;
                    OnPropertyChanged(nameof(ActionDate));
                }
            }
        }


        int _type;
        public int Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        bool _hasMarkerImage;
        public bool HasMarkerImage
        {
            get { return _hasMarkerImage; }
            set
            {
                if (_hasMarkerImage != value)
                {
                    _hasMarkerImage = value;
                    OnPropertyChanged(nameof(HasMarkerImage));
                }
            }
        }

        /// <summary>
        /// Longitude and Latitude are stored on their own; these setters do not touch the inherited
        /// Position, so keep the two in step when moving a pin.
        /// </summary>
        double _longitude;
        public double Longitude
        {
            get { return _longitude; }
            set
            {
                // Because NaN never equals itself, assigning NaN raises the event on every set.
                if (_longitude != value)
                {
                    _longitude = value;
                    OnPropertyChanged(nameof(Longitude));
                }
            }
        }

        double _latitude;
        public double Latitude
        {
            get { return _latitude; }
            set
            {
                if (_latitude != value)
                {
                    _latitude = value;
                    OnPropertyChanged(nameof(Latitude));
                }
            }
        }
    }
}
