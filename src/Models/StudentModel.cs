/*
 * Carries one student's profile: identity, programme, contact, intake and file-name fields. dob is
 * nullable, so a missing birth date stays null rather than a default DateTime; entryyear and
 * duration are ints.
 */
using System;

namespace FenveDex.Models
{
    public class StudentModel
    {
        public string entryno { get; set; }
        public string regno { get; set; }
        public string firstname { get; set; }
        public DateTime? dob { get; set; }
        public string gender { get; set; }
        public string nationality { get; set; }
        public string religion { get; set; }
        public string entrymethod { get; set; }
        public string progid { get; set; }
        public string studPhone { get; set; }
        public string email { get; set; }
        public int entryyear { get; set; }
        public string studsesion { get; set; }
        public string home_dist { get; set; }
        public string intake { get; set; }
        /// <summary>
        /// The numeric gradSystemID and the gradSystem string are separate properties, and no code
        /// here keeps them consistent with each other.
        /// </summary>
        public int gradSystemID { get; set; }
        public string othername { get; set; }
        public int duration { get; set; }
        public string photofile { get; set; }
        public string progname { get; set; }
        public string gradSystem { get; set; }
        public string specialisation { get; set; }
        public string signfile { get; set; }
        public string studCampus { get; set; }
    }
}
