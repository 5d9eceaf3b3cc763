/*
 * Loads variables from a dotenv file into the process environment. A missing file is skipped, and
 * any error during loading is logged rather than thrown.
 */
using Microsoft.Extensions.Logging;

namespace CYTADOR.ZALTAZO.Mobile.Services;

public class EnvironmentLoaderService
{
    readonly ILogger<EnvironmentLoaderService> _logger;

    public EnvironmentLoaderService(ILogger<EnvironmentLoaderService> logger)
    {
        _logger = logger;
    }

    public void LoadEnvironmentVariables(string path = null, string file = null)
    {
        try 
        {
            // Each null argument falls back on its own, e.g. path "/data" with no file gives
            // "/data/.env".
            var filePath = Path.Combine(path ?? AppDomain.CurrentDomain.BaseDirectory, file ?? ".env");
            if (File.Exists(filePath))
            {
                DotNetEnv.Env.Load(filePath);
            }
        }
        catch(Exception e)
        {
            _logger.LogError(e,"Error loading .env file");
        }
        
    }
}
