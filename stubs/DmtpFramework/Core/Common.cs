// Stand-in for the Dmtp framework, which cannot be had here: results, task helpers, utilities,
// logging and the maker's licence check.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TouchSocket.Core;

public enum ResultCode : byte
{
    Default,
    Error,
    Exception,
    Success,
    Fail,
    Overtime,
    Canceled
}

public readonly struct Result
{
    public Result(ResultCode resultCode, string message)
    {
        this.ResultCode = resultCode;
        this.Message = message;
    }

    public Result(ResultCode resultCode) : this(resultCode, resultCode.ToString())
    {
    }

    public Result(Exception exception) : this(ResultCode.Exception, exception.Message)
    {
    }

    public ResultCode ResultCode { get; }

    public string Message { get; }

    public bool IsSuccess => this.ResultCode == ResultCode.Success;

    public static Result FromSuccess(string msg = "Success") => new(ResultCode.Success, msg);

    public static Result FromFail(string msg) => new(ResultCode.Fail, msg);

    public static Result FromError(string msg) => new(ResultCode.Error, msg);

    public static Result FromException(Exception ex) => new(ex);

    public override string ToString() => $"{this.ResultCode}: {this.Message}";
}

public readonly struct Result<T>
{
    public Result(T value) : this(ResultCode.Success, null) => this.Value = value;

    public Result(ResultCode resultCode, string message)
    {
        this.ResultCode = resultCode;
        this.Message = message;
        this.Value = default;
    }

    public T Value { get; }

    public ResultCode ResultCode { get; }

    public string Message { get; }

    public bool IsSuccess => this.ResultCode == ResultCode.Success;
}

public static class EasyTask
{
    public static Task SafeRun(Func<Task> func) => Task.Run(async () =>
    {
        try
        {
            await func().ConfigureDefaultAwait();
        }
        catch
        {
        }
    });

    public static Task SafeRun<T>(Func<T, Task> func, T obj) => SafeRun(() => func(obj));
}

public static class TaskExtension
{
    public static ConfiguredTaskAwaitable ConfigureDefaultAwait(this Task task) => task.ConfigureAwait(false);

    public static ConfiguredTaskAwaitable<T> ConfigureDefaultAwait<T>(this Task<T> task) => task.ConfigureAwait(false);

    public static ConfiguredValueTaskAwaitable ConfigureDefaultAwait(this ValueTask task) => task.ConfigureAwait(false);

    public static ConfiguredValueTaskAwaitable<T> ConfigureDefaultAwait<T>(this ValueTask<T> task) => task.ConfigureAwait(false);

    public static T GetFalseAwaitResult<T>(this Task<T> task) => task.ConfigureAwait(false).GetAwaiter().GetResult();

    public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken) => task.WaitAsync(cancellationToken);
}

/// <summary>
/// A token that ends when its timeout fires or the caller cancels.
/// </summary>
public sealed class TimeoutTokenSource : IDisposable
{
    private readonly CancellationToken m_callerToken;
    private readonly CancellationTokenSource m_timeout;
    private readonly CancellationTokenSource m_linked;

    public TimeoutTokenSource(int millisecondsTimeout, CancellationToken cancellationToken)
    {
        this.m_callerToken = cancellationToken;
        this.m_timeout = new CancellationTokenSource(millisecondsTimeout);
        this.m_linked = CancellationTokenSource.CreateLinkedTokenSource(this.m_timeout.Token, cancellationToken);
    }

    public CancellationToken Token => this.m_linked.Token;

    public Result CheckCancellationResult(Result result)
    {
        if (this.m_callerToken.IsCancellationRequested)
        {
            return new Result(ResultCode.Canceled);
        }
        return this.m_timeout.IsCancellationRequested ? new Result(ResultCode.Overtime) : result;
    }

    public void Dispose()
    {
        this.m_linked.Dispose();
        this.m_timeout.Dispose();
    }
}

public static class ThrowHelper
{
    public static void ThrowIfNull(object obj, string name)
    {
        if (obj is null)
        {
            throw new ArgumentNullException(name);
        }
    }
}

public static class CommonExtension
{
    public static void ThrowIfNull(this object obj, string name) => ThrowHelper.ThrowIfNull(obj, name);

    public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);

    public static string Format(this string str, params object[] args) => string.Format(str, args);

    /// <summary>
    /// The member's [Description], formatted with the arguments where any are given.
    /// </summary>
    public static string GetDescription(this Enum value, params object[] args)
    {
        var field = value.GetType().GetField(value.ToString());
        var text = field?.GetCustomAttributes(typeof(DescriptionAttribute), false) is [DescriptionAttribute description, ..]
            ? description.Description
            : value.ToString();
        return args.Length == 0 ? text : string.Format(text, args);
    }
}

public interface IDisposableObject : IDisposable
{
    bool DisposedValue { get; }
}

public abstract class DisposableObject : IDisposableObject
{
    public bool DisposedValue { get; private set; }

    public void Dispose()
    {
        if (this.DisposedValue)
        {
            return;
        }
        this.DisposedValue = true;
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}

public static class DirectoryUtility
{
    public static void CopyDirectory(string sourcePath, string targetPath)
    {
        Directory.CreateDirectory(targetPath);
        foreach (var file in Directory.GetFiles(sourcePath))
        {
            File.Copy(file, Path.Combine(targetPath, Path.GetFileName(file)));
        }
        foreach (var directory in Directory.GetDirectories(sourcePath))
        {
            CopyDirectory(directory, Path.Combine(targetPath, Path.GetFileName(directory)));
        }
    }

    public static string[] GetDirectories(string path) => Directory.GetDirectories(path);
}

public static class FileUtility
{
    public static string[] GetIncludeFileNames(string path) => Directory.GetFiles(path);
}

public interface ILog
{
    void Log(string level, object source, string message, Exception exception);
}

public static class LoggerExtension
{
    public static void Error(this ILog logger, object source, string message) => logger.Log("Error", source, message, null);

    public static void Debug(this ILog logger, object source, Exception exception) => logger.Log("Debug", source, exception.Message, exception);
}

public sealed class ConsoleLogger : ILog
{
    public static ConsoleLogger Default { get; } = new();

    public void Log(string level, object source, string message, Exception exception)
        => Console.WriteLine($"[{level}] {source?.GetType().Name}: {message}");
}

[AttributeUsage(AttributeTargets.All)]
public sealed class EnterpriseEditionAttribute : Attribute
{
}

/// <summary>
/// The maker's licence check. This stand-in always refuses: nothing lets it pass.
/// </summary>
public static class AuthorizedHelper
{
    public static void U32u4234u234u5u88ds8sd8hjjrs8djhc() => Refuse();

    public static void CheckSystem() => Refuse();

    public static void VerifyAuthorize() => Refuse();

    public static void ThrowIfNotAuthorized() => Refuse();

    private static void Refuse() => throw new UnauthorizedAccessException("This edition is not authorized.");
}
