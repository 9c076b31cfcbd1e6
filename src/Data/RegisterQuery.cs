/*
 * Holds what a sign-up form gathers, from contact details and both password fields to the extra
 * answers in FormValue, together in one request object.
 */
namespace Welvitia.Data
{
    public class RegisterQuery
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string City { get; set; }
        public string StreetAddress { get; set; }
        public string Phone { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public FormValue[] FormValue { get; set; }
    }
}
