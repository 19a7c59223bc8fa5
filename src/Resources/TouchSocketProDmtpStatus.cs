using System;
using System.ComponentModel;

namespace TouchSocket.Resources
{
    /// <summary>
    /// TouchSocketProDmtp错误码
    /// </summary>
    enum TouchSocketProDmtpStatus : byte
    {
        /// <summary>
        /// 未知错误
        /// </summary>
        [Description("未知错误")]
        UnknownError = 0,
        /// <summary>
        /// 操作成功
        /// </summary>
        [Description("操作成功")]
        Success = 1,
        /// <summary>
        /// 操作超时
        /// </summary>
        [Description("操作超时")]
        Overtime = 2,
        /// <summary>
        /// 用户主动取消操作。
        /// </summary>
        [Description("用户主动取消操作。")]
        Canceled = 3,

        /// <summary>
        /// 发生异常，信息：{0}。
        /// </summary>
        [Description("发生异常，信息：{0}。")]
        Exception = 4,

        /// <summary>
        /// 不允许路由该包，信息：{0}。
        /// </summary>
        [Description("不允许路由该包，信息：{0}。")]
        RoutingNotAllowed = 5,

        /// <summary>
        /// 远程终端拒绝该操作，反馈信息：{0}。
        /// </summary>
        [Description("远程终端拒绝该操作，反馈信息：{0}。")]
        RemoteRefuse = 6,

        /// <summary>
        /// 没有找到Id为{0}的客户端。
        /// </summary>
        [Description("没有找到Id为{0}的客户端。")]
        ClientNotFind = 7,

        /// <summary>
        /// 没有找到任何可用的目标Id。
        /// </summary>
        [Description("没有找到任何可用的目标Id。")]
        NotFindAnyTargetId = 8,

        /// <summary>
        /// 资源句柄{0}对应的资源没有找到，可能操作已超时。
        /// </summary>
        [Description("资源句柄{0}对应的资源没有找到，可能操作已超时。")]
        ResourceHandleNotFind = 9,

        /// <summary>
        /// 流容器为空。
        /// </summary>
        [Description("流容器为空。")]
        StreamBucketNull = 10,

        /// <summary>
        /// 响应方不支持路由操作。
        /// </summary>
        [Description("响应方不支持路由操作。")]
        RoutingNotSupported = 11,
    }
}
