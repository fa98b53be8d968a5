// Replacement for the business's server (not part of this project): the API that the app's
// HttpService calls, answering from the data in Store.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Data.Model;
using Data.ViewModel.Mobile;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// The server for these arguments (--urls), not yet started.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var db = Store.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
            builder.Services.AddSingleton(db);
            var app = builder.Build();

            // One request at a time, so the lists are never read while another request changes them.
            var gate = new SemaphoreSlim(1);
            app.Use(async (context, next) =>
            {
                await gate.WaitAsync();
                try { await next(context); }
                finally { gate.Release(); }
            });

            var api = app.MapGroup("/api");

            api.MapGet("/user/{id}/ads", (Guid id) =>
            {
                var user = db.Users.FirstOrDefault(u => u.ID == id);
                return db.Ads.Where(ads => ads.IsActive && (ads.Modo == ModoExibicao.Empresa
                        ? db.AdsUsers.Any(link => link.AdsID == ads.ID && link.UserID == id)
                        : ads.SegmentoID != null && ads.SegmentoID == user?.SegmentoID))
                    .Select(ads => (AdsViewModel)ads).ToList();
            });
            api.MapGet("/user/{id}/workers", (Guid id) => db.Workers.Where(w => w.UserID == id).Select(w => (WorkerViewModel)w).ToList());
            api.MapGet("/user/{id}/services", (Guid id) => db.Services.Where(s => s.UserID == id).Select(s => (ServiceViewModel)s).ToList());
            api.MapGet("/user/{id}/products", (Guid id) => db.Products.Where(p => p.UserID == id).Select(p => (ProductViewModel)p).ToList());
            api.MapGet("/user/{id}/events", (Guid id) => db.Events.Where(e => e.UserID == id && e.End >= DateTime.Now).Select(e => (EventViewModel)e).ToList());
            api.MapGet("/user/{id}/events/{eventID}", (Guid id, Guid eventID) =>
            {
                var found = db.Events.FirstOrDefault(e => e.UserID == id && e.ID == eventID);
                return found == null ? Results.NotFound() : Results.Ok((EventViewModel)found);
            });

            api.MapPost("/user/register", (LoginViewModel login) =>
            {
                if (db.Clients.Any(c => c.UserID == login.UserID && string.Equals(c.Email, login.Email, StringComparison.OrdinalIgnoreCase)))
                    return Results.Text("Este e-mail já está cadastrado.", statusCode: 400);
                var client = new Client { ID = Guid.NewGuid(), Name = login.Name, Email = login.Email, BirthDate = login.Birth, UserID = login.UserID };
                Store.SetPassword(client, login.Password);
                db.Clients.Add(client);
                return Results.Ok(db.IssueToken(client));
            });
            api.MapPost("/user/login", (LoginViewModel login) =>
            {
                var client = db.Clients.FirstOrDefault(c => c.UserID == login.UserID && c.Hash != null
                    && string.Equals(c.Email, login.Email, StringComparison.OrdinalIgnoreCase) && c.Hash == Store.Hash(login.Password, c.Salt));
                return client == null ? Results.Text("E-mail ou senha inválidos.", statusCode: 400) : Results.Ok(db.IssueToken(client));
            });
            api.MapPost("/user/login/facebook", (LoginViewModel login) =>
            {
                var client = db.Clients.FirstOrDefault(c => c.UserID == login.UserID && c.MediaID == login.MediaID)
                    ?? db.Clients.FirstOrDefault(c => c.UserID == login.UserID && string.Equals(c.Email, login.Email, StringComparison.OrdinalIgnoreCase));
                if (client == null)
                {
                    client = new Client { ID = Guid.NewGuid(), Name = login.Name, Email = login.Email, BirthDate = login.Birth, UserID = login.UserID };
                    db.Clients.Add(client);
                }
                client.MediaID = login.MediaID;
                return Results.Ok(db.IssueToken(client));
            });

            api.MapGet("/client/profile", (HttpRequest request) =>
            {
                var client = db.ClientOf(request.Headers.Authorization);
                return client == null ? Results.Unauthorized() : Results.Ok((ClientViewModel)client);
            });
            api.MapGet("/client/order", (HttpRequest request) =>
            {
                var client = db.ClientOf(request.Headers.Authorization);
                return client == null ? Results.Unauthorized()
                    : Results.Ok(db.BookedServices.Where(s => s.ClientID == client.ID).Select(s => (ClientOrderServiceViewModel)s).ToList());
            });

            api.MapPost("/user/times", (AvailableTimeRequestViewModel request) =>
            {
                var user = db.Users.FirstOrDefault(u => u.ID == request.UserID);
                var service = db.Services.FirstOrDefault(s => s.ID == request.ServiceID);
                var worker = db.Workers.FirstOrDefault(w => w.ID == request.WorkerID);
                if (user == null || service == null || worker == null)
                    return Results.NotFound();
                return Results.Ok(db.FreeTimes(user, service, worker, request.Day, request.PeriodsToIgnore)
                    .GroupBy(time => time.Hour)
                    .Select(hour => new AvailableTimeViewModel { Hour = hour.Key, Minutes = hour.Select(time => time.Minute).ToList() }).ToList());
            });

            api.MapPost("/user/order", (OrderRequestViewModel request) =>
            {
                var user = db.Users.FirstOrDefault(u => u.ID == request.UserID);
                var order = new Order { ID = Guid.NewGuid(), RegisterDate = DateTime.Now, UserID = request.UserID, ClientID = request.ClientID, Services = new(), Products = new() };
                foreach (var line in request.Services)
                {
                    var service = db.Services.FirstOrDefault(s => s.ID == line.ServiceID);
                    var worker = db.Workers.FirstOrDefault(w => w.ID == line.WorkerID);
                    var taken = order.Services.Where(s => s.WorkerID == line.WorkerID).Select(s => new PeriodViewModel(s.Start, s.End));
                    if (user == null || service == null || worker == null || !db.FreeTimes(user, service, worker, line.Start, taken).Contains(line.Start))
                        return Results.Text($"O horário das {line.Start:HH:mm} de {line.Start:dd/MM} não está mais disponível.", statusCode: 400);
                    order.Services.Add(new OrderService
                    {
                        ID = Guid.NewGuid(), OrderID = order.ID, ClientID = request.ClientID, ServiceID = service.ID, WorkerID = worker.ID,
                        Start = line.Start, End = line.Start.AddMinutes(service.TimeInMinutes),
                        TotalPrice = service.Value, TotalFidelityPointsReceived = service.FidelityPointsOwnedOnBuyed
                    });
                }
                foreach (var line in request.Products)
                {
                    var product = db.Products.FirstOrDefault(p => p.ID == line.ProductID);
                    if (product == null)
                        return Results.Text("Produto não encontrado.", statusCode: 400);
                    order.Products.Add(new OrderProduct
                    {
                        ID = Guid.NewGuid(), OrderID = order.ID, ClientID = request.ClientID, ProductID = product.ID, Quantity = line.Quantity,
                        TotalPrice = product.Value * line.Quantity, TotalFidelityPointsReceived = product.FidelityPointsOwnedOnBuyed * line.Quantity
                    });
                }
                order.FirstServiceDate = order.Services.Select(s => s.Start).DefaultIfEmpty(order.RegisterDate).Min();
                order.Products.ForEach(p => p.Date = order.FirstServiceDate);
                order.TotalPrice = order.Services.Sum(s => s.TotalPrice) + order.Products.Sum(p => p.TotalPrice);
                order.TotalFidelityPointsReceived = order.Services.Sum(s => s.TotalFidelityPointsReceived) + order.Products.Sum(p => p.TotalFidelityPointsReceived);
                db.Orders.Add(order);
                return Results.Ok(order.ID);
            });
            api.MapDelete("/user/order/{id}", (Guid id) =>
            {
                var order = db.Orders.FirstOrDefault(o => o.Services.Any(s => s.ID == id));
                if (order == null)
                    return Results.NotFound();
                order.Services.RemoveAll(s => s.ID == id);
                if (!order.Services.Any() && !order.Products.Any())
                    db.Orders.Remove(order);
                return Results.Ok();
            });

            api.MapPost("/user/error", (ErrorViewModel error) =>
            {
                Console.WriteLine(error);
                db.Errors.Add(error);
            });

            return app;
        }
    }
}
