/*
 * Declares a contract with one parameterless Connect method that returns nothing for callers to
 * use.
 */
namespace App.Services
{
    public interface IGmailLogin
    {
        void Connect();                
    }
}
