// Stand-in for the Dmtp framework, which cannot be had here: waiting for replies matched by Sign.
using System.Collections.Concurrent;

namespace TouchSocket.Core;

public interface IWaitResult
{
    int Sign { get; set; }

    byte Status { get; set; }
}

public enum WaitDataStatus : byte
{
    Default,
    SetRunning,
    Overtime,
    Canceled,
    Disposed
}

public sealed class WaitHandlePool
{
    private readonly ConcurrentDictionary<int, WaitDataAsync> m_waits = new();
    private int m_sign;

    /// <summary>
    /// Registers a waiter for the result, giving the result a fresh Sign where autoSign is set.
    /// </summary>
    public WaitDataAsync GetWaitDataAsync(IWaitResult result, bool autoSign = true)
    {
        if (autoSign)
        {
            result.Sign = Interlocked.Increment(ref this.m_sign);
        }
        var waitData = new WaitDataAsync(this, result.Sign);
        this.m_waits[result.Sign] = waitData;
        return waitData;
    }

    /// <summary>
    /// Completes the waiter with the result's Sign; false where none waits.
    /// </summary>
    public bool Set(IWaitResult result)
    {
        if (this.m_waits.TryRemove(result.Sign, out var waitData))
        {
            waitData.Set(result);
            return true;
        }
        return false;
    }

    internal void Remove(WaitDataAsync waitData) => this.m_waits.TryRemove(new KeyValuePair<int, WaitDataAsync>(waitData.Sign, waitData));
}

public sealed class WaitDataAsync : IDisposable
{
    private readonly WaitHandlePool m_pool;
    private readonly TaskCompletionSource<WaitDataStatus> m_source = new(TaskCreationOptions.RunContinuationsAsynchronously);

    internal WaitDataAsync(WaitHandlePool pool, int sign)
    {
        this.m_pool = pool;
        this.Sign = sign;
    }

    internal int Sign { get; }

    public WaitDataStatus Status { get; private set; }

    public IWaitResult CompletedData { get; private set; }

    public async Task<WaitDataStatus> WaitAsync(CancellationToken cancellationToken)
    {
        try
        {
            return await this.m_source.Task.WaitAsync(cancellationToken).ConfigureDefaultAwait();
        }
        catch (OperationCanceledException)
        {
            this.Status = WaitDataStatus.Canceled;
            return this.Status;
        }
    }

    internal void Set(IWaitResult result)
    {
        this.CompletedData = result;
        this.Status = WaitDataStatus.SetRunning;
        this.m_source.TrySetResult(this.Status);
    }

    public void Dispose()
    {
        this.m_pool.Remove(this);
        if (this.m_source.TrySetResult(WaitDataStatus.Disposed))
        {
            this.Status = WaitDataStatus.Disposed;
        }
    }
}
