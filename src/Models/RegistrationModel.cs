/*
 * Carries one semester registration record, with statuses as strings and a nullable
 * examClearanceDate that can be left empty.
 */
using System;

namespace FenveDex.Models
{
    public class RegistrationModel
    {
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
        public DateTime? examClearanceDate { get; set; }
        public string clearedBy { get; set; }
        public string registeredBy { get; set; }
        /// <summary>
        /// Read-only label, e.g. acad_year "2020/2021" and semester 2 give "2020/2021, SEM 2".
        /// </summary>
        public string acad_details { get{ return acad_year + ", SEM " + semester; } }
    }
}
