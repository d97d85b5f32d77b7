/*
 * Keeps a list of beans behind a mutex and reports each add, delete and update to subscribed
 * callbacks. Each public operation takes the mutex through lock_bean_wait, reads or changes the
 * list, releases it through lock_bean_release, and only then raises its event, so handlers run
 * without the lock held. foreachList holds the mutex for a whole callback and records the calling
 * thread, so operations made inside that callback skip the wait. Rows are picked by lists of
 * ListLockSelect conditions built with addSelect, while update finds its row by the key from
 * getbeanid_by_bean_to_hash.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using System.Linq.Expressions;
using dranovex;


namespace dranovex.List
{
    public class ListLockManager<T>
    {
        /// <summary>
        /// Guards eventlist; it is unnamed and created per instance, so separate managers never
        /// block each other.
        /// </summary>
        private readonly Mutex mutex = new Mutex();
        private List<T> eventlist;
        /// <summary>
        /// Thread ID of the thread inside foreachList, or empty when no thread is; lock_bean_wait
        /// compares against it.
        /// </summary>
        private string lock_parentid;

        /// <summary>
        /// Receives a ListLockEventMsg with the beans touched by one operation and their row
        /// indices.
        /// </summary>
        public delegate void EventLockCallback(ListLockEventMsg _event);
        /// <summary>
        /// Body for foreachList, run while the mutex is held.
        /// </summary>
        public delegate void GetBeanLockCallback();
        
        
        public event EventLockCallback g_add_eventLockCallback;
        public void addevent_of_add(EventLockCallback _cb)
        {
            g_add_eventLockCallback += _cb;
        }
        /// <summary>
        /// Removing a handler that was never added leaves the event unchanged.
        /// </summary>
        public void delevent_of_add(EventLockCallback _cb)
        {
            if (g_add_eventLockCallback == null)
            {
                return;
            }
            g_add_eventLockCallback -= _cb;
        }

        public event EventLockCallback g_del_eventLockCallback;
        public void addevent_of_del(EventLockCallback _cb)
        {
            g_del_eventLockCallback += _cb;
        }
        public void delevent_of_del(EventLockCallback _cb)
        {
            if (g_del_eventLockCallback == null)
            {
                return;
            }
            g_del_eventLockCallback -= _cb;
        }

        public event EventLockCallback g_update_eventLockCallback;
        public void addevent_of_update(EventLockCallback _cb)
        {
            g_update_eventLockCallback += _cb;
        }
        public void delevent_of_update(EventLockCallback _cb)
        {
            if (g_update_eventLockCallback == null)
            {
                return;
            }
            g_update_eventLockCallback -= _cb;
        }

        
        

        // call func and parame
	    private void do_callback(EventLockCallback _cb, ListLockEventMsg _event)
	    {
		    // An event with no subscribers is null, so nothing is called.
		    if(_cb != null)
		    {
			    _cb(_event);
		    }
	    }

        #region funcs

        /// <summary>
        /// Derives an int key from a public property named id or index, ignoring case, whose value
        /// is not null; for example an Id of 42 gives 42, while a string Index "a1" gives the hash
        /// of "a1". Returns -1 for a null bean or when no such property yields a key. Virtual, so a
        /// subclass can supply its own key for update.
        /// </summary>
        public virtual int getbeanid_by_bean_to_hash(T _t)
        {
            if (_t == null)
            {
                return -1;
            }

            Type t = _t.GetType();

            PropertyInfo[] pinfo = t.GetProperties();
            if (pinfo != null)
            {

                for (int i = 0; i < pinfo.Length; i++)
                {
                    // Matches names such as Id, ID or INDEX; properties are checked in the order
                    // reflection returns them, and the first with a value decides the key.
                    if ("id".Equals(pinfo[i].Name.ToLower()) || "index".Equals(pinfo[i].Name.ToLower()))
                    {
                        object val = pinfo[i].GetValue(_t, null);
                        if (val != null)
                        {



                            int value_ret = 0;

                            // A type is matched by its short name only, so Int32 or Int64 takes
                            // the numeric path, a long past the int range keeping its low 32 bits,
                            // and anything else is keyed by the hash of its text.
                            if (typeof(int).Name.Equals(pinfo[i].PropertyType.Name) || typeof(long).Name.Equals(pinfo[i].PropertyType.Name))
                            {
                                
                                try
                                {
                                    value_ret = unchecked((int)Convert.ToInt64(val));
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                                    // A failed conversion moves on to the next property instead of
                                    // giving up.
                                    continue;
                                }
                                return value_ret;
                            }


                            try
                            {
                                value_ret = val.ToString().GetHashCode();
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                                continue;
                            }
                            
							return value_ret;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Reads the member name from a lambda such as x =&gt; x.name, giving "name" for use as a
        /// condition name; a body that is not a plain member access makes the cast throw.
        /// </summary>
        public string GetPropertyName(Expression<Func<T, string>> expr)
        {
            MemberExpression memberExpression = (MemberExpression)expr.Body;
            string name = memberExpression.Member.Name;
            return name;
        }



        /// <summary>
        /// Same lookup for int members, so x =&gt; x.id gives "id".
        /// </summary>
        public string GetPropertyName_int(Expression<Func<T, int>> expr)
        {
            MemberExpression memberExpression = (MemberExpression)expr.Body;
            string name = memberExpression.Member.Name;
            return name;
        }


        /// <summary>
        /// Appends one condition and returns the list, creating it when none is passed, so calls
        /// chain by passing the result of one into the next.
        /// </summary>
        public List<ListLockSelect> addSelect(string _name, object _val, int _type, List<ListLockSelect> _list = null)
        {
            if (_list == null)
            {
                _list = new List<ListLockSelect>();
            }

            ListLockSelect info = new ListLockSelect();

            info.name = _name;
            info.value = _val;
            info.numtype = _type;

            _list.Add(info);
            return _list;
        }


        public List<ListLockSelect> addSelectInt(string _name, int _val, List<ListLockSelect> _list = null)
        {
            return addSelect(_name, _val, (int)ListLockSelectType.ListLockSelectTypeINT, _list);
        }

        public List<ListLockSelect> addSelectString(string _name, string _val, List<ListLockSelect> _list = null)
        {
            return addSelect(_name, _val, (int)ListLockSelectType.ListLockSelectTypeString, _list);
        }


        /// <summary>
        /// Values stored in ListLockSelect.numtype.
        /// </summary>
        public enum ListLockSelectType
        {
            ListLockSelectTypeINT = 0,
            ListLockSelectTypeString = 1,
        }

        /// <summary>
        /// One condition: a property name, matched case-sensitively, and the value the property
        /// must show as text.
        /// </summary>
        public class ListLockSelect
        {
            /**
            * 字段名称
            * @var string
            */
            public string name { get; set; }



            /**
            * 字段类型
            * @var int
            */
            public int numtype { get; set; }



            public object value { get; set; }
        }

        /**
        * 循环对象锁 回调 在此回调中进行Add Del Update 操作
        * 可以在外部回调中处理Add Del Update 操作
        * 对于添加监听函数请使用 addevent_of_* 系列函数
        */

        public void foreachList(GetBeanLockCallback _cb)
        {
            // A null callback neither locks nor runs anything.
            if (_cb != null)
            {
                mutex.WaitOne();
                // Recorded after the wait succeeds, so add, delete, update or getFirstBean called
                // from this thread inside the callback skip waiting on the mutex it already holds.
                lock_parentid = tools.getCurrentThreadID();

                try
                {
                    _cb();
                }
                finally
                {
                    // Cleared before release, so other threads never see a stale owner; this runs
                    // even when the callback throws.
                    lock_parentid = "";
                    mutex.ReleaseMutex();
                }
            }
        }


        /// <summary>
        /// Returns whether this call took the mutex; false when the current thread is the one
        /// inside foreachList. The result must be passed to lock_bean_release so the mutex is
        /// released only by the call that acquired it.
        /// </summary>
        private bool lock_bean_wait()
        {
            string _str = tools.getCurrentThreadID();

            if (_str.Equals(lock_parentid))
            {
                return false;
            }

            mutex.WaitOne();

            return true;
        }

        private void lock_bean_release(bool _b)
        {
            if (_b)
            {
                mutex.ReleaseMutex();
            }
        }


        /// <summary>
        /// Returns true when the bean meets every condition. A null or empty list matches any bean,
        /// a condition naming no property of the bean is ignored, and a property whose value is
        /// null passes its condition.
        /// </summary>
        private bool lock_getBeanBySelect(T obj, List<ListLockSelect> _list)
        {
            if (_list != null && _list.Count > 0)
            {
                Type type = obj.GetType();
                PropertyInfo[] plist = type.GetProperties();
                bool ret = true;

                for (int i = 0; i < _list.Count; i++)
                {
                    for (int j = 0; j < plist.Length; j++)
                    {
                        if (_list[i].name.Equals(plist[j].Name))
                        {
                            ListLockSelect select = _list[i];
                            object _val = plist[j].GetValue(obj, null);
                            if (_val != null)
                            {
                                string _str = _val.ToString();
                                // Values are compared as text, so an int 5 matches the string "5";
                                // a null condition value does not match a field that has a value.
                                if (select.value == null || !_str.Equals(select.value.ToString()))
                                {
                                    ret = false;
                                    // This break only leaves the property loop; the check below
                                    // stops the condition loop.
                                    break;
                                }
                            }
                        }
                    }

                    if (!ret)
                    { break; }
                }
                return ret;
            }

            return true;
        }

        /**
        * 获取一条魂
        */
        public T getFirstBean(List<ListLockSelect> _list = null)
        {
            // Stays null when no bean matches, and that is what gets cast and returned.
            Object ret = null;

            bool _wait = lock_bean_wait();

            if (eventlist.Count > 0)
            {
                for (int i = 0; i < eventlist.Count; i++)
                {
                    if (lock_getBeanBySelect(eventlist[i], _list))
                    {
                        ret = eventlist[i];
                        break;
                    }
                }
            }
            // Released before returning, so the lock is never held past this call.
            lock_bean_release(_wait);
            return (T)ret;
        }

        /// <summary>
        /// Fresh message with empty lists; callbacks get it even when nothing changed.
        /// </summary>
        private ListLockEventMsg new_msg()
        {
            ListLockEventMsg _event = new ListLockEventMsg();
            _event.eventlist = new List<T>();

            _event.rows = new List<int>();
            return _event;
        }

        /**
        * 删除监听池中第一条匹配到的数据
        */
        public void delete_first(List<ListLockSelect> _list = null)
        {
            ListLockEventMsg _event = new_msg();

            bool _wait = lock_bean_wait();

            if (eventlist.Count > 0)
            {
                for (int i = 0; i < eventlist.Count; i++)
                {
                    if (lock_getBeanBySelect(eventlist[i], _list))
                    {
                        _event.eventlist.Add(eventlist[i]);
                        _event.rows.Add(i);
                        // Breaking right after RemoveAt keeps the recorded row valid and removes
                        // only the first match.
                        eventlist.RemoveAt(i);
                        break;
                    }
                }
            }

            lock_bean_release(_wait);

            // Raised after release and even when nothing matched, in which case the message lists
            // are empty.
            do_callback(g_del_eventLockCallback, _event);
        }

        /**
        * 删除监听池中所有匹配到的数据
        */
        public void delete(List<ListLockSelect> _list = null)
        {
            ListLockEventMsg _event = new_msg();
            bool _wait = lock_bean_wait();

            if (eventlist.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift rows still to be checked; each
                // recorded row is the bean's index before any removal, so removing rows 1 and 2 of
                // three records 2 then 1.
                for (int i = eventlist.Count - 1; i >= 0; i--)
                {
                    if (lock_getBeanBySelect(eventlist[i], _list))
                    {
                        _event.eventlist.Add(eventlist[i]);
                        _event.rows.Add(i);
                        eventlist.RemoveAt(i);
                    }
                }
            }

            lock_bean_release(_wait);

            do_callback(g_del_eventLockCallback, _event);
        }

        /**
        * 修改一条匹配到的值
        */
        public void update(T _t)
        {
            ListLockEventMsg _event = new_msg();
            bool _wait = lock_bean_wait();


            if (eventlist.Count > 0)
            {
                // A key of -1 from the new bean means no row can match.
                int _new_id = getbeanid_by_bean_to_hash(_t);
                for (int i = 0; i < eventlist.Count; i++)
                {
                    // The key of each row is recomputed by reflection on every call until a match
                    // is found.
                    int _old_id = getbeanid_by_bean_to_hash(eventlist[i]);
                    // -1 is no usable key, so a bean without one replaces no entry.
                    if (_new_id != -1 && _new_id == _old_id)
                    {
                        // The matched row is replaced whole; the message carries the new bean and
                        // its row.
                        eventlist[i] = _t;

                        _event.eventlist.Add(eventlist[i]);
                        _event.rows.Add(i);
                        break;
                    }
                }
            }

            lock_bean_release(_wait);

            do_callback(g_update_eventLockCallback, _event);
        }

        /**
        * 添加一条数据到监听池中
        */
        public void add(T _t)
        {
            if (_t == null)
            {
                return;
            }
            ListLockEventMsg _event = new_msg();

            bool _wait = lock_bean_wait();

            eventlist.Add(_t);

            _event.eventlist.Add(_t);
            // The new bean is last, so its row is Count - 1 while the lock is still held.
            _event.rows.Add(eventlist.Count - 1);

            lock_bean_release(_wait);

            do_callback(g_add_eventLockCallback, _event);
        }


        // 添加一组数据到监听池中
        /**
         * 添加 或 修改 事件在此被传入的是 所有需要被编辑增加的数据
         * 删除时传入的是 已经被删除的数据
         */
        public void add(List<T> _t)
        {
            // A null list adds nothing and raises no event; an empty list still raises the add
            // event with empty lists, and null items inside the list are added as they are.
            if (_t == null)
            {
                return;
            }
            ListLockEventMsg _event = new_msg();

            bool _wait = lock_bean_wait();

            for (int i = 0; i < _t.Count; i++)
            {
                eventlist.Add(_t[i]);

                _event.eventlist.Add(_t[i]);
                // Rows follow the list's earlier length: adding two beans to a list of three gives
                // rows 3 and 4.
                _event.rows.Add(eventlist.Count - 1);
            }


            lock_bean_release(_wait);

            do_callback(g_add_eventLockCallback, _event);
        }


        #endregion
        /// <summary>
        /// Starts with an empty list and no thread inside foreachList.
        /// </summary>
        public ListLockManager()
        {
            eventlist = new List<T>();
            lock_parentid = "";
        }
        /// <summary>
        /// 添加 或 修改 等数据事件结构
        /// </summary>
        public class ListLockEventMsg
        {
            /// <summary>
            /// Beans affected by one operation, kept parallel with rows, so rows[k] is the index of
            /// eventlist[k].
            /// </summary>
            public List<T> eventlist { get; set; }

            public List<int> rows { get; set; }
        }
    }
}
