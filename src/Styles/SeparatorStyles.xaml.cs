/*
 * Code-behind for a compiled XAML resource dictionary; constructing it loads the entries its
 * markup declares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeparatorStyles : ResourceDictionary
    {
        public SeparatorStyles()
        {
            InitializeComponent();
        }
    }
}
