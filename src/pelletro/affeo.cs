using System.Buffers;

namespace pelletro
{
	/// <summary>
	/// A pool of arrays, kept by the ArrayPool of the System.Buffers package: hevhs is the shared
	/// pool, mrkom makes a pool of its own, uxpjx rents (an array at least that long) and pqzta
	/// gives an array back.
	/// </summary>
	internal sealed class affeo<T>
	{
		public static readonly affeo<T> hevhs = new affeo<T>(ArrayPool<T>.Shared);

		private readonly ArrayPool<T> pool;

		private affeo(ArrayPool<T> pool)
		{
			this.pool = pool;
		}

		public static affeo<T> mrkom(int maxArrayLength, int maxArraysPerBucket)
		{
			return new affeo<T>(ArrayPool<T>.Create(maxArrayLength, maxArraysPerBucket));
		}

		public T[] uxpjx(int minimumLength)
		{
			return pool.Rent(minimumLength);
		}

		public void pqzta(T[] array)
		{
			pool.Return(array);
		}
	}
}
