/*
 * Runs one worker thread per start and stops it cooperatively. thread_fun runs on the worker and
 * calls the set_thread_cb callback unless a subclass overrides it. stop_thread calls
 * cannel_thread_fun, which must make thread_fun return, and then polls every 10 ms until it has.
 * The caller and the worker share two flags: m_is_start marks a start not yet stopped, and
 * m_cb_run_stop is true while no thread_fun runs.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace dranovex.thread
{
    public class my_thread
    {
        bool m_is_start;
        bool m_cb_run_stop;
        Thread m_thread;
        MyThreadFunCB m_cb;
        MyCannelThreadFunCB m_cannel_cb;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isStart()
        {
            return m_is_start;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void set_thread_cb(MyThreadFunCB _cb1, MyCannelThreadFunCB _cb2)
        {
            m_cb = _cb1;
            m_cannel_cb = _cb2;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void thread_fun()
        {
            if (null != m_cb)
            {
                m_cb();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void cannel_thread_fun()
        {
            if (null != m_cannel_cb)
            {
                m_cannel_cb();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool start_thread()
        {
            // m_is_start stays true after thread_fun returns on its own, so this returns without
            // starting until stop_thread is called, which then returns at once.
            if (m_is_start)
                return true;
            m_thread = new Thread(new ThreadStart(_run_thread));
            m_thread.Start();
            // Waits until the worker clears m_cb_run_stop, so a stop_thread that follows at once
            // cannot see the initial true and return before thread_fun begins.
            while (m_cb_run_stop == true)
            {
                Thread.Sleep(10);
            }
            m_is_start = true;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void stop_thread()
        {
            if (m_is_start == false)
                return;
            cannel_thread_fun();
            while (m_cb_run_stop == false)
            {
                Thread.Sleep(10);
            }
            m_is_start = false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void _run_thread()
        {
            m_cb_run_stop = false;
            Thread.Sleep(50);
            thread_fun();
            m_cb_run_stop = true;
        }




        public my_thread()
        {
            m_cb_run_stop = true;
        }

    }
}
