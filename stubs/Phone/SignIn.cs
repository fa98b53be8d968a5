// Stand-ins for the phone's Facebook and Google sign-in, which this machine can't reach: they ask
// the user for the identity the provider would give, on the next input line.
using System;
using System.Linq;
using App.Views;
using Data.ViewModel.Mobile;

namespace Phone
{
    public class FacebookLogin : App.Services.IFacebookLogin
    {
        readonly PhoneHost phone;

        public FacebookLogin(PhoneHost phone) => this.phone = phone;

        public void Connect() => phone.Ask("Facebook sign-in: type id, name, e-mail", answer =>
        {
            var identity = answer.Split(',').Select(part => part.Trim()).ToArray();
            BaseContentPage.Instance.ShowLoading();
            _ = BaseContentPage.Instance.LoginWithFacebook(identity[0], identity[1], identity[2]);
        });
    }

    public class GmailLogin : App.Services.IGmailLogin
    {
        readonly PhoneHost phone;

        public GmailLogin(PhoneHost phone) => this.phone = phone;

        public void Connect() => phone.Ask("Google sign-in: type id, name, e-mail", answer =>
        {
            var identity = answer.Split(',').Select(part => part.Trim()).ToArray();
            var user = new GoogleUserViewModel { Id = identity[0], Name = identity[1], Email = identity[2] };
            BaseContentPage.Instance.ShowLoading();
            _ = BaseContentPage.Instance.LoginWithFacebook(user.Id, user.Name, user.Email);
        });
    }
}
