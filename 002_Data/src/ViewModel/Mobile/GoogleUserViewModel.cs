/*
 * Profile data with a string Id, full and split names, an email and a picture Uri.
 */
using System;

namespace Data.ViewModel.Mobile
{
    public class GoogleUserViewModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string Email { get; set; }
        public Uri Picture { get; set; }
    }
}
