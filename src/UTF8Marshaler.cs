/*
 * Converts between managed strings and null-terminated UTF-8 byte buffers in unmanaged memory, as
 * an ICustomMarshaler that interop code obtains through the static GetInstance factory. Outgoing
 * strings are encoded into a buffer from AllocHGlobal, which CleanUpNativeData later releases with
 * FreeHGlobal. Incoming pointers are read byte by byte up to the first zero and then decoded. One
 * shared instance serves every request, and the class keeps no other state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace dranovex
{
    /// <summary>
    /// 将返回的带BSTR ByValStr类型的字符串进行转换的辅助对象
    /// </summary>
    public class UTF8Marshaler : ICustomMarshaler
    {
        /// <summary>
        /// 单独写实例函数获取UTF8 Marshaler的对象实例，提升性能
        /// </summary>
        private static UTF8Marshaler m_Instance = new UTF8Marshaler();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CleanUpManagedData(object managedObj)
        {
        }

        /// <summary>
        /// 清理native内存
        /// </summary>
        /// <param name="pNativeData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // Releases buffers allocated by MarshalManagedToNative, so the allocation and the
            // release must stay an AllocHGlobal/FreeHGlobal pair.
            Marshal.FreeHGlobal(pNativeData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNativeDataSize()
        {
            // not a value type
            return -1;
        }

        /// <summary>
        /// 转换enc字符串为utf-8
        /// </summary>
        /// <param name="managedObj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr MarshalManagedToNative(object managedObj)
        {
            if (ReferenceEquals(managedObj, null))
            {
                return IntPtr.Zero;
            }

            if (!(managedObj is string))
            {
                throw new InvalidOperationException();
            }

            byte[] utf8Bytes = Encoding.UTF8.GetBytes(managedObj as string);
            // One extra byte holds the terminating zero: "é" encodes to 2 bytes, so 3 are
            // allocated and the zero is written at offset 2.
            IntPtr result = Marshal.AllocHGlobal(utf8Bytes.Length + 1);

            Marshal.Copy(utf8Bytes, 0, result, utf8Bytes.Length);

            //null character
            Marshal.WriteByte(result, utf8Bytes.Length, 0);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }

            // The length is unknown until the zero byte is found, so bytes are collected into a
            // growable list.
            List<byte> byteBuffer = new List<byte>();

            int offset = 0;

            while (true)
            {
                byte value = Marshal.ReadByte(pNativeData, offset);
                if (value == 0)
                {
                    break;
                }
                else
                {
                    byteBuffer.Add(value);
                    offset++;
                }
            }

            // The terminating zero is not part of the decoded text.
            return Encoding.UTF8.GetString(byteBuffer.ToArray(), 0, byteBuffer.Count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ICustomMarshaler GetInstance(string cookie)
        {
            // The cookie is ignored and every caller receives the same instance.
            return m_Instance;
        }
    }
}
