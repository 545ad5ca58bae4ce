using System.Collections.Generic;
using Xamarin.Forms;

namespace MelriTix.Modules.Facilities.Behaviors
{
    /// <summary>
    /// Makes a view one star of a rating: the stars that share a GroupName form one rating, in the
    /// order they were attached, and a tap on the n-th star sets Rating to n on every star of the
    /// group. Rating has no value until a star is tapped.
    /// </summary>
    public class StarBehavior : Behavior<View>
    {
        private static readonly Dictionary<string, List<StarBehavior>> _groups = new Dictionary<string, List<StarBehavior>>();
        private TapGestureRecognizer _tapRecognizer;

        public static readonly BindableProperty GroupNameProperty =
            BindableProperty.Create(nameof(GroupName), typeof(string), typeof(StarBehavior), null,
                propertyChanged: OnGroupNameChanged);

        public static readonly BindableProperty RatingProperty =
            BindableProperty.Create(nameof(Rating), typeof(int?), typeof(StarBehavior), null, BindingMode.TwoWay);

        public string GroupName
        {
            get => (string)GetValue(GroupNameProperty);
            set => SetValue(GroupNameProperty, value);
        }

        public int? Rating
        {
            get => (int?)GetValue(RatingProperty);
            set => SetValue(RatingProperty, value);
        }

        protected override void OnAttachedTo(View view)
        {
            base.OnAttachedTo(view);
            _tapRecognizer = new TapGestureRecognizer();
            _tapRecognizer.Tapped += OnTapped;
            view.GestureRecognizers.Add(_tapRecognizer);
        }

        protected override void OnDetachingFrom(View view)
        {
            view.GestureRecognizers.Remove(_tapRecognizer);
            _tapRecognizer.Tapped -= OnTapped;
            Leave(GroupName);
            base.OnDetachingFrom(view);
        }

        private void OnTapped(object sender, System.EventArgs e)
        {
            if (GroupName == null || !_groups.TryGetValue(GroupName, out var group))
            {
                Rating = 1;
                return;
            }

            var rating = group.IndexOf(this) + 1;
            foreach (var star in group)
                star.Rating = rating;
        }

        private static void OnGroupNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var star = (StarBehavior)bindable;
            star.Leave((string)oldValue);
            if (newValue is string name)
            {
                if (!_groups.TryGetValue(name, out var group))
                    _groups[name] = group = new List<StarBehavior>();
                group.Add(star);
            }
        }

        private void Leave(string name)
        {
            if (name != null && _groups.TryGetValue(name, out var group))
            {
                group.Remove(this);
                if (group.Count == 0)
                    _groups.Remove(name);
            }
        }
    }
}
