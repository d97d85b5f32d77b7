/*
 * Holds one parameterless event that callers subscribe to and unsubscribe from, and that do_notice
 * raises for all current subscribers at once.
 */
using System;

namespace dranovex.events
{
    public class event_notice_base
    {
        // 事件监听 无参数
        public delegate void event_cb_not_parame();

        // 事件监听 1个参数
        public delegate void event_cb_one_parame(Object _obj);

        // 定义一个委托 使用匹配的函数签名
        public delegate void event_notice_base_EventHandler();
        /// <summary>
        /// Changed only through add_event and sub_event, and raised by do_notice.
        /// </summary>
        public event event_notice_base_EventHandler normal_attackEvent;

        public void add_event(event_notice_base_EventHandler _event)
        {
			normal_attackEvent += _event;
        }
        public void sub_event(event_notice_base_EventHandler _event)
        {
			normal_attackEvent -= _event;
        }





        /**
         * 触发事件通知
         */
        public void do_notice()
        {
            // Null while nobody has subscribed, so this check avoids a NullReferenceException.
            if (normal_attackEvent != null)
            {
                normal_attackEvent();   // 调用
            }
        }
    }
}
