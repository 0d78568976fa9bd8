/*
 * Holds one course result: score is an int, while gradept, gpa and CreditUnits are doubles.
 */
namespace FenveDex.Models
{
    public class StudentResultsModel
    {
        public string coursename { get; set; }
        public int ID { get; set; }
        public string regno { get; set; }
        public string courseid { get; set; }
        public int semester { get; set; }
        public string acad { get; set; }
        public int studyyear { get; set; }
        public int score { get; set; }
        public string grade { get; set; }
        public double gradept { get; set; }
        public double gpa { get; set; }
        public string result_comment { get; set; }
        public double CreditUnits { get; set; }
        /// <summary>
        /// Read-only label, e.g. "CS101" and "Algebra" give "CS101: Algebra"; a null coursename
        /// leaves just "CS101: ".
        /// </summary>
        public string courseinfo { get { return courseid + ": " + coursename; } }
        public string progid { get; set; }
    }
}
