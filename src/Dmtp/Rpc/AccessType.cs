using TouchSocket.Core;

namespace TouchSocket.Dmtp.Rpc
{
    /// <summary>
    /// 访问类型，对于IDmtpRpcActor而言，当元数据中存在元数据<see cref="RpcMetadataExtension.RpcPermission"/>时，即发生了访问控制。
    /// </summary>
    [EnterpriseEdition]
    [System.Flags]
    public enum AccessType : byte
    {
        /// <summary>
        /// 拥有者。
        /// 完成控制。
        /// 仅可指定拥有者可访问状态下才可以调用。
        /// </summary>
        Owner = 1,

        /// <summary>
        /// 内置服务。
        /// 可指定拥有者或服务。
        /// 仅当应用程序中有Service参与时，且未指定拥有者时才触发。
        /// </summary>
        Service = 2,

        /// <summary>
        /// 所有人
        /// 不受控制，如果指定了访问权限，则该项值无用。
        /// 如果未指定访问权限，如果<see cref="RpcMetadataExtension.RpcPermission"/>为空，则访问类型则会自动选择<see cref="AccessType.Owner"/>和<see cref="AccessType.Everyone"/>两种访问类型。
        /// </summary>
        Everyone = 4
    }
}
