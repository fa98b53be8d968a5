// Replacement for the business's server: its data, kept in memory and loaded from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Data.Model;
using Data.ViewModel.Mobile;

namespace Server
{
    public class Store
    {
        public List<Segmento> Segmentos { get; set; } = new List<Segmento>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Worker> Workers { get; set; } = new List<Worker>();
        public List<Service> Services { get; set; } = new List<Service>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<Event> Events { get; set; } = new List<Event>();
        public List<Ads> Ads { get; set; } = new List<Ads>();
        public List<AdsUser> AdsUsers { get; set; } = new List<AdsUser>();
        public List<Block> Blocks { get; set; } = new List<Block>();
        public List<Client> Clients { get; set; } = new List<Client>();
        public List<Order> Orders { get; set; } = new List<Order>();

        /// <summary>
        /// The key that signs access tokens, base64; kept in data.json, so a token outlives a restart.
        /// </summary>
        public string TokenKey { get; set; }
        public List<ErrorViewModel> Errors { get; } = new List<ErrorViewModel>();

        public static Store Load(string path)
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
            return JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options);
        }

        public IEnumerable<OrderService> BookedServices => Orders.SelectMany(order => order.Services);

        /// <summary>
        /// A token "client ID.expiry ticks.signature" that carries the client and its expiry.
        /// </summary>
        public JSONWebToken IssueToken(Client client)
        {
            var expires = DateTime.UtcNow.AddDays(30);
            var claims = $"{client.ID}.{expires.Ticks}";
            return new JSONWebToken { AccessToken = claims + "." + Sign(claims), ExpireDate = expires };
        }

        /// <summary>
        /// The client of a bearer token that is well formed, signed with TokenKey and not expired; else null.
        /// </summary>
        public Client ClientOf(string authorization)
        {
            const string scheme = "Bearer ";
            var parts = authorization != null && authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase)
                ? authorization.Substring(scheme.Length).Split('.') : Array.Empty<string>();
            if (parts.Length != 3 || parts[2] != Sign(parts[0] + "." + parts[1])
                || !Guid.TryParse(parts[0], out var clientID) || !long.TryParse(parts[1], out var expires) || expires < DateTime.UtcNow.Ticks)
                return null;
            return Clients.FirstOrDefault(client => client.ID == clientID);
        }

        string Sign(string claims) => Convert.ToBase64String(HMACSHA256.HashData(Convert.FromBase64String(TokenKey), Encoding.UTF8.GetBytes(claims)));

        public static string Hash(string password, string salt) =>
            Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password ?? "", Convert.FromBase64String(salt), 10000, HashAlgorithmName.SHA256, 32));

        public static void SetPassword(Client client, string password)
        {
            client.Salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
            client.Hash = Hash(password, client.Salt);
        }

        /// <summary>
        /// The start times on that day at which the worker can perform the whole service: every
        /// IntervalTime minutes from work start, ending by work end, clear of lunch, the worker's
        /// blocks and bookings and the periods given.
        /// </summary>
        public IEnumerable<DateTime> FreeTimes(User user, Service service, Worker worker, DateTime day, IEnumerable<PeriodViewModel> periodsToIgnore)
        {
            day = day.Date;
            DateTime At(string name) => day + ((DateTime)typeof(Worker).GetProperty(name + day.DayOfWeek).GetValue(worker)).TimeOfDay;

            var busy = periodsToIgnore.ToList();
            busy.Add(new PeriodViewModel(At("LunchStart"), At("LunchEnd")));
            busy.AddRange(Blocks.Where(block => block.WorkerID == worker.ID).Select(block => Occurrence(block, day)).Where(period => period != null));
            busy.AddRange(BookedServices.Where(booked => booked.WorkerID == worker.ID).Select(booked => new PeriodViewModel(booked.Start, booked.End)));

            for (var start = At("WorkStart"); start.AddMinutes(service.TimeInMinutes) <= At("WorkEnd"); start = start.AddMinutes(user.IntervalTime))
            {
                var end = start.AddMinutes(service.TimeInMinutes);
                if (!busy.Any(period => period.Start < end && start < period.End))
                    yield return start;
            }
        }

        /// <summary>
        /// The block's span as it falls on that day: once at its own dates, weekly and fortnightly
        /// every 7 and 14 days from its start, monthly on the same day of the month; null when it
        /// does not fall on that day.
        /// </summary>
        static PeriodViewModel Occurrence(Block block, DateTime day)
        {
            if (block.Tipo == TipoBlock.UmaVez)
                return new PeriodViewModel(block.Start, block.End);
            var shift = day - block.Start.Date;
            var falls = block.Tipo == TipoBlock.Mensal ? day.Day == block.Start.Day : shift.Days % (int)block.Tipo == 0;
            return shift.Days >= 0 && falls ? new PeriodViewModel(block.Start + shift, block.End + shift) : null;
        }
    }
}
