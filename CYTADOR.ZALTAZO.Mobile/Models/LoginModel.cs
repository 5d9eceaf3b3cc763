/*
 * Plain holder for a login identifier (user name or email) and a password.
 */
namespace CYTADOR.ZALTAZO.Mobile.Models;

public class LoginModel
{
    public string UserNameOrEmailAddress { get; set; }
    public string Password { get; set; }
}
