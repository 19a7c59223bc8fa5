// Stand-in for the Dmtp framework, which cannot be had here: the plugin chain the library calls.
using System.Collections.Concurrent;
using System.Reflection;

namespace TouchSocket.Core;

public interface IPlugin
{
}

public abstract class PluginBase : DisposableObject, IPlugin
{
    protected virtual void Loaded(IPluginManager pluginManager)
    {
    }

    internal void OnLoaded(IPluginManager pluginManager) => this.Loaded(pluginManager);
}

[AttributeUsage(AttributeTargets.Interface)]
public sealed class DynamicMethodAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class PluginOptionAttribute : Attribute
{
}

public enum MethodReturnKind
{
    ReturnTask
}

public interface IDynamicMethodInfo
{
    Type RealReturnType { get; }
    MethodReturnKind ReturnKind { get; }
    object Invoke(object instance, object[] ps);
    Task<object> GetResultAsync(object o);
}

public class PluginEventArgs : EventArgs
{
    internal Func<Task> Next;

    public bool Handled { get; set; }

    public Task InvokeNext() => this.Next?.Invoke() ?? Task.CompletedTask;
}

public class MsgEventArgs : PluginEventArgs
{
    public MsgEventArgs()
    {
    }

    public MsgEventArgs(string msg) => this.Message = msg;

    public string Message { get; set; }
}

public class MsgPermitEventArgs : MsgEventArgs
{
    public MsgPermitEventArgs()
    {
    }

    public MsgPermitEventArgs(string msg) : base(msg)
    {
    }

    public bool IsPermitOperation { get; set; }
}

public interface IPluginManager
{
    IResolver Resolver { get; }

    TPlugin Add<TPlugin>(TPlugin plugin) where TPlugin : class, IPlugin;

    void Add(Type pluginType, Func<object, PluginEventArgs, Task> func, Delegate sourceDelegate = null);

    void Add(Type pluginType, Action action);

    void Add(Type pluginType, Func<Task> func);

    void Add<TEventArgs>(Type pluginType, Func<TEventArgs, Task> func) where TEventArgs : PluginEventArgs;

    void Add<TSender, TEventArgs>(Type pluginType, Func<TSender, TEventArgs, Task> func) where TEventArgs : PluginEventArgs;

    ValueTask<bool> RaiseAsync(Type pluginType, IResolver resolver, object sender, PluginEventArgs e);
}

public class PluginManager : IPluginManager
{
    private static readonly ConcurrentDictionary<Type, Func<object, object, PluginEventArgs, Task>> s_callers = new();
    private readonly List<(Type Type, object Plugin, Func<object, PluginEventArgs, Task> Func)> m_entries = new();

    public PluginManager(IResolver resolver) => this.Resolver = resolver;

    public IResolver Resolver { get; }

    public TPlugin Add<TPlugin>(TPlugin plugin) where TPlugin : class, IPlugin
    {
        lock (this.m_entries)
        {
            this.m_entries.Add((null, plugin, null));
        }
        (plugin as PluginBase)?.OnLoaded(this);
        return plugin;
    }

    public void Add(Type pluginType, Func<object, PluginEventArgs, Task> func, Delegate sourceDelegate = null)
    {
        lock (this.m_entries)
        {
            this.m_entries.Add((pluginType, null, func));
        }
    }

    public void Add(Type pluginType, Action action) => this.Add(pluginType, (s, e) =>
    {
        action();
        return e.InvokeNext();
    });

    public void Add(Type pluginType, Func<Task> func) => this.Add(pluginType, async (s, e) =>
    {
        await func().ConfigureDefaultAwait();
        await e.InvokeNext().ConfigureDefaultAwait();
    });

    public void Add<TEventArgs>(Type pluginType, Func<TEventArgs, Task> func) where TEventArgs : PluginEventArgs
        => this.Add(pluginType, (s, e) => func((TEventArgs)e));

    public void Add<TSender, TEventArgs>(Type pluginType, Func<TSender, TEventArgs, Task> func) where TEventArgs : PluginEventArgs
        => this.Add(pluginType, (s, e) => func((TSender)s, (TEventArgs)e));

    public async ValueTask<bool> RaiseAsync(Type pluginType, IResolver resolver, object sender, PluginEventArgs e)
    {
        Func<object, PluginEventArgs, Task>[] chain;
        lock (this.m_entries)
        {
            chain = this.m_entries
                .Where(a => a.Type == pluginType || pluginType.IsInstanceOfType(a.Plugin))
                .Select(a => a.Func ?? ((source, args) => s_callers.GetOrAdd(pluginType, Caller)(a.Plugin, source, args)))
                .ToArray();
        }
        var index = 0;
        e.Next = () => index < chain.Length ? chain[index++](sender, e) : Task.CompletedTask;
        await e.InvokeNext().ConfigureDefaultAwait();
        return e.Handled;
    }

    /// <summary>
    /// Calls the interface's one method through the library's generated helper where one exists,
    /// else by reflection.
    /// </summary>
    private static Func<object, object, PluginEventArgs, Task> Caller(Type pluginType)
    {
        var method = pluginType.GetMethods()[0];
        var helper = pluginType.Assembly.GetType($"TouchSocket.Core.__Internals.__{pluginType.FullName.Replace('.', '_')}MethodExtension");
        var name = $"{method.Name}_{string.Join("_", method.GetParameters().Select(p => p.ParameterType.Name))}ClassProperty";
        if (helper?.GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) is IDynamicMethodInfo info)
        {
            return (plugin, s, e) => (Task)info.Invoke(plugin, new object[] { s, e });
        }
        return (plugin, s, e) => (Task)method.Invoke(plugin, new object[] { s, e });
    }
}
