/*
 * Adds cgpa and a string bal to the registration fields; unlike RegistrationModel,
 * examClearanceDate is typed Object, so it accepts any value, including null.
 */
using System;

namespace FenveDex.Models
{
    public class SummaryDataModel
    {
        public double cgpa { get; set; }
        public string bal { get; set; }
        public int ID { get; set; }
        public string regno { get; set; }
        public string acad_year { get; set; }
        public int semester { get; set; }
        public string regstatus { get; set; }
        public int studyyear { get; set; }
        public string id_cardStatus { get; set; }
        public string residence_status { get; set; }
        public string reg_CardStatus { get; set; }
        public string examClearance { get; set; }
        public Object examClearanceDate { get; set; }
        public string clearedBy { get; set; }
        public string registeredBy { get; set; }
        /// <summary>
        /// Read-only, e.g. studyyear 2, semester 1, acad_year "2021/2022" give "YEAR 2, SEM 1
        /// 2021/2022", with no comma before the year.
        /// </summary>
        public string study_summary { get { return $"YEAR {studyyear}, SEM {semester} {acad_year}"; } }
    }
}
