/*
 * Declares a callback signature that receives one memory_block from the dranovex.cache namespace.
 */
using dranovex.cache;

namespace dranovex.com
{
	public delegate void ComRecDataCB(memory_block _cache);
}
