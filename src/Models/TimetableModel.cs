/*
 * Holds one timetable slot, pairing codes (staffCode, courseID, progcode, campusId, roomNo) with
 * display names (emp_name, course_name, programe_name, campus_name, RoomName); nothing here keeps
 * a code and its name consistent.
 */
namespace FenveDex.Models
{
    public class TimetableModel
    {
        public int ID { get; set; }
        public string staffCode { get; set; }
        public string courseID { get; set; }
        public string acad_year { get; set; }
        public int semester { get; set; }
        public string progcode { get; set; }
        public int cyear { get; set; }
        public string stud_session { get; set; }
        public string intake { get; set; }
        public string stream { get; set; }
        public string course_name { get; set; }
        public string emp_name { get; set; }
        public int campusId { get; set; }
        public string roomNo { get; set; }
        public string lectureday { get; set; }
        public string programe_name { get; set; }
        public string campus_name { get; set; }
        public string RoomName { get; set; }
        /// <summary>
        /// An int beside the lectureday string, giving days a numeric order for sorting.
        /// </summary>
        public int DayNo { get; set; }
    }
}
