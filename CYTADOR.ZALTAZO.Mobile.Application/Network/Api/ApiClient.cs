/*
 * Fetches the server's current data version and downloads a versioned data file through the
 * HttpClient named "IApiClient", turning each reply or failure into a result or an exception.
 * LoginAsync keeps the mapped login reply in AuthModel and sets the bearer header on that shared
 * HttpClient, so later calls on the same instance carry the token only after LoginAsync has run.
 * RequestDataAsync reads and deserializes JSON replies, while RequestStreamAsync hands back the
 * still-open body stream. Both map transport errors, cancellation and error bodies to exceptions
 * in the same way.
 */
using CYTADOR.ZALTAZO.Mobile.Application.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.DataMapper;
using CYTADOR.ZALTAZO.Mobile.Network.Api;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using CYTADOR.ZALTAZO.DependencyInjection;
using Newtonsoft.Json;
using System.Net;

namespace CYTADOR.ZALTAZO.Mobile.Network.Api;

/// <inheritdoc cref="IApiClient"/>
public class ApiClient : IApiClient, ITransientDependency
{

    readonly HttpClient _httpClient;
    readonly IDataMapper _dataMapper;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiClient"/> class.
    /// </summary>
    /// <param name="dataMapper">The mapper used to convert server results.</param>
    /// <param name="httpClientFactory">The factory to create the used http client.</param>
    public ApiClient(IDataMapper dataMapper,
        IHttpClientFactory httpClientFactory)
    {
        // Paths such as /api/QueueManagement/GetDataVersion are relative, so the client registered
        // under "IApiClient" needs a BaseAddress; without one SendAsync throws
        // InvalidOperationException, which surfaces as UnexpectedServerErrorException.
        _httpClient = httpClientFactory.CreateClient(nameof(IApiClient));
        _dataMapper = dataMapper;
    }

    /// <summary>
    /// Last successful login reply for this instance; null until LoginAsync succeeds, and set back
    /// to null by IsTokenAlive once the token lifetime has passed.
    /// </summary>
    ApiAuthModel? AuthModel { get; set; }

    /// <summary>
    /// Downloads fault code data from the server asynchronously.
    /// </summary>
    /// <param name="input">The parameters holding the version of the fault code data to download.</param>
    /// <param name="cancellationToken">The cancellation token for the async operation.</param>
    public async Task<Stream?> GetFaultCodesDataAsync(GetFaultCodesDataRequestParams input, CancellationToken cancellationToken = default)
    {
        // The version goes into the query string as given; the caller owns the returned stream and
        // must dispose it, and the ContentLength from StreamResult is dropped here.
        return (await RequestStreamAsync(null, $"/api/QueueManagement/GetLatestData?version={input.Version}", HttpMethod.Get, cancellationToken).ConfigureAwait(false))?.Stream;
    }

    public async Task<string> GetFaultCodesDataVersionAsync(CancellationToken cancellationToken = default)
    {
        var response = await RequestDataAsync<ApiResponse<string?>>(null, "/api/QueueManagement/GetDataVersion", HttpMethod.Get, cancellationToken).ConfigureAwait(false);
        if (!response.Success)
        {
            ThrowServerErrorException(response.Error);
        }

        return response.Result!;
    }

    /// <inheritdoc/>
    public async Task<ApiAuthModel> LoginAsync(LoginRequestParams input, CancellationToken cancellationToken = default)
    {

        if (!IsTokenAlive())
        {
            var response = await RequestDataAsync<ApiResponse<LoginResult>>(input, "/Authorization/Login", HttpMethod.Post, cancellationToken)
                .ConfigureAwait(false);

            if (!response.Success)
            {
                ThrowServerErrorException(response.Error);
            }

            // A token still within its lifetime skips the login request entirely. Only a
            // successful reply replaces AuthModel, because ThrowServerErrorException always
            // throws, so a failed login leaves it null.
            AuthModel = _dataMapper.Map<ApiAuthModel>(response.Result);
        }

        // Set even when the stored token was reused, so the client always carries the current
        // token afterwards.
        _httpClient.DefaultRequestHeaders.Authorization =
        new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", AuthModel!.Token);
        return AuthModel;
    }

    /// <summary>
    /// Always throws. The server message, or an empty string when there is none, becomes the
    /// exception message; the error code travels only in an inner exception, created only when a
    /// message exists. Example: ErrorCode 5 with Message "Bad version" gives
    /// ServerErrorException("Bad version") wrapping Exception("Server error: 5").
    /// </summary>
    private static void ThrowServerErrorException(ApiResponseError? apiError)
    {
        Exception? innerException = null;
        if (apiError?.Message != null)
        {
            innerException = new Exception($"Server error: {apiError?.ErrorCode}");
        }

        throw new ServerErrorException(apiError?.Message ?? "",
            innerException);
    }

    /// <summary>
    /// Always throws. A non-success body is parsed as the envelope and parse failures are ignored;
    /// with an Error object the first overload is used, otherwise the raw body, such as an HTML
    /// error page, becomes the message.
    /// </summary>
    private static void ThrowServerErrorException(string errorContent)
    {
        ApiResponse<object>? apiResponse = null;
        try
        {
            apiResponse = JsonConvert.DeserializeObject<ApiResponse<object>>(errorContent);
        }
        catch (Exception)
        {
        }

        if (apiResponse?.Error != null)
        {
            ThrowServerErrorException(apiResponse.Error);
        }

        throw new ServerErrorException(errorContent);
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

        // Example: logged in at 10:00 with a one-hour TokenLifeTime, the token counts as alive
        // until 11:00; after that AuthModel is cleared and the next LoginAsync logs in again.
        if (AuthModel.AuthDateTime + AuthModel.TokenLifeTime < DateTime.Now)
        {
            AuthModel = null;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Serializes content, when given, as a UTF-8 JSON body and reads the whole reply as text. On
    /// success, string and bool targets are converted straight from the text, so "true" becomes
    /// true, and other types are deserialized with Newtonsoft.Json; a non-success status goes to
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

            using var response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);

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
            // Never reached, since ThrowServerErrorException always throws; the return only
            // satisfies the compiler.
            return default(T?);

        }
        catch (Exception ex)
        {
            // Transport failures become InternetConnectivityException. Cancellation, including an
            // HttpClient timeout, and ServerErrorException pass through unchanged. Anything else,
            // such as a JSON parse error, is wrapped in UnexpectedServerErrorException.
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

    /// <summary>
    /// Same request building and error mapping as RequestDataAsync, but on success returns the body
    /// as a stream together with the Content-Length header, which may be null.
    /// </summary>
    private async Task<StreamResult?> RequestStreamAsync(object? content, string urlRequest,
        HttpMethod type, CancellationToken cancellationToken)
    {
        HttpResponseMessage? response = null;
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

            // Disposed only on failure, because the body stream handed back must stay open after
            // this method returns.
            response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();

            if (response.IsSuccessStatusCode)
            {
                return new StreamResult()
                {
                    Stream = await response.Content.ReadAsStreamAsync(cancellationToken),
                    ContentLength = response.Content.Headers.ContentLength
                };
            }
            else
            {

                ThrowServerErrorException(await response.Content.ReadAsStringAsync(cancellationToken));
                return null;
            }
        }
        catch (Exception ex)
        {
            response?.Dispose();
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

    /// <summary>
    /// Pairs the body stream with its length; disposing it disposes only the stream.
    /// </summary>
    private class StreamResult : IDisposable
    {
        public Stream Stream { get; set; } = null!;
        public long? ContentLength { get; set; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}
