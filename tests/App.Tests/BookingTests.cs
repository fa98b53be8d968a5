/*
 * Drives the booking flow end to end through the phone host's text commands, checking both the
 * screen text and what lands in ServerData. FreeHours asks the server's own FreeTimes for the
 * expected hours, so the Hora picker is compared against the same rule rather than fixed times,
 * except in the test that pins FreeTimes itself. Several tests add orders to ServerData directly,
 * or empty its products for a while, so they change shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Data.ViewModel.Mobile;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class BookingTests
    {
        static Data.Model.Service Service(string name) => ServerData.Services.Single(s => s.Name == name);
        static Data.Model.Worker Worker(string name) => ServerData.Workers.Single(w => w.Name == name);

        /// <summary>
        /// Reduces the free start times to distinct hour strings, in the order FreeTimes returns
        /// them, to match the Hora picker's items; taken periods count as already booked. Example:
        /// starts at 10:00, 10:15 and 11:00 give "10" and "11".
        /// </summary>
        static IEnumerable<string> FreeHours(string service, string worker, DateTime day, params PeriodViewModel[] taken) =>
            ServerData.FreeTimes(ServerData.Users[0], Service(service), Worker(worker), day, taken).Select(time => time.Hour.ToString()).Distinct();

        [Fact]
        public void BookAServiceWithAWorkerAndReserveAProduct()
        {
            Ready(true);
            Run("tap Agendar", "tap + Serviço", "tap Selecionar serviço");
            var screen = Run("tap Escova");
            Assert.Equal("AppointmentView", Page(screen));
            // Once a service is chosen, the worker selector must be usable; the phone's screen
            // text appends " (disabled)" to any element that is not.
            Assert.DoesNotContain("Selecionar funcionário (disabled)", screen);

            screen = Run("tap Selecionar funcionário");
            Assert.Contains("Bruno Lima", screen);
            Assert.DoesNotContain("Carla Mendes", screen);
            screen = Run("tap Bruno Lima");
            Assert.Equal("AppointmentView", Page(screen));
            Assert.DoesNotContain("date: " + DateTime.Today.ToString("yyyy-MM-dd") + " (disabled)", screen);

            var day = WorkDay(3);
            screen = Run("date " + day.ToString("yyyy-MM-dd"));
            Assert.Equal(FreeHours("Escova", "Bruno Lima", day), Items(screen, "Hora"));
            // Takes the first offered hour and then the first minute of that hour, so the booked
            // start is known for the checks against ServerData below.
            var hour = Items(screen, "Hora").First();
            var minute = Items(Run("pick Hora " + hour), "Minuto").First();
            Assert.Contains("Reservar produtos", Run("pick Minuto " + minute, "tap Seguinte"));

            // Neither a non-number nor zero may bring up an alert; only a positive quantity gets
            // the success alert.
            Assert.DoesNotContain("ALERT", Run("type Quantidade muitos", "tap Adicionar"));
            Assert.DoesNotContain("ALERT", Run("type Quantidade 0", "tap Adicionar"));
            Assert.Contains("ALERT Sucesso: Produto adicionado ao agendamento", Run("type Quantidade 2", "tap Adicionar"));
            // Adds the same product again while 2 is still typed, so its order line ends with
            // quantity 4, as checked against the stored order below.
            Run("answer Voltar pra lista", "tap Adicionar", "answer Voltar pra lista");
            // "#2" reaches the second quantity entry and the second Adicionar button, in screen
            // order.
            Assert.Contains("ALERT Sucesso", Run("type Quantidade 3 #2", "tap Adicionar #2"));
            Run("answer Voltar pra lista");
            Assert.Contains("ALERT Sucesso: O agendamento foi realizado", Run("tap Finalizar"));
            Assert.Equal("HomeView", Page(Run("answer Fechar")));

            var start = day.AddHours(int.Parse(hour)).AddMinutes(int.Parse(minute));
            var order = ServerData.Orders.Single(o => o.Services.Any(s => s.Start == start && s.WorkerID == Worker("Bruno Lima").ID));
            Assert.Equal(Service("Escova").ID, order.Services.Single().ServiceID);
            Assert.Equal(new[] { (ServerData.Products[0].ID, 4), (ServerData.Products[1].ID, 3) }, order.Products.Select(p => (p.ProductID.Value, p.Quantity)));
            // The total is the service's value plus each product's value times its quantity.
            Assert.Equal(Service("Escova").Value + 4 * ServerData.Products[0].Value + 3 * ServerData.Products[1].Value, order.TotalPrice);

            Assert.Contains(start.ToString("dd/MM/yy - HH:mm"), Run("tap menu.svg", "tap Meu perfil"));
        }

        [Fact]
        public void BookingLines_OneIncompleteAtATime_OtherLinesAndNoticeTaken_CloseIconRemoves()
        {
            Ready(true);
            Run("tap Agendar", "tap + Serviço");
            // A second line cannot be added while the first is still empty, and the alert blocks
            // other commands until it is answered.
            Assert.Contains("ALERT Erro: Preencha todos os dados ultimo serviço adicionado antes de continuar.", Run("tap + Serviço"));
            Run("answer Fechar");

            var day = WorkDay(5);
            Run("tap Selecionar serviço", "tap Corte de cabelo", "tap Selecionar funcionário", "tap Carla Mendes");
            var hour = Items(Run("date " + day.ToString("yyyy-MM-dd")), "Hora").First();
            var minute = Items(Run("pick Hora " + hour), "Minuto").First();
            Run("pick Minuto " + minute);
            var first = new PeriodViewModel(day.AddHours(int.Parse(hour)).AddMinutes(int.Parse(minute)), default);
            // The first line is counted as 30 minutes long when it is passed to FreeHours as taken
            // time.
            first.End = first.Start.AddMinutes(30);

            // Same worker: the first line's time is taken.
            Run("tap + Serviço", "tap Selecionar serviço", "tap Manicure", "tap Selecionar funcionário", "tap Carla Mendes");
            var screen = Run("date " + day.ToString("yyyy-MM-dd"));
            Assert.Equal(FreeHours("Manicure", "Carla Mendes", day, first), Items(screen, "Hora"));

            // Today: from midnight to now plus the service's notice is taken.
            var now = DateTime.Now;
            // The notice period runs from midnight to the current minute, with seconds dropped,
            // plus Manicure's AntecedenceRequiredInMinutes; for example, at 14:07:40 with 60
            // minutes it ends at 15:07.
            var notice = new PeriodViewModel(now.Date, new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0).AddMinutes(Service("Manicure").AntecedenceRequiredInMinutes));
            screen = Run("date " + now.ToString("yyyy-MM-dd"));
            Assert.Equal(FreeHours("Manicure", "Carla Mendes", now, first, notice), Items(screen, "Hora"));

            screen = Run("tap close.svg");
            // Closing removes one line: exactly one ServiceView remains, and it is the Manicure
            // line.
            Assert.Single(Regex.Matches(screen, "ServiceView"));
            Assert.Contains("Manicure", screen);
            Assert.DoesNotContain("Corte de cabelo", screen);
        }

        [Fact]
        public void BookingATimeTakenMeanwhile_ShowsTheServersMessage_AndGoesHome()
        {
            Ready(true);
            Run("tap Agendar");
            var start = AddLine("Corte de cabelo", "Carla Mendes", WorkDay(7));
            // The slot is booked straight into ServerData after the app has shown it as free, so
            // only the server's check at order time can refuse it.
            var taken = new Data.Model.OrderService { ID = Guid.NewGuid(), ServiceID = Service("Corte de cabelo").ID, WorkerID = Worker("Carla Mendes").ID, Start = start, End = start.AddMinutes(30) };
            ServerData.Orders.Add(new Data.Model.Order { ID = Guid.NewGuid(), Services = new List<Data.Model.OrderService> { taken }, Products = new List<Data.Model.OrderProduct>() });

            Run("tap Seguinte");
            var screen = Run("tap Finalizar");
            Assert.Contains($"ALERT Erro: O horário das {start:HH:mm} de {start:dd/MM} não está mais disponível.", screen);
            Assert.Equal("HomeView", Page(Run("answer Fechar")));
            Assert.Single(ServerData.BookedServices, s => s.Start == start);
        }

        [Fact]
        public void FreeTimes_KeepToWorkHours_AndClearOfLunchBlocksAndBookings()
        {
            // A Wednesday at least 60 days ahead, so today's notice period cannot cut into the
            // expected times.
            var wednesday = DateTime.Today.AddDays(60);
            while (wednesday.DayOfWeek != DayOfWeek.Wednesday)
                wednesday = wednesday.AddDays(1);
            IEnumerable<string> Starts(DateTime day) => ServerData.FreeTimes(ServerData.Users[0], Service("Escova"), Worker("Bruno Lima"), day, new PeriodViewModel[0]).Select(time => time.ToString("HH:mm"));

            // Bruno works 10:00 to 19:00 with lunch at 13:00, and is blocked every Wednesday from 15:00 to 16:30.
            var free = new[] { "10:00", "10:15", "10:30", "10:45", "11:00", "11:15", "11:30", "11:45", "12:00", "14:00", "16:30", "16:45", "17:00", "17:15", "17:30", "17:45", "18:00" };
            // The list fits a 60-minute service in quarter-hour steps: 12:00 is the last start
            // that ends by the 13:00 lunch, 14:00 the only one that ends by the 15:00 block, and
            // 18:00 the last that ends by 19:00.
            Assert.Equal(free, Starts(wednesday));
            // Five days after a Wednesday is a Monday, which gives no times at all.
            Assert.Empty(Starts(wednesday.AddDays(5)));
            Assert.Contains("15:00", Starts(wednesday.AddDays(1)));

            var booked = new Data.Model.OrderService { ID = Guid.NewGuid(), WorkerID = Worker("Bruno Lima").ID, Start = wednesday.AddHours(17), End = wednesday.AddHours(18) };
            ServerData.Orders.Add(new Data.Model.Order { ID = Guid.NewGuid(), Services = new List<Data.Model.OrderService> { booked }, Products = new List<Data.Model.OrderProduct>() });
            // A booking from 17:00 to 18:00 removes every start from 16:30 to 17:45, each of which
            // would overlap it, leaving the first ten (up to 14:00) plus 18:00.
            Assert.Equal(free.Take(10).Append("18:00"), Starts(wednesday));
        }

        [Fact]
        public void BookingSignedOut_AsksToSignIn_ThenReopens()
        {
            Ready(false);
            Assert.Contains("ALERT Login necessário", Run("tap Agendar"));
            Assert.Equal("HomeView", Page(Run("answer Cancelar")));

            // Answering Fazer login opens LoginView, and after signing in the app goes on to the
            // booking screen.
            Run("tap Agendar");
            Assert.Equal("LoginView", Page(Run("answer Fazer login")));
            Assert.Equal("AppointmentView", Page(Run("type E-mail " + Email, "type Senha " + Password, "tap Entrar")));
        }

        [Fact]
        public void BookingWithoutProducts_IsRegisteredRightAfterSeguinte()
        {
            Ready(true);
            Ready(false);
            var products = ServerData.Products.ToList();
            // Products are emptied for this test only and restored in finally, even on failure, so
            // later tests see the full list.
            ServerData.Products.Clear();
            try
            {
                Ready(true);
                Run("tap Agendar");
                var start = AddLine("Corte de cabelo", "Carla Mendes", WorkDay(6));
                // With no products to reserve, Seguinte places the order at once instead of
                // opening the product step.
                Assert.Contains("ALERT Sucesso: O agendamento foi realizado", Run("tap Seguinte"));
                Assert.Equal("HomeView", Page(Run("answer Fechar")));
                Assert.Contains(ServerData.Orders, order => order.Services.Any(s => s.Start == start) && !order.Products.Any());
            }
            finally
            {
                ServerData.Products.AddRange(products);
                Ready(false);
            }
        }
    }
}
