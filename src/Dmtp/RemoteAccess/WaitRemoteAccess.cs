/*
 * Carries a routed remote access exchange. After the base router body it holds the request message
 * plus optional file and directory info, each behind its own null marker. GetResult turns the
 * package Status, read as RemoteAccessStatus, into a Result. Success maps to ResultCode.Success.
 * Every other recognised status maps to ResultCode.Error, with a resource message formatted from
 * Message, Option.Path, Option.TargetPath or TargetId, depending on the case. Any unrecognised
 * status gives UnknownError.
 */
using TouchSocket.Core;
using TouchSocket.Dmtp;
using TouchSocket.Resources;
using TouchSocket.Dmtp.FileTransfer;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// WaitRemoteAccess
    /// </summary>
    [EnterpriseEdition]
    class WaitRemoteAccess : WaitRouterPackage
    {
        /// <summary>
        /// 配置
        /// </summary>
        public RemoteAccessMessage Option { get; set; }

        /// <summary>
        /// 文件信息
        /// </summary>
        public RemoteFileInfo FileInfo { get; set; }

        /// <summary>
        /// 目录信息
        /// </summary>
        public RemoteDirectoryInfo DirectoryInfo { get; set; }

        /// <inheritdoc/>
        public override void PackageBody<TWriter>(ref TWriter writer)
        {
            // The base body is written first, then Option, FileInfo and DirectoryInfo, in the same
            // order UnpackageBody reads them.
            base.PackageBody<TWriter>(ref writer);
            // Separate null markers let each of the three parts be present or absent on its own.
            if (this.Option == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteNotNull();
                this.Option.Package(ref writer);
            }
            if (this.FileInfo == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteNotNull();
                this.FileInfo.Package(ref writer);
            }
            if (this.DirectoryInfo == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteNotNull();
                this.DirectoryInfo.Package(ref writer);
            }
        }
        /// <inheritdoc/>
        public override void UnpackageBody<TReader>(ref TReader reader)
        { 
            base.UnpackageBody(ref reader);
            // Each marker is read in the order it was written, and a new object is created only
            // for a part marked not-null.
            if (reader.ReadIsNull())
            {
                this.Option = null;
            }
            else
            {
                this.Option = new RemoteAccessMessage();
                this.Option.Unpackage(ref reader);
            }
            if (reader.ReadIsNull())
            {
                this.FileInfo = null;
            }
            else
            {
                this.FileInfo = new RemoteFileInfo();
                this.FileInfo.Unpackage(ref reader);
            }
            if (reader.ReadIsNull())
            {
                this.DirectoryInfo = null;
            }
            else
            {
                this.DirectoryInfo = new RemoteDirectoryInfo();
                this.DirectoryInfo.Unpackage(ref reader);
            }
        }


        /// <summary>
        /// 获取结果类
        /// </summary>
        /// <returns>返回<see cref="Result"/></returns>
        public Result GetResult()
        {
            // The numeric Status of the package is reinterpreted as a RemoteAccessStatus.
            switch ((RemoteAccessStatus)this.Status)
            {
                case RemoteAccessStatus.Success:
                    {
                        return new Result(ResultCode.Success);
                    }
                case RemoteAccessStatus.RemoteRefuse:
                    {
                        // Refusal uses the free-text Message carried in the package as the format
                        // argument.
                        return new Result(ResultCode.Error, TouchSocketDmtpResource.RemoteRefuse.Format(this.Message));
                    }
                case RemoteAccessStatus.DirectoryNotExists:
                    {
                        // The not-exists cases report the source Path; the null-conditional passes
                        // null instead of throwing when Option is absent.
                        return new Result(ResultCode.Error, TouchSocketDmtpResource.DirectoryNotExists.Format(this.Option?.Path));
                    }
                case RemoteAccessStatus.FileNotExists:
                    {
                        return new Result(ResultCode.Error, TouchSocketDmtpResource.FileNotExists.Format(this.Option?.Path));
                    }
                case RemoteAccessStatus.ExceptionOccurred:
                    {
                        // The exception case also formats with Message, so the text carried in the
                        // package reaches the caller.
                        return new Result(ResultCode.Error, TouchSocketCoreResource.ExceptionOccurred.Format(this.Message));
                    }
                case RemoteAccessStatus.DirectoryExisted:
                    {
                        // The already-existed cases report TargetPath, the destination side,
                        // rather than Path.
                        return new Result(ResultCode.Error, TouchSocketDmtpResource.DirectoryExisted.Format(this.Option?.TargetPath));
                    }
                case RemoteAccessStatus.FileExisted:
                    {
                        return new Result(ResultCode.Error, TouchSocketDmtpResource.FileExisted.Format(this.Option?.TargetPath));
                    }
                case RemoteAccessStatus.ClientNotFind:
                    {
                        // A missing client is reported by the TargetId of the routed package.
                        return new Result(ResultCode.Error, TouchSocketResource.ClientNotFind.Format(this.TargetId));
                    }
                case RemoteAccessStatus.RoutingNotAllowed:
                    {
                        // Routing refusal formats with Message as well.
                        return new Result(ResultCode.Error, TouchSocketDmtpResource.RoutingNotAllowed.Format(this.Message));
                    }
                // Any status value not listed above, including Success codes outside this enum,
                // gives a generic UnknownError.
                default:
                    {
                        return new Result(ResultCode.Error, TouchSocketCoreResource.UnknownError);
                    }
            }
        }
    }
}
