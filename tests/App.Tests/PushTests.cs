/*
 * Feeds push notifications that carry event IDs to the app and checks where navigation lands. With
 * only one page open, the event opens directly. With more pages open, an alert asks first, and
 * Voltar keeps the current page.
 */
using App.Views;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class PushTests
    {
        /// <summary>
        /// Bride is the ID whose event page shows Dia da noiva; Unknown is used as an ID that loads
        /// no event.
        /// </summary>
        const string Bride = "66666666-0000-4000-8000-000000000002";
        const string Unknown = "66666666-0000-4000-8000-000000000009";

        [Fact]
        public void PushWithOnePageOpenOpensTheEvent()
        {
            Ready(true);
            // Backs out until one page remains, because only then does a push open the event
            // without asking.
            for (var pages = BaseContentPage.Instance.Pages.Count; pages > 1; pages--)
                Run("back");

            var screen = Run("push " + Bride);
            Assert.Equal("EventView", Page(screen));
            Assert.Contains("Dia da noiva", screen);
            Assert.DoesNotContain("LoadingView", screen);

            Run("back");
            // A second push for the same event must also open it, with no loading overlay left
            // behind.
            screen = Run("push " + Bride);
            Assert.Equal("EventView", Page(screen));
            Assert.DoesNotContain("LoadingView", screen);

            // A malformed or unknown event ID: the loading hides, the error is reported, nothing is cached.
            Run("back");
            var errors = ServerData.Errors.Count;
            Assert.DoesNotContain("LoadingView", Run("push nonsense"));
            Assert.Equal(errors + 1, ServerData.Errors.Count);
            Run("push " + Unknown);
            Assert.DoesNotContain(null, App.Configuration.Events);
        }

        [Fact]
        public void PushWithMorePagesOpen_AsksFirst()
        {
            Ready(true);
            Run("tap menu.svg", "tap Eventos e promoções");

            Assert.Contains("ALERT Novo evento: Um novo evento acabou de ser cadastrado! [Ver mais detalhes][Voltar]", Run("push " + Bride));
            Assert.Equal("EventsView", Page(Run("answer Voltar")));

            Run("push " + Bride);
            var screen = Run("answer Ver mais detalhes");
            Assert.Equal("EventView", Page(screen));
            Assert.Contains("Dia da noiva", screen);
            Assert.Equal("EventsView", Page(Run("back")));

            // Asking for details of an unknown event keeps the user on the events list, with no
            // loading overlay left behind.
            Run("push " + Unknown);
            screen = Run("answer Ver mais detalhes");
            Assert.Equal("EventsView", Page(screen));
            Assert.DoesNotContain("LoadingView", screen);
        }
    }
}
