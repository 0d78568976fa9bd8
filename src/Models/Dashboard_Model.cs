/*
 * Groups dashboard balances and counts, all held as strings, so any arithmetic happens elsewhere;
 * without a modifier the class is internal.
 */
namespace FenveDex.Models
{
    class Dashboard_Model
    {
        public string MyBalance { get; set; }
        public string EgoBalance { get; set; }
        public string AfrBalance { get; set; }
        public string TotalMsgs { get; set; }
        public string TotalSessions { get; set; }
        public string AllMessages { get; set; }
        public string TotalContacts { get; set; }
        public string TotalClients { get; set; }
    }
}
