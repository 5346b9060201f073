/// <summary>
/// The build's version, shown by VersionNumberLabel through BtmMain.versionInfo.
/// </summary>
[System.Serializable]
public class VersionInfo
{
	public string versionNumber;
}
