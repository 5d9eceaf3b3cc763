/*
 * Checks rules of single application services resolved from the test container: caching,
 * registration by marker, login reuse and error mapping in the API client, credential checks, and
 * zip extraction. The API client tests replace the primary HTTP handler with one that records each
 * request and answers from a given function, so no request leaves the process.
 */
using System.IO.Compression;
using System.Net;
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Application.Cache;
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.Network.Api;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;

namespace CYTADOR.ZALTAZO.Tests.Application;

public class ServiceRuleTests
{
    [Fact]
    public async Task The_cache_keeps_a_value_but_not_a_default_result()
    {
        var cache = ApplicationServices.Create().Resolve<ICacheService>();
        var calls = 0;
        // Counts each factory call so the test can tell a cache hit from a miss.
        Task<string?> Create(string? value) { calls++; return Task.FromResult(value); }

        await cache.GetOrCreateAsync("empty", () => Create(null), TimeSpan.FromMinutes(1));
        await cache.GetOrCreateAsync("empty", () => Create(null), TimeSpan.FromMinutes(1));
        // Two calls: the null result was not kept, so the second lookup ran the factory again.
        Assert.Equal(2, calls);

        Assert.Equal("v", await cache.GetOrCreateAsync("full", () => Create("v"), TimeSpan.FromMinutes(1)));
        Assert.Equal("v", await cache.GetOrCreateAsync("full", () => Create("other"), TimeSpan.FromMinutes(1)));
        // Three calls: 'v' was kept under 'full', so the factory returning 'other' never ran.
        Assert.Equal(3, calls);
    }

    interface IMarkedService { }
    class MarkedService : MarkedServiceBase { }
    /// <summary>
    /// Only the abstract base carries the marker; resolving IMarkedService must still yield the
    /// concrete subclass and not try the base.
    /// </summary>
    abstract class MarkedServiceBase : IMarkedService, ISingletonDependency { }

    [Fact]
    public void Registration_by_marker_skips_abstract_base_classes()
    {
        Assert.IsType<MarkedService>(ApplicationServices.Create().Resolve<IMarkedService>());
    }

    static (IApiClient, List<HttpRequestMessage>) ApiClientOver(Func<HttpRequestMessage, HttpResponseMessage> reply)
    {
        var requests = new List<HttpRequestMessage>();
        // Registers the same named client again, with the recording handler as its primary
        // handler. This runs after the default registration made by ApplicationServices.Create.
        var container = ApplicationServices.Create(services => services.AddHttpClient("IApiClient", c => c.BaseAddress = new Uri("http://127.0.0.1:9/"))
            .ConfigurePrimaryHttpMessageHandler(() => new ReplyHandler(r => { requests.Add(r); return reply(r); })));
        return (container.Resolve<IApiClient>(), requests);
    }

    static HttpResponseMessage Json(HttpStatusCode status, string json) => new(status) { Content = new StringContent(json) };

    [Fact]
    public async Task A_login_is_reused_within_the_token_lifetime()
    {
        var (client, requests) = ApiClientOver(_ => Json(HttpStatusCode.OK,
            """{"Success":true,"Result":{"Token":"t1","RefreshToken":"r","ExpireInSeconds":600,"RefreshTokenExpireInSeconds":900}}"""));
        var login = new LoginRequestParams { UsernameOrEmail = "u", Password = "p" };

        Assert.Equal("t1", (await client.LoginAsync(login)).Token);
        await client.LoginAsync(login);

        // Both logins succeeded but only one request reached the handler, so the second reused the
        // token from the first within its 600-second lifetime.
        Assert.Single(requests);
    }

    [Fact]
    public async Task Server_and_transport_failures_become_their_exceptions()
    {
        // A 404 with an error body must become ServerErrorException carrying the server's message.
        var (client, _) = ApiClientOver(_ => Json(HttpStatusCode.NotFound,
            """{"Success":false,"StatusCode":404,"Error":{"ErrorCode":404,"Message":"Unknown data version"}}"""));
        var error = await Assert.ThrowsAsync<ServerErrorException>(() => client.GetFaultCodesDataVersionAsync());
        Assert.Equal("Unknown data version", error.Message);

        (client, _) = ApiClientOver(_ => throw new HttpRequestException("refused"));
        // A handler that throws HttpRequestException stands for a transport failure and must
        // surface as InternetConnectivityException.
        await Assert.ThrowsAsync<InternetConnectivityException>(() => client.GetFaultCodesDataVersionAsync());
    }

    [Fact]
    public async Task Services_need_their_credentials()
    {
        var container = ApplicationServices.Create();
        // Neither service is given credentials here, so both the licence call and the download
        // throw ConfigurationException.
        await Assert.ThrowsAsync<ConfigurationException>(() => container.Resolve<ILicensingService>().License(new LicenseDeviceRequestParams()));
        await Assert.ThrowsAsync<ConfigurationException>(() => container.Resolve<ISynchronizationService>().DownloadFaultCodesData("/tmp/x/data", "v1"));
    }

    [Fact]
    public void A_zip_is_extracted_into_a_new_folder()
    {
        // The target 'data' folder sits inside a parent folder that does not exist yet; the whole
        // parent is deleted at the end.
        var folder = Path.Combine(Path.GetTempPath(), "zaltazo-zip-" + Guid.NewGuid().ToString("N"), "data");
        using var zip = new MemoryStream();
        // The archive leaves the stream open and is disposed before reading, so the archive is
        // written out completely. The position is then reset so extraction reads from the start.
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        {
            using var writer = new StreamWriter(archive.CreateEntry("segments_1").Open());
            writer.Write("index");
        }
        zip.Position = 0;

        ArchiveHelper.ExtractZipFromStream(zip, folder, true);

        Assert.Equal("index", File.ReadAllText(Path.Combine(folder, "segments_1")));
        Directory.Delete(Path.GetDirectoryName(folder)!, true);
    }

    class ReplyHandler(Func<HttpRequestMessage, HttpResponseMessage> reply) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) => Task.FromResult(reply(request));
    }
}
