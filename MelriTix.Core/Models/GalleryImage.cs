/*
 * Holds one gallery picture for data binding: its title, description, local id, image source,
 * small and large URLs, grid column and row, and folder and owner ids. Every setter compares the
 * incoming value with its backing field and returns early when they match. Otherwise it stores the
 * value and calls the inherited OnPropertyChanged with the matching PropertyType member, so
 * listeners hear only of real changes. The constructor sends a new GUID string through the ImageId
 * setter, so each instance starts with its own id.
 */
using System;
using Xamarin.Forms;
using XLabs.Data;

namespace MelriTix.Core.Models
{
    public class GalleryImage : ObservableObject
    {
        public GalleryImage()
        {
            // Guid.ToString() uses the default 36-character hyphenated format. Because the value
            // goes through the setter, a change notification fires here, before outside code could
            // have subscribed.
            ImageId = Guid.NewGuid().ToString();
        }



        #region props

        private string _title;
        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "a" to "A" notifies, while
                // null to null or an identical string does not.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                OnPropertyChanged(PropertyType.Title);
            }
        }

        private string _imageId;
        /// <summary>
        /// Local Image Id
        /// </summary>
        public string ImageId
        {
            get { return _imageId; }
            set
            {
                // Assigning a different string replaces the generated GUID, and nothing here
                // checks that the new value is unique or non-null.
                if (string.Equals(_imageId, value, StringComparison.Ordinal))
                    return;

                _imageId = value;
                OnPropertyChanged(PropertyType.ImageId);
            }
        }


        private ImageSource _source;
        /// <summary>
        /// Image source of image to be added to the gallery
        /// </summary>
        public ImageSource Source
        {
            get { return _source; }
            set
            {
                // The static object.Equals returns true when both are null and otherwise defers to
                // the ImageSource's own Equals. A distinct object holding the same picture
                // therefore counts as a change unless that type overrides equality.
                if (Equals(_source, value))
                    return;

                _source = value;
                OnPropertyChanged(PropertyType.Source);
            }
        }

        private string _imageUrl;
        /// <summary>
        /// Image Url
        /// </summary>
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                if (string.Equals(_imageUrl, value, StringComparison.Ordinal))
                    return;

                _imageUrl = value;
                OnPropertyChanged(PropertyType.ImageUrl);
            }
        }

        private string _imageUrlLarge;
        /// <summary>
        /// ImageUrlLarge
        /// </summary>
        public string ImageUrlLarge
        {
            get { return _imageUrlLarge; }
            set
            {
                if (string.Equals(_imageUrlLarge, value, StringComparison.Ordinal))
                    return;

                _imageUrlLarge = value;
                OnPropertyChanged(PropertyType.ImageUrlLarge);
            }
        }



        private string _description;
        /// <summary>
        /// Image Description
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;

                _description = value;
                OnPropertyChanged(PropertyType.Description);
            }
        }

        private int _column;
        /// <summary>
        /// Column
        /// </summary>
        public int Column
        {
            get { return _column; }
            set
            {
                // Integers compare by value and start at 0, so setting 0 on a new instance raises
                // nothing.
                if (_column == value)
                    return;

                _column = value;
                OnPropertyChanged(PropertyType.Column);
            }
        }

        private int _row;
        /// <summary>
        /// Row
        /// </summary>
        public int Row
        {
            get { return _row; }
            set
            {
                // Column and Row are not range-checked, so negative values are stored and
                // announced as given.
                if (_row == value)
                    return;

                _row = value;
                OnPropertyChanged(PropertyType.Row);
            }
        }

        private string _folderId;
        /// <summary>
        /// FolderId
        /// </summary>
        public string folderId
        {
            get { return _folderId; }
            set
            {
                if (string.Equals(_folderId, value, StringComparison.Ordinal))
                    return;

                _folderId = value;
                OnPropertyChanged(PropertyType.folderId);
            }
        }


        private string _ownerId;
        /// <summary>
        /// owner Id
        /// </summary>
        public string OwnerId
        {
            get { return _ownerId; }
            set
            {
                if (string.Equals(_ownerId, value, StringComparison.Ordinal))
                    return;

                _ownerId = value;
                OnPropertyChanged(PropertyType.OwnerId);
            }
        }


        #endregion
    }
}
