using System;
using System.Collections.Concurrent;
using System.Threading;
using dranovex.events;
using dranovex.thread;
using Xunit;

public class ThreadTests
{
    [Fact]
    public void EventNoticeRunsHandlersUntilRemoved()
    {
        event_notice_base notice = new event_notice_base();
        int calls = 0;
        event_notice_base.event_notice_base_EventHandler handler = () => calls++;
        notice.do_notice();
        notice.add_event(handler);
        notice.do_notice();
        notice.do_notice();
        notice.sub_event(handler);
        notice.do_notice();
        Assert.Equal(2, calls);
    }

    [Fact]
    public void WorkerThreadRunsOnceAndStopWaitsForCancel()
    {
        my_thread worker = new my_thread();
        int runs = 0;
        bool cancelled = false;
        bool finished = false;
        worker.set_thread_cb(() =>
        {
            Interlocked.Increment(ref runs);
            while (!Volatile.Read(ref cancelled))
            {
                Thread.Sleep(5);
            }
            Thread.Sleep(100);
            finished = true;
        }, () => Volatile.Write(ref cancelled, true));

        Assert.True(worker.start_thread());
        Assert.True(worker.isStart());
        Assert.True(worker.start_thread());
        Thread.Sleep(200);
        Assert.Equal(1, runs);
        Assert.False(finished);

        worker.stop_thread();
        Assert.True(cancelled);
        Assert.True(finished);
        Assert.False(worker.isStart());
        Assert.Equal(1, runs);
    }

    class CountingPool : my_thread_pool
    {
        public readonly ConcurrentDictionary<int, int> Runs = new ConcurrentDictionary<int, int>();
        public bool Cancelled;

        public override void thread_pool_fun_exec_task(int _index)
        {
            Runs.AddOrUpdate(_index, 1, (k, v) => v + 1);
            if (_index == 1)
            {
                throw new InvalidOperationException("a failing task does not end its worker");
            }
        }

        public override void cannel_thread_pool_fun()
        {
            Cancelled = true;
        }
    }

    [Fact]
    public void ThreadPoolRunsEveryIndexUntilStopped()
    {
        CountingPool pool = new CountingPool();
        pool.enableAllThreadSync(true);
        Assert.True(pool.start_thread_pool(3));
        Assert.True(pool.g_thread_pool_start_do_work);
        Thread.Sleep(300);
        pool.stop_thread_pool();
        Assert.True(pool.Cancelled);
        // A restart waits for the whole pool again.
        Assert.False(pool.g_thread_pool_start_do_work);

        Assert.Equal(new[] { 0, 1, 2 }, new System.Collections.Generic.SortedSet<int>(pool.Runs.Keys));
        Assert.True(pool.Runs[1] > 1);
        int total = 0;
        foreach (int n in pool.Runs.Values) total += n;
        Thread.Sleep(100);
        int after = 0;
        foreach (int n in pool.Runs.Values) after += n;
        Assert.Equal(total, after);
    }
}
