/*
 * A map control whose bindable properties hold a set of callout pins, the selected pin, the map
 * centre and region, display flags, and commands for pin, callout and user-location events.
 * Selection, centre and region bind TwoWay, so a value written to them on this control also
 * reaches the bound source; the command properties bind OneWay. Every property setter skips an
 * equal value, then stores it and raises a change notification. Beyond these properties the class
 * holds no state, and a static helper returns the great-circle distance between two positions in
 * miles, kilometres or nautical miles.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MelriTix.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MelriTix.Core.Controls
{
	public class PelrivikCustomMap : Map
	{
        #region properties

        public static readonly BindableProperty CustomPinsProperty = BindableProperty.Create("CustomPins", typeof(IEnumerable<CalloutPin>), typeof(PelrivikCustomMap), null);

        public static readonly BindableProperty UseMapCenterAsCustomPinProperty = BindableProperty.Create("UseMapCenterAsCustomPin", typeof(bool), typeof(PelrivikCustomMap), null);

        /// <summary>
        /// TwoWay: a pin stored here on the control side is pushed back to the bound source as well
        /// as received from it.
        /// </summary>
        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create("SelectedPin", typeof(CalloutPin), typeof(PelrivikCustomMap), null, BindingMode.TwoWay);

        /// <summary>
        /// The default is a Position built with no arguments, so latitude and longitude both start
        /// at 0; like the region, it binds TwoWay.
        /// </summary>
        public static readonly BindableProperty MapCenterProperty = BindableProperty.Create("MapCenter", typeof(Position), typeof(PelrivikCustomMap), new Position(), BindingMode.TwoWay);

        public static readonly BindableProperty MapRegionProperty = BindableProperty.Create("MapRegion", typeof(MapSpan), typeof(PelrivikCustomMap), null, BindingMode.TwoWay);

        /// <summary>
        /// Each command property binds OneWay, from source to control, and defaults to null.
        /// </summary>
        public static readonly BindableProperty PinSelectedCommandProperty = BindableProperty.Create("PinSelectedCommand", typeof(ICommand), typeof(PelrivikCustomMap), null, BindingMode.OneWay);

        public static readonly BindableProperty PinsReadyCommandProperty = BindableProperty.Create("PinsReadyCommand", typeof(ICommand), typeof(PelrivikCustomMap), null, BindingMode.OneWay);

        public static readonly BindableProperty IsRegionChangeAnimatedProperty = BindableProperty.Create("IsRegionChangeAnimated", typeof(bool), typeof(PelrivikCustomMap), false, BindingMode.OneWay);

        public static readonly BindableProperty CalloutClickedCommandProperty = BindableProperty.Create("CalloutClickedCommand", typeof(ICommand), typeof(PelrivikCustomMap), null, BindingMode.OneWay);

        public static readonly BindableProperty UserLocationChangedCommandProperty = BindableProperty.Create("UserLocationChangedCommand", typeof(ICommand), typeof(PelrivikCustomMap), null, BindingMode.OneWay);

        public static readonly BindableProperty DontShowCalloutProperty = BindableProperty.Create("DontShowCallout", typeof(bool), typeof(PelrivikCustomMap), false, BindingMode.OneWay);
        #endregion

        #region methods
        public ICommand PinsReadyCommand
        {
            get => (ICommand)GetValue(PinsReadyCommandProperty);
            set
            {
                if (Equals(PinsReadyCommand, value))
                    return;
                SetValue(PinsReadyCommandProperty, value);
                OnPropertyChanged(nameof(PinsReadyCommand));
            }
        }

        public IEnumerable<CalloutPin> CustomPins
        {
            get => (IEnumerable<CalloutPin>)GetValue(CustomPinsProperty);
            set
            {
                // The static object Equals returns true for the same instance, so assigning the
                // same collection again is skipped even if its items have changed.
                if (Equals(CustomPins, value))
                    return;
                SetValue(CustomPinsProperty, value);
                OnPropertyChanged(nameof(CustomPins));
            }
        }

        public bool UseMapCenterAsCustomPin
        {
            get => (bool)GetValue(UseMapCenterAsCustomPinProperty);
            set
            {
                if (UseMapCenterAsCustomPin == value)
                    return;
                SetValue(UseMapCenterAsCustomPinProperty, value);
                OnPropertyChanged(nameof(UseMapCenterAsCustomPin));
            }
        }

        public CalloutPin SelectedPin
        {
            get => (CalloutPin)GetValue(SelectedPinProperty);
            set
            {
                // If both values are null or are the same instance, the assignment is skipped;
                // otherwise the pin's own Equals decides.
                if (Equals(SelectedPin, value))
                    return;
                SetValue(SelectedPinProperty, value);
                OnPropertyChanged(nameof(SelectedPin));
            }
        }

        public bool IsRegionChangeAnimated
        {
            get => (bool)GetValue(IsRegionChangeAnimatedProperty);
            set
            {
                if (IsRegionChangeAnimated == value)
                    return;
                SetValue(IsRegionChangeAnimatedProperty, value);
                OnPropertyChanged(nameof(IsRegionChangeAnimated));
            }
        }


        public Position MapCenter
        {
            get => (Position)GetValue(MapCenterProperty);
            set
            {
                // Position is a struct compared with ==, so assigning the same coordinates again
                // raises no notification.
                if (MapCenter == value)
                    return;
                SetValue(MapCenterProperty, value);
                OnPropertyChanged(nameof(MapCenter));
            }
        }

        public bool DontShowCallout
        {
            get => (bool)GetValue(DontShowCalloutProperty);
            set
            {
                if (DontShowCallout == value)
                    return;
                SetValue(DontShowCalloutProperty, value);
                OnPropertyChanged(nameof(DontShowCallout));
            }
        }

        public MapSpan MapRegion
        {
            get => (MapSpan)GetValue(MapRegionProperty);
            set
            {
                if (MapRegion == value)
                    return;
                SetValue(MapRegionProperty, value);
                OnPropertyChanged(nameof(MapRegion));
            }
        }

        public ICommand PinSelectedCommand
        {
            get => (ICommand)GetValue(PinSelectedCommandProperty);
            set
            {
                if (Equals(PinSelectedCommand, value))
                    return;
                SetValue(PinSelectedCommandProperty, value);
                OnPropertyChanged(nameof(PinSelectedCommand));
            }
        }

        public ICommand CalloutClickedCommand
        {
            get => (ICommand)GetValue(CalloutClickedCommandProperty);
            set
            {
                if (Equals(CalloutClickedCommand, value))
                    return;
                SetValue(CalloutClickedCommandProperty, value);
                OnPropertyChanged(nameof(CalloutClickedCommand));
            }
        }

        public ICommand UserLocationChangedCommand
        {
            get => (ICommand)GetValue(UserLocationChangedCommandProperty);
            set
            {
                if (Equals(UserLocationChangedCommand, value))
                    return;
                SetValue(UserLocationChangedCommandProperty, value);
                OnPropertyChanged(nameof(UserLocationChangedCommand));
            }
        }

        /// <summary>
        /// This guards against both a null command and one that refuses the parameter; the same
        /// parameter goes unchanged to CanExecute and then to Execute.
        /// </summary>
        private void RaiseCommand(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// Returns statute miles unless unit is 'K' or 'N', in either case. For example, two points
        /// on one meridian that are one degree of latitude apart give an arc of 1 degree, which is
        /// about 69.09 miles, 111.19 with 'K' or 60.00 with 'N'.
        /// </summary>
        public static double DistanceBetweenPositions(Position position1, Position position2, char unit)
        {
            var lat1 = position1.Latitude;
            var lon1 = position1.Longitude;
            var lat2 = position2.Latitude;
            var lon2 = position2.Longitude;

            // Only the longitude difference enters the formula, and the latitude terms are
            // symmetric, so swapping the two positions gives the same result.
            var theta = lon1 - lon2;
            // Spherical law of cosines: this is the cosine of the central angle between the
            // points, built from both latitudes and the longitude difference. Rounding can take it
            // just past 1 for the same point, so it is kept within [-1, 1] for the arc cosine.
            var dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
            dist = Math.Acos(Math.Max(-1, Math.Min(1, dist)));
            // Acos yields 0 to π, so the arc here is 0 to 180 degrees before it is scaled.
            dist = rad2deg(dist);
            // Sixty nautical miles per degree of arc, times 1.1515 statute miles per nautical
            // mile, gives statute miles; for example, 1 degree gives 69.09.
            dist = dist * 60 * 1.1515;
            // The char is turned into a string and lower-cased, so 'K' and 'k' both match; any
            // other char, such as 'M', leaves the value in miles.
            if (unit.ToString().ToLower() == "k")
            {
                // Miles to kilometres: 69.09 × 1.609344 ≈ 111.19.
                dist = dist * 1.609344;
            }
            else if (unit.ToString().ToLower() == "n")
            {
                // Miles to nautical miles: 69.09 × 0.8684 ≈ 60.00, back near the 60 per degree the
                // value started from.
                dist = dist * 0.8684;
            }

            return dist;
        }
        /// <summary>
        /// For example, 180 gives π and 90 gives π/2.
        /// </summary>
        private static double deg2rad(double deg)
        {
            return deg * Math.PI / 180.0;
        }
        /// <summary>
        /// The inverse of deg2rad: π gives 180.
        /// </summary>
        private static double rad2deg(double rad)
        {
            return rad / Math.PI * 180.0;
        }
        #endregion
    }
}
