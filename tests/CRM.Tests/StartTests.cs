/*
 * Checks that starting the phone shows the login page with its user, password and login controls,
 * and that SetLanguage swaps the shared CurrentLanguage dictionary only for an exact language
 * name.
 */
using CRM.Services;
using Xunit;

namespace CRM.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppStartsOnTheLoginScreen()
        {
            Start.Phone(out var screen);

            Assert.Contains("== LoginPage", screen);
            Assert.Contains("label: User", screen);
            Assert.Contains("label: Password", screen);
            Assert.Contains("button: Login", screen);
        }

        [Fact]
        public void SetLanguageSwitchesOnlyForAKnownLanguage()
        {
            CurrentLanguage.SetLanguage("SPANISH");
            Assert.Equal("Usuario", CurrentLanguage.dict.User);
            CurrentLanguage.SetLanguage("ENGLISH");
            Assert.Equal("User", CurrentLanguage.dict.User);
            // The name must match exactly: "Spanish" is ignored, so the English dictionary set
            // just before stays in place.
            CurrentLanguage.SetLanguage("Spanish");
            Assert.Equal("User", CurrentLanguage.dict.User);
        }
    }
}
