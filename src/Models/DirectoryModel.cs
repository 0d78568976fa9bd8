/*
 * Holds one directory entry: a code, a name, and phone and email.
 */
namespace FenveDex.Models
{
    public class DirectoryModel
    {
        public string code { get; set; }
        public string dir_name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
}
