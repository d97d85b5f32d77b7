/*
 * A Windows Forms base class that owns one my_thread worker and routes its run and cancel
 * callbacks to its own virtual thread_fun and cannel_thread_fun. A derived form overrides those
 * two to put work on the worker thread; start_thread, stop_thread and the finalizer pass through
 * to the worker.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace dranovex.form
{
    public class form_thread_base : Form
    {
        thread.my_thread m_thread;
        public form_thread_base()
        {
            m_thread = new dranovex.thread.my_thread();
            m_thread.set_thread_cb(thread_fun, cannel_thread_fun);
        }

        ~form_thread_base()
        {
            m_thread.stop_thread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool start_thread()
        {
            return m_thread.start_thread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void stop_thread()
        {
            m_thread.stop_thread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void thread_fun()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void cannel_thread_fun()
        {

        }

    }
}
