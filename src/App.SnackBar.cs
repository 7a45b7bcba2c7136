/*
 * Exposes a single SnackBar instance, created once, through App.
 */
using CRM.Services;

namespace CRM
{
    public partial class App
    {
        public static SnackBar SnackBar { get; } = new SnackBar();
    }
}
