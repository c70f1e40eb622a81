/// <summary>
/// Available "Cloud" servers as Photon Regions (and as HtmlRegionSuffix).
/// </summary>
public enum CloudServerRegion : int
{
	/// <summary>Mapped to Cloud server EU.</summary>
	EU,

	/// <summary>Mapped to Cloud server US.</summary>
	US,

	/// <summary>Mapped to Cloud server Asia.</summary>
	Asia,

	/// <summary>Mapped to Cloud server Japan.</summary>
	Japan,
}
