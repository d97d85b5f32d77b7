/*
 * Declares a callback signature that takes a byte array and an int length.
 */
using System.Runtime.CompilerServices;

namespace dranovex.tcp
{
	public delegate void socket_rec_handle(byte[] _b, int len);
}
