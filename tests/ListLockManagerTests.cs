/*
 * Tests ListLockManager<T>: add, update and delete events carry the affected rows and beans, and
 * selectors built by addSelectInt and addSelectString pick rows for lookup and delete. Update
 * finds a row by an id-like property of type long, int or string, and calls made inside
 * foreachList do not deadlock.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using dranovex.List;
using Xunit;

public class ListLockManagerTests
{
    public class LongBean { public long id { get; set; } public string name { get; set; } }
    public class IntBean { public int Index { get; set; } public string name { get; set; } }
    public class TextBean { public string ID { get; set; } public string name { get; set; } }

    [Fact]
    public void EventsCarryEntriesAndRows()
    {
        ListLockManager<LongBean> list = new ListLockManager<LongBean>();
        List<ListLockManager<LongBean>.ListLockEventMsg> added = new List<ListLockManager<LongBean>.ListLockEventMsg>();
        List<ListLockManager<LongBean>.ListLockEventMsg> updated = new List<ListLockManager<LongBean>.ListLockEventMsg>();
        List<ListLockManager<LongBean>.ListLockEventMsg> deleted = new List<ListLockManager<LongBean>.ListLockEventMsg>();
        // Held in a variable so the same delegate can be removed later.
        ListLockManager<LongBean>.EventLockCallback onAdd = e => added.Add(e);
        list.addevent_of_add(onAdd);
        list.addevent_of_update(e => updated.Add(e));
        list.addevent_of_del(e => deleted.Add(e));

        list.add(new LongBean { id = 1, name = "a" });
        // 5000000002 does not fit in an int, yet update and addSelectString lookups still match
        // it.
        list.add(new List<LongBean> { new LongBean { id = 5000000002, name = "b" }, new LongBean { id = 3, name = "c" }, new LongBean { id = 4, name = "c" } });
        Assert.Equal(new[] { 0 }, added[0].rows);
        // Rows are list indexes: the single add took row 0 and the batch took rows 1 to 3.
        Assert.Equal(new[] { 1, 2, 3 }, added[1].rows);
        Assert.Equal("b", added[1].eventlist[0].name);

        list.update(new LongBean { id = 5000000002, name = "B" });
        Assert.Equal(new[] { 1 }, updated[0].rows);
        Assert.Equal("B", updated[0].eventlist[0].name);
        Assert.Equal("a", list.getFirstBean(list.addSelectInt("id", 1)).name);
        Assert.Equal(5000000002, list.getFirstBean(list.addSelectString("name", "B")).id);
        Assert.Null(list.getFirstBean(list.addSelectString("name", null)));
        Assert.Equal(1, list.getFirstBean().id);
        // The third argument joins a second condition that must also hold; no row has both name
        // "c" and id 9.
        Assert.Null(list.getFirstBean(list.addSelectString("name", "c", list.addSelectInt("id", 9))));

        // Two rows are named "c"; only the first one, row 2 with id 3, is deleted.
        list.delete_first(list.addSelectString("name", "c"));
        Assert.Equal(new[] { 2 }, deleted[0].rows);
        Assert.Equal(3, deleted[0].eventlist[0].id);
        list.delete(list.addSelectString("name", "none"));
        // A delete that matches nothing still raises the event, with no rows.
        Assert.Empty(deleted[1].rows);

        list.delevent_of_add(onAdd);
        list.add(new LongBean { id = 5, name = "e" });
        // The removed handler no longer fires, so added keeps two entries.
        Assert.Equal(2, added.Count);

        list.delete();
        // Deleting without a selector removes every row and reports them from the last row back to
        // row 0.
        Assert.Equal(new[] { 3, 2, 1, 0 }, deleted[2].rows);
        Assert.Null(list.getFirstBean());
    }

    [Fact]
    public void UpdateFindsIntAndStringIds()
    {
        ListLockManager<IntBean> ints = new ListLockManager<IntBean>();
        ints.add(new List<IntBean> { new IntBean { Index = 7, name = "x" }, new IntBean { Index = 8, name = "y" } });
        ints.update(new IntBean { Index = 8, name = "Y" });
        Assert.Equal("x", ints.getFirstBean(ints.addSelectInt("Index", 7)).name);
        Assert.Equal("Y", ints.getFirstBean(ints.addSelectInt("Index", 8)).name);

        ListLockManager<TextBean> texts = new ListLockManager<TextBean>();
        List<int> rows = new List<int>();
        texts.addevent_of_update(e => rows.AddRange(e.rows));
        // The third bean has no ID.
        texts.add(new List<TextBean> { new TextBean { ID = "k1", name = "x" }, new TextBean { ID = "k2", name = "y" }, new TextBean { name = "n" } });
        texts.update(new TextBean { ID = "k2", name = "Y" });
        // Neither an unknown ID nor a null one raises an update event or adds a row, so only row 1
        // is reported.
        texts.update(new TextBean { ID = "k3", name = "Z" });
        texts.update(new TextBean { name = "Z" });
        Assert.Equal(new[] { 1 }, rows);
        Assert.Equal("Y", texts.getFirstBean(texts.addSelectString("ID", "k2")).name);
        Assert.Null(texts.getFirstBean(texts.addSelectString("name", "Z")));
    }

    [Fact]
    public void CallsInsideForeachListDoNotBlock()
    {
        ListLockManager<LongBean> list = new ListLockManager<LongBean>();
        list.add(new LongBean { id = 1, name = "a" });
        // foreachList holds the list's lock while the callback runs on a pool thread, and the
        // nested update, add and delete run on that same thread; the five-second wait turns a
        // deadlock into a failure.
        Task work = Task.Run(() => list.foreachList(() =>
        {
            list.update(new LongBean { id = 1, name = "A" });
            list.add(new LongBean { id = 2, name = "b" });
            list.delete_first(list.addSelectInt("id", 2));
        }));
        Assert.True(work.Wait(5000));
        Assert.Equal("A", list.getFirstBean().name);
        // Another thread can add afterwards, so the lock was released.
        Assert.True(Task.Run(() => list.add(new LongBean { id = 3 })).Wait(5000));

        // A callback that throws still gives the lock back.
        Assert.Throws<System.InvalidOperationException>(() => list.foreachList(() => { throw new System.InvalidOperationException(); }));
        Assert.True(Task.Run(() => list.add(new LongBean { id = 4 })).Wait(5000));
    }
}
