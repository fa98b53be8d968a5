/*
 * Sends error reports through the app's error handler and reads them back from the server's
 * recorded errors. It checks the user and client fields and that the access token never appears in
 * the serialized report.
 */
using System;
using System.Linq;
using App.Helpers;
using Data.ViewModel.Mobile;
using Newtonsoft.Json;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class ErrorTests
    {
        /// <summary>
        /// Raises the error on the UI thread and waits for the host to settle. It then takes the
        /// newest server report with that exact message. A GUID in each message keeps reports from
        /// different tests apart.
        /// </summary>
        static ErrorViewModel Report(string error)
        {
            Host.Ui.Invoke(() => App.App.Error(error, "detalhes"));
            Host.Settle();
            return ServerData.Errors.Last(e => e.Error == error);
        }

        [Fact]
        public void ErrorReportReachesTheServerWithUserAndClient()
        {
            Ready(false);
            Ready(true);
            var token = Storage.Token.AccessToken;
            var report = Report("Falha " + Guid.NewGuid());

            Assert.StartsWith("detalhes", report.Details);
            Assert.Equal("Salão Modelo", report.User);
            Assert.Equal("Cliente Exemplo", report.Client);
            Assert.DoesNotContain(token, JsonConvert.SerializeObject(report));
        }

        [Fact]
        public void ErrorReportWithoutTheClient_SaysATokenExistsButNeverSendsIt()
        {
            Ready(false);
            // The server does not know this token, so after the relaunch no client is loaded.
            Host.Ui.Invoke(() => Storage.Token = new JSONWebToken { AccessToken = "unknown-to-the-server", ExpireDate = DateTime.UtcNow.AddDays(30) });
            Relaunch();
            Assert.Null(App.Configuration.Client);

            var report = Report("Falha " + Guid.NewGuid());
            Assert.Equal("[token redacted]", report.Client);
            Assert.DoesNotContain("unknown-to-the-server", JsonConvert.SerializeObject(report));
            Ready(false);
        }
    }
}
