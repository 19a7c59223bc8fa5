// Stand-in for the Dmtp framework, which cannot be had here: the container a config fills.
using System.Collections.Concurrent;

namespace TouchSocket.Core;

public interface IRegistrator
{
    void RegisterSingleton<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
}

public interface IResolver
{
    /// <summary>Gives the registered instance, or null where nothing was registered.</summary>
    object Resolve(Type fromType);
}

public class Container : IRegistrator, IResolver
{
    private readonly ConcurrentDictionary<Type, Lazy<object>> m_singletons = new();

    public void RegisterSingleton<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        => this.m_singletons[typeof(TFrom)] = new Lazy<object>(() => Activator.CreateInstance(typeof(TTo), true));

    public object Resolve(Type fromType) => this.m_singletons.TryGetValue(fromType, out var lazy) ? lazy.Value : null;
}
