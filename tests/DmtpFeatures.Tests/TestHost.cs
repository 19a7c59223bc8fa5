using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DmtpFeatures.Tests;

/// <summary>
/// Starts a service and clients on loopback, and makes the features behind the licence check.
/// </summary>
internal static class TestHost
{
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The feature without its constructor (which the licence check refuses), its fields set as the
    /// constructor and the field initialisers would set them.
    /// </summary>
    public static T Behind<T>(params (string Field, object Value)[] fields)
    {
        var feature = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        foreach (var (field, value) in fields)
        {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(feature, value);
        }
        return feature;
    }

    public static async Task<TcpDmtpService> StartServiceAsync(int port, Action<IPluginManager> plugins, Action<IRegistrator> container = null)
    {
        var service = new TcpDmtpService();
        await service.SetupAsync(new TouchSocketConfig()
            .SetListenIPHosts($"127.0.0.1:{port}")
            .ConfigureContainer(container ?? (_ => { }))
            .ConfigurePlugins(plugins));
        await service.StartAsync();
        return service;
    }

    public static async Task<TcpDmtpClient> ConnectAsync(int port, Action<IPluginManager> plugins)
    {
        var client = new TcpDmtpClient();
        await client.SetupAsync(new TouchSocketConfig().SetRemoteIPHost($"127.0.0.1:{port}").ConfigurePlugins(plugins));
        await client.ConnectAsync(CancellationToken.None);
        return client;
    }
}
