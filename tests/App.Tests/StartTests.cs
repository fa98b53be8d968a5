using Xunit;
using static App.Tests.Fixture;

namespace App.Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_SignedOutAndroidStartsAtLogin()
        {
            Assert.StartsWith("LoginView", FirstScreen);
            foreach (var text in new[] { "Image", "E-mail:", "Senha:", "[Entrar]", "[Criar conta]", "[Entrar com facebook]", "[Entrar com gmail]" })
                Assert.Contains(text, FirstScreen);
        }
    }
}
