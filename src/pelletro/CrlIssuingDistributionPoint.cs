namespace pelletro
{
	using Org.BouncyCastle.Asn1.X509;

	/// <summary>
	/// The issuing distribution point of a CRL.
	/// </summary>
	internal class CrlIssuingDistributionPoint
	{
		/// <summary>
		/// The distribution point the list was issued for, or null.
		/// </summary>
		public readonly DistributionPointUrl DistributionPoint;

		/// <summary>
		/// The reason bits the list is limited to; 0 when it covers every reason.
		/// </summary>
		public readonly int OnlySomeReasons;

		public CrlIssuingDistributionPoint(IssuingDistributionPoint point)
		{
			DistributionPointName name = point.DistributionPoint;
			if (name != null && name.Type == DistributionPointName.FullName)
			{
				string url = Rebex.Security.Certificates.CrlDistributionPointCollection.FirstUri(GeneralNames.GetInstance(name.Name));
				if (url != null)
					DistributionPoint = new DistributionPointUrl(url);
			}
			if (point.OnlySomeReasons != null)
				OnlySomeReasons = point.OnlySomeReasons.IntValue;
		}
	}

	/// <summary>
	/// The name of a distribution point given as a URL.
	/// </summary>
	internal class DistributionPointUrl
	{
		public readonly string Url;

		public DistributionPointUrl(string url)
		{
			Url = url;
		}
	}
}
