/*
 * Error report whose ToString joins Error, Details, Client and User into one text.
 */
using System.Text;

namespace Data.ViewModel.Mobile
{
    public class ErrorViewModel
    {
        public string Error { get; set; }
        public string Details { get; set; }
        public string Client { get; set; }
        public string User { get; set; }

        /// <summary>
        /// With the parts "E", "D", "C" and "U", the result is E, a blank line, D, a blank line, C,
        /// then U, each on its own line. A null part becomes an empty line.
        /// </summary>
        public override string ToString()
        {
            var str = new StringBuilder();

            str.AppendLine(Error)
                .AppendLine()
                .AppendLine(Details)
                .AppendLine()
                .AppendLine(Client)
                .AppendLine(User);

            return str.ToString();
        }
    }
}
