/*
 * Envelope that ApiClient deserializes its JSON replies and error bodies into: a Success flag,
 * status code, typed Result and optional Error. Newtonsoft.Json fills the private setters through
 * the JsonProperty attributes.
 */
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System.Net;

namespace CYTADOR.ZALTAZO.Mobile.Network.Api;

public class ApiResponse<T>
{
    [JsonProperty("Success")]
    public bool Success { get; private set; }

    [JsonProperty("StatusCode")]
    public HttpStatusCode StatusCode { get; private set; }

    [JsonProperty("Result")]
    public T? Result { get; private set; }

    [JsonProperty("Error")]
    public ApiResponseError? Error { get; private set; }
}

public class ApiResponseError
{
    [JsonProperty("ErrorCode")]
    public int? ErrorCode { get; set; }

    [JsonProperty("Message")]
    public string? Message { get; set; }
}
