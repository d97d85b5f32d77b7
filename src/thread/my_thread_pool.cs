/*
 * Runs a fixed set of background worker threads, each calling the overridable
 * thread_pool_fun_exec_task with its own index in a loop until the pool is stopped.
 * start_thread_pool creates one my_thread_pool_bean per index and waits until every worker has
 * entered its loop before setting g_thread_pool_start_do_work. When enableAllThreadSync(true) was
 * called first, workers hold off their tasks until that flag is set. stop_thread_pool clears the
 * run flag, calls the overridable cannel_thread_pool_fun, and waits until every worker has left
 * its loop. Threads coordinate only through plain shared fields polled with short sleeps.
 */
using System;

using System.Threading;
using dranovex.log;


namespace dranovex.thread
{
    public class my_thread_pool
    {
        //使用池子 所需的一个enum 应该是索引值 int
        public class my_thread_pool_bean
        {
            public int g_my_thread_index = 0;
            public Thread g_my_thread_base = null;
            public bool g_is_out_thread = true;
            public bool come_thread = false; //说明已经开始跑线程了
            
        }
        private my_thread_pool_bean[] g_my_thread_pool = null;

        private bool g_run_thread = false;

        public bool g_thread_pool_start_do_work = false;

        //int 索引，不是enum
        public virtual void thread_pool_fun_exec_task(int _index) {
            
        
        }

        private int g_num = 0;

        //默认是自动开始，但是需要传入所有线程结束是开始，true
        private bool g_wait_start = false;



        /// <summary>
        /// Only matters when called before start_thread_pool, because each worker reads
        /// g_wait_start once as it begins.
        /// </summary>
        public void enableAllThreadSync( bool _enable )
        {
            g_wait_start = _enable;
        }

        private void wait_all_start() {

            while (  true ) {
                bool done = true;
                for (int i = 0; i < g_my_thread_pool.Length; i++) {



                    if ( !g_my_thread_pool[i].come_thread ) 
                    {
                        
                        done = false; break;
                    }
                }

                if ( done ) 
                {
                    break;
                }
                Thread.Sleep(1);
            }
        }



        //索引和数量是相同的
        public bool start_thread_pool( int _num = 5 )
        {
            // A second call while the pool runs returns true without creating threads or changing
            // the count.
            if ( g_run_thread ) { return true; }

            g_run_thread = true;

            g_num = _num;

            g_my_thread_pool = new my_thread_pool_bean[_num];

            for (int i = 0; i < _num; i++)
            {
                g_my_thread_pool[i] = new my_thread_pool_bean();
                g_my_thread_pool[i].g_my_thread_index = i;
                g_my_thread_pool[i].g_is_out_thread = true;
                g_my_thread_pool[i].g_my_thread_base = new Thread(thread_pool_fun);
                g_my_thread_pool[i].g_my_thread_base.IsBackground = true;
                g_my_thread_pool[i].g_my_thread_base.Start(i);
                // Each thread adds a 200 ms pause, so starting the default 5 workers takes at
                // least 5 × 200 = 1000 ms.
                Thread.Sleep(200);
            }

            // Spins until each worker has cleared g_is_out_thread at the top of thread_pool_fun.
            while (true)
            {
                bool done = true;
                for (int i = 0; i < _num; i++)
                {
                    if (g_my_thread_pool[i].g_is_out_thread)
                    {
                        
                        
                        done = false; break;
                    }

                    
                }

                if (done) { break; }


                Thread.Sleep(10);
            }

            //检查是否所有线程都已启动
            wait_all_start();

            g_thread_pool_start_do_work = true;

            return true;

        }

        public void stop_thread_pool()
        {
            if (!g_run_thread) { return; }

            g_run_thread = false;
            // Cleared so that after a restart the workers wait for the whole pool again.
            g_thread_pool_start_do_work = false;

            // Runs after g_run_thread is false, so an override can release workers blocked inside
            // a task; otherwise the wait below lasts until each current task returns.
            cannel_thread_pool_fun();

            while (true)
            {
                bool done = true;
                for (int i = 0; i < g_my_thread_pool.Length; i++)
                {
                    if (!g_my_thread_pool[i].g_is_out_thread)
                    {
                        done = false; break;
                    }
                }

                if (done) { break; }


                Thread.Sleep(10);
            }

            g_my_thread_pool = null;//清空，每次启动都要重新创建
        }


        //停止线程池时调用的回调
        public virtual void cannel_thread_pool_fun() {

        
        }




        private void thread_pool_fun( object _index_obj )
        {
            int i = (int)_index_obj;

            g_my_thread_pool[i].g_is_out_thread = false;

            g_my_thread_pool[i].come_thread = true;
            //启动所有线程， 
            if ( g_wait_start ) 
            {
                // Busy-waits without sleeping until start_thread_pool has finished its checks, or
                // until the pool is stopped.
                while (  !g_thread_pool_start_do_work && g_run_thread ) {

                }

            }

            Thread.Sleep(50);

            while (g_run_thread)
            {
                //真正任务的处理
                try
                {
                    thread_pool_fun_exec_task(i);

                    
                }
                catch (Exception _e)
                {
                    log_tool.add_log(_e.Message + "\n" + _e.StackTrace);

                }


                Thread.Sleep(1);
            }

            // Set only after the loop ends; stop_thread_pool waits for this on every worker.
            g_my_thread_pool[i].g_is_out_thread = true;

        }


    }
}
