/*
 * Talks to the licensing server through the HttpClient named "ILicenseApiClient". LoginAsync
 * authenticates and sets the bearer header on that client, and the device licensing, validation
 * and info calls then run over the same client. Each call goes through RequestDataAsync and gets
 * back a LicensingApiResponse envelope; a false Success flag or an error status is turned into an
 * exception. The login reply is kept in AuthModel and reused until its lifetime ends.
 */
using CYTADOR.ZALTAZO.Mobile.Application.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.DataMapper;
using CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using CYTADOR.ZALTAZO.DependencyInjection;
using Newtonsoft.Json;
using System.Net;
using System.Threading.Tasks;
using System.Web;

namespace CYTADOR.ZALTAZO.Mobile.Network.Api;

/// <inheritdoc cref="ILicenseApiClient"/>
public class LicensingApiClient : ILicenseApiClient, ITransientDependency
{

    readonly HttpClient _httpClient;

    readonly IDataMapper _dataMapper;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicensingApiClient"/> class.
    /// </summary>
    /// <param name="dataMapper">The mapper used to convert server results.</param>
    /// <param name="httpClientFactor">The factory to create the used http client.</param>
    public LicensingApiClient(IDataMapper dataMapper,
        IHttpClientFactory httpClientFactor)
    {
        // Paths here have no leading slash and resolve relative to the client's BaseAddress: with
        // a base path ending in '/', they are appended to it, and without that slash the base's
        // last segment is replaced.
        _httpClient = httpClientFactor.CreateClient(nameof(ILicenseApiClient));
        _dataMapper = dataMapper;
    }

    /// <summary>
    /// Read and cleared by IsTokenAlive; null before the first successful login and after the token
    /// lifetime passes.
    /// </summary>
    LicensingApiAuthModel? AuthModel { get; set; }

    /// <inheritdoc/>
    public async Task<LicensingApiAuthModel> LoginAsync(LicensingLoginRequestParams inptut, CancellationToken cancellationToken = default)
    {

        // Skips the authenticate request while the stored token is alive, but the header below is
        // still set.
        if (!IsTokenAlive())
        {
            var response = await RequestDataAsync<LicensingApiResponse<LicenseLoginResult>>(inptut, "TokenAuth/Authenticate", HttpMethod.Post, cancellationToken)
                .ConfigureAwait(false);

            if (!response.Success)
            {
                ThrowServerErrorException(response.Error);
            }

            AuthModel = _dataMapper.Map<LicensingApiAuthModel>(response.Result);
        }

        _httpClient.DefaultRequestHeaders.Authorization =
        new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", AuthModel!.Token);
        return AuthModel;
    }

    /// <inheritdoc/>
    public async Task<LicenseDeviceResult> LicenseDevice(LicenseDeviceRequestParams inptut, CancellationToken cancellationToken = default)
    {
        // Unlike ValidateLicense, the request parameters go in the JSON body; the result is
        // returned only when the envelope reports success.
        var response = await RequestDataAsync<LicensingApiResponse<LicenseDeviceResult>>(inptut, "services/app/Licensing/LicenseDevice", HttpMethod.Post, cancellationToken)
                .ConfigureAwait(false);

        if (!response.Success)
        {
            ThrowServerErrorException(response.Error);
        }

        return response.Result!;
    }

    public async Task<ValidateLicenseResult> ValidateLicense(ValidateLicenseRequestParams inptut, CancellationToken cancellationToken = default)
    {
        // A POST with no body: the UUID is URL-encoded into the query string, so a value
        // containing '&' or spaces stays one parameter.
        var response = await RequestDataAsync<LicensingApiResponse<ValidateLicenseResult>>(null, $"services/app/Licensing/ValidateDeviceLicense?uuid={HttpUtility.UrlEncode(inptut.UUID)}", HttpMethod.Post, cancellationToken)
                .ConfigureAwait(false);

        if (!response.Success)
        {
            ThrowServerErrorException(response.Error);
        }

        return response.Result!;
    }

    public async Task<DeviceLicenseInfoResult> GetDeviceLicenseInfo(string uuid, CancellationToken cancellationToken = default)
    {
        var response = await RequestDataAsync<LicensingApiResponse<DeviceLicenseInfoResult>>(null, $"services/app/Licensing/GetDeviceLicenseInfo?uuid={HttpUtility.UrlEncode(uuid)}", HttpMethod.Get, cancellationToken)
                .ConfigureAwait(false);

        if (!response.Success)
        {
            ThrowServerErrorException(response.Error);
        }

        return response.Result!;
    }


    /// <summary>
    /// Checks if the token is available and if there is the rigth time left
    /// </summary>
    private bool IsTokenAlive()
    {
        if (AuthModel == null)
        {
            return false;
        }

        // Example: authenticated at 09:00 with a 30-minute TokenLifeTime, a LoginAsync call after
        // 09:30 clears AuthModel and authenticates again.
        if (AuthModel.AuthDateTime + AuthModel.TokenLifeTime < DateTime.Now)
        {
            AuthModel = null;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Always throws. Uses the server message, or "Unknown server error" when the message or the
    /// whole error object is missing; Details, when present, is kept in an inner exception.
    /// </summary>
    private static void ThrowServerErrorException(LicensingApiReponseError? apiError)
    {
        Exception? innerException = null;
        if (apiError?.Details != null)
        {
            innerException = new Exception($"Server error: {apiError.Details}");
        }

        throw new ServerErrorException(apiError?.Message ?? "Unknown server error",
            innerException);
    }

    /// <summary>
    /// Always throws. Any body that parses to a LicensingApiResponse goes through the first
    /// overload, even when its Error is null; a body that fails to parse or is empty becomes
    /// UnexpectedServerErrorException carrying the raw text.
    /// </summary>
    private static void ThrowServerErrorException(string errorContent)
    {
        LicensingApiResponse<object>? apiResponse = null;
        try
        {
            apiResponse = JsonConvert.DeserializeObject<LicensingApiResponse<object>>(errorContent);
        }
        catch (Exception)
        {
        }

        if (apiResponse != null)
        {
            ThrowServerErrorException(apiResponse.Error);
        }

        throw new UnexpectedServerErrorException(errorContent);
    }

    /// <summary>
    /// Same flow as in ApiClient: an optional JSON body, the reply read as text, direct conversion
    /// for string and bool, Newtonsoft.Json otherwise, and error bodies passed to
    /// ThrowServerErrorException.
    /// </summary>
    private async Task<T?> RequestDataAsync<T>(object? content, string urlRequest,
        HttpMethod type, CancellationToken cancellationToken)
    {
        try
        {
            using var request = new HttpRequestMessage(type, urlRequest);
            string json;

            if (content != null)
            {
                json = JsonConvert.SerializeObject(content);
                var contentToSend = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                request.Content = contentToSend;
            }

            using (var response = await _httpClient.SendAsync(request, cancellationToken))
            {

                cancellationToken.ThrowIfCancellationRequested();

                json = await response.Content.ReadAsStringAsync(cancellationToken);


                if (response.IsSuccessStatusCode)
                {
                    if (typeof(T) == typeof(string) || typeof(T) == typeof(bool))
                    {
                        return (T)Convert.ChangeType(json, typeof(T));
                    }
                    return JsonConvert.DeserializeObject<T>(json);
                }

                ThrowServerErrorException(json);
                // Never reached, since ThrowServerErrorException always throws.
                return default(T?);

            }
        }
        catch (Exception ex)
        {
            // Maps transport failures to InternetConnectivityException, rethrows cancellation and
            // ServerErrorException, and wraps every other exception type in
            // UnexpectedServerErrorException.
            if (ex is HttpRequestException || ex is WebException)
            {
                throw new InternetConnectivityException("Check internet connection", ex);
            }
            else if (ex is OperationCanceledException || ex is ServerErrorException)
            {
                throw;
            }
            throw new UnexpectedServerErrorException("Unexpected error", ex);
        }
    }
}
