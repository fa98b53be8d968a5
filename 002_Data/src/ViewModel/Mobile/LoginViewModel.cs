/*
 * Login or sign-up payload, whose Birth defaults to DateTime.Now at construction unless a value is
 * supplied.
 */
using System;

namespace Data.ViewModel.Mobile
{
    public class LoginViewModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public Guid UserID { get; set; }
        public string MediaID { get; set; }
        public DateTime Birth { get; set; } = DateTime.Now;
    }
}
