/*
 * Checks two byte buffers: circle_cache pools beans whose buffers grow in steps of 1024, and
 * memory_block keeps queued bytes in a capacity rounded the same way.
 */
using dranovex.cache;
using Xunit;

public class CacheTests
{
    [Fact]
    public void CircleCacheRoundsAndReusesBuffers()
    {
        circle_cache cache = new circle_cache();
        circle_cache.circle_cache_bean first = cache.add_cache(new byte[] { 1, 2, 3 }, 3);
        // Three bytes get a 1024-byte buffer and 1500 bytes get a 2048-byte one.
        Assert.Equal(1024, first.buff_size);
        Assert.Equal(2048, cache.add_cache(new byte[1500], 1500).buff_size);
        Assert.Equal(2, cache.total());
        Assert.Same(first, cache.get_first());
        Assert.Equal(3, cache.get_first().copy_len);

        cache.remove_first_cache();
        Assert.Equal(1, cache.total());
        circle_cache.circle_cache_bean reused = cache.add_cache(new byte[] { 9 }, 1);
        // The removed bean goes back to a pool and is handed out again holding the new bytes.
        Assert.Same(first, reused);
        Assert.Equal(9, reused.buff[0]);
        // A bean removed twice goes back to the pool once, so two new entries get two buffers.
        cache.remove_cache(reused);
        cache.remove_cache(reused);
        Assert.NotSame(cache.add_cache(new byte[] { 1 }, 1), cache.add_cache(new byte[] { 2 }, 1));

        // A length of 10 taken from a two-byte array gives null.
        Assert.Null(cache.add_cache(new byte[2], 10));
        cache.clear_all();
        Assert.Equal(0, cache.total());
        Assert.Null(cache.get_first());
    }

    [Fact]
    public void MemoryBlockSavesReadsAndDrops()
    {
        memory_block block = new memory_block(1500);
        Assert.Equal(2048, block.get_free_cache_size());
        Assert.Equal(5, block.save_cache(new byte[] { 1, 2, 3, 4, 5 }));
        Assert.Equal(2, block.save_cache(new byte[] { 6, 7, 8 }, 1, 2));
        // The stored bytes are now 1, 2, 3, 4, 5, 7, 8: two bytes from index 1 are {2, 3}, while
        // three bytes from index 6 reach past the end and come back empty.
        Assert.Equal(new byte[] { 2, 3 }, block.get_byte_space(2, 1));
        Assert.Empty(block.get_byte_space(3, 6));
        Assert.True(block.is_hav_cache_size(7));
        Assert.False(block.is_hav_cache_size(8));

        block.clear_top_cache_size(2);
        Assert.Equal(new byte[] { 3, 4, 5, 7, 8 }, block.get_data(5));
        Assert.Equal(5, block.get_alread_cache_size());
        // 2048 minus the five bytes left after dropping two of seven gives 2043.
        Assert.Equal(2043, block.get_free_cache_size());

        Assert.Equal(1024, new memory_block(1).save_cache(new byte[1030]));
        block.clear();
        Assert.Equal(2048, block.get_free_cache_size());
    }
}
