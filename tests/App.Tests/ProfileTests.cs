/*
 * Seeds two future bookings for the test client on the server, signs in and checks how the profile
 * orders its bookings. It also checks that cancelling removes the soonest one from both the screen
 * and the server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Data.Model;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// Adds a server order with one line for the first service and the first worker. The end
        /// comes from the service duration and the price from the service value. The line is
        /// returned so its start and ID can be compared later.
        /// </summary>
        static OrderService Book(Client client, DateTime start)
        {
            var service = ServerData.Services[0];
            var line = new OrderService { ID = Guid.NewGuid(), ClientID = client.ID, ServiceID = service.ID, WorkerID = ServerData.Workers[0].ID, Start = start, End = start.AddMinutes(service.TimeInMinutes), TotalPrice = service.Value };
            ServerData.Orders.Add(new Order { ID = Guid.NewGuid(), ClientID = client.ID, UserID = client.UserID, Services = new List<OrderService> { line }, Products = new List<OrderProduct>() });
            return line;
        }

        [Fact]
        public void ProfileListsUpcomingSoonestFirstThenPastNewestFirst_AndCancelsAnUpcomingOne()
        {
            Ready(false);
            var client = ServerData.Clients.Single(c => c.Email == Email);
            // Starts at the next full hour: at 14:35 this gives 15:00 today. At 23:35 the added
            // hour rolls over to midnight, which is still in the future.
            var soonest = Book(client, DateTime.Today.AddHours(DateTime.Now.Hour + 1));
            Book(client, WorkDay(20).AddHours(9));
            Ready(true);

            var screen = Run("tap menu.svg", "tap Meu perfil");
            Assert.Contains("Meus pontos de fidelidade:\n  " + client.FidelityPoints, screen);
            var starts = Regex.Matches(screen, @"Início\n\s*(.+)").Select(m => DateTime.ParseExact(m.Groups[1].Value.Trim(), "dd/MM/yy - HH:mm", CultureInfo.InvariantCulture)).ToList();
            // Upcoming is the leading run of future starts and everything after it counts as past.
            // A future start placed after a past one therefore fails the descending-order and
            // not-after-now checks.
            var upcoming = starts.TakeWhile(start => start > DateTime.Now).ToList();
            var past = starts.Skip(upcoming.Count).ToList();
            Assert.Equal(upcoming.OrderBy(start => start), upcoming);
            Assert.Equal(past.OrderByDescending(start => start), past);
            Assert.All(past, start => Assert.True(start <= DateTime.Now));
            Assert.Equal(ServerData.BookedServices.Count(s => s.ClientID == client.ID), starts.Count);
            Assert.Equal(upcoming.Count, Regex.Matches(screen, @"\[Cancelar agendamento\]").Count);
            Assert.Equal(soonest.Start, upcoming[0]);

            screen = Run("tap Cancelar agendamento");
            Assert.Contains("ALERT Sucesso: Agendamento cancelado com sucesso.", screen);
            Assert.DoesNotContain(soonest.Start.ToString("dd/MM/yy - HH:mm"), screen);
            Assert.DoesNotContain(ServerData.BookedServices, s => s.ID == soonest.ID);
        }
    }
}
