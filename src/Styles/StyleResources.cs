// The eight hand-copied style dictionaries load their XAML at run time (LoadFromXaml), so their
// resource ids are declared here instead of in XamlG's output (the project takes them out of XamlG).
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.ButtonStyles.xaml", "Styles/ButtonStyles.xaml", typeof(CRM.Styles.ButtonStyles))]
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.Colors.xaml", "Styles/Colors.xaml", typeof(CRM.Styles.Colors))]
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.EntryStyles.xaml", "Styles/EntryStyles.xaml", typeof(CRM.Styles.EntryStyles))]
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.FontIcons.xaml", "Styles/FontIcons.xaml", typeof(CRM.Styles.FontIcons))]
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.LabelStyles.xaml", "Styles/LabelStyles.xaml", typeof(CRM.Styles.LabelStyles))]
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.ListStyles.xaml", "Styles/ListStyles.xaml", typeof(CRM.Styles.ListStyles))]
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.PickerStyles.xaml", "Styles/PickerStyles.xaml", typeof(CRM.Styles.PickerStyles))]
[assembly: Xamarin.Forms.Xaml.XamlResourceId("CRM.Styles.SegmentedControlStyles.xaml", "Styles/SegmentedControlStyles.xaml", typeof(CRM.Styles.SegmentedControlStyles))]
