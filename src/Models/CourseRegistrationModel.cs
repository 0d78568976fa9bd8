/*
 * Carries one course registration record as settable properties with no logic; semester is an int,
 * while the ids and acad_year are strings.
 */
namespace FenveDex.Models
{
    public class CourseRegistrationModel
    {
        public int ID { get; set; }
        public string regno { get; set; }
        public string courseID { get; set; }
        public string acad_year { get; set; }
        public int semester { get; set; }
        public string course_status { get; set; }
        public string prog_id { get; set; }
        public string stud_session { get; set; }
        public string courseName { get; set; }
    }
}
