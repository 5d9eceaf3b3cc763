// Stand-in for the two servers the app talks to and that can't be had here: the fault-code data
// server (what ApiClient calls) and the licence server (what LicensingApiClient calls). The data
// part serves a real Lucene index built from Data/faultcodes.json; the licence part always refuses.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;

namespace FaultCodeServer;

public static class FaultCodeServerApp
{
    const int TokenLifetimeSeconds = 3600;
    const int RefreshTokenLifetimeSeconds = 86400;

    public static void Main(string[] args) => Build(args).Run();

    /// <summary>
    /// Arguments: --urls, --Credentials:Username, --Credentials:Password and optionally --DataFile.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();

        var username = app.Configuration["Credentials:Username"];
        var password = app.Configuration["Credentials:Password"];
        var dataFile = app.Configuration["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "Data", "faultcodes.json");
        var tokens = new ConcurrentDictionary<string, DateTime>();
        var archives = new ConcurrentDictionary<string, byte[]>();

        bool Authorized(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") && tokens.TryGetValue(header["Bearer ".Length..], out var validTo) && validTo > DateTime.UtcNow;
        }

        app.MapPost("/Authorization/Login", (LoginRequest login) =>
        {
            if (username == null || login.UsernameOrEmail != username || login.Password != password)
            {
                return Error(StatusCodes.Status401Unauthorized, "Invalid user name or password");
            }
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds);
            return Success(new { Token = token, RefreshToken = Guid.NewGuid().ToString("N"), ExpireInSeconds = TokenLifetimeSeconds, RefreshTokenExpireInSeconds = RefreshTokenLifetimeSeconds });
        });

        app.MapGet("/api/QueueManagement/GetDataVersion", (HttpRequest request) =>
            Authorized(request) ? Success(DataVersion(File.ReadAllBytes(dataFile))) : Error(StatusCodes.Status401Unauthorized, "Unauthorized"));

        app.MapGet("/api/QueueManagement/GetLatestData", (HttpRequest request, string? version) =>
        {
            if (!Authorized(request))
            {
                return Error(StatusCodes.Status401Unauthorized, "Unauthorized");
            }
            var content = File.ReadAllBytes(dataFile);
            var current = DataVersion(content);
            if (version != current)
            {
                return Error(StatusCodes.Status404NotFound, $"Unknown data version '{version}'");
            }
            var archive = archives.GetOrAdd(current, _ => ZipIndex(JsonSerializer.Deserialize<FaultCodeData>(content)!));
            return Results.File(archive, "application/zip", $"{current}.zip");
        });

        RequestDelegate refuse = context =>
        {
            context.Response.StatusCode = StatusCodes.Status403Forbidden;
            return context.Response.WriteAsJsonAsync(new
            {
                result = (object?)null,
                success = false,
                error = new { message = "The licence is refused", details = "This licence server accepts no device" },
                unAuthorizedRequest = false
            });
        };
        app.Map("/api/TokenAuth/Authenticate", refuse);
        app.Map("/api/services/app/Licensing/{action}", refuse);

        return app;
    }

    /// <summary>Starts the server on a free loopback port; the address is in app.Urls.</summary>
    public static async Task<WebApplication> StartAsync(params string[] args)
    {
        var app = Build([.. args, "--urls", "http://127.0.0.1:0"]);
        await app.StartAsync();
        return app;
    }

    /// <summary>A short hash of the data file, so a changed file is a new version.</summary>
    public static string DataVersion(byte[] content) => Convert.ToHexString(SHA256.HashData(content))[..12].ToLowerInvariant();

    static byte[] ZipIndex(FaultCodeData data)
    {
        var folder = Path.Combine(Path.GetTempPath(), "faultcodeserver-" + Guid.NewGuid().ToString("N"));
        try
        {
            FaultCodeIndex.Build(data, folder);
            using var zip = new MemoryStream();
            ZipFile.CreateFromDirectory(folder, zip);
            return zip.ToArray();
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    static IResult Success(object result) =>
        Results.Json(new { Success = true, StatusCode = StatusCodes.Status200OK, Result = result, Error = (object?)null });

    static IResult Error(int statusCode, string message) =>
        Results.Json(new { Success = false, StatusCode = statusCode, Result = (object?)null, Error = new { ErrorCode = statusCode, Message = message } }, statusCode: statusCode);

    record LoginRequest(string UsernameOrEmail, string Password);
}
