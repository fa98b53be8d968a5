/*
 * Drives the app's screens with text commands and checks the rendered screen text. The tests cover
 * home content, the side menu, the ad banner, back navigation and the signed-out service, product
 * and event lists. Each test first puts the app into a signed-in or signed-out state with Ready.
 * It then inspects the screen text returned by Run and the page name given by Page.
 */
using System.Linq;
using System.Text.RegularExpressions;
using App.Views;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class NavigationTests
    {
        [Fact]
        public void HomeShowsTheBusinessAndDirections()
        {
            var screen = Ready(true);
            Assert.Contains("Salão Modelo", screen);
            // Only lines that start with exactly two spaces before Image are counted, so only
            // images at that indentation count; home must show two of them.
            Assert.Equal(2, Regex.Matches(screen, "^  Image", RegexOptions.Multiline).Count);
            Assert.Contains("OPEN " + App.Configuration.User.Address, Run("tap Como chegar"));
        }

        [Fact]
        public void SideMenuSignedOut()
        {
            Ready(false);
            var menu = Run("tap menu.svg");
            foreach (var item in new[] { "Menu", "FAZER AGENDAMENTO", "INSTAGRAM", "COMO CHEGAR", "EVENTOS E PROMOÇÕES", "NOSSOS SERVIÇOS", "NOSSOS PRODUTOS", "LOGIN" })
                Assert.Contains(item, menu);
            Assert.DoesNotContain("MEU PERFIL", menu);
            Assert.Contains("OPEN " + App.Configuration.User.Instagram, Run("tap Instagram"));
            Assert.DoesNotContain("MENU", Run("tap close.svg"));
        }

        [Fact]
        public void AdBannerOnEveryPageButHomeAndEvents()
        {
            Assert.DoesNotContain("Banner", Ready(true));
            var screen = Run("tap menu.svg", "tap Eventos e promoções");
            Assert.Contains("* Banner", screen);

            // Tapping the banner yields an OPEN line. The captured link must belong to an ad whose
            // Modo is Empresa or whose SegmentoID matches the first server user.
            var opened = Regex.Match(Run("tap Banner"), "OPEN (.*)").Groups[1].Value.Trim();
            var business = ServerData.Ads.Where(ads => ads.Modo == Data.Model.ModoExibicao.Empresa || ads.SegmentoID == ServerData.Users[0].SegmentoID);
            Assert.Contains(opened, business.Select(ads => ads.Link));
            // Opening a single event must leave no banner on screen.
            Assert.DoesNotContain("Banner", Run("tap Semana da escova"));
        }

        [Fact]
        public void BackPopsToThePageBefore_ButNotWhileLoading()
        {
            Ready(true);
            Run("tap menu.svg", "tap Eventos e promoções", "tap Semana da escova");
            Assert.Equal("EventsView", Page(Run("back")));

            // While the loading overlay shows, back must leave the current page and the overlay in
            // place. After the overlay is hidden, back works again and returns to HomeView.
            Host.Ui.Invoke(BaseContentPage.Instance.ShowLoading);
            var screen = Run("back");
            Assert.Equal("EventsView", Page(screen));
            Assert.Contains("LoadingView", screen);
            Host.Ui.Invoke(BaseContentPage.Instance.HideLoading);
            Assert.Equal("HomeView", Page(Run("back")));
        }

        [Fact]
        public void ServicesListSignedOut()
        {
            Ready(false);
            var screen = Run("tap menu.svg", "tap Nossos serviços");
            Assert.Equal("ServiceListView", Page(screen));
            foreach (var service in ServerData.Services)
                foreach (var text in new[] { service.Name, service.Description, service.TimeInMinutes.ToString(), "R$ " + service.Value.ToString("0.00"), service.ValueInFidelityPoints.ToString() })
                    Assert.Contains(text, screen);
            Assert.DoesNotContain("* Frame", screen);
        }

        [Fact]
        public void ProductsListSignedOut()
        {
            Ready(false);
            var screen = Run("tap menu.svg", "tap Nossos produtos");
            Assert.Equal("ProductView", Page(screen));
            foreach (var product in ServerData.Products)
                foreach (var text in new[] { product.Name, product.Description, "R$ " + product.Value.ToString("0.00"), product.ValueInFidelityPoints.ToString() })
                    Assert.Contains(text, screen);
            // Signed out, the product list offers no Adicionar or Finalizar buttons.
            Assert.DoesNotContain("[Adicionar]", screen);
            Assert.DoesNotContain("[Finalizar]", screen);
        }

        [Fact]
        public void EventsAndAnEventsPage()
        {
            Ready(false);
            var screen = Run("tap menu.svg", "tap Eventos e promoções");
            // Each event title is followed on the next line, indented four spaces, by its end date
            // as dd/MM. Black Friday must not appear in the list at all.
            Assert.Contains("Semana da escova\n    Até 20/12", screen);
            Assert.Contains("Dia da noiva\n    Até 30/06", screen);
            Assert.DoesNotContain("Black Friday", screen);

            screen = Run("tap Dia da noiva");
            Assert.Equal("EventView", Page(screen));
            Assert.Contains("Pacote completo para noivas com hora marcada.", screen);
            Assert.Contains(" - ", screen);
        }
    }
}
