/*
 * Resource dictionary filled from the compiled markup in Styles/LabelStyles.xaml. The constructor
 * loads that markup into this instance, and the Preserve attribute keeps its members from being
 * stripped by the linker.
 */
namespace CRM.Styles
{
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Styles/LabelStyles.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public class LabelStyles : global::Xamarin.Forms.ResourceDictionary
    {
        
        public LabelStyles()
        {
            this.InitializeComponent();
        }
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::CRM.Styles.LabelStyles));
        }
    }
}
