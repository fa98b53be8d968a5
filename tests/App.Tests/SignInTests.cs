/*
 * Covers sign-in and account creation through the login screens. This includes email and password
 * sign-in, empty-field and server error alerts, new accounts, Facebook and Google sign-in, logout
 * and the token expiry rule. Screens are driven with tap, type and answer commands. Results are
 * checked on screen and in the server's stored clients.
 */
using System;
using System.Linq;
using App.Helpers;
using Data.ViewModel.Mobile;
using Server;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignInWithEmailAndPassword()
        {
            Ready(false);
            var screen = Run("tap menu.svg", "tap Login", "type E-mail " + Email, "type Senha " + Password, "tap Entrar");

            Assert.Equal("HomeView", Page(screen));
            Assert.Contains("Salão Modelo", screen);
            Assert.True(SignedIn);
            screen = Run("tap menu.svg");
            Assert.Contains("MEU PERFIL", screen);
            Assert.Contains("LOGOUT", screen);
            Run("tap close.svg");
        }

        [Fact]
        public void LoginAndRegister_RefuseEmptyFields_AndShowTheServersMessage()
        {
            Ready(false);
            Run("tap menu.svg", "tap Login", "type E-mail " + Email);
            // Only the e-mail is filled, so the app refuses with its own message. After a wrong
            // password is typed, the message shown comes from the server.
            Assert.Contains("ALERT Erro: Preencha e-mail e senha para fazer login.", Run("tap Entrar"));
            Run("answer Voltar", "type Senha errada");
            var screen = Run("tap Entrar");
            Assert.Contains("ALERT Erro: E-mail ou senha inválidos.", screen);
            Assert.Equal("LoginView", Page(Run("answer Fechar")));
            Assert.False(SignedIn);

            Run("tap Criar conta", "type Nome Alguém", "type E-mail alguem@exemplo.com");
            Assert.Contains("ALERT Erro: Preencha todos os campos", Run("tap Cadastrar"));
            Run("answer Fechar");
            // The register form had no password, so no client with that e-mail may reach the
            // server.
            Assert.DoesNotContain(ServerData.Clients, client => client.Email == "alguem@exemplo.com");
        }

        [Fact]
        public void CreateAnAccount()
        {
            Ready(false);
            // A random e-mail keeps repeated runs from colliding with an existing client.
            var email = $"nova{Guid.NewGuid():N}@exemplo.com";
            var screen = Run("tap menu.svg", "tap Login", "tap Criar conta", "type Nome Nova Cliente", "type E-mail " + email, "type Senha segredo1", "tap Cadastrar");

            Assert.Equal("HomeView", Page(screen));
            Assert.True(SignedIn);
            var client = ServerData.Clients.Single(c => c.Email == email);
            Assert.Equal("Nova Cliente", client.Name);
            // The stored hash must equal Store.Hash of the typed password with the client's own
            // salt.
            Assert.Equal(Store.Hash("segredo1", client.Salt), client.Hash);
            Run("tap menu.svg", "tap Logout");
        }

        [Fact]
        public void SignInWithFacebookCreatesTheClient_AndWithGmailFindsItByEmail()
        {
            Ready(false);
            var id = "fb-" + Guid.NewGuid().ToString("N");
            Assert.Contains("ASK Facebook", Run("tap menu.svg", "tap Login", "tap Entrar com facebook"));
            // The reply to the Facebook prompt is a comma-separated media ID, name and e-mail. A
            // fresh ID must lead the server to create a new client.
            var screen = Run($"{id}, Face Cliente, {id}@exemplo.com");
            Assert.Equal("HomeView", Page(screen));
            Assert.True(SignedIn);
            Assert.Equal("Face Cliente", ServerData.Clients.Single(c => c.MediaID == id).Name);

            id = "g-" + Guid.NewGuid().ToString("N");
            Assert.Contains("ASK Google", Run("tap menu.svg", "tap Logout", "tap menu.svg", "tap Login", "tap Entrar com gmail"));
            // Google sign-in with the existing test e-mail must attach the new media ID to that
            // one client; Single fails if a second client appears.
            Assert.Equal("HomeView", Page(Run($"{id}, Cliente Exemplo, {Email}")));
            Assert.Equal(id, ServerData.Clients.Single(c => c.Email == Email).MediaID);
        }

        [Fact]
        public void LogOutDropsTheTokenAndTheDownloads()
        {
            Ready(true);
            Run("tap menu.svg", "tap Logout");

            Assert.False(SignedIn);
            // After logout the service download no longer counts as completed; signing back in
            // completes it again.
            Assert.False(HttpService.ServiceStats.IsCompleted);
            var menu = Run("tap menu.svg");
            Assert.Contains("LOGIN", menu);
            Assert.DoesNotContain("LOGOUT", menu);
            Run("tap Login", "type E-mail " + Email, "type Senha " + Password, "tap Entrar");
            Assert.True(HttpService.ServiceStats.IsCompleted);
        }

        [Fact]
        public void TokenEndingWithinTwoDays_CountsAsSignedOut()
        {
            Ready(false);
            // A token that expires in one day counts as signed out and one that expires in three
            // days counts as signed in, which puts the cut-off between them.
            Host.Ui.Invoke(() => Storage.Token = new JSONWebToken { AccessToken = "a", ExpireDate = DateTime.UtcNow.AddDays(1) });
            Assert.False(SignedIn);
            Assert.Contains("LOGIN", Run("tap menu.svg"));

            Host.Ui.Invoke(() => Storage.Token = new JSONWebToken { AccessToken = "a", ExpireDate = DateTime.UtcNow.AddDays(3) });
            Assert.True(SignedIn);
            Assert.Contains("LOGOUT", Run("look"));
            Run("tap Logout");
        }
    }
}
