/*
 * Rebuilds its buttons each time ItemsSource takes a new value. Each button's command records its
 * item as SelectedItem, then raises the event with the item and its position in the list.
 */
using System;
using System.Collections;
using System.Linq;

using Xamarin.Forms;

namespace CRM.Controls
{
    /// <summary>
    /// A strip of tabs, one button per item; tapping one selects it and raises SelectedItemChanged.
    /// </summary>
    public class Segmented : StackLayout
    {
        /// <summary>
        /// A bindable property runs this change callback only when the new value differs from the
        /// old one, so adding items to the same collection does not rebuild the buttons.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Segmented), propertyChanged: (b, o, n) => ((Segmented)b).Fill());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem { get; private set; }

        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;

        public Segmented()
        {
            Orientation = StackOrientation.Horizontal;
        }

        void Fill()
        {
            Children.Clear();
            var items = ItemsSource?.Cast<object>().ToList();
            for (int i = 0; i < (items?.Count ?? 0); i++)
            {
                var item = items[i];
                // Each iteration gets its own copy because a lambda capturing i would see its
                // final value, the item count.
                var index = i;
                Children.Add(new Button
                {
                    Text = item?.ToString(),
                    Command = new Command(() =>
                    {
                        SelectedItem = item;
                        SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
                    })
                });
            }
        }
    }
}
