/*
 * Token response with an access token, an expiry date and a TokenType that defaults to "bearer".
 */
using System;

namespace Data.ViewModel.Mobile
{
    public class JSONWebToken
    {
        public string AccessToken { get; set; }
        public string TokenType { get; set; } = "bearer";
        public DateTime ExpireDate { get; set; }
    }
}
