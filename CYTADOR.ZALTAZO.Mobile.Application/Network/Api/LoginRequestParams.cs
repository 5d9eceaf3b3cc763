/*
 * Credentials serialized as the JSON body of ApiClient's login request.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network.Api;

public class LoginRequestParams
{

    public string UsernameOrEmail { get; set; } = null!;
    public string Password { get; set; } = null!;
}
