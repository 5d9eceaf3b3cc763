// Stand-in for the Android device and MAUI's platform layer, which can't be had here: a UI thread
// with a dispatcher, MAUI Essentials implementations, the device services the Android files give,
// and the start that MainApplication does. Usage: DeviceHost [--data FOLDER] (or ZALTAZO_DATA).
namespace DeviceHost;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var dataIndex = Array.IndexOf(args, "--data");
        var dataFolder = dataIndex >= 0 && dataIndex + 1 < args.Length ? args[dataIndex + 1]
            : Environment.GetEnvironmentVariable("ZALTAZO_DATA") ?? Path.Combine(Environment.CurrentDirectory, "device-data");

        var stopped = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; stopped.TrySetResult(); };

        using var device = await VirtualDevice.StartAsync(dataFolder);
        Console.WriteLine($"[device] started with data folder {VirtualDevice.DataFolder}; Ctrl+C stops it");
        await stopped.Task;
    }
}
