/*
 * Four instance methods return fixed or simply derived values: two strings built from constants, a
 * ten-byte array, and the ToString text of a byte array.
 */
using System;
using System.Runtime.CompilerServices;

namespace dranovex
{
    public class test
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String a1()
        {
            return "<object object=\"http://www.w3.org/TR/html4/loose.dtd\"></object>";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String a2(string _str)
        {
            return "click here&reg. " + _str;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] a3()
        {
            byte[] v = new byte[10];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = (byte)i;
            }
            return v;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string a4(byte[] _b)
        {
            // An array's ToString gives its type name, System.Byte[], not the bytes, and a null
            // argument throws NullReferenceException.
            return _b.ToString();
        }
    }
}
