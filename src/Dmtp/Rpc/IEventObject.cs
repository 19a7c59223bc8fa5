using System;

namespace TouchSocket.Dmtp.Rpc
{
    /// <summary>
    /// 事件对象，可通过<see cref="SubscribeEvent{T}(string, Action{EventSender, T})"/>进行订阅。
    /// </summary>
    public interface IEventObject
    {
        /// <summary>
        /// 无参数版引发事件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="eventName">事件名</param>
        /// <param name="arg">事件参数</param>
        void RaiseEvent<T>(string eventName, T arg);

        /// <summary>
        /// 订阅事件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="eventName">事件名</param>
        /// <param name="action">参数1：事件输入输出模型；参数2：事件参数</param>
        void SubscribeEvent<T>(string eventName, Action<EventSender, T> action);

        /// <summary>
        /// 取消订阅事件。
        /// </summary>
        /// <param name="eventName"></param>
        void UnsubscribeEvent(string eventName);

        /// <summary>
        /// 标记允许发布事件
        /// </summary>
        /// <param name="eventName">事件名，不为null和空白。</param>
        /// <param name="accessType">允许的访问类型</param>
        void PublishEvent(string eventName, AccessType accessType);

        /// <summary>
        /// 取消发布事件
        /// </summary>
        /// <param name="eventName">事件名，不为null和空白。</param>
        void UnpublishEvent(string eventName);

        /// <summary>
        /// 获取本地发布的所有可用事件。
        /// </summary>
        /// <returns></returns>
        string[] GetAllEvents();

        /// <summary>
        /// ID称呼
        /// </summary>
        string Id { get; }
    }
}
