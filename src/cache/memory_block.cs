/*
 * Keeps a fixed-capacity byte buffer that is filled from the front and used as a queue. save_cache
 * appends at the fill mark g_alread_cache_size, and readers copy bytes out from the start or from
 * a given offset. clear_top_cache_size drops consumed bytes by shifting the rest down to index 0.
 * Every instance method reads or moves the fill mark, which stays between 0 and
 * g_memory_block_total. The two static helpers work on plain arrays and never touch an instance.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.Windows.Forms;


namespace dranovex.cache
{
    public class memory_block
    {
        public byte[] g_memory_block_cache;
        /// <summary>
        /// Capacity in bytes, always a multiple of 1024 and equal to the buffer length.
        /// </summary>
        public int g_memory_block_total;
        /// <summary>
        /// Count of valid bytes held at the front of the buffer.
        /// </summary>
        public int g_alread_cache_size;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public memory_block(int _blocksize)
        {
            int nums = _blocksize / 1024;
            // Rounds up to whole 1024-byte units: 1500 gives 1 then 2, so the capacity is 2048;
            // 2048 stays 2048; 0 gives a zero-length buffer.
            nums = _blocksize % 1024 == 0 ? nums : nums + 1;
            g_memory_block_total = nums * 1024;

            g_alread_cache_size = 0;
            g_memory_block_cache = new byte[g_memory_block_total];
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] memory_tool(byte[] _b, int _b_size, int _newB_size)
        {
            byte[] newB = new byte[_newB_size];
            // Copies the first _b_size bytes into a new array of _newB_size; a _b_size larger than
            // either array makes BlockCopy throw.
            System.Buffer.BlockCopy(_b, 0, newB, 0, _b_size);
            return newB;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void clear_memory_top(byte[] _b, int _top_size)
        {
            int copy_size = _top_size;
            if (copy_size > _b.Length)
            {
                copy_size = _b.Length;
            }

            // Shifts everything after the first copy_size bytes to the front, then zeroes the
            // freed tail; a size at or above the array length zeroes the whole array.
            System.Buffer.BlockCopy(_b, copy_size, _b, 0, _b.Length - copy_size);
            Array.Clear(_b, _b.Length - copy_size, copy_size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] get_data(int _size)
        {
            byte[] bb = new byte[_size];
            // Copies from index 0 without checking the fill mark, so bytes past it may be left
            // over from earlier data.
            System.Buffer.BlockCopy(g_memory_block_cache, 0, bb, 0, _size);
            return bb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] get_byte_space(int _size, int _begin = 0)
        {
            if (_begin >= g_alread_cache_size)
            {
                return new byte[0];
            }

            // The whole range must lie inside the filled part: with 10 bytes filled, begin 4 and
            // size 6 succeeds, but size 7 returns an empty array.
            if (_begin + _size > g_alread_cache_size)
            {
                return new byte[0];
            }

            byte[] bb = new byte[_size];

            System.Buffer.BlockCopy(g_memory_block_cache, _begin, bb, 0, _size);

            return bb;

        }
        //保存缓存
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int save_cache(byte[] _b, int _begin = 0, int _copy_size = 0)
        {
            // A value of zero or less means the rest of _b from _begin.
            _copy_size = _copy_size <= 0 ? _b.Length - _begin : _copy_size;
            //会返回当前缓存剩下的长度不足的复制
            int copy_size = g_memory_block_total - g_alread_cache_size;
            // Copies no more than the free space: with capacity 2048 and 2000 filled, a 100-byte
            // save copies 48 and returns 48, and the caller must save the remaining 52 later.
            copy_size = copy_size > _copy_size ? _copy_size : copy_size;
            System.Buffer.BlockCopy(_b, _begin, g_memory_block_cache, g_alread_cache_size,
               copy_size
                      );
            g_alread_cache_size += copy_size;
            return copy_size;
        }

        //是否有指定大小的缓存
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool is_hav_cache_size(int _check_size)
        {
            if (g_alread_cache_size < _check_size)
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void clear_top_cache_size(int _top_size)
        {
            if (_top_size <= 0)
            {
                return;
            }
            // Clamps to the fill mark: with 100 filled, dropping 30 moves the other 70 to index 0
            // and leaves 70, while dropping 150 empties the buffer.
            int copy_size = g_alread_cache_size > _top_size ? _top_size : g_alread_cache_size;
            int n = g_alread_cache_size - copy_size;
            System.Buffer.BlockCopy(
                g_memory_block_cache, copy_size,
                g_memory_block_cache, 0,
                n
                );
            g_alread_cache_size -= copy_size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int get_free_cache_size()
        {
            return g_memory_block_total - g_alread_cache_size;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int get_alread_cache_size()
        {
            return g_alread_cache_size;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void clear()
        {
            // Only resets the fill mark; old bytes stay until later saves overwrite them.
            g_alread_cache_size = 0;
        }
    }
}
