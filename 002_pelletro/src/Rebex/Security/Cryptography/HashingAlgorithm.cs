namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// A hash function chosen by its id.
	/// </summary>
	public class HashingAlgorithm
	{
		private readonly HashingAlgorithmId id;

		public HashingAlgorithm(HashingAlgorithmId id)
		{
			this.id = id;
		}

		public byte[] ComputeHash(byte[] data)
		{
			using (System.Security.Cryptography.HashAlgorithm hash = System.Security.Cryptography.HashAlgorithm.Create(id.ToString()))
			{
				return hash.ComputeHash(data);
			}
		}
	}
}
