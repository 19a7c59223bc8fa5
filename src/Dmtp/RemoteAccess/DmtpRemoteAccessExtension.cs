/*
 * Provides typed shortcuts over IDmtpRemoteAccessActor for each remote file or directory
 * operation. Each request method builds a RemoteAccessMessage with a fixed mode and type, and
 * bounds the call with a TimeoutTokenSource that combines a millisecond timeout with the caller's
 * token. It then awaits RemoteAccessAsync, passes the result through CheckCancellationResult and
 * disposes the token source in a finally block. The GetRemoteAccessActor overloads find the
 * DmtpRemoteAccessActor registered on a Dmtp actor or client; the client overload throws when none
 * is found.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp.FileTransfer;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程访问扩展
    /// </summary>
    public static class DmtpRemoteAccessExtension
    {
        /// <summary>
        /// 获取远程文件访问助手。
        /// </summary>
        public static IDmtpRemoteAccessActor GetRemoteAccessActor(this IDmtpActor dmtpActor)
        {
            // Looks up the DmtpRemoteAccessActor registered on this Dmtp actor.
            return dmtpActor.GetActor<DmtpRemoteAccessActor>();
        }

        /// <summary>
        /// 获取远程文件访问助手。
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public static IDmtpRemoteAccessActor GetRemoteAccessActor(this IDmtpActorObject client)
        {
            // Fails fast with an ArgumentNullException when the client's Dmtp actor has no remote
            // access actor.
            return client.DmtpActor.GetRemoteAccessActor() ?? throw new ArgumentNullException("dmtpRpcActor", TouchSocketProDmtpResource.DmtpRemoteAccessActorNull);
        }

        /// <summary>
        /// 请求创建文件夹
        /// </summary>
        public static async Task<Result> CreateDirectoryAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            // The default timeout is 5000 ms. It covers both sending and waiting, because the same
            // token is passed to RemoteAccessAsync.
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // The serving side creates the directory if it is absent and reports success if it
                // already exists; the metadata reaches its handlers but is not returned.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Create,
                    AccessType = RemoteAccessType.Directory,
                    Metadata = metadata,
                    Path = path
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                return tts.CheckCancellationResult(result.Result);
            }
            finally
            {
                // The token source is disposed on every exit, whether the call completed, timed
                // out or was cancelled.
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求删除文件夹
        /// </summary>
        public static async Task<Result> DeleteDirectoryAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // The serving side deletes the directory recursively and reports success even when
                // it does not exist.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Delete,
                    AccessType = RemoteAccessType.Directory,
                    Metadata = metadata,
                    Path = path
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                return tts.CheckCancellationResult(result.Result);
            }
            finally
            {
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求删除文件
        /// </summary>
        public static async Task<Result> DeleteFileAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // A file that is already missing on the serving side is still reported as success.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Delete,
                    AccessType = RemoteAccessType.File,
                    Metadata = metadata,
                    Path = path
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                return tts.CheckCancellationResult(result.Result);
            }
            finally
            {
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求复制文件夹
        /// </summary>
        public static async Task<Result> DirectoryCopyAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, string targetPath, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // The copy fails with DirectoryExisted when the target exists and with
                // DirectoryNotExists when the source is missing. The target is checked first.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Copy,
                    AccessType = RemoteAccessType.Directory,
                    Metadata = metadata,
                    Path = path,
                    TargetPath = targetPath
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                return tts.CheckCancellationResult(result.Result);
            }
            finally
            {
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求移动文件夹
        /// </summary>
        public static async Task<Result> DirectoryMoveAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, string targetPath, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // The move fails with the same statuses as the directory copy, in the same order
                // of checks.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Move,
                    AccessType = RemoteAccessType.Directory,
                    Metadata = metadata,
                    Path = path,
                    TargetPath = targetPath
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                return tts.CheckCancellationResult(result.Result);
            }
            finally
            {
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求复制文件
        /// </summary>
        public static async Task<Result> FileCopyAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, string targetPath, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // The copy never overwrites: an existing target gives FileExisted, and a missing
                // source gives FileNotExists.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Copy,
                    AccessType = RemoteAccessType.File,
                    Metadata = metadata,
                    Path = path,
                    TargetPath = targetPath
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                return tts.CheckCancellationResult(result.Result);
            }
            finally
            {
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求移动文件
        /// </summary>
        public static async Task<Result> FileMoveAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, string targetPath, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // The move gives FileExisted or FileNotExists under the same rules as
                // FileCopyAsync.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Move,
                    AccessType = RemoteAccessType.File,
                    Metadata = metadata,
                    Path = path,
                    TargetPath = targetPath
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                return tts.CheckCancellationResult(result.Result);
            }
            finally
            {
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求文件夹详细
        /// </summary>
        public static async Task<RemoteDirectoryInfoResult> GetDirectoryInfoAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // A successful reply lists the directory's subdirectories and files, along with
                // its attributes and timestamps.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Info,
                    AccessType = RemoteAccessType.Directory,
                    Metadata = metadata,
                    Path = path
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                var rs = tts.CheckCancellationResult(result.Result);
                // The directory info from the reply is combined with the checked result code and
                // message. The info is null when no reply completed the wait.
                return new RemoteDirectoryInfoResult(result.DirectoryInfo, rs.ResultCode, rs.Message);
            }
            finally
            {
                tts?.Dispose();
            }
        }

        /// <summary>
        /// 请求文件详细
        /// </summary>
        public static async Task<RemoteFileInfoResult> GetFileInfoAsync<TRemoteAccessActor>(this TRemoteAccessActor remoteAccessActor, string path, Metadata metadata = default, int millisecondsTimeout = 5 * 1000, CancellationToken cancellationToken = default) where TRemoteAccessActor : IDmtpRemoteAccessActor
        {
            TimeoutTokenSource tts = new TimeoutTokenSource(millisecondsTimeout, cancellationToken);
            try
            {
                // A successful reply carries the remote file's name, full name, attributes, length
                // and timestamps.
                var message = new RemoteAccessMessage
                {
                    AccessMode = RemoteAccessMode.Info,
                    AccessType = RemoteAccessType.File,
                    Metadata = metadata,
                    Path = path
                };
                var result = await remoteAccessActor.RemoteAccessAsync(message, tts.Token).ConfigureDefaultAwait();
                var rs = tts.CheckCancellationResult(result.Result);
                // The file info is null when no reply completed the wait, for example on timeout
                // or cancellation.
                return new RemoteFileInfoResult(result.FileInfo, rs.ResultCode, rs.Message);
            }
            finally
            {
                tts?.Dispose();
            }
        }
    }
}
