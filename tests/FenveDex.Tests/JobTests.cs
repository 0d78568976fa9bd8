/*
 * Runs the app's jobs end to end: each test gets a fresh college server and headless phone from
 * PhoneSession, types the same commands a person would enter on standard input, and checks the
 * text screen returned after each. Phone.Do runs one command, while the inherited Do runs several
 * and returns only the last screen. Connectivity and Preferences are static and are reset in the
 * PhoneSession constructor, so a test that changes them does not affect the next one. The logout
 * test runs the phone as its own process, because answering yes ends that process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xunit;

namespace FenveDex.Tests
{
    /// <summary>The jobs of shared/DESIGN.md, driven through stubs/Phone against stubs/CollegeServer.</summary>
    public class JobTests : PhoneSession
    {
        [Fact]
        public void Start_shows_the_login_page()
        {
            // Start returns the first screen as text, with each control on its own line as "Kind
            // name: value" and a button's label in brackets.
            var screen = Phone.Start();
            Assert.StartsWith("== Login ==\n", screen);
            Assert.Contains("Entry txtUserName: \nEntry txtPassword: \nButton cmdLogin: [Login]", screen);
        }

        [Fact]
        public void Login_reaches_student_home_with_the_summary_the_server_computed()
        {
            // Login types the fixed registration number and the default password "amara22", then
            // returns the screen shown after cmdLogin.
            var home = Login();
            Assert.Contains("AMARA NAKATO", home);
            Assert.Contains("Study Details:\nYEAR 3, SEM 1 2024/2025", home);
            Assert.Contains("Registration:\nNOT REGISTERED", home);
            Assert.Contains("Current CGPA:\n3.86", home);
            Assert.Contains("Fees Balance:\n1,250,000", home);
            // The bracketed numbers are the list indices that a later "tap dashBoardList N"
            // command uses.
            Assert.Contains("[0] ACADEMICS\n  [1] FINANCE\n  [2] ENQUIRIES\n  [3] BRAVIVIA DIRECTORY", home);
        }

        [Fact]
        public void Login_refuses_a_wrong_password_and_needs_the_network()
        {
            // "amara23" is one character off the default password, so the server refuses it and
            // the app shows a dialog.
            Assert.Contains("Access Denied. Please try again [Denied]", Login("amara23"));
            Assert.StartsWith("== Login ==", Phone.Do("OK"));
            // The fields still hold what was typed, so only the network state differs on this
            // second attempt.
            Connectivity.NetworkAccess = NetworkAccess.None;
            Assert.Contains("Internet Connection Error! Please check", Phone.Do("click cmdLogin"));
        }

        [Fact]
        public void Academics_centre_opens_its_pages_the_web_viewer_and_the_browser()
        {
            Login();
            // The first tap opens the academics centre from home, and each later tap picks from
            // the centre's own list.
            Phone.Do("tap dashBoardList 0");
            Assert.Contains("REGISTRATION CENTRE", Do("tap dashBoardList 0"));
            Assert.Contains("RESULTS CENTRE", Do("back", "tap dashBoardList 1"));
            Assert.Contains("NEW ENQUIRY", Do("back", "tap dashBoardList 2"));
            // Index 3 opens a dialog, so the next command answers it with "OK" and not "back".
            Assert.Contains("DIALOG : Coming Soon", Do("back", "tap dashBoardList 3"));
            Assert.Contains("== Webmail ==\nWebView webView: https://webmail.university.example", Do("OK", "tap dashBoardList 4"));
            Assert.StartsWith("BROWSER https://elearning.university.example/\n", Do("back", "tap dashBoardList 5"));
            // Indices 5 and 6 only write a BROWSER line through Screen.Show and open no page, so
            // no "back" comes before the next tap.
            Assert.StartsWith("BROWSER https://lib.university.example/\n", Phone.Do("tap dashBoardList 6"));
            Assert.Contains("== Academic Calenda ==\nWebView webView: https://university.example/academic-calender/", Phone.Do("tap dashBoardList 7"));
        }

        [Fact]
        public void Results_show_the_picked_semester_and_its_gpa()
        {
            Login();
            // "pick txtSemester 1" selects picker item 1, so only that semester's rows are shown
            // and CSC111 is left out.
            var screen = Do("tap dashBoardList 0", "tap dashBoardList 1", "pick txtSemester 1");
            Assert.Contains("[0] CSC121: Data Structures | Credit Units: 4 | PASS | 77 | B+ | 4.5", screen);
            Assert.Contains("[2] MTH121: Linear Algebra", screen);
            Assert.DoesNotContain("CSC111", screen);
            Assert.Contains("GRADE POINT AVERAGE:\n3.45", screen);
            // A tapped result is cast to the row type the list holds: the app stays on the page.
            Assert.Contains("RESULTS CENTRE", Phone.Do("tap lv_resultsList 0"));
            // A semester without results shows no rows and not the GPA of the one shown before.
            var empty = Phone.Do("pick txtStudyYear 2");
            // "[0]" marks a list's first row, so its absence means the list is empty.
            Assert.DoesNotContain("[0]", empty);
            Assert.Contains("GRADE POINT AVERAGE:\n***", empty);
        }

        [Fact]
        public void Registration_history_registers_a_semester_once_and_opens_course_registration()
        {
            Login();
            var history = Do("tap dashBoardList 0", "tap dashBoardList 0");
            Assert.Contains("[4] 2024/2025, SEM 1 | YEAR: 3 | NOT REGISTERED", history);
            // Tapping a history row opens an action sheet, and its option is picked by typing the
            // option's label as the next command.
            Assert.Contains("You are now registered for 2024/2025, semester 1.", Do("tap lv_reghistory 4", "Semester Registration"));
            // The same row and option give a different message the second time, because the first
            // registration is kept by the server.
            Assert.Contains("You are already registered for 2024/2025, semester 1.", Do("OK", "tap lv_reghistory 4", "Semester Registration"));
            Assert.Contains("COURSE REGISTRATION", Do("OK", "tap lv_reghistory 4", "Course Registration"));
        }

        [Fact]
        public void Course_registration_adds_a_course_on_offer_once_and_removes_one()
        {
            Login();
            var courses = Do("tap dashBoardList 0", "tap dashBoardList 0", "tap lv_reghistory 4", "Course Registration");
            Assert.Contains("[0] CSC311 | Artificial Intelligence | REGULAR\n  [1] CSC312 | Information Security | REGULAR\n", courses);
            // Each course still on offer appears as a bracketed option with its lecturer, and
            // typing that label registers the course.
            Assert.Contains("[[] CSC313 | Mobile Computing (By Ms. Ruth Achieng)] [[] CSC314 | Research Methods (By Dr. Kato Musoke)] [Cancel]",
                Phone.Do("click cmdAddNew"));
            Assert.Contains("Course CSC313 (Mobile Computing) is now registered", Phone.Do("[] CSC313 | Mobile Computing (By Ms. Ruth Achieng)"));
            Assert.Contains("[2] CSC313 | Mobile Computing | REGULAR", Phone.Do("OK"));
            // Registering CSC314 as well leaves no course on offer for the next sheet.
            Do("click cmdAddNew", "[] CSC314 | Research Methods (By Dr. Kato Musoke)", "OK");
            // Nothing is left on offer: the sheet says so, and picking that line registers nothing.
            Assert.Contains("[No Courses Available] [Cancel]", Phone.Do("click cmdAddNew"));
            Assert.StartsWith("== NORRELOR Mobile ==", Phone.Do("No Courses Available"));
            // Tapping a registered row asks for confirmation, and "Yes" removes that course.
            Assert.Contains("Course CSC311 has been removed", Do("tap lv_resultsList 0", "Yes"));
            Assert.StartsWith("== NORRELOR Mobile ==", Phone.Do("OK"));
            Assert.DoesNotContain("CSC311", Phone.Do("OK"));
            // Removing the last course empties the list.
            Do("tap lv_resultsList 0", "Yes", "OK", "tap lv_resultsList 0", "Yes", "OK");
            Assert.Contains("Sorry, No course units registered", Do("tap lv_resultsList 0", "Yes", "OK"));
            Assert.DoesNotContain("[0]", Phone.Do("OK"));
        }

        [Fact]
        public void Enquiry_shows_the_servers_answer_and_an_empty_one_is_refused()
        {
            Login();
            Assert.Contains("Entry txtEmail: amara.nakato@students.example", Phone.Do("tap dashBoardList 2"));
            Assert.Contains("Your enquiry is empty", Phone.Do("click cmdSubmit"));
            // Text after the field name fills txtComments; the enquiry number is 1 because each
            // test starts a fresh server.
            Assert.Contains("Your enquiry No. 1 has been received", Do("OK", "type txtComments When do exams start?", "click cmdSubmit"));
        }

        [Fact]
        public void Fees_statement_lists_the_ledger_and_the_current_balance()
        {
            Login();
            // "View Statement" answers the action sheet that the finance tile opens.
            var statement = Do("tap dashBoardList 1", "View Statement");
            Assert.Contains("[0] Tuition 2022/2023 Semester 1 | 15/08/2022 | Transaction No: 50114 | 1,450,000 | DEBIT", statement);
            Assert.Contains("[3] Payment - Mobile Money | 02/09/2023 | Transaction No: 61022 | 1,000,000 | CREDIT", statement);
            Assert.Contains("[5] Payment - Mobile Money | 20/08/2024", statement);
            // The balance matches the fees balance shown on the home screen after login.
            Assert.Contains("CURRENT BALANCE:\n1,250,000", statement);
        }

        [Fact]
        public void Payment_opens_the_carriers_payment_page()
        {
            Login();
            // cmdSubmit opens a carrier sheet, and typing a carrier's label opens its payment page
            // in the web viewer.
            Assert.Contains("[MTN Mobile money] [Airtel Money] [Cancel]", Do("tap dashBoardList 1", "Make Payment", "click cmdSubmit"));
            Assert.Contains("== SchoolPay AIRTEL ==\nWebView webView: https://www.schoolpay.co.ug/payfees/default/get-student?chn=2",
                Phone.Do("Airtel Money"));
        }

        [Fact]
        public void Campus_directory_lists_the_directory()
        {
            Login();
            var directory = Phone.Do("tap dashBoardList 3");
            Assert.Contains("CAMPUS DIRECTORY", directory);
            Assert.Contains("[0] Academic Registrar | REG01 | +256 414 000 101 | registrar@college.example", directory);
            Assert.Contains("[3] Main Library | LIB01", directory);
        }

        [Fact]
        public void My_account_shows_the_profile_and_changes_the_password_for_the_next_login()
        {
            Login();
            var profile = Phone.Do("click cmdMyAccount");
            Assert.Contains("Registration No:\n2022-BCS-014\nName:\nAmara Nakato\nPhone Contact:\n+256 701 000 111", profile);
            Assert.Contains("PROMPT NORRELOR Mobile: Enter your new password", Phone.Do("click cmdChangePassword"));
            Assert.Contains("Your password has been changed.", Phone.Do("new&pass 1"));
            Phone.Do("OK");
            // The old default password is refused once the change has been made.
            Assert.Contains("Access Denied", Login());
            Phone.Do("OK");
            // The new password contains a space and an ampersand, and the whole rest of the "type"
            // line becomes the field's value.
            Assert.Contains("AMARA NAKATO", Login("new&pass 1"));
        }

        [Fact]
        public void Logout_answered_no_keeps_the_account_open()
        {
            Login();
            Assert.Contains("DIALOG Warning: You will loose all saved info. Proceed?\n  [Yes] [No]", Do("click cmdMyAccount", "click cmdLogout"));
            Assert.Contains("MY PROFILE", Phone.Do("No"));
            // Preferences still holds the signed-in user after logout is declined.
            Assert.Equal("2022-BCS-014", Preferences.Get("username", null));
        }

        [Fact]
        public async Task Logout_answered_yes_ends_the_app()
        {
            // Phone.dll runs in its own process because "Yes" ends the app through
            // QuitApplication's Environment.Exit, which would otherwise end the test host; Address
            // points it at this test's server.
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Phone.dll")}\" {Address}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using var phone = Process.Start(start);
            // Reading standard output starts before any command is written, so the output is
            // collected while the process runs.
            var output = phone.StandardOutput.ReadToEndAsync();
            foreach (var line in new[] { "type txtUserName 2022-BCS-014", "type txtPassword amara22", "click cmdLogin", "click cmdMyAccount", "click cmdLogout", "Yes" })
                phone.StandardInput.WriteLine(line);
            // Standard input stays open: only the app itself can end the process.
            Assert.True(phone.WaitForExit(60000));
            // QuitApplication exits with code 0, so 0 shows the app ended itself after "Yes" and
            // did not crash.
            Assert.Equal(0, phone.ExitCode);
            // The logout dialog is the last output, since the process ends before a screen is
            // written for "Yes".
            Assert.EndsWith("DIALOG Warning: You will loose all saved info. Proceed?\n  [Yes] [No]\n", await output);
        }

        [Fact]
        public void Share_app_gives_the_share_sheet_the_title_text_and_store_link()
        {
            Login();
            Assert.StartsWith("SHARE Share NORRELOR Mobile App: Download the latest latest NORRELOR Mobile App and experience next generation digital campus " +
                "https://play.google.com/store/apps/details?id=com.example.norrelor_mobile\n", Phone.Do("click cmdShare"));
        }
    }
}
