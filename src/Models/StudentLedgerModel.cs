/*
 * Holds one ledger transaction in both typed and display forms: transaction_amount is an int and
 * transactionDate a DateTime, while dr_amount, cr_amount, formated_date and curr_balance are
 * strings filled separately.
 */
using System;

namespace FenveDex.Models
{
    public class StudentLedgerModel
    {
        public string accName { get; set; }
        public string stud_details { get; set; }
        public string dr_amount { get; set; }
        public string cr_amount { get; set; }
        public string formated_date { get; set; }
        public int TID { get; set; }
        public string accountcode { get; set; }
        public string account_type { get; set; }
        public string transactionType { get; set; }
        public int transaction_amount { get; set; }
        public string particulars { get; set; }
        public string voucherNo { get; set; }
        /// <summary>
        /// An int held alongside the string voucherNo; nothing here keeps the two in step.
        /// </summary>
        public int realVoucherno { get; set; }
        public DateTime transactionDate { get; set; }
        public string teller { get; set; }
        public DateTime timeLog { get; set; }
        public string folio { get; set; }
        public string curr_balance { get; set; }
        public string trans_currency { get; set; }
    }
}
