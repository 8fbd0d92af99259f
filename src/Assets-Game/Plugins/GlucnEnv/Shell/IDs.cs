// The identifiers Env learns while booting: from the environment config, the server and the A/B test.
public class IDs
{
	public string cgsCode;
	public string gameCode;
	public zenmetor.Gluon.Endpoint zenmetorOnEndPoint;
	public string cgsBuildTag;
	public string abTestingVariantID = "Unresolved";
	public string abTestingReferenceID = "Unresolved";
	public string abTestingReferenceURL = "Unresolved";
	public string abTestingReferenceOverrideURL = "Unresolved";
	public string abTestingResolution;
	public string busLink;

	public string SecretInfoText
	{
		get
		{
			return string.Format("cgs: {0}\ngame: {1}\nbuild: {2}\nvariant: {3}\nreference: {4}",
				cgsCode, gameCode, cgsBuildTag, abTestingVariantID, abTestingReferenceID);
		}
	}
}
