/*
 * Keeps a pool of reusable byte buffers in two lists: a first-in-first-out queue of beans in use
 * and a free list of beans ready for reuse. add_cache copies caller data into a free bean that is
 * large enough, or into a new one, and appends it to the queue. Callers peek the oldest bean with
 * get_first, then hand it back with remove_first_cache or remove_cache, which move it to the free
 * list. Each list is locked on itself, and exceptions are logged through log_tool and swallowed.
 */
using System;
using System.Collections.Generic;

using dranovex.log;
using System.Runtime.CompilerServices;

namespace dranovex.cache
{
    public class circle_cache
    {
        /// <summary>
        /// Free beans keep their buffers. add_cache takes one out, and remove_cache and clear_all
        /// put them back.
        /// </summary>
        List<circle_cache_bean> not_use_list;
        /// <summary>
        /// Order of addition is kept, so index 0 is always the oldest bean still in use.
        /// </summary>
        List<circle_cache_bean> use_list;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public circle_cache()
        {
            not_use_list = new List<circle_cache_bean>();
            use_list = new List<circle_cache_bean>();

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int total()
        {
            // Counts only beans in use, not pooled ones.
            return use_list.Count;

        }

        /// <summary>
        /// 返回一个已经关联了数据的缓存对象，当返回null时表示分配数据失败
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public circle_cache_bean add_cache(byte[] _b, int _len)
        {
            circle_cache_bean bean;
            int size;
            int i;
            try
            {

                bean = null;
                lock (not_use_list)
                {


                    // First fit, not best fit: with free sizes 4096 then 2048 and _len 1500, the
                    // 4096 bean is taken.
                    for (i = 0; i < not_use_list.Count; i++)
                    {
                        if (not_use_list[i].buff_size >= _len)
                        {
                            bean = not_use_list[i];
                            not_use_list.RemoveAt(i);
                            break;

                        }


                    }
                }
                if (bean == null)
                {
                    //没有找到已经使用过的，并且可以使用的对象，选择新创建
                    size = _len / 1024;
                    size = size * 1024;//先取整1024倍的整数部分
                    size += ((_len % 1024) == 0) ? 0 :1024;//如果还有余数，则缓存大小加1024
                    bean = new circle_cache_bean(size);
                }
                // A reused buffer may be larger than _len. copy_len marks the valid bytes, and
                // bytes past it may hold data from an earlier use. If _len exceeds _b.Length, the
                // copy throws, and the catch returns null.
                Buffer.BlockCopy(_b, 0, bean.buff, 0, _len);
                bean.copy_len = _len;
                lock (use_list)
                {
                    use_list.Add(bean);

                }
                return bean;
            }
            catch (Exception e)
            {
                string s = "circle_cache error: " + e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log_tool.add_log(s);
                return null;
            }


        }
        /// <summary>
        /// 返回使用队列里面的第一个元素，表示可以处理最先发送过来的请求
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public circle_cache_bean get_first()
        {
            try
            {
                lock (use_list)
                {
                    if (use_list.Count <= 0)
                    {
                        return null;
                    }
                    // The bean stays in the queue. The caller must remove it after processing, or
                    // get_first keeps returning it.
                    return use_list[0];
                }

            }
            catch (Exception e)
            {
                string s = "circle_cache get_first error: " + e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log_tool.add_log(s);
                return null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void remove_first_cache()
        {
            try
            {
                // The count and element are read outside the lock. remove_cache then searches
                // again by reference under the lock, so a bean already removed elsewhere is not
                // pooled again.
                if (use_list.Count > 0)
                {
                    remove_cache(use_list[0]);

                }
            }
            catch (Exception e)
            {
                string s = "circle_cache remove_first_cache error: " + e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log_tool.add_log(s);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void remove_cache(circle_cache_bean _bean)
        {

            int i;
            // Only a bean taken out of use_list goes back to the pool, so a bean removed twice is
            // pooled once.
            bool _found = false;
            try
            {
                lock (use_list)
                {

                    // Matching is by reference. A null bean or one never added finds nothing, and
                    // it is not pooled.
                    for (i = 0; i < use_list.Count; i++)
                    {
                        if (use_list[i] == _bean)
                        {
                            use_list.RemoveAt(i);
                            _found = true;
                            break;
                        }

                    }
                }
                if (_found)
                {
                    lock (not_use_list)
                    {
                        not_use_list.Add(_bean);
                    }
                }
                

            }
            catch (Exception e)
            {

                string s = "circle_cache remove_cache error: " + e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log_tool.add_log(s);

            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void clear_all()
        {

            try
            {
                lock (use_list)
                {

                    while (use_list.Count > 0)
                    {

                        // The locks are nested here, use_list outside not_use_list. Any other code
                        // that nests both locks must take them in the same order.
                        lock (not_use_list)
                        {
                            not_use_list.Add(use_list[0]);
                        }
                        use_list.RemoveAt(0);

                    }


                }
            }
            catch (Exception e)
            {
                string s = "circle_cache clear_all error: " + e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log_tool.add_log(s);


            }

        }

        /// <summary>
        /// buff_size is set to buff.Length, and copy_len is written by add_cache with the byte
        /// count of the latest copy.
        /// </summary>
        public class circle_cache_bean
        {
            public int buff_size;
            public byte[] buff;
            public int copy_len;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public circle_cache_bean(int _size)
            {

                buff_size = _size;
                buff = new byte[_size];

            }


        }

    }
}
