/*
 * Signs in, opens the profile and checks that the app's configuration holds each server entity
 * mapped field by field: services, workers, the signed-in client and every booked service line.
 */
using System.Linq;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class ConversionTests
    {
        [Fact]
        public void TheAppGetsTheServersEntitiesAsViewModels()
        {
            Ready(false);
            Ready(true);
            Run("tap menu.svg", "tap Meu perfil");

            foreach (var service in ServerData.Services)
            {
                var model = App.Configuration.Services.Single(s => s.ID == service.ID);
                // Assert.Equal compares these sequences in order, so the app must keep the worker
                // IDs in the server's link order.
                Assert.Equal(service.ServiceWorker.Select(link => link.WorkerID.Value), model.WorkerIDs);
                Assert.Equal(service.ValueInFidelityPoints, model.ValueFidelity);
                Assert.Equal(service.FidelityPointsOwnedOnBuyed, model.FidelityPointsReceived);
            }
            Assert.Equal(ServerData.Workers.Select(w => (w.ID, w.Name)), App.Configuration.Workers.Select(w => (w.ID, w.Name)));
            var client = ServerData.Clients.Single(c => c.Email == Email);
            Assert.Equal((client.ID, client.Name, client.FidelityPoints), (App.Configuration.Client.ID, App.Configuration.Client.Name, App.Configuration.Client.FidelityPoints));
            // The loop runs over the app's booked lines, so each of them must exist on the server;
            // server lines that are missing from the app are not caught here.
            foreach (var booked in App.Configuration.OrderServices)
            {
                var line = ServerData.BookedServices.Single(s => s.ID == booked.OrderServiceID);
                Assert.Equal((line.ServiceID.Value, line.WorkerID, line.Start, line.TotalPrice), (booked.ServiceID, booked.WorkerID, booked.Start, booked.Value));
            }
        }
    }
}
