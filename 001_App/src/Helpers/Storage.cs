/*
 * Keeps the login token as a JSON string in Application.Current.Properties under the "Token" key,
 * and works out whether the session is still usable from the token's expiry. Setting the token
 * also tells BaseContentPage.Instance that a login happened.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Data.ViewModel.Mobile;
using Xamarin.Forms;
using App.Views;

namespace App.Helpers
{
    public static class Storage
    {
        public static JSONWebToken Token
        {
            get
            {
                // A missing key or a blank string both mean no token, so the getter gives null
                // instead of throwing.
                if (!Application.Current.Properties.ContainsKey("Token"))
                    return null;
                else
                {
                    var result = Application.Current.Properties["Token"] as string;
                    if (string.IsNullOrWhiteSpace(result))
                        return null;
                    return JsonConvert.DeserializeObject<JSONWebToken>(result);
                }
            }

            set
            {
                // The old entry is removed first because Add throws when the key already exists.
                if (Application.Current.Properties.ContainsKey("Token"))
                    Application.Current.Properties.Remove("Token");
                // Assigning null stores the string "null", which the getter turns back into a null
                // token.
                Application.Current.Properties.Add("Token", JsonConvert.SerializeObject(value));
                // OnLogin runs on every assignment, including null, so it must cope with a missing
                // token.
                BaseContentPage.Instance.OnLogin();
            }
        }
        public static bool UserLogedIn
        {
            get
            {
                if (Token != null)
                {
                    // The token counts as logged in only if it expires more than two days from now
                    // in UTC. For example, an expiry three days away gives true, and one a day
                    // away gives false even though it is still valid. Each read of Token parses
                    // the stored JSON again.
                    return Token.ExpireDate > System.DateTime.UtcNow.AddDays(2);
                }
                else
                    return false;
            }
        }
    }
}
